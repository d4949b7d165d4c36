/*
 * Read-only status report for a serial device: name, state, info text, target and description are
 * set once through Init and are exposed only by getters. Each constructor fills missing arguments
 * with defaults (state cDOWN, empty target and description) and then calls Init. Two overloads
 * take the state as a raw int and convert it through GetState.
 */
using melleria.PlugIn;

namespace melleria.Devices.Serial
{
    public class ReportDevice : ReportDeviceBase
    {
        private string mName;
        private eDeviceState mState;
        private string mInfo;
        private string mTarget;

        public override string Name
        {
            get { return mName; }
        }

        public override eDeviceState State
        {
            get { return mState; }
        }

        public override string Info
        {
            get { return mInfo; }
        }

        public string Target
        {
            get { return mTarget; }
        }

        public string Description
        {
            get { return this._Description; }
        }

        private string _Description = "";

        public ReportDevice()
        {
            eDeviceState State = eDeviceState.cDOWN;
            // Without arguments the report is a placeholder with a fixed info text and the cDOWN
            // state.
            string Info = "Dummy Info Message";
            Init(Info, State, string.Empty, string.Empty);
        }

        public ReportDevice(string Info)
        {
            eDeviceState State = eDeviceState.cDOWN;
            Init(Info, State, string.Empty, string.Empty);
        }

        public ReportDevice(string Info, eDeviceState State)
        {
            Init(Info, State, string.Empty, string.Empty);
        }

        public ReportDevice(string Info, eDeviceState State, string Target)
        {
            Init(Info, State, Target, string.Empty);
        }

        public ReportDevice(string Info, int State, string Target)
        {
            eDeviceState stat = GetState(State);
            Init(Info, stat, Target, string.Empty);
        }

        public ReportDevice(string Info, int State, string Target, string Description)
        {
            eDeviceState stat = GetState(State);
            Init(Info, stat, Target, Description);
        }

        private void Init(string Info, eDeviceState State, string Target, string Description)
        {
            // Name comes from the runtime type, so a subclass reports its own class name.
            mName = GetType().Name;
            mState = State;
            mInfo = Info;
            mTarget = Target;
            this._Description = Description;
        }

        /// <summary>
        /// The int is cast straight to eDeviceState, so callers must pass the enum's numeric
        /// values; passing (int)eDeviceState.cDOWN, for example, yields cDOWN.
        /// </summary>
        private eDeviceState GetState(int State)
        {
            try
            {
                return ((eDeviceState)State);
            }
            catch
            {
                return eDeviceState.cDOWN;
            }
        }
    }
}
