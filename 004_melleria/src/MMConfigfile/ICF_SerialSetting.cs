namespace melleria.MMConfigfile
{
    /// <summary>
    /// Serial framing and baud rate as the config file holds them.
    /// </summary>
    public interface ICF_SerialSetting
    {
        string Baudrate { get; set; }
        string Parity { get; set; }
        string Stopbits { get; set; }
        string Databits { get; set; }
    }
}
