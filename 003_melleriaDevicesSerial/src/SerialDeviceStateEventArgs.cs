/*
 * Event arguments carrying one device state, which is set only at construction and is read-only
 * afterwards.
 */
using System;
using melleria.PlugIn;


namespace melleria.Devices.Serial
{
    public class SerialDeviceStateEventArgs : EventArgs
    {

        #region public properties
        public eDeviceState State { get { return _State; } }
        #endregion

        #region memeber variables
        /// <summary>
        /// Stays cNoError when the parameterless constructor is used.
        /// </summary>
        private eDeviceState _State = eDeviceState.cNoError;
        #endregion

        #region constructor
        public SerialDeviceStateEventArgs() { }
        public SerialDeviceStateEventArgs(eDeviceState State) { _State = State; }
        #endregion
    }
}
