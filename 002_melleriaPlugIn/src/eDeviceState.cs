namespace melleria.PlugIn
{
    /// <summary>
    /// Definition for device structure used by OS60 plugin device for work flow.
    /// </summary>
    public enum eDeviceState
    {
        /// <summary>
        /// Entity has an error.
        /// </summary>
        ERROR = -1,
        
        /// <summary>
        /// Shut down the System and exit the CCU device system engine.
        /// </summary>
        SHUTDOW,

        /// <summary>
        /// Initialize the device plugIn.
        /// </summary>
        INIT,

        /// <summary>
        /// Plugin has no run state. 
        /// </summary>
        DOWN,

        /// <summary>
        /// Shut down the system and exit the plugin.
        /// </summary>
        CLOSE,

        /// <summary>
        /// Open the device communication channel for operation.
        /// </summary>
        OPENDEVICE,

        /// <summary>
        /// The plugin operates in idle state.
        /// </summary>
        IDLE,

        /// <summary>
        /// Wait for device call responce.
        /// </summary>
        WAIT,

        /// <summary>
        /// The plugin has a responce to send back to the CCU-Engine Device thread.
        /// </summary>
        RESPONSE,

        /// <summary>
        /// Unknown state.
        /// </summary>
        UNKNOWN,

        /// <summary>
        /// No state change to report.
        /// </summary>
        cNoError,

        /// <summary>
        /// The configured com port does not exist.
        /// </summary>
        NoComPort,

        /// <summary>
        /// Wait for the com port to come back and open it again.
        /// </summary>
        AutoReConnect,

        /// <summary>
        /// The device communication channel is open.
        /// </summary>
        Open,

        /// <summary>
        /// The communication channel reported an error.
        /// </summary>
        ErrorOccurred
    }
}
