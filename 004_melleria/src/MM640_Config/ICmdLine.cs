namespace melleria.MM640_Config
{
    /// <summary>
    /// The connection presets given on the command line (/COMPORT=, /SETTINGS=, /UNITID=).
    /// </summary>
    public interface ICmdLine
    {
        string PortName { get; }

        string SerialSetting { get; }

        string UnitId { get; }

        /// <summary>
        /// True when at least one of the presets is given.
        /// </summary>
        bool HasData { get; }
    }
}
