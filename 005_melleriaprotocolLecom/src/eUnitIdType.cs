namespace melleria.protocol.Lecom
{
    /// <summary>
    /// Kind of a unit address.
    /// </summary>
    public enum eUnitIdType
    {
        SINGLE,
        BROADCAST,
        UNKNOWN
    }
}
