using System;
using System.Threading;

using melleria.Devices.Serial;
using melleria.MM640_Config;
using melleria.PlugIn;

namespace melleria.Os32PlugIns
{
    /// <summary>
    /// The unit plug-in behind the unit pane: the serial device plug-in with its SerialControl,
    /// and the Os32FileWrapper that talks Lecom to the unit through the device's mailbox.
    /// Connecting opens the port and searches the unit on a worker thread (ping, then the unit
    /// family, code 98), as the MM640_Config plug-in does.
    /// </summary>
    public class Os32UnitPlugIn
    {
        #region Internal Variable
        private string _CompanyId = "00";
        private string _OsName = "";
        private string _OsVersion = "";
        private string _Unit = "";
        private eOs32States _State = eOs32States.Unknown;
        private SerialControl _SerialControl;
        private OsSerialDevicePlugIn _Device;
        private Os32FileWrapper _Os32Wrapper = new Os32FileWrapper();
        private UnitInfo _UnitInfoStandardVersion = new UnitInfo("StandardVersion", "StandardVersion", "98", new IsEqualityUnitFamily());
        /// <summary>
        /// Counts the connections; a search whose number is no longer current ends.
        /// </summary>
        private int _Connection = 0;
        private object _LockObject = new object();
        #endregion

        #region Properties
        public string CompanyId
        {
            get { return _CompanyId; }
            set { _CompanyId = value; }
        }

        public string OsName
        {
            get { return _OsName; }
        }

        public string OsVersion
        {
            get { return _OsVersion; }
        }

        public eOs32States State
        {
            get { return _State; }
        }

        /// <summary>
        /// The unit family read from the connected unit, empty when none is connected.
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
        }

        public OsSerialDevicePlugIn Device
        {
            get { return _Device; }
        }

        public SerialControl SerialControl
        {
            get { return _SerialControl; }
        }

        public Os32FileWrapper Os32Wrapper
        {
            get { return _Os32Wrapper; }
        }
        #endregion

        /// <summary>
        /// Raised on the worker thread when the state changes.
        /// </summary>
        public event EventHandler<ValueEventArgs<eOs32States>> StateChanged;

        public Os32UnitPlugIn(SerialControl Control)
        {
            _SerialControl = Control;
            _Device = Control.OSPlugIn;

            IFile Wrapper = _Os32Wrapper;
            _Device.Setup(ref Wrapper);
            _Device.MailBox = _Os32Wrapper.MailBox;
            _Os32Wrapper.Device = _Device;
            _UnitInfoStandardVersion.SetFileWrapper(ref _Os32Wrapper);
        }

        public void SetOSInformation(string AsmName, string AsmVersion)
        {
            _OsName = AsmName;
            _OsVersion = AsmVersion;
        }

        /// <summary>
        /// Opens the port (UI thread, the SerialControl shows its state) and starts the search.
        /// </summary>
        public void Connecting()
        {
            int Connection = Interlocked.Increment(ref _Connection);
            _Os32Wrapper.Name = _SerialControl.ISetting.UnitId;
            _SerialControl.PortOpen();
            ChangeState(eOs32States.Offline);
            Thread Search = new Thread(() => Searching(Connection));
            Search.IsBackground = true;
            Search.Start();
        }

        /// <summary>
        /// Ends a running search and releases the port.
        /// </summary>
        public void DisConnecting()
        {
            lock (_LockObject)
            {
                Interlocked.Increment(ref _Connection);
                _Unit = "";
                ChangeState(eOs32States.Unknown);
            }
            _SerialControl.PortClose();
        }

        /// <summary>
        /// Searches the unit until it answers and its family is read, or the connection ends.
        /// </summary>
        private void Searching(int Connection)
        {
            while (Connection == _Connection)
            {
                if (_Os32Wrapper.Ping() && _UnitInfoStandardVersion.Read() > 0)
                {
                    lock (_LockObject)
                    {
                        if (Connection != _Connection)
                            return;
                        _Unit = _UnitInfoStandardVersion.Value;
                        ChangeState(eOs32States.Parameter);
                    }
                    return;
                }
                Thread.Sleep(500);
            }
        }

        private void ChangeState(eOs32States NewState)
        {
            _State = NewState;
            if (StateChanged != null)
                StateChanged(this, new ValueEventArgs<eOs32States>(NewState));
        }
    }
}
