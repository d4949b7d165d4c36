namespace melleria.MMConfigfile
{
    /// <summary>
    /// Port, unit id and the serial settings of the config file.
    /// </summary>
    public interface ICF_SerialSettings
    {
        string PortName { get; set; }
        string UnitId { get; set; }
        ICF_SerialSetting IActuelSetting { get; }
        ICF_SerialSetting IDefaultSetting { get; }
    }
}
