namespace melleria.PlugIn
{
    /// <summary>
    /// Child state handle.
    /// </summary>
    public enum eChildState
    {
        /// <summary>
        /// Do not execute the plug-in child.
        /// </summary>
        cDOWN = 0,

        /// <summary>
        /// Initialize the plug-in.
        /// </summary>
        cINIT = 1,

        /// <summary>
        /// Wait for event.
        /// </summary>
        cWAIT = 2,

        /// <summary>
        /// Execute the plug-in.
        /// </summary>
        cEXECUTE = 3
    }
}
