namespace melleria.Os32PlugIns
{
    /// <summary>
    /// State of the unit pane's plug-in as the host reads it: Unknown when nothing is loaded,
    /// Offline while the unit is searched and its data loads, then the unit's operating state.
    /// </summary>
    public enum eOs32States
    {
        Unknown,
        Offline,
        PowerUp,
        Setup,
        Parameter,
        Info,
        Alarm
    }
}
