namespace melleria
{
    /// <summary>
    /// Provides a definition for a specific file name.
    /// </summary>
    public interface IFileName
    {
        /// <summary>
        /// The default file name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Retrieves the possible system file names.
        /// </summary>
        string[] NamesList { get; }

        /// <summary>
        /// The default file name.
        /// </summary>
        string DefaultName { get; }
    }
}
