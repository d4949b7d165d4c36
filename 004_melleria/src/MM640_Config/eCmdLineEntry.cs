namespace melleria.MM640_Config
{
    /// <summary>
    /// Kind of a command-line entry: the program itself, a /Name=Value parameter or anything else.
    /// </summary>
    public enum eCmdLineEntry
    {
        cUnknown,
        cProgram,
        cParameter
    }
}
