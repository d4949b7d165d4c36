using System;

namespace melleria.Messaging
{
    /// <summary>
    /// Admin commands of the messaging
    /// </summary>
    public enum eAdminMessageCmds
    {
        /// <summary>
        /// Admin command.
        /// </summary>
        cADMINCMD_DO_NOTHING,
        /// <summary>
        /// Admin command.
        /// </summary>
        cADMINCMD_CLOSE_DEVICE,
        /// <summary>
        /// Admin command.
        /// </summary>
        cADMINCMD_OPEN_DEVICE,
        /// <summary>
        /// Admin command.
        /// </summary>
        cADMINCMD_CHANGE_SETTINGS,
        /// <summary>
        /// Admin command.
        /// </summary>
        cADMINCMD_CHANGE_NAME,
        /// <summary>
        /// Admin command.
        /// </summary>
        cADMINCMD_GET_STATE,
        /// <summary>
        /// Admin command.
        /// </summary>
        cADMINCMD_SET_CONFIG_TO_INIT,
        /// <summary>
        /// Admin command.
        /// </summary>
        cADMINCMD_SET_CONFIG_TO_STANDARD,
        /// <summary>
        /// Admin command.
        /// </summary>
        cADMINCMD_SET_CONFIGURATION_NAME,
    };


    /// <summary>
    /// Interface definition for admin messages.
    /// </summary>
    public interface IAdminMessageData
    {
        /// <summary>
        /// Admin command of the message.
        /// </summary>
        eAdminMessageCmds Cmd { get; }

        /// <summary>
        /// Function to check if the result is true.
        /// </summary>
        bool IsSuccessful { get; }

        /// <summary>
        /// Data Object.
        /// </summary>
        string Data { get; }
    }
}
