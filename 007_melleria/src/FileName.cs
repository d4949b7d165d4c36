namespace melleria
{
    /// <summary>
    /// Provides a definition for a specific file name.
    /// </summary>
    public abstract class FileName : IFileName
    {
        /// <summary>
        /// The default file name.
        /// </summary>
        abstract public string Name { get; set; }

        /// <summary>
        /// Retrieves the possible system file names.
        /// </summary>
        abstract public string[] NamesList { get; }

        /// <summary>
        /// The default file name.
        /// </summary>
        abstract public string DefaultName { get; }
    }
}
