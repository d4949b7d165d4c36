namespace melleria.PlugIn
{
    /// <summary>
    /// Basis class to report the state of the device to base worker thread.
    /// </summary>
    public class ReportDeviceBase
    {
        #region Parameter

        /// <summary>
        /// All three fields are set only in Init, so a report keeps its values once it is created;
        /// the getters are virtual so derived reports can supply their own.
        /// </summary>
        private string mName;
        private eDeviceState mState;
        private string mInfo;

        /// <summary>
        /// Get the name of the base device.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return mName;
            }
        }

        /// <summary>
        /// Get the actual state of the base device.
        /// </summary>
        public virtual eDeviceState State
        {
            get
            {
                return mState;
            }
        }

        /// <summary>
        /// Get the actual state info message of the base device.
        /// </summary>
        public virtual string Info
        {
            get
            {
                return mInfo;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Create a report object for the device status.
        /// </summary>
        public ReportDeviceBase()
        {
            // Placeholder values. Every constructor without a state argument reports DOWN.
            string Name = "ReportControlChange";
            eDeviceState State = eDeviceState.DOWN;
            string Info = "Dummy Info Message";

            Init(Name, Info, State);
        }

        /// <summary>
        /// Create a report object for the device status.
        /// </summary>
        /// <param name="Name">Transmit device name</param>
        public ReportDeviceBase(string Name)
        {
            eDeviceState State = eDeviceState.DOWN;
            // With only a name given, Info is the fixed text "Send Name".
            string Info = "Send Name";

            Init(Name, Info, State);
        }

        /// <summary>
        /// Create a report object for the device status.
        /// </summary>
        /// <param name="Name">Transmit device name</param>
        /// <param name="Info">Transmit info massage</param>
        public ReportDeviceBase(string Name, string Info)
        {
            eDeviceState State = eDeviceState.DOWN;

            Init(Name, Info, State);
        }

        /// <summary>
        /// Create a report object for the device status.
        /// </summary>
        /// <param name="Name">Transmit device name</param>
        /// <param name="Info">Transmit info massage</param>
        /// <param name="State">Transmit device state</param>
        public ReportDeviceBase(string Name, string Info, eDeviceState State)
        {
            Init(Name, Info, State);
        }

        /// <summary>
        /// Initialize all necessary data.
        /// </summary>
        /// <param name="Name">Transmit device name</param>
        /// <param name="Info">Transmit info massage</param>
        /// <param name="State">Transmit device state</param>
        private void Init(string Name, string Info, eDeviceState State)
        {
            // Arguments are stored as given; a null name or info is not replaced by a default.
            mName = Name;
            mState = State;
            mInfo = Info;
        }
        #endregion

    }
}
