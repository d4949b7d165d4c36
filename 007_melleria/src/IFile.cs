namespace melleria
{
    /// <summary>
    /// Provides a definition for handling files.
    /// </summary>
    public interface IFile : IFileName
    {
        /// <summary>
        /// True if the file is open.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Opens the file.
        /// </summary>
        /// <returns>True if successfull.</returns>
        bool Open();

        /// <summary>
        /// Closes the file.
        /// </summary>
        void Close();

        /// <summary>
        /// Retrieves the file state in general.
        /// </summary>
        bool IsInUse { get; }
        /// <summary>
        /// No return meaning is documented here; Write on this contract returns the number of bytes
        /// or characters written.
        /// </summary>
        int Read();

        /// <summary>
        /// Checks if file exists and
        /// creates a new one if not.
        /// </summary>
        /// <param name="Source"></param>
        /// <returns></returns>
        bool Ping(string Source);

        /// <summary>
        /// Saves a file automatically.
        /// </summary>
        /// <returns>The number of bytes/characters written.</returns>
        int Write();
    }
}
