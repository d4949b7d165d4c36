namespace melleria.protocol.Lecom
{
    /// <summary>
    /// A two character parameter code of the Lecom protocol, as the parse and result data
    /// of the protocol operations hold it.
    /// </summary>
    public interface ICode
    {
        /// <summary>
        /// Name of the code.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Value of the code, two ASCII characters.
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// The two ASCII bytes of the code as they are sent.
        /// </summary>
        byte[] GetBytes { get; }
    }
}
