using System.Windows.Forms;
using melleria.Messaging;

namespace melleria.PlugIn
{
    /// <summary>
    /// This entity is the base PlugIn interface class for any user interface control, which based on OS60 PlugIn.
    /// </summary>
    public interface IOsUserInterfacePlugInBase : IOsPlugInBase
    {
        /// <summary>
        /// Set the initial shadow if the device file for display visualization. The call arrange the device name file.
        /// For instance: "IO | Boot | IL-Net1 | IL-Program1" become: "ILNet1 | ILProgram1" because the first two levels
        /// are these.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        bool Init();

        /// <summary>
        /// Thus the Laod-Command is called by the Run command of the plugin base class.
        /// </summary>
        bool LoadConfig(string FullPath);
    }
}
