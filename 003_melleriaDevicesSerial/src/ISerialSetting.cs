namespace melleria.Devices.Serial
{
    /// <summary>
    /// One serial setting: port, baud rate, framing and unit id.
    /// </summary>
    public interface ISerialSetting
    {
        /// <summary>
        /// Port name, i.e. "COM1".
        /// </summary>
        string PortName { get; set; }

        /// <summary>
        /// Baud rate, i.e. "9600".
        /// </summary>
        string BaudRate { get; set; }

        /// <summary>
        /// Data bits, parity and stop bits, i.e. "7Even1".
        /// </summary>
        string Setting { get; set; }

        /// <summary>
        /// Unit id, i.e. "11".
        /// </summary>
        string UnitId { get; set; }
    }
}
