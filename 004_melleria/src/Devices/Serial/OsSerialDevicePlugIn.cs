/*
 * Runs a request and reply exchange over one SerialPort: a background worker takes request
 * messages from a mailbox, writes the bytes of the protocol object each one carries, and posts the
 * reply, a timeout or an error message back to the same mailbox. The worker loop is a state
 * machine over _State (cCLOSE, cIDLE, cWAIT, cRESPONSE; any other state ends it). The DataReceived
 * handler and the timer handler finish a pending request by filling _ResultMsg and setting
 * _HasResponse, which the loop then picks up. _Msg, _Protocol, _ResultMsg, _IsBusy and
 * _HasResponse are shared by these handlers and the loop, partly under _lockobject. Construct with
 * a control or a port, call Setup and Open, then Start; Stop cancels the worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;

using melleria.Messaging;
using melleria.Threading;
using melleria.protocol;
using melleria.PlugIn;
using melleria.Tools;


namespace melleria.Devices.Serial
{
    public class OsSerialDevicePlugIn : IOsDevicePlugInBase, IDisposable
    {


        #region IPlugIn Members

        private string _Name;
        public string Name
        {
            set
            {
                _Name = value;
            }
            get
            {
                return _Name;
            }
        }


        private IMailBox _MailBox;
        public IMailBox MailBox
        {
            set
            {
                _MailBox= value;
            }
            get
            {
                return _MailBox;
            }
        }


        /// <summary>
        /// Expected to hold a SerialControl, since InitData, InitSerial, SetupRs232 and
        /// SaveSettings cast it to that type.
        /// </summary>
        private Form _UserControl;
        public Form Interface
        {
            set
            {
                _UserControl = value;
            }
            get
            {
                return _UserControl;
            }
        }

        #endregion

        #region Finishied Objekte


        /// <summary>
        /// True while the worker loop is past its cancel check; false once it has been cancelled or
        /// has reached a state it stops on.
        /// </summary>
        private bool _IsRunning = false;
        public bool IsRunning
        {
            get
            {
                return _IsRunning;
            }
        }


        /// <summary>
        /// Set when the loop takes a request and cleared once its result is posted or abandoned;
        /// while it is false, incoming bytes are discarded.
        /// </summary>
        private bool _IsBusy = false;
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
        }


        /// <summary>
        /// Returns true when no port is attached, and also when BytesToRead throws, as it does for
        /// a port that is not open; in that case the state also moves to cDOWN with the event
        /// raised.
        /// </summary>
        public bool IsVirtuelDevice
        {
            get
            {
                bool _result = true;
                try
                {
                    // Erstmal Sendereinheitstatusdaten anfragen
                    if (_Rs232 != null)
                    {
                        int count = _Rs232.BytesToRead; // Test auf Device
                        _result = false;
                    }
                }
                catch (Exception ex)
                {
                    string test = ex.Message;
                    OnSerialDeviceStateChanged(eDeviceState.cDOWN, true);
                }
                return (_result);
            }

        }


        public bool IsOpen
        {
            get
            {
                return (_Rs232.IsOpen);
            }
        }


        /// <summary>
        /// Set by the DataReceived or timer handler once a result is ready, and cleared by the loop
        /// in cRESPONSE after it has posted that result.
        /// </summary>
        private bool _HasResponse = false;
        public bool HasResponse
        {
            get
            {
                return _HasResponse;
            }
        }


        private eDeviceState _State = eDeviceState.cDOWN;
        public eDeviceState State
        {
            get { return (_State); }
        }


        public delegate void SerialDeviceStateChangedEventHandler(object sender, SerialDeviceStateEventArgs e);
        public event SerialDeviceStateChangedEventHandler SerialDeviceStateChanged;
        /// <summary>
        /// Acts only when the state actually changes. With WithUserInfo false the state moves
        /// silently, which the loop uses for its internal cWAIT and cRESPONSE steps. The event is
        /// raised synchronously on whichever thread made the change.
        /// </summary>
        private void OnSerialDeviceStateChanged(eDeviceState State, bool WithUserInfo)
        {
            if (_State != State)
            {
                _State = State;
                if (WithUserInfo)
                {
                    if (SerialDeviceStateChanged != null)
                    {
                        SerialDeviceStateChanged(this, new SerialDeviceStateEventArgs(_State));
                    }
                }
            }
        }



        #endregion

        #region -> Serial - Port

        private SerialPort _Rs232 = null;
        public SerialPort Rs232
        {
            get
            {
                return (_Rs232);
            }
        }


        /// <summary>
        /// Recreated on each InitSerial call; it supplies the error payloads for the device-closed,
        /// no-port and timeout replies.
        /// </summary>
        ErrorList _SerialErrorList = null;


        /// <summary>
        /// Takes the port from the SerialControl when one was given, hooks the receive and error
        /// handlers, and resets the port to the defaults; without a control _Rs232 stays null.
        /// </summary>
        private void InitSerial()
        {
            _Rs232 = null;
            _SerialErrorList = new ErrorList();
            if (_UserControl != null)
            {
                _Rs232 = ((SerialControl)_UserControl).SerialPort;
            }
            if (_Rs232 != null)
            {
                _Rs232.DataReceived += new SerialDataReceivedEventHandler(mSerialPort_DataReceived);
                _Rs232.ErrorReceived += new SerialErrorReceivedEventHandler(mSerialPort_ErrorReceived);
                // default
                SetSerialDefault();
            }
        }
 
        /// <summary>
        /// Works like the parameterless overload but with a port supplied by the caller; the ref
        /// parameter is only read.
        /// </summary>
        private void InitSerial(ref SerialPort SerialPort)
        {
            _Rs232 = null;
            _SerialErrorList = new ErrorList();
            if (SerialPort != null)
            {
                _Rs232 = SerialPort;
            }
            if (_Rs232 != null)
            {
                _Rs232.DataReceived += new SerialDataReceivedEventHandler(mSerialPort_DataReceived);
                _Rs232.ErrorReceived += new SerialErrorReceivedEventHandler(mSerialPort_ErrorReceived);
                // default
                SetSerialDefault();
            }
        }



        /// <summary>
        /// Closes the port first, because SerialPort rejects buffer size changes on an open port.
        /// The values give 9600 baud, 7 data bits, even parity and one stop bit, matching the
        /// "7Even1" default of SerialSetting. A threshold of 1 raises DataReceived as soon as any
        /// byte arrives. The port stays closed, so Open must be called again.
        /// </summary>
        public void SetSerialDefault()
        {
            if(_Rs232.IsOpen)
            {
                _Rs232.Close();
            }
            OnSerialDeviceStateChanged(eDeviceState.cCLOSE, true);
            _Rs232.BaudRate = 9600;
            _Rs232.Parity = Parity.Even;
            _Rs232.StopBits = StopBits.One;
            _Rs232.DataBits = 7;
            _Rs232.DiscardNull = false;
            _Rs232.Handshake = Handshake.None;
            _Rs232.ParityReplace = (byte)(0x3F);    // '?'
            _Rs232.ReceivedBytesThreshold = 1;
            _Rs232.Encoding = System.Text.Encoding.UTF8;
            _Rs232.ReadTimeout = 500;
            _Rs232.WriteTimeout = 500;
            _Rs232.DtrEnable = false;
            _Rs232.ReadBufferSize = 4096;
            _Rs232.WriteBufferSize = 4096;
        }



        private void DeInitSerial()
        {
            _Rs232.DataReceived -= new SerialDataReceivedEventHandler(mSerialPort_DataReceived);
            _Rs232.ErrorReceived -= new SerialErrorReceivedEventHandler(mSerialPort_ErrorReceived);
        }


        /// <summary>
        /// Returns true only when this call opened the port and moved the state to cIDLE; an
        /// already open port gives false with no state change, and a failure to open gives false
        /// with the state set to cDOWN.
        /// </summary>
        public bool Open()
        {
            bool _result = false;
            try
            {
                if (!_Rs232.IsOpen )
                {
                    _Rs232.Open();
                    OnSerialDeviceStateChanged(eDeviceState.cIDLE, true);
                    _result = true;
                }
            }
           catch (Exception ex) 
           {
                OnSerialDeviceStateChanged(eDeviceState.cDOWN, true);
           }
            return(_result);
        }

        /// <summary>
        /// Before closing, a request still waiting for its reply is answered with a device-closed
        /// error and dropped, and in cRESPONSE it waits 50 ms so the loop can post the pending
        /// result. Returns the port's IsOpen after closing, so false means the port is now closed.
        /// </summary>
        public bool Close()
        {
            if (_Rs232.IsOpen)
            {
                switch (_State)
                {
                    case eDeviceState.cWAIT:
                        string From = string.Empty;
                        string To = string.Empty;
                        if (_Msg != null)
                        {
                            From = _Msg.From;
                            To = _Msg.To;
                        }
                        // Built with the pending request's From and To when one exists, otherwise
                        // with empty strings.
                        _ResultMsg = new MessageBase(eMessagePriority.cPRIORITY_LOW, From, To, _SerialErrorList.GetError(eErrorCode.cError_Device_Close, Name));
                        _MailBox.Write(_ResultMsg);
                        lock (_lockobject)
                        {
                            _Timer.Stop();
                            _Msg = null;
                            _Protocol = null;
                            _IsBusy = false;
                            _HasResponse = false;
                        }
                        break;
                    case eDeviceState.cRESPONSE:
                        Thread.Sleep(50);
                        break;
                    case eDeviceState.cIDLE:
                        break;
                }

                _Rs232.Close();
                OnSerialDeviceStateChanged(eDeviceState.cCLOSE, true);
            }
            else
            {
                _Rs232.Close();
                OnSerialDeviceStateChanged(eDeviceState.cCLOSE, true);
            }
            return (_Rs232.IsOpen);
        }



        #region -> Serial - Port - Event - Callback


        /// <summary>
        /// The timer is stopped first so that a timeout cannot fire while the received bytes are
        /// being processed.
        /// </summary>
        private void mSerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            _Timer.Stop();
            try
            {
                if (_IsBusy && _Protocol != null)
                {
                    int numBytes = _Rs232.BytesToRead;
                    if (numBytes > 0)
                    {
                        byte[] buffer = new byte[numBytes];
                        _Rs232.Read(buffer, 0, numBytes);
                        // andere Zuordnung weil mehr Infos gebraucht werden ( UnitId )
                        eExecuteReturnCode _Code = _Protocol.Execute(buffer);
                        // The enum's default value means the reply is not yet complete, and the
                        // timer is restarted to wait for more bytes; any other value completes the
                        // request and hands its ResultData to the loop through _HasResponse.
                        if (_Code != default(eExecuteReturnCode))
                        {
                            lock (_lockobject)  // so lange alle anderen zugriffe warten sollen ..
                            {
                                _ResultMsg = new MessageBase(eMessagePriority.cPRIORITY_LOW, _Msg.From, Name, _Protocol.ResultData);
                                _Msg = null;                            
                                _Protocol = null;
                                _IsBusy = false;
                                _HasResponse = true;
                            }
                        }
                        else
                        {
                            _Timer.Start();
                        }
                    }
                }
                else
                {
                    // With no request in progress the bytes are dropped, so they cannot be taken
                    // as the reply to the next request.
                    _Rs232.DiscardInBuffer();           // etwaig angekommene Daten ignorieren
                }
            }
            catch (Exception ex)
            {
                string test = ex.Message;

                // If a request was pending it is answered with a no-port error through the normal
                // cWAIT path; otherwise the device is marked cDOWN, which ends the worker loop.
                bool _Pending = false;
                lock (_lockobject)
                {
                    if (_IsBusy && _Msg != null && _Protocol != null)
                    {
                        _ResultMsg = new MessageBase(eMessagePriority.cPRIORITY_LOW, _Msg.From, Name, _SerialErrorList.GetError(eErrorCode.cError_NoComPort, _Protocol.Name));
                        _Msg = null;
                        _Protocol = null;
                        _IsBusy = false;
                        _HasResponse = true;
                        _Pending = true;
                    }
                }
                if (!_Pending)
                {
                    OnSerialDeviceStateChanged(eDeviceState.cDOWN, true);
                }
            }
        }

        private void mSerialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            switch (e.EventType)
            {
                case SerialError.RXOver: break;
                case SerialError.Overrun:  break;
                case SerialError.RXParity:  break;
                case SerialError.Frame:  break;
            }
        }

        #endregion

        #endregion


        private melleria.MM640_Config.Os32FileWrapper mOs32Wrapper = new MM640_Config.Os32FileWrapper();

        public OsSerialDevicePlugIn()
        {
            // if not defined set default Name
            InitData(GetType().Name, null);
        }
        
        public OsSerialDevicePlugIn(string Name)
        {
            InitData(Name, null);
        }
        
        public OsSerialDevicePlugIn(string Name, Form Control)
        {
            InitData(Name, Control);
        }
        
        /// <summary>
        /// InitSerial(ref) is used only when InitData found no port in the control, so a control's
        /// port takes precedence over the one passed in.
        /// </summary>
        public OsSerialDevicePlugIn(string Name, Form Control, ref SerialPort SerialPort)
        {
            InitData(Name, Control);
            if (_Rs232 == null)
            {
                InitSerial(ref SerialPort);
            }
        }


        /// <summary>
        /// Order matters: the worker is created after _Name is set because it receives Name, and
        /// the timer is created last; the serial handlers that use the timer only run once the port
        /// has been opened.
        /// </summary>
        private void InitData(string Name, Form Control)
        {
            _Name = Name;
            _UserControl = (SerialControl)Control;
            InitThreading();
            InitSerial();
            InitTimer();
        }

        #region IDisposable Members
        
        ~OsSerialDevicePlugIn()
        {
            // instance will be deleted by gc
            // resources not released with Dispose()
            Dispose();
        }

        public void Dispose()
        {
            // calls Dispose(disposing=true)
            Dispose(true);
            // and tells gc, that this object doesn't need destructor
            GC.SuppressFinalize(this);
        }

        private bool _disposed = false;
        /// <summary>
        /// Disposes the worker and the file wrapper once; the _disposed flag makes later calls do
        /// nothing. The serial port itself is left as it is.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Release managed resources
                    if (_Worker != null)
                    {
                        _Worker.Dispose();
                    }
                    if (mOs32Wrapper != null)
                    {
                        mOs32Wrapper.Dispose();
                    }}
                // release unmanaged resources
                _Worker = null; _disposed = true;
            }
        }

        #endregion

        #region Threading

        public bool IsWorking
        {
            get
            {
                return (_Worker.IsBusy);    // none IsRunning !!!
            }
        }

        /// <summary>
        /// The last result built by the loop or by the handlers; it is null after a failed write,
        /// because that path posts the result and then clears it.
        /// </summary>
        public IMessageBase Response
        {
            get
            {
                return (_ResultMsg);
            }
        }

        private Object _lockobject;
        private BgW _Worker;

        #region Init-Objects

        /// <summary>
        /// Progress reports are enabled here; ReportUserInfo sends nothing without that flag.
        /// </summary>
        private void InitThreading()
        {
            _lockobject = new object();
            _Worker = new BgW(CallBack, Name);
            _Worker.WorkerSupportsCancellation = true;
            _Worker.WorkerReportsProgress = true;
        }

        #endregion

        #region Threading - Event

        /// <summary>
        /// Forwards subscriptions to the worker; the reports carry a ReportDevice as their user
        /// state with a percentage of 0.
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged
        {
            add
            {
                _Worker.ProgressChanged += value;
            }
            remove
            {
                _Worker.ProgressChanged -= value;
            }
        }

        /// <summary>
        /// Reports "Open" or "Close" once at start, then loops until it is cancelled or _State
        /// leaves the four handled states. A typical pass for one request: cIDLE takes the message
        /// and writes it, moving to cWAIT; a handler sets _HasResponse; cWAIT moves to cRESPONSE;
        /// cRESPONSE posts _ResultMsg and returns to cIDLE.
        /// </summary>
        private void CallBack(object sender, DoWorkEventArgs e)
        {
            bool IsOk = true;

            // start State

            if (_State == eDeviceState.cCLOSE )
            {
                ReportUserInfo("Close", "tssLabelState");
            }
            else
            {  
                ReportUserInfo("Open", "tssLabelState");  
            }

            while (IsOk)
            {
                // die abfrage muss nicht zwangsweise hier sein ...
                if (_Worker.CancellationPending)
                {
                    _IsRunning = false;
                    e.Cancel = true;
                    IsOk = false;
                }
                else
                {
                    _IsRunning = true;
                    switch (_State)
                    {
                        case eDeviceState.cCLOSE:
                            // While closed, every queued request is answered at once with a
                            // device-closed error carrying the request's From and To, so senders
                            // are not left waiting; otherwise the loop sleeps 10 ms per pass.
                            if (_MailBox != null)
                            {
                                if (!_MailBox.IsEmpty)
                                {
                                    _Msg = (MessageBase)_MailBox.Read(1);
                                    _ResultMsg = new MessageBase(eMessagePriority.cPRIORITY_LOW, _Msg.From, _Msg.To, _SerialErrorList.GetError(eErrorCode.cError_Device_Close, Name));
                                    _MailBox.Write(_ResultMsg);
                                }
                                else
                                { Thread.Sleep(10); }
                            }
                            else
                            { Thread.Sleep(10);  }
                            break;

                        case eDeviceState.cIDLE:
                            if (_MailBox != null)
                            {
                                if (!_MailBox.IsEmpty)
                                {
                                    // Marked busy before the write, so bytes arriving right after
                                    // it are not discarded by the DataReceived handler.
                                    _IsBusy = true;
                                    _Msg = (MessageBase)_MailBox.Read(1);
                                    // The message's Data must be a ProtocolBase; its Msg bytes are
                                    // written as one block.
                                    _Protocol = (ProtocolBase)_Msg.Data;
                                    try
                                    {
                                        _Rs232.Write(_Protocol.Msg, 0, _Protocol.Msg.Length);
                                        // The state moves to cWAIT silently, so no event is raised
                                        // for each request, and the timer is started only after
                                        // that move.
                                        OnSerialDeviceStateChanged(eDeviceState.cWAIT, false);
                                        _Timer.Start();
                                    }
                                    catch (Exception ex)
                                    {
                                        string test = ex.Message;
                                        // A failed write is classified by CheckCurrentPort: 1
                                        // (port listed but closed) gives a device-closed error and
                                        // cCLOSE; 0 or any other code gives a no-port error and
                                        // cDOWN, which ends the loop on its next pass.
                                        int _Result = CheckCurrentPort();
                                        if (_Result == 0)
                                        {
                                            _ResultMsg = new MessageBase(eMessagePriority.cPRIORITY_LOW, _Msg.From, _Msg.To, _SerialErrorList.GetError(eErrorCode.cError_NoComPort, Name));
                                            OnSerialDeviceStateChanged(eDeviceState.cDOWN, true);
                                        }
                                        else
                                        {
                                            if (_Result == 1)        
                                            {
                                                _ResultMsg = new MessageBase(eMessagePriority.cPRIORITY_LOW, _Msg.From, _Msg.To, _SerialErrorList.GetError(eErrorCode.cError_Device_Close, Name));
                                                OnSerialDeviceStateChanged(eDeviceState.cCLOSE, true); 
                                            }
                                            else
                                            {
                                                _ResultMsg = new MessageBase(eMessagePriority.cPRIORITY_LOW, _Msg.From, _Msg.To, _SerialErrorList.GetError(eErrorCode.cError_NoComPort, Name));
                                                OnSerialDeviceStateChanged(eDeviceState.cDOWN, true); 
                                            }
                                        }
                                        _MailBox.Write(_ResultMsg);
                                        _IsBusy = false;
                                        _ResultMsg = _Msg = null;
                                    }
                                }
                                else
                                {
                                    // With nothing queued, the port is checked on each pass: 2
                                    // keeps the state, 1 moves to cCLOSE, and 0 or a negative code
                                    // moves to cDOWN, so a port that disappears is noticed without
                                    // any request.
                                    int _Result = CheckCurrentPort();
                                    switch (_Result )
                                    {
                                        case 2:
                                            OnSerialDeviceStateChanged(_State, false);
                                            break;
                                        case 1:
                                            OnSerialDeviceStateChanged(eDeviceState.cCLOSE, true); 
                                            break;
                                        case 0:
                                            OnSerialDeviceStateChanged(eDeviceState.cDOWN, true); 
                                            break;
                                        default:
                                            OnSerialDeviceStateChanged(eDeviceState.cDOWN, true); 
                                            break;
                                    }
                                }
                            }
                            else
                            { Thread.Sleep(1);  }
                            break;

                        case eDeviceState.cWAIT:
                            // Waits in 1 ms steps; the loop never reads the port itself and only
                            // watches the flag set by the receive and timer handlers.
                            if ( _HasResponse )
                            {
                                OnSerialDeviceStateChanged(eDeviceState.cRESPONSE, false);
                            }
                            else
                            { Thread.Sleep(1);  }
                            break;
                       
                        case eDeviceState.cRESPONSE:
                            // Normal results are posted here on the worker thread and not in the
                            // handlers; the flags are reset before returning to cIDLE for the next
                            // request.
                            _MailBox.Write(_ResultMsg);
                            _IsBusy = false;
                            _HasResponse = false;
                            _Msg = null;
                            OnSerialDeviceStateChanged(eDeviceState.cIDLE, false);
                            break;

                        // Reached for cDOWN or any other unhandled state: the loop reports "Down"
                        // and stops, and Start must be called again to resume.
                        default:
                            IsOk = false;
                            ReportUserInfo("Down", "tssLabelState");
                            _IsRunning = false;
                            e.Cancel = true;
                            IsOk = false;
                            break;
                    }
                    if (!IsOk) break;
                }           
            }
        }

        /// <summary>
        /// Sends the text, the current state and the name of the target label together in one
        /// ReportDevice object.
        /// </summary>
        private void ReportUserInfo(string Text, string Target)
        {
            // test ist an verschiedenen stellen zugriffe mit mehreren 
            // parameterinfos nötig
            if (_Worker.WorkerReportsProgress)
            {
                ReportDevice _Report = new ReportDevice(Text, _State, Target);
                _Worker.ReportProgress(0, _Report);
            }
        }

        #endregion

        #endregion


        #region Protokoll

        /// <summary>
        /// State of the single request in progress: the queued message, the protocol object taken
        /// from its Data, and the result to post.
        /// </summary>
        private MessageBase _Msg;
        private ProtocolBase _Protocol;
        private IMessageBase _ResultMsg;

        #endregion


        private MyTimer _Timer;

        #region Init-Objects

        private void InitTimer()
        {
            _Timer = new MyTimer();
            _Timer.OnTime += new EventHandler(OnTime);
        }

        #endregion

        #region Timer - Events

        /// <summary>
        /// Fires when no complete reply arrived before the timer ran out. If no bytes are waiting,
        /// the request is finished with a timeout error. If bytes are waiting, nothing is done here
        /// and the DataReceived handler either finishes the request or restarts the wait.
        /// </summary>
        private void OnTime(object sender, EventArgs e)
        {
            _Timer.Stop();
            // _Protocol ist im Autolock
            try
            {
                if (_Rs232.BytesToRead == 0)
                {
                    lock (_lockobject)  // so lange alle anderen zugriffe warten sollen ..
                    {
                        _ResultMsg = new MessageBase(eMessagePriority.cPRIORITY_LOW, _Msg.From, Name, _SerialErrorList.GetError(eErrorCode.cError_TimeOut, _Protocol.Name));
                        _Msg = null;
                        _Protocol = null;
                        _IsBusy = false;
                        _HasResponse = true;
                    }
                }
            }
            catch (Exception ex)
            {
                string test = ex.Message;
                // An error here, such as a port that has been closed, still sets _HasResponse so
                // the loop does not stay in cWAIT; the no-port error is built only while the
                // request is still present.
                lock (_lockobject)  // so lange alle anderen zugriffe warten sollen ..
                {
                    if (_Msg != null && _Protocol != null)
                    {
                        _ResultMsg = new MessageBase(eMessagePriority.cPRIORITY_LOW, _Msg.From, Name, _SerialErrorList.GetError(eErrorCode.cError_NoComPort, _Protocol.Name));
                    }
                    _Msg = null;
                    _Protocol = null;
                    _IsBusy = false;
                    _HasResponse = true;
                }
            }
        }

        #endregion


        public bool Setup(Object Setting)
        {
            // Matches the exact runtime type name, so only a SerialSetting itself is accepted and
            // anything else returns false.
            if (Setting.GetType().Name == "SerialSetting" )
            {
                return (Setup((SerialSetting)Setting));
            }
            return (false);
           
        }
 
        public bool Setup(SerialSetting Setting)
        {
            return (SetupRs232(Setting));
        }

        /// <summary>
        /// Closes the port and moves to cCLOSE before applying the port name, the baud rate and the
        /// three values parsed from Setting. The port is left closed, so Open must be called
        /// afterwards. Any exception, for example int.Parse on a baud rate such as "abc", returns
        /// false and keeps the values applied so far.
        /// </summary>
        private bool SetupRs232(SerialSetting Setting)
        {
            bool _result = false;
            try 
            {
                if (_Rs232.IsOpen)
                {
                    _Rs232.Close();
                }
                OnSerialDeviceStateChanged(eDeviceState.cCLOSE, true);
                _Rs232.PortName = Setting.PortName;
                _Rs232.BaudRate = int.Parse(Setting.BaudRate);
                _Rs232.Parity = GetParity(Setting.Setting);
                _Rs232.StopBits = GetStopBits(Setting.Setting);
                _Rs232.DataBits = GetDataBits(Setting.Setting);
            
                // The setting is saved through the control and its text shown (e.g. "COM1:
                // 9600,7Even1") only after the port has accepted the values.
                SerialControl _SerialControl = (SerialControl)_UserControl;
                _SerialControl.UpdateAndSaveCurrentSettings(Setting);
                _SerialControl.UpdateUserInfoConfig(Setting.ToString());
                return (true);
            }
            catch (Exception ex) 
            {
                string test = ex.Message;
            }
            return (_result);
        }

        /// <summary>
        /// Saves through the control without touching the port; a value that is not a SerialSetting
        /// makes the cast throw and returns false.
        /// </summary>
        public bool SaveSettings(Object Setting)
        {
            try
            {
                SerialSetting _Setting = (SerialSetting)Setting;
                SerialControl _SerialControl = (SerialControl)_UserControl;
                _SerialControl.UpdateAndSaveCurrentSettings(_Setting);
                return (true);
            }
            catch (Exception ex)
            {
                string test = ex.Message;
                return (false);
            }
        }

        #region HelperMethoden

        /// <summary>
        /// Strips the first and last character and matches the rest: "7Odd1" gives "Odd". Strings
        /// of two characters or fewer, or an unknown middle part such as "even" in lower case, keep
        /// Even.
        /// </summary>
        private Parity GetParity(string Setting )
        {
            Parity _result = Parity.Even;
            if (Setting != null && Setting.Length > 2 )
            {
                string _Set = Setting;
                _Set = _Set.Remove(0, 1);
                _Set = _Set.Substring(0, _Set.Length - 1);
                switch (_Set)
                {
                    case "Even": _result = Parity.Even; break;
                    case "Odd": _result = Parity.Odd; break;
                    case "None": _result = Parity.None; break;
                    case "Mark": _result = Parity.Mark; break;
                    case "Space": _result = Parity.Space; break;
                    default: break;
                }
            }
            return (_result);
        }

        /// <summary>
        /// Reads the last character: "8None2" gives Two; anything other than "1" or "2" keeps One.
        /// </summary>
        private StopBits GetStopBits(string Setting)
        {
            StopBits _result = StopBits.One;
            if (Setting != null && Setting.Length > 2)
            {
                string _Set = Setting.Substring(Setting.Length - 1, 1);
                switch (_Set)
                {
                    case "1": _result = StopBits.One; break;
                    case "2": _result = StopBits.Two; break;
                    default: break;
                }
            }
            return (_result);
        }

        /// <summary>
        /// Reads the first character: "8None2" gives 8; anything other than 5 to 8 keeps 7.
        /// </summary>
        private int GetDataBits(string Setting)
        {
            int _result = 7;
            if (Setting != null && Setting.Length > 2)
            {
                string _Set = Setting.Substring(0, 1);
                switch (_Set)
                {
                    case "5": _result = 5; break;
                    case "6": _result = 6; break;
                    case "7": _result = 7; break;
                    case "8": _result = 8; break;
                    default: break;
                }
            }
            return (_result);
        }

        #endregion

        private IOsDevicePlugInBase mDevice;
        /// <summary>
        /// A non-null device is handed the file wrapper through its Setup(ref IFile), and the
        /// wrapper is then pointed at the device; null only clears the wrapper's device.
        /// </summary>
        public IOsDevicePlugInBase Device
        {
            get
            {
                return (mDevice);
            }
            set
            {
                mDevice = value;
                if (value != null)
                {
                    IFile _File = mOs32Wrapper;
                    mDevice.Setup(ref _File);
                }

                mOs32Wrapper.Device = value;
            }
        }

        #region IFile - Methoden - Eigenschaften

        public melleria.MM640_Config.Os32FileWrapper Os32Wrapper
        {
            get { return (mOs32Wrapper); }
        }

        /// <summary>
        /// Reads and writes the name of the file given to Setup(ref IFile); without one the getter
        /// returns an empty string and the setter does nothing.
        /// </summary>
        public string FileName
        {
            set
            {
                if (_IFile != null)
                {
                    _IFile.Name = value;
                    
                }
            }
            get
            {
                if (_IFile != null)
                {
                    return (_IFile.Name);
                }
                return (string.Empty);
            }
        }
    
        public Boolean Setup(ref IFile Data)
        {
            _IFile = Data;
            return (true);
        }
        #endregion

        #region IFile

        private IFile _IFile;   // file wrapper

        /// <summary>
        /// Ignores a null or empty name; unlike FileName it has no null check, so Setup(ref IFile)
        /// must have been called first.
        /// </summary>
        public void Update(String FileName)
        {
            if (!string.IsNullOrEmpty(FileName ))
            {
                _IFile.Name = FileName;
            }
        }

        /// <summary>
        /// True only when a file is set and its Read returns more than zero.
        /// </summary>
        private bool DummyExecute(string DummySource)
        {
            if (_IFile == null)
            {  return (false); }
            if (_IFile.Read() > 0)
            { return (true); }
            return (false);
        }

        #endregion


        #region überwachung der plugged_In Devices

        /// <summary>
        /// Two more codes exist besides those listed below: -1 when the system lists no ports at
        /// all and -2 when the lookup throws. Names are compared with Equals, so their case must
        /// match exactly.
        /// </summary>
        private int CheckCurrentPort()
        {
            // 0 = Device not plugged_in
            // 1 = Device is plugged_in and Device is Stop
            // 2 = Device is plugged_in and Device is Start
           
            try
            {
                string _Current = _Rs232.PortName;
                string[] _ComPorts = SerialPort.GetPortNames();
                if (_ComPorts == null)
                    return ( -1);

                if (_ComPorts.Length == 0 )
                    return (-1);

                for (int i = 0; i < _ComPorts.Length; i++)
                {
                    if (_ComPorts[i].Equals(_Current))
                    {
                        if (_Rs232.IsOpen)
                        {
                            return (2);
                        }
                        else
                        {
                            return (1);
                        }
                    }
                }
                return (0);
            }
            catch (Exception ex)
            {
                string test = ex.Message;
            }
            return (-2);
        }

        #endregion


        #region IDevicePlugIn Members
       
       
        /// <summary>
        /// Starts only when the worker is idle. With an open port the loop begins in cIDLE and the
        /// call returns true; with a closed port the loop still starts, in cCLOSE, where requests
        /// get device-closed errors, but the call returns false. A running worker gives false with
        /// no change.
        /// </summary>
        public bool Start()
        {
            if (!_Worker.IsBusy)
            {
                if (_Rs232.IsOpen)
                {
                    OnSerialDeviceStateChanged(eDeviceState.cIDLE, true);
                    _Worker.RunWorkerAsync(this);
                    return (true);
                }
                else
                {
                    OnSerialDeviceStateChanged(eDeviceState.cCLOSE, true);
                    _Worker.RunWorkerAsync(this);
                    return (false);
                }
            }
            return (false);
        }

        /// <summary>
        /// Only asks for cancellation; the loop sees the request at the top of its next pass and
        /// stops with _IsRunning false.
        /// </summary>
        public void Stop()
        {
            _Worker.CancelAsync();
        }

        
        #endregion


    }
}
