namespace melleria.protocol.Lecom
{
    /// <summary>
    /// Address of a unit on a Lecom connection.
    /// </summary>
    public interface IUnitId
    {
        /// <summary>
        /// Single unit or broadcast address.
        /// </summary>
        eUnitIdType UnitIdType { get; }

        /// <summary>
        /// The address as two digits.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// The two ASCII bytes of the address as they are sent.
        /// </summary>
        byte[] GetBytes { get; }
    }
}
