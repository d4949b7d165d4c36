using System.Linq;
using melleria.Messaging;

namespace melleria.PlugIn
{
    using System.Windows.Forms;

    /// <summary>
    /// This is base class for plugin device class. This plugin will be run over the CCU Engine like, OpcUa or WS from
    /// the operator panel.
    /// </summary>
    public interface IOsDevicePlugInBase : IOsPlugInBase
    {
        /// <summary>
        /// Show that this plugin is used as virtual device for validation (true) or the operational device (false).
        /// </summary>
        bool IsVirtuelDevice { get; }

        /// <summary>
        /// Show that the device officer interface is busy by code execution.
        /// </summary>
        bool IsBusy { get; }

        /// <summary>
        /// Show that the device is open and ready to execute.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Show that an response operation has been completed and wait for a response. BuildUp(), BuildDown(), Init(),
        /// GetCurrentStettings(), CmdRun(), CmdStop(), CmdTrans(), CmdStart(), CmdClear() and CmdReset() rises this
        /// flag after execution. The command ReadResponse() receives the response from the device.
        /// </summary>
        bool HasResponse { get; }

        /// <summary>
        /// Responce Command of the last operation.
        /// </summary>
        IMessageBase Response { get; }

        /// <summary>
        /// Return the current basic PlugIn settings.
        /// </summary>
        string CurrentSetting { get; }

        /// <summary>
        /// The user will be blocked by the thread to wait at the end point of this call. Use this call to open the
        /// device connection like, USB, TCP.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        bool Open();

        /// <summary>
        /// The user will be blocked by the thread to wait at the end point of this call. Use this call to close the
        /// device connection like, USB, TCP.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        bool Close();

        /// <summary>
        /// Get back the Update settings.
        /// You must overload and implement this method to transmit an parameter
        /// <para>Example return( (MoveDeviceSettings)NewSettings );</para>
        /// </summary>
        /// <param name="NewSetings">Transmit the name of the settings.</param>
        /// <returns>The setting structure as object.</returns>
        object GetNewSetting(string NewSetings);

        /// <summary>
        /// Get back the Update settings. You must overload this call like: return( (MoveDeviceSettings)ObjSettings );
        /// </summary>
        /// <param name="Name">Transmit the name of the settings.</param>
        /// <param name="NewSetings">Transmit the new settings.</param>
        /// <returns>The setting structure as object.</returns>
        object GetNewSetting(string Name, string NewSetings);

        /// <summary>
        /// Get back the current settings as object.
        /// <para>Example return( mDeviceSettings );</para>
        /// </summary>
        /// <returns>The settings structure as object.</returns>
        object GetCurrentSetting();

        /// <summary>
        /// Bring the device state to the default settings.
        /// </summary>
        void SetDefault();

        /// <summary>
        /// The setup command call the configuration masks of the device plugIn to configure the device.
        /// </summary>
        /// <param name="data">The configure data.</param>
        /// <returns>True on success, otherwise false.</returns>
        bool Setup(object data);

        /// <summary>
        /// The setup command call the configuration masks of the device plugIn to configure the device.
        /// </summary>
        /// <param name="Data">Reference with parameter.</param>
        /// <returns>True on success, otherwise false.</returns>
        bool Setup(ref IFile Data);

        /// <summary>
        /// Save the actual settings to data base.
        /// </summary>
        bool SaveSettings(object Settings);
    }
}
