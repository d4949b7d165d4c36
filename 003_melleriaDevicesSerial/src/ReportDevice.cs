using System;
using melleria.Messaging;
using melleria.Devices.Serial;
using melleria.PlugIn;

namespace melleria.Devices.Serial
{
    //----------------------------------------------------------------------------------
    public class ReportDevice : ReportDeviceBase
    {
        #region member variables

        /// <summary>
        /// All four fields are set only through Init, so every constructor leaves the object in the
        /// same filled state.
        /// </summary>
        string mName;
        eDeviceState mState;
        string mInfo;
        string mTarget;

        #endregion

        #region public properties
        public override string Name { get { return mName; } }
        public override eDeviceState State { get { return mState; } }
        public override string Info { get { return mInfo; } }
        public string Target { get { return mTarget; } }
        #endregion

        #region constructor and Init

        //----------------------------------------------------------------------------------
        /// <summary>
        /// create a report device with no info
        /// </summary>
        //----------------------------------------------------------------------------------
        public ReportDevice()
        {
            // The parameterless form reports cNoError with a placeholder text and an empty target.
            eDeviceState TempState = eDeviceState.cNoError;
            string TempInfo = "Dummy Info Message";

            Init(TempInfo, TempState, string.Empty);

        }
        //----------------------------------------------------------------------------------
        /// <summary>
        /// create a report device with Info
        /// </summary>
        /// <param name="Info"></param>
        //----------------------------------------------------------------------------------
        public ReportDevice(string Info)
        {
            // Without a state the report defaults to cNoError, and the target is empty rather than
            // null.
            eDeviceState TempState = eDeviceState.cNoError;
            Init(Info, TempState, string.Empty);
        }
        //----------------------------------------------------------------------------------
        /// <summary>
        /// create a report device with Info sand deviceState
        /// </summary>
        /// <param name="Info"></param>
        /// <param name="State"></param>
        //----------------------------------------------------------------------------------
        public ReportDevice(string Info, eDeviceState State)
        {
            Init(Info, State, string.Empty);
        }

        /// <summary>
        /// Only this constructor and the Int32 one set a target; the others always leave it empty.
        /// </summary>
        public ReportDevice(string Info, eDeviceState State, string Target)
        {
            Init(Info, State, Target);
        }

        //----------------------------------------------------------------------------------
        /// <summary>
        /// create a report device with Info sand deviceState
        /// </summary>
        /// <param name="Info"></param>
        /// <param name="State"></param>
        //----------------------------------------------------------------------------------
        public ReportDevice(string Info, Int32 State, string Target)
        {
            // The raw integer state is converted through GetState before it is stored.
            Init(Info, GetState(State), Target);
        }

        //----------------------------------------------------------------------------------
        /// <summary>
        /// initializes the member variables info deice state
        /// </summary>
        /// <param name="Info"></param>
        /// <param name="State"></param>
        //----------------------------------------------------------------------------------
        private void Init(string Info, eDeviceState State, string Target)
        {
            // The name comes from the runtime type, so a subclass reports its own class name
            // rather than ReportDevice.
            mName = this.GetType().Name;
            mState = State;
            mInfo = Info;
            mTarget = Target;
        }
        //----------------------------------------------------------------------------------
        /// <summary>
        /// do a safe cast of a value into an enumeration
        /// </summary>
        /// <param name="State"></param>
        /// <returns></returns>
        //----------------------------------------------------------------------------------
        private eDeviceState GetState(Int32 State)
        {
            // The cast keeps any number, whether or not eDeviceState defines it, so the stored
            // state can hold a value no enum member names.
            try { return (eDeviceState)State; }
            catch { return eDeviceState.cNoError; }
        }
        #endregion
    }
}
