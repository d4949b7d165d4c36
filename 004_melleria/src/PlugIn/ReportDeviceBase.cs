/*
 * Carries a read-only report of a device's name, state and info text, set once through Init by
 * whichever constructor is used. Constructors that take no state report cDOWN, and those that take
 * no info text fill in a fixed placeholder text.
 */
namespace melleria.PlugIn
{
    public class ReportDeviceBase
    {
        /// <summary>
        /// ReportDeviceBase.Name
        /// Name von ModBus Objekt
        /// </summary>
        private string mName;
        /// <summary>
        /// Virtual and get-only, so a derived class can report other values, but the stored ones
        /// cannot change after construction.
        /// </summary>
        public virtual string Name
        {
            get { return mName; }
        }

        /// <summary>
        /// ReportDeviceBase.State
        /// UP / DOWN, ModBus  Port offen oder geschlossen
        /// </summary>
        private eDeviceState mState;
        public virtual eDeviceState State
        {
            get { return mState; }
        }

        /// <summary>
        /// ReportDeviceBase.Info
        /// </summary>
        private string mInfo;
        public virtual string Info
        {
            get { return mInfo; }
        }

        /// <summary>
        /// ReportDeviceBase.ReportDeviceBase()
        /// </summary>
        public ReportDeviceBase()
        {
            string Name = "ReportControlChange";
            eDeviceState State = eDeviceState.cDOWN;
            string Info = "Dummy Info Message";
            Init(Name, Info, State);
        }

        /// <summary>
        /// ReportDeviceBase.ReportDeviceBase(string)
        /// </summary>
        /// <param name="Name"></param>
        public ReportDeviceBase(string Name)
        {
            eDeviceState State = eDeviceState.cDOWN;
            string Info = "Send Name";
            Init(Name, Info, State);
        }

        /// <summary>
        /// ReportDeviceBase.ReportDeviceBase(string,string)
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Info"></param>
        public ReportDeviceBase(string Name, string Info)
        {
            eDeviceState State = eDeviceState.cDOWN;
            Init(Name, Info, State);
        }
        /// <summary>
        /// This is the only constructor that lets a caller report a state other than cDOWN.
        /// </summary>
        public ReportDeviceBase(string Name, string Info, eDeviceState State)
        {
            Init(Name, Info, State);
        }

        private void Init(string Name, string Info, eDeviceState State)
        {
            mName = Name;
            mState = State;
            mInfo = Info;
        }
    }
}
