using System.Windows.Forms;

namespace melleria
{
    /// <summary>
    /// Provides a definition for a Plugin object of a host frame application.
    /// </summary>
    public interface IToolPlugIn
    {
        /// <summary>
        /// A tool strip status label for the host application's status strip.
        /// The PlugIn toolstrip status label notifies its status.
        /// </summary>
        ToolStripStatusLabel StatusLabel { get; }

        /// <summary>
        /// A menu strip object for the host application's menustrip.
        /// </summary>
        System.Windows.Forms.MenuStrip Menu { get; }
    }
}
