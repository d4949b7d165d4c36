namespace melleria.PlugIn
{
    using System.Windows.Forms;

    /// <summary>
    /// This is the tool interface for plugin classes. It provides the name and the application. 
    /// </summary>
    public interface IOsPluginTool
    {
        /// <summary>
        /// The plugIn module name.
        /// </summary>
        string Name {get;set;}

        /// <summary>
        /// User the parent base handle to change the Priority.
        /// </summary>
        OsPlugInBase Parent { get; set; }

        /// <summary>
        /// User UI property.
        /// </summary>
        UserControl Interface { set; get; }

        /// <summary>
        /// Set the group name of the plugin.
        /// </summary>
        /// <param name="Name">The group name.</param>
        void SetGroupName(string Name);

    }
}
