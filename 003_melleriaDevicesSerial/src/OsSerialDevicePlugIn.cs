/*
 * Drives one serial port as a message-driven device plug-in. Start runs CallBack on the worker,
 * and each pass handles one step of a state machine kept in the static _State. A step takes a
 * request from the mailbox and writes the protocol's bytes, or in WAIT polls flags that the
 * serial-port handlers and the timeout timer set from their own threads, together with _ResultMsg,
 * partly under _lockobject. The nested SerialPortChecker turns WM_DEVICECHANGE messages, which the
 * host must pass to ProcessWindowsMessage, into events queued in _MailBoxDeviceInfo.
 * CheckConnectedDevices reads those events to move the loop between ERROR, NoComPort, CLOSE,
 * AutoReConnect, Open and UNKNOWN.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using melleria.PlugIn;
using melleria.protocol;
using melleria.Messaging;
using melleria.Threading;
namespace melleria.Devices.Serial
{
    using unsignedint = System.UInt32;
    using unsignedlong = System.UInt32;
    using unsignedchar = System.Byte;

    /// <summary>
    /// The plug-in owns one SerialPort (_Rs232), one worker that runs CallBack, one timeout timer
    /// and one SerialPortChecker. Callers configure it through Setup or GetNewSetting, open the
    /// port with Open or let AutoReConnect do so, call Start, and exchange requests and replies
    /// through MailBox. _State, _Msg, _Protocol and _Timer are static, so every instance of the
    /// class reads and writes the same copies of them.
    /// </summary>
    public class OsSerialDevicePlugIn : IOsDevicePlugInBase, IOsPlugInBase, IDisposable
    {
        #region OsSerialDevicePlugIn members
        #region Serial device data
        /// <summary>
        /// Set true at the top of each CallBack pass and false when the loop ends, so it tells
        /// whether the worker loop is currently running.
        /// </summary>
        private bool _IsRunning = false;
        /// <summary>
        /// True from the moment a protocol request is taken in the Open state until the
        /// ErrorOccurred step posts its reply; DataReceived and ErrorReceived build a reply only
        /// while it is true.
        /// </summary>
        private bool _IsBusy = false;
        /// <summary>
        /// Set by DataReceived once the protocol reports a finished answer; the WAIT step reads it
        /// and moves on to ErrorOccurred, which posts the reply and clears the flag.
        /// </summary>
        private bool _HasResponse = false;
        /// <summary>
        /// Static, so shared by all instances; it starts as ERROR until something changes it, and
        /// Start sets Open right after launching the loop.
        /// </summary>
        private static eDeviceState _State = eDeviceState.ERROR;
        /// <summary>Separates error reporting of the serial device plugin from other plugins or software modules. </summary>
        private ErrorList _SerialErrorList = new ErrorList();
        /// <summary>
        /// Replaced by a new SerialPort in the NoComPort step and in DestroySerial, so a caller
        /// that keeps the object from the Rs232 property can end up holding a discarded port; each
        /// replacement attaches the two event handlers again.
        /// </summary>
        private SerialPort _Rs232 = new SerialPort();
        #endregion

        #region Further data
        /// <summary> Is - if necessary - set in mSerialPort_ErrorReceived and reset if communication restarts.
        /// </summary>
        private bool _IsAnErrorOccurred = false;

        #region IDisposable members

        /// <summary>
        /// Guards Dispose(bool) so that its work runs once.
        /// </summary>
        private bool _disposed = false;

        #endregion

        /// <summary>
        /// The request currently being handled; written by GetMessageFromMailbox through ref, read
        /// by the serial handlers and OnTime to address replies, and cleared once a request is
        /// finished.
        /// </summary>
        private static MessageBase _Msg = null;
        /// <summary>
        /// The protocol object taken from the current request's Data; its Msg bytes are written to
        /// the port and its Execute method judges the incoming bytes.
        /// </summary>
        private static ProtocolBase _Protocol = null;
        /// <summary>
        /// Counter behind GetNextMessageId; outgoing requests and log entries take their ids from
        /// it.
        /// </summary>
        private ulong _MessageId = 0;
        #endregion

        #region Plugin base class members
        /// <summary>
        /// The worker whose work method is CallBack; Start, Stop, IsWorking and ReportUserInfo all
        /// go through it.
        /// </summary>
        private BgW _Worker = null;
        /// <summary>
        /// The reply waiting to be posted. DataReceived, ErrorReceived or OnTime build it for a
        /// pending request, the ErrorOccurred step writes it to the mailbox and then clears it;
        /// other paths build it and post it at once.
        /// </summary>
        private IMessageBase _ResultMsg = null;
        private string _Name;
        private IMailBox _MailBox;
        private SerialControl _UserControl;
        /// <summary>
        /// Set by OnTime when no bytes arrived in time, or when OnTime itself fails during a
        /// request; the WAIT step treats it like a finished answer and posts the timeout reply.
        /// </summary>
        private bool _HasTimeOut = false;
        /// <summary>
        /// True when the runtime is Mono, detected by whether the type Mono.Runtime can be loaded;
        /// several serial-port settings and the polling in the WAIT step depend on it.
        /// </summary>
        private static readonly bool _IsMono = Type.GetType("Mono.Runtime") != null;
        
        #endregion
        #region object data
        /// <summary>
        /// Created in InitThreading; it guards building _ResultMsg together with the request flags,
        /// so a handler thread and the worker do not interleave those writes.
        /// </summary>
        private object _lockobject;
        /// <summary>
        /// Static and replaced by InitTimer on each construction; it is opened after every write,
        /// closed at the start of DataReceived, and its OnTime callback builds the timeout reply.
        /// </summary>
        private static MyTimer _Timer;
        /// <summary>
        /// Holds a copy of _ComSetting taken by SetupConfig_Init, so that SetupConfig_Standard can
        /// return to it afterwards.
        /// </summary>
        private SerialSetting _LastComSetting = new SerialSetting("LastComSetting");
        /// <summary>
        /// The working setting: port name, baud rate, the combined data/parity/stop string read by
        /// GetDataBits, GetParity and GetStopBits, and a unit id.
        /// </summary>
        private SerialSetting _ComSetting = new SerialSetting("ComSetting", "Com1", "9600", "7even1", false);
        /// <summary>
        /// Used by SetupConfig_Init; its port name is overwritten with the name of the port in use
        /// before it is applied, so only its baud rate and bit setting matter.
        /// </summary>
        private SerialSetting _InitSetting = new SerialSetting("InitSetting", "Com1", "9600", "8even1", false);
        /// <summary>
        /// Set through Setup(ref IFile); FileName and Update read and write its Name.
        /// </summary>
        private IFile _IFile = null;
        #endregion
        #region safetymodule
        bool _IsSafetyUnit = false;
        #endregion
        #region USB device changing stuff
        /// <summary>
        /// Registers for device notifications in InitData, turns device arrivals and removals into
        /// DeviceChangeEvent, and builds the list of available ports.
        /// </summary>
        private SerialPortChecker _PortChecker = new SerialPortChecker();
        /// <summary>
        /// Serializes writers to _MailBoxDeviceInfo when device-change events arrive.
        /// </summary>
        private object _PortCheckerLock = new object();
        /// <summary>
        /// When true and the control is hidden, the CLOSE and NoComPort steps hand over to
        /// AutoReConnect, which opens the port without any user action.
        /// </summary>
        private bool _IsAutoReconnect = false;
        /// <summary>
        /// Public delegate field, raised by the IsAutoReconnect setter with the new value.
        /// </summary>
        public EventHandler<ValueEventArgs<bool>> AutoReconnectChanged;

        /// <summary>
        /// Queue between the device-change event, raised on the thread that pumps window messages,
        /// and the worker loop; CheckConnectedDevices reads one entry per pass.
        /// </summary>
        MailBoxBase _MailBoxDeviceInfo = new MailBoxBase();
        #endregion
        #endregion

        /// <summary>
        /// Uses the class name as plug-in name and passes no control; with a null control
        /// RegisterForDeviceChange returns false, so no device notifications are registered.
        /// </summary>
        public OsSerialDevicePlugIn()
        {
            InitData(GetType().Name, null, null);
        }

        /// <summary>
        /// The control must be a SerialControl; InitData casts it, and any other type raises
        /// InvalidCastException.
        /// </summary>
        public OsSerialDevicePlugIn(string Name, UserControl Control, SerialSetting ComSetting)
        {
            InitData(Name, Control, ComSetting);
        }

        /// <summary>
        /// The order matters. _Name is set before InitThreading hands Name to the worker, the port
        /// is configured and its handlers attached before anything can open it, and the checker is
        /// registered with the control before InitPortChecker subscribes to its event. When
        /// ComSetting is null the built-in "ComSetting" default stays. Either way the port itself
        /// keeps the values from InitSerial, not those of _ComSetting, until Setup runs.
        /// </summary>
        private void InitData(string Name, UserControl Control, SerialSetting ComSetting)
        {
            _Name = Name;
            // A null Control stays null after the cast, which is how the parameterless constructor
            // gets through.
            _UserControl = (SerialControl)Control;
            if (ComSetting != null)
            {
                _ComSetting = ComSetting;
            }
            InitSerial();
            InitThreading();
            InitTimer();
            // Needs the control's window handle. Without a control the registration returns false
            // and device events never arrive, but polling the port list in the ERROR step still
            // works.
            _PortChecker.RegisterForDeviceChange(true, _UserControl);
            InitPortChecker();
        }
        /// <summary>
        /// The finalizer calls the public Dispose, so the same Dispose(true) path that stops the
        /// worker and releases the checker runs here.
        /// </summary>
        ~OsSerialDevicePlugIn()
        {
            Dispose();
        }

        #region IOsPlugInBase members
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// Must be set before requests can be handled: GetMessageFromMailbox returns false while it
        /// is null, and replies are written to it.
        /// </summary>
        public IMailBox MailBox
        {
            get
            {
                return _MailBox;
            }
            set
            {
                _MailBox = value;
            }
        }

        /// <summary>
        /// The setter casts to SerialControl, so any other control type raises
        /// InvalidCastException.
        /// </summary>
        public UserControl Interface
        {
            get
            {
                return _UserControl;
            }
            set
            {
                _UserControl = (SerialControl)value;
            }
        }

        /// <summary>
        /// Read-only view of _IsRunning, which CallBack maintains.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return _IsRunning;
            }
        }

        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
        }

        /// <summary>
        /// Probes the port by reading BytesToRead. If that succeeds the device counts as real and
        /// the result is false. If _Rs232 is null, or the read throws (SerialPort throws when the
        /// port is not open), the result is true, and a throw also moves the state to ERROR.
        /// </summary>
        public bool IsVirtuelDevice
        {
            get
            {
                bool isVirtuel = true;
                // Starts at true so that a missing port object counts as virtual.
                try
                {
                    if (_Rs232 != null)
                    {
                        int count = _Rs232.BytesToRead;
                        isVirtuel = false;
                    }
                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                    OnSerialDeviceStateChanged(eDeviceState.ERROR);
                }
                return isVirtuel;
            }
        }

        /// <summary>
        /// Reflects the current _Rs232 object, which may have been replaced since the last call.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return _Rs232.IsOpen;
            }
        }

        public bool HasResponse
        {
            get
            {
                return _HasResponse;
            }
        }

        /// <summary>
        /// Returns the static state shared by every instance.
        /// </summary>
        public eDeviceState State
        {
            get
            {
                return _State;
            }
        }

        /// <summary>
        /// Raises StateChanged and logs only when the state really changes; setting the same state
        /// twice is silent. It runs on whichever thread calls it, so StateChanged subscribers can
        /// be called from the worker, from a serial-port event thread, or from any caller of Open,
        /// Close or Setup.
        /// </summary>
        private void OnSerialDeviceStateChanged(eDeviceState State)
        {
            if (_State != State)
            {
                eDeviceState lastState = _State;
                _State = State;
                OnDevLogging("OsSerialDevicePlugIn", new TimeStamp(), "OnSerialDeviceStateChanged", _State.ToString(), "State change: " + lastState.ToString() + "=>" + _State.ToString());
                OnStateChanged(new SerialDeviceStateEventArgs(_State));
            }
        }
        #endregion

        #region IOsSerialDevicePlugIn members
        /// <summary>
        /// General serial port data
        /// </summary>
        #region serial port data
        public SerialPort Rs232
        {
            // Exposes the live port object; the NoComPort step and DestroySerial replace it, so
            // callers should read it again rather than keep it.
            get { return _Rs232; }
        }
        /// <summary>
        /// The defaults are 9600 baud, 7 data bits, even parity, one stop bit, no handshake and
        /// UTF-8. Each call attaches the two event handlers again, and in the code here it runs
        /// only for a freshly created SerialPort: once from InitData and once after new SerialPort
        /// in the NoComPort step.
        /// </summary>
        private void InitSerial()
        {
            _Rs232.BaudRate = 9600;
            _Rs232.Parity = Parity.Even;
            _Rs232.StopBits = StopBits.One;
            _Rs232.DataBits = 7;
            // Mono does not implement DiscardNull, ParityReplace and ReceivedBytesThreshold (they
            // throw NotImplementedException); the values set here are SerialPort's defaults.
            if (!_IsMono)
            {
                _Rs232.DiscardNull = false;
                _Rs232.ParityReplace = (byte)'?';
                _Rs232.ReceivedBytesThreshold = 1;
            }
            _Rs232.Handshake = Handshake.None;
            _Rs232.Encoding = Encoding.UTF8;
            _Rs232.ReadTimeout = 1000;      // Lese-Timeout (in ms)
            _Rs232.WriteTimeout = 500;      // Schreib-Timeout (in ms)
            _Rs232.DtrEnable = false;
            _Rs232.RtsEnable = false;
            _Rs232.ReadBufferSize = 4096;
            _Rs232.WriteBufferSize = 4096;  // same as the default size (4096)
            // Both handlers run on a thread owned by SerialPort, not on the worker, which is why
            // they share state with CallBack through flags and _lockobject.
            _Rs232.DataReceived += new SerialDataReceivedEventHandler(mSerialPort_DataReceived);
            _Rs232.ErrorReceived += new SerialErrorReceivedEventHandler(mSerialPort_ErrorReceived);
        }

        #region Eventhandler
        /// <summary>Eventhandler called, if there are any data in the receive buffer.</summary>
        /// <param name="sender">_Port_DataReceived object</param>
        /// <param name="e">serial-event argument</param>
        private void mSerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // The timer is stopped first so that OnTime cannot declare a timeout while this batch
            // is being judged; the zero-result branch opens it again.
            _Timer.Close();

            // Drains every waiting byte, then decides by _State. In WAIT with a pending request
            // and no timeout or error yet, the bytes go to _Protocol.Execute. A non-zero result
            // counts as a complete answer: the reply is built from ResultData and _HasResponse is
            // set for the worker. Zero means more bytes are needed, so the timer is restarted.
            // Bytes arriving in any other situation are read, logged as unknown and dropped. On
            // Mono the worker calls this method itself with e null, which does no harm because e
            // is not read.
            try
            {
                // BytesToRead is read once; bytes arriving after that are left for the next
                // DataReceived event or the next Mono poll.
                int count = _Rs232.BytesToRead;             // bisher vorrätige Bytes lesen
                byte[] data = null;

                // With no bytes waiting, data stays null; every later use of data sits behind
                // count > 0.
                if (count > 0)
                {
                    data = new byte[count];
                    _Rs232.Read(data, 0, count);
                }

                switch (_State)
                {
                    case eDeviceState.WAIT:
                        // Each condition blocks a late or duplicate answer: a reply already set by
                        // a timeout or a line error must not be replaced, and without _Msg or
                        // _Protocol there is no request to answer.
                        if (_IsBusy && _Msg != null && _Protocol != null && !_HasTimeOut && !_IsAnErrorOccurred)
                        {
                            if (count > 0)
                            {
                                // Execute can be fed several batches for one request. If an answer
                                // arrives as 6 and then 4 bytes and Execute returns 0 for the
                                // first batch, the timer restarts, and the second batch gets
                                // another call.
                                int ResultCode = _Protocol.Execute(data);
                                if (ResultCode != 0)
                                {
                                    // The reply is built and _HasResponse set under the lock
                                    // shared with OnTime and ErrorReceived, so only one of them
                                    // writes _ResultMsg at a time.
                                    lock (_lockobject)
                                    {
                                        //========================= for Logging =============================
                                        _Msg.LogTime.SetEndTime();
                                        //========================= for Logging =============================
                                        _ResultMsg = new MessageBase(
                                            eMessagePriority.cPRIORITY_NORMAL,
                                            _Msg.From,
                                            Name,
                                            _Protocol.ResultData,
                                            _Msg.MessageId
                                            );
                                        // The reply carries the request's start and end times, so
                                        // the logged round trip covers everything from writing the
                                        // request to the final batch.
                                        _ResultMsg.LogTime.SetStartTime(_Msg.LogTime.StartTime);
                                        _ResultMsg.LogTime.SetEndTime(_Msg.LogTime.EndTime);

                                        OnLogging("Event", "SerialPort_DataReceived", _Protocol.Name, _Msg.MessageId, _Protocol.ResultData.Msg, "State WAIT: Number of incomming bytes = " + _Protocol.ResultData.Msg.Length + " ; Executioncode = " + ResultCode.ToString(), new TimeStamp());
                                        // Set last, after _ResultMsg is complete, because the
                                        // worker posts _ResultMsg as soon as it sees this flag.
                                        _HasResponse = true;
                                    }
                                }
                                else
                                {
                                    // Gives the device another full timer period for the rest of
                                    // the answer, counted from this batch.
                                    _Timer.Open();

                                    OnLogging("Event", "SerialPort_DataReceived", _Protocol.Name, _Msg.MessageId, data, "State WAIT: Number of incomming bytes = " + data.Length + " ; Executioncode = " + ResultCode.ToString(), new TimeStamp());
                                }
                            }
                        }
                        else
                        {   // UnKnown data
                            // In WAIT without a pending request, or after a timeout or a line
                            // error, the bytes count as unknown and are dropped after logging.
                            if (count > 0)
                            {
                                // Without a request, log entries use id 1.
                                ulong Id = 1;
                                if (_Msg != null)
                                {
                                    Id = _Msg.MessageId;
                                }
                                OnLogging("Event", "SerialPort_DataReceived", "UnKnown Data", Id, data, "State WAIT: Number of incomming bytes " + data.Length, new TimeStamp());
                            }
                        }
                        break;
                    // Outside WAIT nothing is expecting an answer, so the bytes only go to
                    // OnLogging; reading them still matters because it empties the receive buffer.
                    default:
                        if (count > 0)
                        {
                            ulong Id = 1;
                            OnLogging("Event", "SerialPort_DataReceived", "UnKnown Data", Id, data, "Number of incomming bytes " + data.Length, new TimeStamp());
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure, e.g. a port closed in the middle of a read, moves the state to
                // ERROR, where the worker starts looking for the port again.
                this.OnLogging("Event", "SerialPort_DataReceived", "Error during data received", 0, null, "Errortext " + ex.Message, new TimeStamp());
                OnSerialDeviceStateChanged(eDeviceState.ERROR);
            }
        }

        /// <summary>Eventhandler called, if any error occurred on incomming data.</summary>
        /// <param name="sender">_Port_DataReceived object</param>
        /// <param name="e">serial-event argument</param>
        private void mSerialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            // Reads and drops the waiting bytes and maps the SerialPort error type onto an
            // eErrorCode. When a request is pending in WAIT, it replaces _ResultMsg with an error
            // reply and sets _IsAnErrorOccurred. That flag stops DataReceived and OnTime from
            // touching the request and makes the WAIT step post the error reply.
            byte[] data = null;
            eErrorCode SerialError = eErrorCode.cError_UNKNOWN;

            try
            {
                int count = _Rs232.BytesToRead;             // bisher vorrätige Bytes lesen
                if (count > 0)
                {
                    data = new byte[count];
                    _Rs232.Read(data, 0, count);
                }
                // Built from the count taken before the discards below, so the text reports what
                // was waiting when the error arrived.
                string Txt = "Error: " + e.EventType.ToString() + "; Current state " + _State.ToString() + "; Number of bytes in the receive buffer " + count;

                ulong MsgId = 0;
                if (_Msg != null)
                {
                    MsgId = _Msg.MessageId;
                }
                else
                {
                    // Without a request, a fresh id keeps this log entry apart from others.
                    MsgId = GetNextMessageId();
                }

                // Error types without a case keep cError_UNKNOWN.
                switch (e.EventType)
                {
                    case System.IO.Ports.SerialError.Frame:
                        //Framing Error in hardware. The byte received didn't have a valid stop bit.
                        SerialError = eErrorCode.cError_SerialError_Frame;
                        break;
                    case System.IO.Ports.SerialError.RXParity:
                        SerialError = eErrorCode.cError_SerialError_RXParity;
                        break;
                    case System.IO.Ports.SerialError.Overrun:
                        SerialError = eErrorCode.cError_SerialError_Overrun;
                        // After an overrun the buffered input cannot be trusted, so the input
                        // buffer is discarded; the earlier read already took what was available,
                        // so this clears only what arrived since.
                        Rs232.DiscardInBuffer();
                        break;
                    case System.IO.Ports.SerialError.RXOver:
                        SerialError = eErrorCode.cError_SerialError_RXOver;
                        Rs232.DiscardInBuffer();
                        break;
                    case System.IO.Ports.SerialError.TXFull:
                        SerialError = eErrorCode.cError_SerialError_TXFull;
                        break;
                }

                // Errors outside WAIT, or without a pending request, are only logged.
                if (_State == eDeviceState.WAIT)
                {
                    // Unlike DataReceived, this test does not look at _HasTimeOut or an earlier
                    // error, so a line error after a timeout replaces the timeout reply.
                    if (_IsBusy && _Msg != null && _Protocol !=null)
                    {
                        lock (_lockobject)
                        {
                            _ResultMsg = new MessageBase(
                                eMessagePriority.cPRIORITY_NORMAL,
                                _Msg.From,
                                Name,
                                _SerialErrorList.GetError(SerialError, "Device", _Msg.MessageId),
                                _Msg.MessageId
                                );
                            // Set after _ResultMsg is assigned, so by the time the worker sees the
                            // flag the error reply exists.
                            _IsAnErrorOccurred = true;
                        }
                    }
                }
                OnLogging("Event", "SerialPort_ErrorReceived", e.EventType.ToString(), MsgId, data, Txt, new TimeStamp());
            }
            catch (Exception ex)
            {
                // A failure here, such as reading a port that is already closed, is only logged,
                // under a new id.
                this.OnLogging("Event", "SerialPort_ErrorReceived", e.EventType.ToString(), (GetNextMessageId()), null, ex.Message, new TimeStamp());
            }
        }
        #endregion

        /// <summary>
        /// Closes an open port first (Close posts a Device_Close reply if a request is in WAIT),
        /// marks the state CLOSE, and restores the same defaults as InitSerial without attaching
        /// the handlers again.
        /// </summary>
        public void SetSerialDefault()
        {
            if (_Rs232.IsOpen)
            {
                Close();
            }
            OnSerialDeviceStateChanged(eDeviceState.CLOSE);
            _Rs232.BaudRate = 9600;
            _Rs232.Parity = Parity.Even;
            _Rs232.StopBits = StopBits.One;
            _Rs232.DataBits = 7;
            if (!_IsMono)
            {
                _Rs232.DiscardNull = false;
                _Rs232.ParityReplace = (byte)'?';
                _Rs232.ReceivedBytesThreshold = 1;
            }
            _Rs232.Handshake = Handshake.None;
            _Rs232.Encoding = Encoding.UTF8;
            _Rs232.ReadTimeout = 1000;      // Lese-Timeout (in ms)
            _Rs232.WriteTimeout = 500;      // Schreib-Timeout (in ms)
            _Rs232.DtrEnable = false;
            _Rs232.RtsEnable = false;
            _Rs232.ReadBufferSize = 4096;
            _Rs232.WriteBufferSize = 4096;   // same as the default size (4096)
        }

        /// <summary>
        /// Returns true only when this call opened the port; an already open port gives false with
        /// no state change. Success sets state Open, which the worker loop needs before it accepts
        /// requests. On failure the exception type is logged and the state becomes ERROR, where the
        /// loop watches for the port to appear.
        /// </summary>
        public bool Open()
        {
            bool flg_Is_Open = false;
            try
            {
                if (!_Rs232.IsOpen)
                {
                    _Rs232.Open();
                    OnSerialDeviceStateChanged(eDeviceState.Open);

                    OnLogging("ComSetting", "open port", "OsSerialDevicePlugIn.Open()", GetNextMessageId(), null, "Is port open: " + _Rs232.IsOpen, new TimeStamp());

                    flg_Is_Open = true;
                }
            }
            catch (Exception e)
            {
                string message = e.Message;
                // The match is on the exact type name, so a derived type such as
                // FileNotFoundException lands in default rather than in the IOException case.
                switch (e.GetType().Name)
                {
                    case "InvalidOperationException":
                        InvalidOperationException InvalidOperationE = (InvalidOperationException)e;

                        OnLogging("ComSetting", "ERROR - InvalidOperationException", "OsSerialDevicePlugIn.Open()", GetNextMessageId(), null, "msg: " + e.Message, new TimeStamp());
                        break;

                    case "ArgumentOutOfRangeException":
                        ArgumentOutOfRangeException ArgumentOutOfRangeE = (ArgumentOutOfRangeException)e;

                        OnLogging("ComSetting", "ERROR - ArgumentOutOfRangeException", "OsSerialDevicePlugIn.Open()", GetNextMessageId(), null, "msg: " + e.Message, new TimeStamp());
                        break;

                    case "ArgumentException":
                        ArgumentException ArgumentE = (ArgumentException)e;

                        OnLogging("ComSetting", "ERROR - ArgumentException", "OsSerialDevicePlugIn.Open()", GetNextMessageId(), null, "msg: " + e.Message, new TimeStamp());
                        break;

                    case "IOException":
                        IOException IOE = (IOException)e;

                        OnLogging("ComSetting", "ERROR - IOException", "OsSerialDevicePlugIn.Open()", GetNextMessageId(), null, "msg: " + IOE.Message, new TimeStamp());
                        break;

                    case "UnauthorizedAccessException":
                        UnauthorizedAccessException UnauthorizedAccessE = (UnauthorizedAccessException)e;

                        OnLogging("ComSetting", "ERROR - UnauthorizedAccessException", "OsSerialDevicePlugIn.Open()", GetNextMessageId(), null, "msg: " + e.Message, new TimeStamp());
                        break;
                    default:
                        OnLogging("ComSetting", "ERROR ", "OsSerialDevicePlugIn.Open()", GetNextMessageId(), null, "msg: " + e.Message, new TimeStamp());
                        break;
                }

                // Every failure path ends here, so a failed Open leaves the state ERROR.
                OnSerialDeviceStateChanged(eDeviceState.ERROR);
            }
            return flg_Is_Open;
        }
        /// <summary>
        /// Closing while a request is in WAIT answers that request at once with a Device_Close
        /// error. The error goes from the request's From to its To and carries its id, or id 1 with
        /// empty addresses when there is no request. The return value is IsOpen after closing, so
        /// false means the port is closed.
        /// </summary>
        public bool Close()
        {
            // When the port is already closed, only the state is set to CLOSE.
            if (_Rs232.IsOpen)
            {
                switch (_State)
                {
                    case eDeviceState.Open:
                        break;
                    case eDeviceState.WAIT:
                        string From = string.Empty;
                        string To = string.Empty;
                        ulong MessageId = 0;
                        try
                        {
                            if (_Msg != null)
                            {
                                From = _Msg.From;
                                To = _Msg.To;
                                MessageId = _Msg.MessageId;
                            }
                            else
                            {
                                From = "";
                                To = "";
                                MessageId = 1;
                            }
                        }
                        catch (Exception e)
                        {
                            string message = e.Message;
                            From = "";
                            To = "";
                            MessageId = 1;
                        }
                        _ResultMsg = new MessageBase(
                            eMessagePriority.cPRIORITY_NORMAL,
                            From,
                            To,
                            _SerialErrorList.GetError(eErrorCode.cError_Device_Close, "Device", MessageId),
                            MessageId
                            );
                        _MailBox.Write(_ResultMsg);
                        break;
                    case eDeviceState.ErrorOccurred:
                        Thread.Sleep(50);
                        break;
                }

                try
                {
                    // The control lines are dropped and pending input and output thrown away
                    // before the port closes.
                    _Rs232.DtrEnable = false;
                    _Rs232.RtsEnable = false;
                    _Rs232.DiscardInBuffer();
                    _Rs232.DiscardOutBuffer();
                    _Rs232.Close();
                    OnLogging("ComSetting", "close port", "OsSerialDevicePlugIn.Close()", GetNextMessageId(), null, "Is port open: " + _Rs232.IsOpen, new TimeStamp());
                }
                catch (Exception e)
                {
                    OnLogging("ComSetting", "ERROR ", "OsSerialDevicePlugIn.Close()", GetNextMessageId(), null, "msg: " + e.Message, new TimeStamp());
                    // A lost line fails the discards; the port is closed all the same, so Open
                    // can reopen it.
                    _Rs232.Close();
                }
                // Reached after both a clean close and a failed one, so the state ends as CLOSE
                // either way.
                OnSerialDeviceStateChanged(eDeviceState.CLOSE);
            }
            else
            {
                OnSerialDeviceStateChanged(eDeviceState.CLOSE);
            }
            // false means the port is now closed.
            return _Rs232.IsOpen;
        }

        #endregion

        #region IDisposable members
        public void Dispose()
        {
            // dispose of the managed and unmanaged resources
            Dispose(true);

            // tell the GC that the Finalize process no longer needs
            // to be run for this object.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only when the worker exists, i.e. after a normal construction, does it stop the loop and
        /// dispose the checker (which unregisters the device notification), the device mailbox, the
        /// worker and the timer. The fields are set to null on both paths, and the flag makes later
        /// calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Free any other managed objects here.
                    if (_Worker != null)
                    {
                        // Stop only requests cancellation and sleeps 10 ms; it does not wait for
                        // CallBack to finish.
                        Stop();
                        _PortChecker.Dispose();
                        _MailBoxDeviceInfo.Dispose();
                        _Worker.Dispose();
                        _Timer.Dispose();
                    }
                }
                // Free any unmanaged objects here.
                _Timer = null;
                _MailBoxDeviceInfo = null;
                _Worker = null;
                _PortChecker = null;
                _disposed = true;
            }
        }
        /// <summary>
        /// Counts 1, 2, 3 and so on; once the value has reached ulong.MaxValue the next call
        /// returns 0.
        /// </summary>
        private ulong GetNextMessageId()
        {
            if (_MessageId < ulong.MaxValue)
            {
                _MessageId++;
            }
            else
            {
                _MessageId = 0;
            }
            return _MessageId;
        }
        #endregion

        #region Threadsafe methods
        #region General threadsafe member
        /// <summary>
        /// True while CallBack is still running on the worker.
        /// </summary>
        public bool IsWorking
        {
            get
            {
                return _Worker.IsBusy;
            }
        }
        #endregion
        #region Read methods

        /// <summary>
        /// Reads the reply that is being prepared or is waiting to be posted; the worker clears it
        /// after posting.
        /// </summary>
        public IMessageBase Response
        {
            get
            {
                return _ResultMsg;
            }
        }
        #endregion
        #endregion
        #region Threading - private methods
        /// <summary>
        /// _lockobject is created here, after InitSerial has attached the handlers; the handlers
        /// cannot run before the lock exists because the port is still closed at that point.
        /// </summary>
        private void InitThreading()
        {
            // Created before the worker, so CallBack finds it from its first pass.
            _lockobject = new object();
            _Worker = new BgW(new Action<object, DoWorkEventArgs>(CallBack), Name);
            // Cancellation support lets Stop end the loop; progress reporting is what
            // ReportUserInfo needs to pass status text out.
            _Worker.WorkerSupportsCancellation = true;
            _Worker.WorkerReportsProgress = true;
        }

        /// <summary>
        /// Forwards subscriptions straight to the worker's ProgressChanged, where the ReportDevice
        /// objects from ReportUserInfo arrive as user state.
        /// </summary>
        private event ProgressChangedEventHandler ProgressChanged
        {
            add { _Worker.ProgressChanged += value; }
            remove { _Worker.ProgressChanged -= value; }
        }

        /// <summary>
        /// Each pass first honours cancellation, then runs one step for the current _State; most
        /// steps first read one device-change event and go to UNKNOWN when the port list no longer
        /// holds the configured port. UNKNOWN tears the port down and goes to ERROR, ERROR waits
        /// for the port to be listed, NoComPort rebuilds the SerialPort, CLOSE and AutoReConnect
        /// wait or reopen, Open takes one request and writes it, WAIT polls the handler flags, and
        /// ErrorOccurred posts the reply and returns to Open. Any state without a case ends the
        /// loop.
        /// </summary>
        private void CallBack(object sender, DoWorkEventArgs e)
        {
            bool IsRun = true;
            string Txt = "";

            // Sends the current setting out once at loop start, through the progress channel.
            ReportUserInfo(_ComSetting.ToString(), "mtssLabelConfig");

            while (IsRun)
            {
                // Checked at the top of every pass, so Stop takes effect after the step in
                // progress finishes.
                if (_Worker.CancellationPending)
                {
                    // SHUTDOW has no case in the step switch; the loop exits through the break
                    // here in any case.
                    OnSerialDeviceStateChanged(eDeviceState.SHUTDOW);
                    ReportUserInfo("ShutDown", "tssLabelState");
                    _IsRunning = false;
                    e.Cancel = true;
                    IsRun = false;
                    break;
                }

                _IsRunning = true;

                switch (_State)
                {
                    // A pending request is answered with NoComPort, the SerialPort is torn down
                    // and replaced by a fresh default one, and the state becomes ERROR, where the
                    // loop waits for the configured port to show up again. DestroySerial returns
                    // the name it was given, so _ComSetting.PortName is unchanged, and the init
                    // setting takes the same name.
                    case eDeviceState.UNKNOWN:
                        OnDevLogging("OsSerialDevicePlugIn", new TimeStamp(), "CallBack", _State.ToString(), "Start");
                        Txt = "Error - NoComPort: ";
                        if (_Msg != null)
                        {
                            Txt += " Sendback Msg; Id = " + _Msg.MessageId;
                        }
                        OnDevLogging("OsSerialDevicePlugIn", new TimeStamp(), "CallBack", _State.ToString(), Txt);
                        // The request held in _Msg when the port was lost, if any, gets its
                        // NoComPort reply here; SendBackMessages ignores a null message.
                        SendBackMessages(eErrorCode.cError_NoComPort, _Msg);

                        _ComSetting.PortName = DestroySerial(_ComSetting.PortName);
                        _InitSetting.PortName = _ComSetting.PortName;
                        // ERROR then polls the port list until the configured port appears.
                        OnSerialDeviceStateChanged(eDeviceState.ERROR);
                        break;
                    // Entered from ERROR once the configured port is listed again. A removal event
                    // whose port list lacks the configured port sends the loop to UNKNOWN.
                    // Otherwise one waiting message is answered (GET_STATE with the state,
                    // anything else with NoComPort), the old SerialPort is disposed, and a new one
                    // is created for the configured name and set up by InitSerial. The state then
                    // moves to AutoReConnect when that is enabled and the control is hidden, else
                    // to CLOSE.
                    case eDeviceState.NoComPort:
                        try
                        {
                            // Txt receives the port list captured with the event, when there is
                            // one.
                            eDEVICE_CHANGING_EVENTS checkReturn = CheckConnectedDevices(_State, ref Txt);

                            switch (checkReturn)
                            {
                                case eDEVICE_CHANGING_EVENTS.DEVICEREMOVECOMPLETE:
                                    // Txt holds the port list captured at the removal, i.e. the
                                    // ports still present; the loop leaves for UNKNOWN only when
                                    // the configured name is no longer in it.
                                    if (!Txt.Contains(_ComSetting.PortName)) // the remove event is from another device
                                    {
                                        OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                                    }
                                    break;
                                case eDEVICE_CHANGING_EVENTS.NO_CHANGING:
                                default:
                                    // look for incomming messages and send back the NoComPort error
                                    if (GetMessageFromMailbox(ref _Msg))
                                    {
                                        string MesssgeType = _Msg.Data.GetType().Name.ToUpper();
                                        if (MesssgeType.Equals("ADMINDATA"))
                                        {

                                            AdminData incommingData = (AdminData)_Msg.Data;
                                            switch (incommingData.Cmd)
                                            {
                                                case eAdminMessageCmds.cADMINCMD_GET_STATE:
                                                    HandleAdminCmd_Get_State(_State, ref _Msg);
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            SendBackMessages(eErrorCode.cError_NoComPort, _Msg);
                                        }
                                    }
                                    // The old port is closed and disposed first, so the old object
                                    // no longer holds the port when a new SerialPort for the same
                                    // name is created.
                                    if (_Rs232 != null)
                                    {   // try to destroy the old port
                                        DestroyPort();
                                    }
                                    // The new object takes the configured name and the defaults
                                    // from InitSerial, not the baud rate or bits stored in
                                    // _ComSetting, until Setup applies them.
                                    _Rs232 = new SerialPort(_ComSetting.PortName);
                                    InitSerial();
                                    // Auto reconnect applies only while the control is not
                                    // visible; with the control shown, the port waits in CLOSE for
                                    // an explicit Open.
                                    if(_IsAutoReconnect && (_UserControl.Visible == false))
                                    {
                                        OnSerialDeviceStateChanged(eDeviceState.AutoReConnect);
                                    }
                                    else
                                    {
                                        OnSerialDeviceStateChanged(eDeviceState.CLOSE);
                                    }
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure in this step sends the loop to UNKNOWN, which rebuilds
                            // the port.
                            OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                        }
                        break;

                    // Raises StateChanged on every pass, not only on a change, so subscribers keep
                    // receiving ERROR while the loop waits. A waiting message is answered as in
                    // NoComPort. An arrival event whose port list contains the configured name
                    // moves the state to NoComPort. So does a fresh port list that contains it,
                    // when there is any other event or none.
                    case eDeviceState.ERROR:
                        OnStateChanged(new SerialDeviceStateEventArgs(_State));
                        try
                        {
                            // look for incomming messages and send back the NoComPort error
                            if (GetMessageFromMailbox(ref _Msg))
                            {
                                string MesssgeType = _Msg.Data.GetType().Name.ToUpper();
                                if (MesssgeType.Equals("ADMINDATA"))
                                {

                                    AdminData incommingData = (AdminData)_Msg.Data;
                                    switch (incommingData.Cmd)
                                    {
                                        case eAdminMessageCmds.cADMINCMD_GET_STATE:
                                            HandleAdminCmd_Get_State(_State, ref _Msg);
                                            break;
                                    }
                                }
                                else
                                {
                                    SendBackMessages(eErrorCode.cError_NoComPort, _Msg);
                                }
                            }
                            eDEVICE_CHANGING_EVENTS checkReturn = CheckConnectedDevices(_State, ref Txt);
                            switch (checkReturn)
                            {
                                case eDEVICE_CHANGING_EVENTS.DEVICEARRIVAL:
                                    // Contains is a case-sensitive substring test on the
                                    // upper-case list built by GetAvailablePortListe, e.g.
                                    // "COM3;COM7;", so the configured name is matched exactly as
                                    // it is written.
                                    if(Txt.Contains(_ComSetting.PortName))
                                    {
                                        OnSerialDeviceStateChanged(eDeviceState.NoComPort);
                                    }
                                    break;
                                case eDEVICE_CHANGING_EVENTS.NO_CHANGING:
                                default:
                                    // Without an arrival event the port list is rebuilt through
                                    // setupapi on every pass, so this state keeps querying the
                                    // system until the port appears.
                                    if (_PortChecker.GetAvailablePortListe(ref Txt))
                                    {
                                        if (Txt.Contains(_ComSetting.PortName))
                                        {
                                            OnSerialDeviceStateChanged(eDeviceState.NoComPort);
                                        }
                                    }
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                        }
                        break;

                    // Waits for an explicit Open. Removal of the configured port sends the loop to
                    // UNKNOWN, and a waiting request is answered with Device_Close (GET_STATE with
                    // the state). Auto reconnect hands over to AutoReConnect when it is enabled
                    // and the control is hidden. Open or Start setting state Open from outside
                    // also ends this wait.
                    case eDeviceState.CLOSE:
                        try
                        {
                            eDEVICE_CHANGING_EVENTS checkReturn = CheckConnectedDevices(_State, ref Txt);
                            switch (checkReturn)
                            {
                                case eDEVICE_CHANGING_EVENTS.DEVICEREMOVECOMPLETE:
                                    if (!Txt.Contains(_ComSetting.PortName)) // the remove event is from another device
                                    {
                                        OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                                    }
                                    break;
                                case eDEVICE_CHANGING_EVENTS.NO_CHANGING:
                                default:
                                    // look for incomming messages and send back the Device_Close error
                                    if (GetMessageFromMailbox(ref _Msg))
                                    {
                                        string MesssgeType = _Msg.Data.GetType().Name.ToUpper();
                                        if (MesssgeType.Equals("ADMINDATA"))
                                        {

                                            AdminData incommingData = (AdminData)_Msg.Data;
                                            switch (incommingData.Cmd)
                                            {
                                                case eAdminMessageCmds.cADMINCMD_GET_STATE:
                                                    HandleAdminCmd_Get_State(_State, ref _Msg);
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            SendBackMessages(eErrorCode.cError_Device_Close, _Msg);
                                        }
                                    }
                                    if (_IsAutoReconnect && (_UserControl.Visible == false))
                                    {
                                        OnSerialDeviceStateChanged(eDeviceState.AutoReConnect);
                                    }
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                        }
                        break;

                    // Answers a waiting message with NoComPort (GET_STATE with the state), opens
                    // the port if needed, pushes the setting text to the control and moves to
                    // Open. If opening or the control update throws, the inner break leaves the
                    // switch before the Open transition, so the state stays UNKNOWN.
                    case eDeviceState.AutoReConnect:
                        try
                        {
                            eDEVICE_CHANGING_EVENTS checkReturn = CheckConnectedDevices(_State, ref Txt);
                            switch (checkReturn)
                            {
                                case eDEVICE_CHANGING_EVENTS.DEVICEREMOVECOMPLETE:
                                    if (!Txt.Contains(_ComSetting.PortName)) // the remove event is from another device
                                    {
                                        OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                                    }
                                    break;
                                case eDEVICE_CHANGING_EVENTS.NO_CHANGING:
                                default:
                                    // look for incomming messages and send back the NoComPort error
                                    if (GetMessageFromMailbox(ref _Msg))
                                    {
                                        string MesssgeType = _Msg.Data.GetType().Name.ToUpper();
                                        if (MesssgeType.Equals("ADMINDATA"))
                                        {

                                            AdminData incommingData = (AdminData)_Msg.Data;
                                            switch (incommingData.Cmd)
                                            {
                                                case eAdminMessageCmds.cADMINCMD_GET_STATE:
                                                    HandleAdminCmd_Get_State(_State, ref _Msg);
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            SendBackMessages(eErrorCode.cError_NoComPort, _Msg);
                                        }
                                    }
                                    try
                                    {
                                        // The port may already be open if Open was called from
                                        // outside while the loop was waiting.
                                        if (!_Rs232.IsOpen)
                                        {
                                            _Rs232.Open();
                                        }
                                        // Runs only after a successful open; a failure here is
                                        // handled like a failed open.
                                        _UserControl.UpdateUserInfoConfig(_ComSetting.ToString());
                                    }
                                    catch (Exception)
                                    {
                                        OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                                        break;
                                    }
                                    // Reached only when both the open and the control update
                                    // succeeded.
                                    OnSerialDeviceStateChanged(eDeviceState.Open);
                                    break;
                            }

                        }
                        catch (Exception)
                        {
                            OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                        }
                        break;

                    // The only step that accepts work; with no message waiting it sleeps 10 ms.
                    // Admin messages are dispatched by command, and commands without a case here
                    // get no reply. Any other message is treated as a protocol request: the
                    // outcome flags are cleared, stale input is drained, the state is set to WAIT,
                    // the bytes are written and the timer is started.
                    case eDeviceState.Open:
                        eDEVICE_CHANGING_EVENTS checkReturnOpen = CheckConnectedDevices(_State, ref Txt);
                        switch (checkReturnOpen)
                        {
                            case eDEVICE_CHANGING_EVENTS.DEVICEREMOVECOMPLETE:
                                if (!Txt.Contains(_ComSetting.PortName)) // the remove event is from another device
                                {
                                    OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                                }
                                break;
                            case eDEVICE_CHANGING_EVENTS.NO_CHANGING:
                            default:
                                if (GetMessageFromMailbox(ref _Msg))
                                {
                                    // Dispatch compares the upper-cased type name with
                                    // "ADMINDATA"; everything else is treated as a protocol
                                    // request.
                                    string MesssageType = _Msg.Data.GetType().Name.ToUpper();
                                    if (MesssageType.Equals("ADMINDATA"))
                                    {

                                        AdminData incommingData = (AdminData)_Msg.Data;
                                        switch (incommingData.Cmd)
                                        {
                                            case eAdminMessageCmds.cADMINCMD_SET_CONFIG_TO_INIT:
                                                // Each admin handler replies itself and clears _Msg
                                                // when it acts; when it refuses because of the state
                                                // or the data, _Msg stays set until the next read
                                                // replaces it.
                                                HandleAdminCmd_FastInit(_State, ref _Msg, incommingData);
                                                break;

                                            case eAdminMessageCmds.cADMINCMD_SET_CONFIG_TO_STANDARD:
                                                HandleAdminCmd_FastStandard(_State, ref _Msg, incommingData);
                                                break;

                                            case eAdminMessageCmds.cADMINCMD_GET_STATE:
                                                HandleAdminCmd_Get_State(_State, ref _Msg);
                                                break;
                                            case eAdminMessageCmds.cADMINCMD_SET_CONFIGURATION_NAME:
                                                HandleAdminCmd_SetConfigurationName(_State, ref _Msg, incommingData);
                                                break;
                                        }

                                    }
                                    else
                                    {   // handle a protocol command
                                        // Data must be a ProtocolBase; its Msg is what gets
                                        // written to the port.
                                        ProtocolBase protocol = (ProtocolBase)_Msg.Data;
                                        // Stored before the null test, so the handlers and the
                                        // logging calls below see the same protocol.
                                        _Protocol = protocol;
                                        if (protocol == null)
                                        {
                                            SendBackMessages(eErrorCode.cError_NoProtocol, _Msg);
                                            break;
                                        }

                                        // Busy is set and all outcome flags cleared before
                                        // anything is written, because the handlers start judging
                                        // bytes as soon as the state is WAIT.
                                        _IsBusy = true;
                                        lock (_lockobject)
                                        {
                                            _IsAnErrorOccurred = false;
                                        }
                                        // Cleared without the lock; the handlers act only once the
                                        // state becomes WAIT a few steps later.
                                        _HasTimeOut = false;
                                        _HasResponse = false;
                                        // The incoming id is replaced with a new one, so the
                                        // reply, which is built from _Msg, carries this id rather
                                        // than the caller's.
                                        _Msg.MessageId = GetNextMessageId();
                                        try
                                        {
                                            // Stale bytes are drained before sending so they
                                            // cannot be mistaken for the answer. The state is
                                            // assigned directly, so the following call sees no
                                            // change and raises no StateChanged, even when the
                                            // drain failed and returned UNKNOWN.
                                            _State = CleanReceiveBuffer(_State);
                                            OnSerialDeviceStateChanged(_State);
                                            if (_State == eDeviceState.UNKNOWN)
                                            {
                                                // Leaves the step with the request still held in
                                                // _Msg and the state UNKNOWN; the UNKNOWN step then
                                                // answers it with NoComPort.
                                                break;
                                            }

                                            OnLogging("SendType", "Send", _Protocol.Name, _Msg.MessageId, _Protocol.Msg, "Number of sending bytes " + _Protocol.Msg.Length, new TimeStamp());
                                            // WAIT is set before the write, so an answer arriving
                                            // during or right after Write is already accepted by
                                            // DataReceived.
                                            OnSerialDeviceStateChanged(eDeviceState.WAIT);
                                            // Start time of the round trip recorded in the reply.
                                            _Msg.LogTime.SetStartTime();

                                            // Write honours the 500 ms WriteTimeout; a
                                            // TimeoutException or any other write failure goes to
                                            // the catch below.
                                            _Rs232.Write(_Protocol.Msg, 0, _Protocol.Msg.Length);
                                            // If the timer cannot be started, no timeout could end
                                            // the wait, so the state goes to UNKNOWN, which
                                            // answers the held request with NoComPort.
                                            if (!_Timer.Open())
                                            {
                                                OnDevLogging("OsSerialDevicePlugIn", new TimeStamp(), "CallBack", _State.ToString(), "Error during starting of timeout timer");
                                                OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                                            }
                                        }
                                        catch (Exception exc)
                                        {
                                            // A failed send is answered at once rather than
                                            // through WAIT: InvalidOperationException, matched by
                                            // exact type name, yields Device_Close, and anything
                                            // else yields UNKNOWN. The reply has empty From and To
                                            // and the new id, and the state goes to UNKNOWN so the
                                            // port is rebuilt.
                                            string stateMsg = exc.GetType().Name;
                                            string errorMsg = "Exception: Type = " + exc.GetType().Name + "; Message = " + exc.Message + "; Source = " + exc.Source;
                                            OnLogging("ErrorType", "Send", _Protocol.Name, _Msg.MessageId, _Protocol.Msg, errorMsg, new TimeStamp());
                                            ulong MsgId;
                                            MsgId = _Msg.MessageId;

                                            switch (stateMsg)
                                            {
                                                case "InvalidOperationException":
                                                    _ResultMsg = new MessageBase(
                                                        eMessagePriority.cPRIORITY_NORMAL,
                                                        "",
                                                        "",
                                                        _SerialErrorList.GetError(eErrorCode.cError_Device_Close, "Device", MsgId),
                                                        MsgId);
                                                    break;

                                                default:
                                                    _ResultMsg = new MessageBase(
                                                        eMessagePriority.cPRIORITY_NORMAL,
                                                        "",
                                                        "",
                                                        _SerialErrorList.GetError(eErrorCode.cError_UNKNOWN, "Device", MsgId),
                                                        MsgId);
                                                    break;
                                            }
                                            // Posted directly here, since this request never
                                            // passes through the ErrorOccurred step.
                                            _MailBox.Write(_ResultMsg);
                                            _IsBusy = false;
                                            _ResultMsg = null;
                                            _Msg = null;
                                            OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                                        }
                                    }
                                }
                                else
                                {   //else mail is empty
                                    // Keeps the Open step from spinning while no work is queued.
                                    Thread.Sleep(10);
                                }
                                break;
                        }
                        break;

                    // Polls in a fixed order: a line error first, then a timeout, then a response.
                    // All three lead to ErrorOccurred, which is the step that posts whichever
                    // reply was prepared.
                    case eDeviceState.WAIT:
                        eDEVICE_CHANGING_EVENTS checkReturnWaitResponse = CheckConnectedDevices(_State, ref Txt);
                        switch (checkReturnWaitResponse)
                        {
                            case eDEVICE_CHANGING_EVENTS.DEVICEREMOVECOMPLETE:
                                if (!Txt.Contains(_ComSetting.PortName)) // the remove event is from another device
                                {
                                    OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                                }
                                break;
                            case eDEVICE_CHANGING_EVENTS.NO_CHANGING:
                            default:
                                if (_IsAnErrorOccurred)
                                {
                                    OnSerialDeviceStateChanged(eDeviceState.ErrorOccurred);
                                }
                                else
                                {
                                    if (_HasTimeOut)
                                    {
                                        OnSerialDeviceStateChanged(eDeviceState.ErrorOccurred);
                                    }
                                    else
                                    {
                                        if (_HasResponse)
                                        {
                                            OnSerialDeviceStateChanged(eDeviceState.ErrorOccurred);
                                        }
                                        else
                                        {
                                            // Mono never raises DataReceived, so there the bytes
                                            // waiting are handed to its handler from here.
                                            if (_IsMono && _Rs232.IsOpen && _Rs232.BytesToRead > 0)
                                            {
                                                mSerialPort_DataReceived(_Rs232, null);
                                            }
                                            // A 1 ms sleep between checks keeps this polling loop
                                            // from running without pause.
                                            Thread.Sleep(1);
                                        }
                                    }
                                }
                                break;
                        }
                        break;

                    // Posts the reply prepared during WAIT (answer, timeout or error), returns to
                    // Open and clears the request flags, so a late DataReceived call finds state
                    // Open and only logs its bytes. _Msg and _Protocol are dropped so the next
                    // request starts from scratch, and _ResultMsg is cleared after every pass of
                    // this step.
                    case eDeviceState.ErrorOccurred:
                        eDEVICE_CHANGING_EVENTS checkReturnErrorOccurred = CheckConnectedDevices(_State, ref Txt);
                        switch (checkReturnErrorOccurred )
                        {
                            case eDEVICE_CHANGING_EVENTS.DEVICEREMOVECOMPLETE:
                                if (!Txt.Contains(_ComSetting.PortName)) // the remove event is from another device
                                {
                                    OnSerialDeviceStateChanged(eDeviceState.UNKNOWN);
                                }
                                break;
                            case eDEVICE_CHANGING_EVENTS.NO_CHANGING:
                            default:
                                _MailBox.Write(_ResultMsg);

                                // The state goes back to Open before the flags are cleared; the
                                // handlers check the state first, so they stop building replies as
                                // soon as it leaves WAIT.
                                OnSerialDeviceStateChanged(eDeviceState.Open);

                                lock (_lockobject)
                                {
                                    // Cleared under the same lock the handlers use when they build
                                    // a reply.
                                    _IsBusy = false;
                                    _HasResponse = false;
                                    _HasTimeOut = false;
                                    _IsAnErrorOccurred = false;
                                }

                                _Msg = null;
                                _Protocol = null;

                                break;
                        }
                        _ResultMsg = null;
                        break;

                    // Covers every state without a case, such as SHUTDOW; the loop ends and the
                    // worker's run is marked as cancelled.
                    default:
                        OnDevLogging("OsSerialDevicePlugIn", new TimeStamp(), "CallBack", _State.ToString(), "Start default");
                        IsRun = false;
                        ReportUserInfo( "Down", "tssLabelState");
                        _IsRunning = false;
                        // Marks the run as cancelled, as the cancellation path does.
                        e.Cancel = true;
                        IsRun = false;
                        break;
                }              
            }
        }

        /// <summary>
        /// Sends the text and the current state through the worker's progress channel; Target is
        /// passed along unchanged for whoever handles ProgressChanged.
        /// </summary>
        private void ReportUserInfo(string Text, string Target)
        {
            if (_Worker.WorkerReportsProgress)
            {
                ReportDevice data = new ReportDevice(Text, _State, Target);
                _Worker.ReportProgress(0, data);
            }
        }
        #endregion
        #region Timer - private methods
        /// <summary>
        /// Creates a new static timer each time a plug-in is built and hooks OnTime to it; TimeOut
        /// 1000 sets how long an answer may take after each write or restart.
        /// </summary>
        private void InitTimer()
        {
            _Timer = new MyTimer();
            _Timer.TimeOut = 1000;
            _Timer.OnTime += new EventHandler(OnTime);
        }

        /// <summary>
        /// Runs when the timer expires. In WAIT without a line error it checks the input buffer. An
        /// empty buffer means the device did not answer, so a TimeOut reply is built and
        /// _HasTimeOut set. Bytes still waiting mean DataReceived has not yet taken them, so the
        /// timer is restarted instead. If this throws, e.g. because the port is gone, a pending
        /// request is answered with NoComPort and also marked as timed out.
        /// </summary>
        private void OnTime(object sender, EventArgs e)
        {
            try
            {
                // The timer can fire after the state has left WAIT; it then does nothing.
                if (_State == eDeviceState.WAIT)
                {
                    if (_IsAnErrorOccurred == false)
                    {
                        // Bytes still waiting mean an answer is arriving, so no timeout is
                        // declared yet.
                        if (_Rs232.BytesToRead == 0)
                        {
                            // Shares the lock with DataReceived so a timeout and an answer cannot
                            // both write _ResultMsg at once; once _HasTimeOut is set, DataReceived
                            // treats further bytes as unknown.
                            lock (_lockobject)
                            {
                                //========================= for Logging =============================
                                _Msg.LogTime.SetEndTime();
                                //========================= for Logging =============================

                                _ResultMsg = new MessageBase(
                                    eMessagePriority.cPRIORITY_NORMAL,
                                    _Msg.From,                  //From
                                    Name,                       //To
                                    _SerialErrorList.GetError(eErrorCode.cError_TimeOut, "Device", _Msg.MessageId),
                                    _Msg.MessageId
                                    );
                                OnLogging("Event", "OnTime", "Timeout - no Bytes To Read", _Msg.MessageId, null, "", new TimeStamp());
                                // Set after the reply is in place; the WAIT step then posts it.
                                _HasTimeOut = true;
                            }
                        }
                        else
                        {
                            OnLogging("Event", "OnTime", "Timeout - Restart timer " + _Rs232.BytesToRead + " Bytes To Read", _Msg.MessageId, null, "", new TimeStamp());
                            // Each restart grants another full period, so a steady trickle of
                            // bytes keeps postponing the timeout.
                            _Timer.Open();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OnLogging("Event", "OnTime", "Source " + ex.Source + "  - Exeption: " + ex.Message, 0, null, "", new TimeStamp());
                lock (_lockobject)
                {
                    // Without a request there is nobody to answer, so the failure is only logged.
                    if (_Msg != null)
                    {
                        if (_Protocol != null)
                        {
                            _HasTimeOut = true;
                            _ResultMsg = new MessageBase(
                                eMessagePriority.cPRIORITY_NORMAL,
                                _Msg.From,
                                Name,
                                _SerialErrorList.GetError(eErrorCode.cError_NoComPort, "Device", _Msg.MessageId),
                                _Msg.MessageId
                                );
                        }
                    }
                }
            }
        }
        #endregion

        #region SerialDevice - private method

        /// <summary>
        /// Text form of the working setting, as produced by SerialSetting.ToString.
        /// </summary>
        public string CurrentSetting
        {
            get
            {
                return _ComSetting.ToString();
            }
        }
        /// <summary>Returns a new serial setting object with the sent settings.</summary>
        /// <param name="NewSettings">General serial settings.</param>
        /// <returns></returns>
        public object GetNewSetting(string NewSettings)
        {
            // Expects "PortName:BaudRate;Setting": "COM3:19200;8None1" gives PortName "COM3",
            // BaudRate "19200" and Setting "8None1". Parsing stops at the first failure and the
            // exception is swallowed. Without ':' nothing changes; with ':' but no ';', the port
            // name and baud rate are already taken when reading the setting fails. The result is a
            // new SerialSetting built from _ComSetting, and the port is not changed.
            SerialSetting setting = new SerialSetting(_ComSetting);
            try
            {
                // An empty string returns the copy unchanged; a null one fails at Split and is
                // swallowed the same way.
                if (NewSettings != string.Empty)
                {   // PortName:BaudRate;Args, e.g. COM1:9600;7Even1
                    string[] temp = NewSettings.Split(':');
                    string[] temp1 = temp[1].Split(';');
                    setting.PortName = temp[0];
                    setting.BaudRate = temp1[0];
                    setting.Setting = temp1[1];
                }
            }
            catch (System.Exception ex)
            {
                string message = ex.Message;
            }
            return setting;
        }
        /// <summary>Returns a new serial setting object with the sent settings.</summary>
        /// <param name="NewSettings">General serial settings.</param>
        /// <returns></returns>
        public object GetNewSetting(string Name, string NewSettings)
        {
            // Changes one field chosen by name. The names are case-sensitive ("Baudrate" with a
            // lower-case r), and an unknown name or an empty value returns the unchanged copy.
            SerialSetting setting = new SerialSetting(_ComSetting);
            try
            {
                if ( NewSettings != string.Empty && Name != string.Empty )
                {
                    switch (Name)
                    {
                        case "PortName":
                            setting.PortName = NewSettings;
                            break;
                        case "Baudrate":
                            setting.BaudRate = NewSettings;
                            break;
                        case "Setting":
                            setting.Setting = NewSettings;
                            break;
                        case "UnitId":
                            setting.UnitId = NewSettings;
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                string message = ex.Message;
            }
            return setting;
        }
        /// <summary>Returns the current serial setting object.</summary>
        /// <returns></returns>
        public object GetCurrentSetting()
        {
            return _ComSetting;
        }

        /// <summary>
        /// Sets the bit setting back to "7Even1" (7 data bits, even parity, one stop bit) and
        /// applies it through Setup, which closes and reconfigures the port.
        /// </summary>
        public void SetDefault()
        {
            _IsBusy = false;
            _HasResponse = false;
            // Only the bit setting is reset; port name, baud rate and unit id stay as they are.
            _ComSetting.Setting = "7Even1";
            this.Setup(_ComSetting);
            SerialControl SC = _UserControl;
        }
        /// <summary>
        /// Accepts only an object whose runtime type name is exactly SerialSetting; anything else
        /// returns false without changes.
        /// </summary>
        public bool Setup(object Setting)
        {
            if ( Setting.GetType().Name == "SerialSetting")
            {
                return this.Setup((SerialSetting)Setting);
            }
            else
            {
                return false;
            }
        }
        /// <summary> Configures all serial parameters as same as with the user control </summary>
        /// <param name="Setting"></param>
        /// <returns></returns>
        public bool Setup(SerialSetting Setting)
        {
            // Copies baud rate, bit setting and unit id into _ComSetting but not the port name;
            // the port itself takes Setting.PortName inside SetupRs232, so the two names can
            // differ afterwards. Returns the result of SetupRs232 and leaves the port closed.
            _ComSetting.BaudRate = Setting.BaudRate;
            _ComSetting.Setting = Setting.Setting;
            _ComSetting.UnitId = Setting.UnitId;
            return SetupRs232(Setting);
        }
        /// <summary>
        /// Closes an open port (a request in WAIT gets a Device_Close reply) and sets state CLOSE.
        /// It then applies the name, the baud rate and the three values parsed from Setting, and
        /// updates the control. A non-numeric baud rate throws from int.Parse after the port name
        /// has already changed; the error is logged and false returned. The port is not reopened
        /// here, so callers such as SetupConfig_Standard call Open afterwards.
        /// </summary>
        private bool SetupRs232(SerialSetting Setting)
        {
            bool flg_Ok = false;
            try
            {
                if (_Rs232.IsOpen)
                {
                    Close();
                }
                OnSerialDeviceStateChanged(eDeviceState.CLOSE);
                _Rs232.PortName = Setting.PortName;
                // int.Parse accepts only a whole number such as "19200"; "19200 baud" throws
                // FormatException.
                _Rs232.BaudRate = int.Parse(Setting.BaudRate);
                _Rs232.Parity = GetParity(Setting.Setting);
                _Rs232.StopBits = GetStopBits(Setting.Setting);
                _Rs232.DataBits = GetDataBits(Setting.Setting);
                // The control is updated after the port values, so a parse failure above leaves
                // the control showing the old setting.
                _UserControl.UpdateAndSaveCurrentSettings(Setting);
                _UserControl.UpdateUserInfoConfig(Setting.ToString());
                _UserControl.UpdateComboBoxBaudRate(Setting.BaudRate);
                _UserControl.UpdateComboBoxSettings(Setting.Setting);
                _UserControl.UpdateComboBoxUnitId(Setting.UnitId);
                flg_Ok = true;

            }
            catch (System.Exception ex)
            {
                string message = ex.Message;

                OnLogging("ComSetting", "ERROR ", "OsSerialDevicePlugIn.SetupRs232()", GetNextMessageId(), null, "msg: " + ex.Message, new TimeStamp());
                return flg_Ok;
            }

            return flg_Ok;
        }
        /// <summary>
        /// Same as SetupRs232, but without closing the port or changing its name; SerialPort
        /// accepts changes to baud rate, parity, stop bits and data bits on an open port.
        /// </summary>
        private bool SetupRs232_withOpenComports(SerialSetting Setting)
        {
            bool flg_Ok = false;
            try
            {
                _Rs232.BaudRate = int.Parse(Setting.BaudRate);
                _Rs232.Parity = GetParity(Setting.Setting);
                _Rs232.StopBits = GetStopBits(Setting.Setting);
                _Rs232.DataBits = GetDataBits(Setting.Setting);
                _UserControl.UpdateAndSaveCurrentSettings(Setting);
                _UserControl.UpdateUserInfoConfig(Setting.ToString());
                _UserControl.UpdateComboBoxBaudRate(Setting.BaudRate);
                _UserControl.UpdateComboBoxSettings(Setting.Setting);
                _UserControl.UpdateComboBoxUnitId(Setting.UnitId);
                flg_Ok = true;

            }
            catch (System.Exception ex)
            {
                string message = ex.Message;

                OnLogging("ComSetting", "ERROR ", "OsSerialDevicePlugIn.SetupRs232_withOpenComports()", GetNextMessageId(), null, "msg: " + ex.Message, new TimeStamp());
                return flg_Ok;
            }

            return flg_Ok;
        }
        /// <summary> Save the current Serial device
        /// PortName BaudRate, Parity, StopBit are actual settings from the device.
        /// RequestDelay and ScanAddress are the last used on the userinteface in.
        /// </summary>
        /// <param name="Setting"></param>
        /// <returns></returns>
        public bool SaveSettings(Object Setting)
        {
            // Hands the setting to the control for saving; an argument of any other type fails the
            // cast, and the result is false.
            try
            {
                SerialSetting XSetting = (SerialSetting)Setting;
                SerialControl SC = _UserControl;
                SC.UpdateAndSaveCurrentSettings(XSetting);
                return true;
            }
            catch (System.Exception ex)
            {
                string message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Takes the middle of the setting string: "8None1" loses its first and last character and
        /// becomes "None", which gives Parity.None. Strings of two characters or fewer, and words
        /// that match no case, keep Even. The matching is case-sensitive, so "7even1" gives "even"
        /// and also ends at the default Even.
        /// </summary>
        private Parity GetParity(string Setting)
        {
            Parity retVal = Parity.Even;
            if (Setting != null)
            {
                if( Setting.Length > 2 )
                {
                    string Item = Setting;
                    Item = Item.Remove(0, 1);
                    Item = Item.Substring(0, Item.Length - 1);
                    switch (Item)
                    {
                        case "Even": retVal = Parity.Even; break;
                        case "Odd": retVal = Parity.Odd; break;
                        case "None": retVal = Parity.None; break;
                        case "Mark": retVal = Parity.Mark; break;
                        case "Space": retVal = Parity.Space; break;
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Reads the last character: "8None2" gives Two; anything other than "1" or "2", or a
        /// string of two characters or fewer, gives One.
        /// </summary>
        private StopBits GetStopBits(string Setting)
        {
            StopBits retVal = StopBits.One;
            if (Setting != null)
            {
                if (Setting.Length > 2)
                {
                    switch (Setting.Substring(Setting.Length - 1, 1))
                    {
                        case "1": retVal = StopBits.One; break;
                        case "2": retVal = StopBits.Two; break;
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Reads the first character: "8Even1" gives 8; digits outside 5 to 8, or a string of two
        /// characters or fewer, give 7.
        /// </summary>
        private int GetDataBits(string Setting)
        {
            int retVal = 7;
            if (Setting != null)
            {
                if (Setting.Length > 2)
                {
                    switch (Setting.Substring(0, 1))
                    {
                        case "5": retVal = 5; break;
                        case "6": retVal = 6; break;
                        case "7": retVal = 7; break;
                        case "8": retVal = 8; break;
                    }
                }
            }
            return retVal;
        }

        #endregion

        #region IOsDevicePlugInBase members
        #region IFileName members
        /// <summary>
        /// Empty string when no IFile has been set; setting a name is then ignored.
        /// </summary>
        public string FileName
        {
            get
            {
                if (_IFile != null)
                {
                    return _IFile.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (_IFile != null)
                {
                    _IFile.Name = value;
                }
            }
        }
        #endregion

        #region IFile members
        /// <summary>
        /// Stores the caller's IFile object; FileName and Update act on it later.
        /// </summary>
        public bool Setup(ref IFile Data)
        {
            _IFile = Data;
            return true;
        }

        /// <summary>
        /// An empty or null name is ignored; any other name is written to the stored IFile.
        /// </summary>
        public void Update(string FileName)
        {
            if (!string.IsNullOrEmpty(FileName))
            {
                _IFile.Name = FileName;
            }
        }
        #endregion

        /// <summary>Restores the standard communication settings and reopens the port.</summary>
        /// <param name="IsFastInit">true, if the already opened baudrate is kept.</param>
        private bool SetupConfig_Standard(bool IsFastInit)
        {
            // Returns the port from the init setting to the standard one. A full return copies the
            // whole _LastComSetting saved by SetupConfig_Init; a fast return keeps the current
            // baud rate and takes only the bit setting from it. SetupRs232 then closes and
            // reconfigures the port, Open reopens it, and the earlier state is restored, which is
            // Open because the admin handlers call this only in that state. The result is true
            // whenever _Rs232 exists, whatever SetupRs232 and Open report.
            if (_Rs232 != null)
            {
                bool flg_Ok = false;

                eDeviceState serialState = _State;
                if (!IsFastInit)
                {
                    _ComSetting.Update(_LastComSetting);
                }
                else
                {   // FastInit: keep the already opened baudrate and take parity for http and basic device communication from LastComSetting
                    _ComSetting.Setting = _LastComSetting.Setting;
                }
                // save new settings in logging
                string NewSettings = "PortName=" + _Rs232.PortName + ";";
                NewSettings += "BaudRate=" + _ComSetting.BaudRate + ";";
                NewSettings += "Setting=" + _ComSetting.Setting + ";";
                OnLogging("ComSetting", "Change ", "SerialDevice", GetNextMessageId(), null, "NewSettings: "+NewSettings, new TimeStamp());

                // change setting for http server and basic device communication
                flg_Ok = SetupRs232(_ComSetting);
                // If Open fails it sets ERROR, and the next line then replaces that with the saved
                // state.
                Open();
                // SetupRs232 set CLOSE and Open set Open or ERROR; this puts back the state
                // captured at the start.
                OnSerialDeviceStateChanged(serialState);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Switches the port to the init setting. The current _ComSetting is saved to
        /// _LastComSetting first, so SetupConfig_Standard can restore it. A full switch applies
        /// _InitSetting with its own baud rate. A fast switch builds a setting that keeps the
        /// current baud rate and takes only the bit setting from _InitSetting, e.g. 19200 baud
        /// stays while "8even1" replaces "7Even1". The port is reopened and the earlier state
        /// restored; the result is true whenever _Rs232 exists.
        /// </summary>
        private bool SetupConfig_Init(bool IsFastInit)
        {
            if (_Rs232 != null)
            {

                eDeviceState serialState = _State;

                // The init setting always targets the port in use, whatever name it was created
                // with.
                _InitSetting.PortName = _Rs232.PortName;
                // Saved before any change, so the later switch back to standard restores exactly
                // this setting.
                _LastComSetting.Update(_ComSetting);

                if (!IsFastInit)
                {
                    // save new settings in logging
                    string NewSettings = "PortName=" + _Rs232.PortName + ";";
                    NewSettings += "BaudRate=" + _InitSetting.BaudRate + ";";
                    NewSettings += "Setting=" + _InitSetting.Setting + ";";
                    OnLogging("ComSetting", "Change ", "SerialDevice", GetNextMessageId(), null, "NewSettings: " + NewSettings, new TimeStamp());
                    // change setting for update and download
                    SetupRs232(_InitSetting);
                }
                else
                {   // FastInit: keep the already opened baudrate
                    // save new settings in logging
                    string NewSettings = "PortName=" + _Rs232.PortName + ";";
                    NewSettings += "BaudRate=" + _ComSetting.BaudRate + ";";
                    NewSettings += "Setting=" + _InitSetting.Setting + ";";
                    OnLogging("ComSetting", "Change ", "SerialDevice", GetNextMessageId(), null, "NewSettings: " + NewSettings, new TimeStamp());
                    SerialSetting fastInitSetting = new SerialSetting(_ComSetting.Name, _Rs232.PortName, _ComSetting.BaudRate, _InitSetting.Setting, true);
                    // change setting with flg_InUpdateMode = true for update and download
                    SetupRs232(fastInitSetting);
                }
                Open();
                OnSerialDeviceStateChanged(serialState);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>Optional clear method. Only for devices with several setups for different targets
        /// e.g. more than one Plc.</summary>
        public void Clear()
        {
        }
        /// <summary>
        /// Launches CallBack only if it is not already running, and sets the state to Open straight
        /// away, so the first pass accepts requests. The port itself is not opened here. A request
        /// taken while the port is closed makes the BytesToRead call in CleanReceiveBuffer throw,
        /// so the state becomes UNKNOWN and the request is answered with NoComPort.
        /// </summary>
        public bool Start()
        {
            if (!_Worker.IsBusy)
            {
                _Worker.RunWorkerAsync(this);
                OnSerialDeviceStateChanged(eDeviceState.Open);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Requests cancellation, which CallBack sees at the top of its next pass; the 10 ms sleep
        /// does not wait for the loop to end.
        /// </summary>
        public void Stop()
        {
            if (_Worker.IsBusy)
            {
                _Worker.CancelAsync();
                Thread.Sleep(10);
            }
        }
        /// <summary>
        /// Passes the unit text straight to the control.
        /// </summary>
        public void UpdateUnitInfo(string Unit)
        {
            SerialControl SC = _UserControl;
            SC.UpdateUnitInfo(Unit);
        }

        /// <summary>
        /// The body is empty, so calls log nothing; their arguments are still evaluated at each
        /// call site, so an expression such as _Msg.MessageId inside them can still throw.
        /// </summary>
        private void OnLogging(string MessageType, string Name, string ProtocolName, ulong Id, byte[] Msg, string Comment, TimeStamp Stamp)
        {
            // Set a Breakpoint to analyze response ans sent messages
            // MessageType, Name, ProtocolName, Id, Msg, Comment
        }

        /// <summary>
        /// Also empty; it gives state transitions and loop steps a single place to trace.
        /// </summary>
        private void OnDevLogging(string Name, TimeStamp LogTime, string LogPosition, string Status, string Description)
        {
            // Set a Breakpoint to analyze response ans sent messages
            // Name, LogTime, LogPosition, Status, Description
        }

        /// <summary>
        /// Raised on whichever thread changed the state; a subscriber that touches controls has to
        /// marshal to the UI thread itself.
        /// </summary>
        public event EventHandler<SerialDeviceStateEventArgs> StateChanged;
        void OnStateChanged(SerialDeviceStateEventArgs e)
        {
            if (StateChanged != null) StateChanged(this, e);
        }
        #endregion

        #region IOsSerialDevicePlugIn members
        #region safetyunit
        public bool IsSafetyUnit
        {
            get
            {
                return _IsSafetyUnit;
            }
        }
        /// <summary>
        /// Stores the flag and forwards it to the control.
        /// </summary>
        public void SetToSafetyUnit(bool IsSafetyUnit)
        {
            _IsSafetyUnit = IsSafetyUnit;
            _UserControl.SetToSafetyUnit(_IsSafetyUnit);
        }
        #endregion
        #region USB port change handler (Init,Activ)
        /// <summary>
        /// Subscribes once during construction; the handler only queues events, and the worker
        /// reacts to them.
        /// </summary>
        private void InitPortChecker()
        {
            _PortChecker.DeviceChangeEvent += new EventHandler<DeviceChangeEventArgs>(_PortChecker_DeviceChangeEvent);
        }

        /// <summary>
        /// Runs on the thread that pumped the window message. It copies arrival and removal events
        /// into _MailBoxDeviceInfo as high-priority messages whose Data is the
        /// DeviceChangeEventArgs, and drops other event names. The worker reads them in
        /// CheckConnectedDevices.
        /// </summary>
        private void _PortChecker_DeviceChangeEvent(object sender, DeviceChangeEventArgs e)
        {
            lock (_PortCheckerLock)
            {
                // Null arguments are ignored.
                if (e != null)
                {
                    switch (e.DbtDeviceEvent)
                    {
                        case "DBT_DEVICEARRIVAL":
                            _MailBoxDeviceInfo.Write(new MessageBase(eMessagePriority.cPRIORITY_HIGH, "StateMashine", "DeviceInfoEvent", e, 0));
                            break;
                        case "DBT_DEVICEREMOVECOMPLETE":
                            _MailBoxDeviceInfo.Write(new MessageBase(eMessagePriority.cPRIORITY_HIGH, "StateMashine", "DeviceInfoEvent", e, 0));
                            break;
                    }
                }
            } 
        }
        /// <summary>
        /// The host must call this from its window procedure. Without it no WM_DEVICECHANGE reaches
        /// the checker, and the loop notices a port only while in ERROR, where it polls the port
        /// list.
        /// </summary>
        public void ProcessWindowsMessage(ref Message m)
        {
            _PortChecker.ProcessWindowsMessage(ref m);
        }

        /// <summary>
        /// The setter raises AutoReconnectChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool IsAutoReconnect
        {
            get
            {
                return _IsAutoReconnect;
            }
            set
            {
                _IsAutoReconnect = value;
                OnAutoReconnectChanged(value);
            }
        }
        private void OnAutoReconnectChanged(bool value)
        {
            if (AutoReconnectChanged != null)
            {
                AutoReconnectChanged(this, new ValueEventArgs<bool>(value));
            }
        }
        /// <summary>
        /// Takes at most one queued device event per call. With none queued it returns NO_EVENT and
        /// leaves NewPortList as it was; the switches in CallBack handle NO_EVENT through their
        /// default branch, like NO_CHANGING. Otherwise NewPortList becomes the port list captured
        /// with the event, and the event name maps to DEVICEARRIVAL, DEVICEREMOVECOMPLETE or
        /// NO_CHANGING.
        /// </summary>
        private eDEVICE_CHANGING_EVENTS CheckConnectedDevices(eDeviceState State, ref string NewPortList)
        {
            eDEVICE_CHANGING_EVENTS eventReturn = eDEVICE_CHANGING_EVENTS.NO_EVENT;
            if (_MailBoxDeviceInfo.IsEmpty)
            {
                return eventReturn;
            }
            else
            {
                // Read(1) returns one message; the cast expects the MessageBase written by the
                // device-change handler.
                MessageBase incommingMsg = (MessageBase)_MailBoxDeviceInfo.Read(1);
                DeviceChangeEventArgs changingInformation = (DeviceChangeEventArgs)incommingMsg.Data;
                // Overwrites the caller's text only when an event exists.
                NewPortList = changingInformation.ComportList;
                switch (changingInformation.DbtDeviceEvent)
                {
                    case "DBT_DEVICEARRIVAL":
                        eventReturn = eDEVICE_CHANGING_EVENTS.DEVICEARRIVAL;
                        break;
                    case "DBT_DEVICEREMOVECOMPLETE":
                        eventReturn = eDEVICE_CHANGING_EVENTS.DEVICEREMOVECOMPLETE;
                        break;
                    default:
                        eventReturn = eDEVICE_CHANGING_EVENTS.NO_CHANGING;
                        break;
                }
                return eventReturn;
            }
        }

        #endregion
        #region HandleAdminCmd
        /// <summary>
        /// Replies with the state name and the request's id, addressed from "serial" to the sender,
        /// and clears the caller's message reference, which is _Msg in every call here.
        /// </summary>
        private void HandleAdminCmd_Get_State(eDeviceState State, ref MessageBase IncommingMsg)
        {
            AdminData d1 = new AdminData(eAdminMessageCmds.cADMINCMD_GET_STATE, State.ToString());
            MessageBase result = new MessageBase(eMessagePriority.cPRIORITY_HIGH, "serial", IncommingMsg.From, d1, IncommingMsg.MessageId);
            _MailBox.Write(result);
            IncommingMsg = null;
        }

        /// <summary>
        /// Acts only in state Open and only with data of the form key=value. "IsFastInit=true", in
        /// any letter case, selects a fast switch; any other key or value selects a full one.
        /// Missing data or a missing '=' returns false with no reply. Otherwise the port is
        /// switched, the reply carries the earlier state and the result, and the message reference
        /// is cleared.
        /// </summary>
        private bool HandleAdminCmd_FastInit(eDeviceState State, ref MessageBase IncommingMsg, AdminData CmdData)
        {
            if (State != eDeviceState.Open)
            {
                return false;
            }

            if (string.IsNullOrEmpty(CmdData.Data))
            {   // At least the command has to have parameter
                return false;
            }
            else
            {   // split parameterlist into parameters
                // "IsFastInit=true=x" splits into three parts, and only the first two are used.
                string[] parameterList = CmdData.Data.Split(new Char[] { '=' });
                if (parameterList.Length < 2)
                {
                    return false;
                }

                bool isFastInit = false;
                switch ( parameterList[0].ToUpper())
                {
                    case "ISFASTINIT":
                        switch (parameterList[1].ToUpper())
                        {
                            case "TRUE":
                                isFastInit = true;
                                break;
                        }
                        break;
                }

                // set serial port to update or download mode
                AdminData result = null;
                bool flg_Ok = SetupConfig_Init(isFastInit);

                // sent back the command with the result as parameter
                result = new AdminData(eAdminMessageCmds.cADMINCMD_SET_CONFIG_TO_INIT, State.ToString(), null, flg_Ok);
                MessageBase msg = new MessageBase(eMessagePriority.cPRIORITY_HIGH, "serial", IncommingMsg.From, result, IncommingMsg.MessageId);
                _MailBox.Write(msg);
                IncommingMsg = null;
                return flg_Ok;
            }
        }

        /// <summary>
        /// Same rules as the init handler, applied in the other direction through
        /// SetupConfig_Standard.
        /// </summary>
        private bool HandleAdminCmd_FastStandard(eDeviceState State, ref MessageBase IncommingMsg, AdminData CmdData)
        {
            if (State != eDeviceState.Open)
            {
                return false;
            }

            if (string.IsNullOrEmpty(CmdData.Data))
            {   // At least the command has to have parameter
                return false;
            }
            else
            {   // split parameterlist into parameters
                string[] parameterList = CmdData.Data.Split(new Char[] { '=' });
                if (parameterList.Length < 2)
                {
                    return false;
                }

                bool isFastInit = false;
                switch (parameterList[0].ToUpper())
                {
                    case "ISFASTINIT":
                        switch (parameterList[1].ToUpper())
                        {
                            case "TRUE":
                                isFastInit = true;
                                break;
                        }
                        break;
                }

                // set serial port back to standard mode
                AdminData result = null;
                bool flg_Ok = SetupConfig_Standard(isFastInit);

                // sent back the command with the result as parameter
                result = new AdminData(eAdminMessageCmds.cADMINCMD_SET_CONFIG_TO_STANDARD, State.ToString(), null, flg_Ok);
                MessageBase msg = new MessageBase(eMessagePriority.cPRIORITY_HIGH, "serial", IncommingMsg.From, result, IncommingMsg.MessageId);
                _MailBox.Write(msg);
                IncommingMsg = null;
                return flg_Ok;
            }
        }

        /// <summary>
        /// Expects "SetConfigurationName=&lt;name&gt;". The value is upper-cased before it reaches
        /// the control, e.g. "cfg_a" becomes "CFG_A", and anything after a second '=' is dropped.
        /// Another key sends only the reply. The reply and the return value carry false on every
        /// path that reaches them.
        /// </summary>
        private bool HandleAdminCmd_SetConfigurationName(eDeviceState State, ref MessageBase IncommingMsg, AdminData CmdData)
        {
            if (State != eDeviceState.Open)
            {
                return false;
            }

            if (string.IsNullOrEmpty(CmdData.Data))
            {   // At least the command has to have parameter
                return false;
            }
            else
            {   // split parameterlist into parameters
                string[] parameterList = CmdData.Data.Split(new Char[] { '=' });
                if (parameterList.Length < 2)
                {
                    return false;
                }
                switch (parameterList[0].ToUpper())
                {
                    case "SETCONFIGURATIONNAME":
                        string path = parameterList[1].ToUpper();
                        _UserControl.SetConfigurationName(path);
                        break;
                }

                AdminData result = null;
                bool flg_Ok = false;

                // sent back the command with the result as parameter
                result = new AdminData(eAdminMessageCmds.cADMINCMD_SET_CONFIGURATION_NAME, State.ToString(), null, flg_Ok);
                MessageBase msg = new MessageBase(eMessagePriority.cPRIORITY_HIGH, "serial", IncommingMsg.From, result, IncommingMsg.MessageId);
                _MailBox.Write(msg);
                IncommingMsg = null;
                return flg_Ok;
            }
        }

        #endregion
        #region private methods
        /// <summary>
        /// Closes and disposes the current port, ignoring any error, and leaves _Rs232 null
        /// whatever happened; the caller must assign a new SerialPort before anything else uses the
        /// field.
        /// </summary>
        private void DestroyPort()
        {
            if (_Rs232 == null)
            {
                return;
            }
            try
            {
                try
                {
                    if (_Rs232.IsOpen)
                    {
                        _Rs232.Close();
                    }
                    // Dispose runs after a successful Close as well; the empty catch hides
                    // failures of either call.
                    _Rs232.Dispose();
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // In finally, so the field is null even if Close or Dispose threw.
                _Rs232 = null;
            }
            return;
        }
        /// <summary>
        /// True only when auto reconnect is on, the name is non-empty, the port list can be read,
        /// and the list is non-empty and contains the name as a substring.
        /// </summary>
        private bool CheckAutoReconnect(string LastComPortName)
        {
            if (_IsAutoReconnect == false)
            {
                return false;
            }
            if (LastComPortName.Length == 0)
            {
                return false;
            }
            string NewPortList = "";
            // Polls setupapi directly rather than waiting for a device event.
            if (_PortChecker.GetAvailablePortListe(ref NewPortList) == false)
            {
                return false;
            }
            if(NewPortList.Length == 0)
            {
                return false;
            }
            if(NewPortList.Contains(LastComPortName) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Detaches the handlers and closes the port, ignoring close errors, then in any case
        /// disposes it and puts a new default SerialPort with freshly attached handlers in its
        /// place. Removing a newly created delegate works because delegates for the same method and
        /// target compare equal. The new port keeps SerialPort's default name, COM1, and the
        /// argument is returned unchanged.
        /// </summary>
        private string DestroySerial(string CurrentComPortName)
        {
            string destroyedComport = CurrentComPortName;
            if (_Rs232 != null)
            {
                try
                {
                    try // to destroy the settings
                    {
                        this._Rs232.DataReceived -= new SerialDataReceivedEventHandler(mSerialPort_DataReceived);
                        this._Rs232.ErrorReceived -= new SerialErrorReceivedEventHandler(mSerialPort_ErrorReceived);
                        _Rs232.Close();
                    }
                    catch (System.Exception ex)
                    {
                        string message = ex.Message;
                    }
                }
                finally
                {
                    _Rs232.Dispose();
                    _Rs232 = null;
                    _Rs232 = new SerialPort();
                    this._Rs232.DataReceived += new SerialDataReceivedEventHandler(mSerialPort_DataReceived);
                    this._Rs232.ErrorReceived += new SerialErrorReceivedEventHandler(mSerialPort_ErrorReceived);
                    // The new port is closed, so this only sets its defaults.
                    SetSerialDeviceToDefault();
                }
            }
            
            return destroyedComport;
        }

        /// <summary>
        /// Same defaults as SetSerialDefault, but without the change to state CLOSE.
        /// </summary>
        public void SetSerialDeviceToDefault()
        {
           if (_Rs232.IsOpen)
            {
                Close();
            }
            _Rs232.BaudRate = 9600;
            _Rs232.Parity = Parity.Even;
            _Rs232.StopBits = StopBits.One;
            _Rs232.DataBits = 7;
            if (!_IsMono)
            {
                _Rs232.DiscardNull = false;
                _Rs232.ParityReplace = (byte)'?';
                _Rs232.ReceivedBytesThreshold = 1;
            }
            _Rs232.Handshake = Handshake.None;
            _Rs232.Encoding = Encoding.UTF8;
            _Rs232.ReadTimeout = 1000;      // Lese-Timeout (in ms)
            _Rs232.WriteTimeout = 500;      // Schreib-Timeout (in ms)
            _Rs232.DtrEnable = false;
            _Rs232.RtsEnable = false;
            _Rs232.ReadBufferSize = 4096;
            _Rs232.WriteBufferSize = 4096;   // same as the default size (4096)
        }

        /// <summary>
        /// Does nothing for a null message. Otherwise the error for Reason goes from this plug-in
        /// to the sender, keeps the request's id, is written to the mailbox at once, and stays in
        /// _ResultMsg afterwards.
        /// </summary>
        private void SendBackMessages(eErrorCode Reason, MessageBase Msg)
        {
            if (Msg == null)
            {
                return;
            }
            object ErrMsg = _SerialErrorList.GetError(Reason, "Device", Msg.MessageId);
            _ResultMsg = new MessageBase(
                eMessagePriority.cPRIORITY_NORMAL,    // Priority
                Name,                       // From
                Msg.From,                   // To
                ErrMsg,
                Msg.MessageId
                );
            _MailBox.Write(_ResultMsg);
        }

        /// <summary>
        /// Clears Msg first. Callers pass ref _Msg, so assigning _Msg here is the same as assigning
        /// Msg. Returns false for a missing or empty mailbox or a null read. A message without Data
        /// is answered with NoMessageData, dropped, and also gives false, so a true result always
        /// comes with a message that has Data.
        /// </summary>
        private bool GetMessageFromMailbox(ref MessageBase Msg)
        {
            // Callers thereby lose any request they still held in _Msg.
            Msg = null;
            if (_MailBox == null)
            {   // exit the do while loop and the thread
                return false;
            }
            if (_MailBox.IsEmpty)
            {
                return false;
            }
     
            _Msg = (MessageBase)_MailBox.Read(1);
            if(_Msg == null)
            {
                return false;
            }
            // Posted at once with the request's priority, the sender as From and this plug-in as
            // To, and then dropped.
            if (_Msg.Data == null)
            {   // message has no data: give alert, dump, and next loop
                
                _ResultMsg = new MessageBase(
                    _Msg.Priority,
                    _Msg.From,                  // From
                    Name,                       //To
                    _SerialErrorList.GetError(eErrorCode.cError_NoMessageData, "Device", _Msg.MessageId),
                    _Msg.MessageId
                    );
                _MailBox.Write(_ResultMsg);
                _ResultMsg = null;
                _Msg = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads and logs whatever is waiting, so stale bytes cannot be taken for the answer to the
        /// next request. IOException and InvalidOperationException, e.g. from a port that is gone
        /// or closed, turn the result into UNKNOWN; other exceptions keep the state passed in. The
        /// parameter shadows the field of the same name.
        /// </summary>
        private eDeviceState CleanReceiveBuffer(eDeviceState _State)
        {
            eDeviceState flg_Ok = _State;
            try
            {
                int count = _Rs232.BytesToRead;
                if (count > 0)
                {
                    byte[] InData = new byte[count];
                    _Rs232.Read(InData, 0, count);
                    this.OnLogging("Check before sending", "Unknown data", _Protocol.Name, _Msg.MessageId, InData, "Number of incomming bytes " + count, new TimeStamp());
                }
            }
            catch (Exception e)
            {
                switch (e.GetType().Name)
                {
                    case "IOException":
                        flg_Ok = eDeviceState.UNKNOWN;
                        break;

                    case "InvalidOperationException":
                        flg_Ok = eDeviceState.UNKNOWN;
                        break;
                }
            }
            return flg_Ok;
        }

        /// <summary>
        /// SerialPort throws when BaseStream is read on a closed port, so the result is false
        /// unless the port is open.
        /// </summary>
        private bool ExistBaseStream()
        {
            try
            {
                System.IO.Stream test = _Rs232.BaseStream;
                if (test != null)
                {
                    return true;
                }
                return false;
            }
            catch (System.Exception e)
            {
                string message = e.Message;
                return false;
            }
        }
        #endregion
        #endregion
        #endregion

        #region helper classes
        /// <summary>
        /// Wraps the device-notification registration and the setupapi queries. WM_DEVICECHANGE
        /// messages of the registered window go through ProcessWindowsMessage, which identifies the
        /// device, builds the current port list and raises DeviceChangeEvent for devices of class
        /// Ports. GetAvailablePortListe can also be called directly to poll.
        /// </summary>
        internal class SerialPortChecker : IDisposable
        {
            #region private definitions
            private const long INVALID_HANDLE_VALUE = -1;
            private const int BUFFER_SIZE = 1024;
            private const int CR_SUCCESS = 0;
            #endregion

            /// <summary>
            /// The Win32 error from the last GetAvailablePortListe call, with "no more items"
            /// turned into success; 0 means nothing went wrong.
            /// </summary>
            public int LastWinError
            {
                get
                {
                    return _LastWinError;
                }
            }
            private int _LastWinError = 0;
            /// <summary>
            /// Static, so all checkers share the last control registered; unregistering any checker
            /// sets it to null.
            /// </summary>
            private static ContainerControl _Control = null;
            #region IDisposable members
            private bool _disposed = false;
            #endregion

            /// <summary>
            /// Non-zero while a notification registration exists; IsQueryHooked reports this.
            /// </summary>
            private IntPtr _DeviceEventHandle = IntPtr.Zero;

            #region Constructor / Destructor
            public SerialPortChecker()
            {
            }

            /// <summary>
            /// Calls Dispose, which unregisters the notification if Dispose has not run yet.
            /// </summary>
            ~SerialPortChecker()
            {
                Dispose();
            }

            #region IDisposable members
            // Implement IDisposable.
            // Do not make this method virtual.
            // A derived class should not be able to override this method.
            public void Dispose()
            {
                // Dispose of the managed and unmanaged resources
                Dispose(true);
            }

            // Dispose(bool disposing) executes in two distinct scenarios.
            // If disposing equals true, the method has been called directly
            // or indirectly by a user's code. Managed and unmanaged resources
            // can be disposed.
            // If disposing equals false, the method has been called by the
            // runtime from inside the finalizer and you should not reference
            // other objects. Only unmanaged resources can be disposed.
            protected virtual void Dispose(bool disposing)
            {
                // Does its work once; disposing is true on every call in the code here, so the
                // finalizer path also unregisters.
                if (!this._disposed)
                {
                    if (disposing)
                    {
                        // Unregisters the window notification and clears the shared control.
                        RegisterForDeviceChange(false, _Control);
                        _disposed = true;
                    }
                }
            }
            #endregion
            #endregion

            public bool IsQueryHooked
            {
                get
                {
                    if( _DeviceEventHandle == IntPtr.Zero)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            #region DeviceChangeEvent handler
            private event EventHandler<DeviceInfoEventArgs> DeviceInfoEvent;
            private void OnDeviceInfoEvent(DeviceInfoEventArgs e)
            {
                if (DeviceInfoEvent != null)
                {
                    DeviceInfoEvent(this, e);
                }
            }
            /// <summary>
            /// Raised from ProcessWindowsMessage, on the message-pump thread, for port-class
            /// devices only.
            /// </summary>
            public event EventHandler<DeviceChangeEventArgs> DeviceChangeEvent;
            private void OnDeviceChange(DeviceChangeEventArgs e)
            {
                if (DeviceChangeEvent != null)
                {
                    DeviceChangeEvent(this, e);
                }
            }
            #endregion
            #region Serial port setting

            /// <summary>Register the sent control as a window ar in order to receive messages despite the focus.</summary>
            /// <param name="Register"></param>
            /// <param name="Control"></param>
            /// <returns>true, if the registration or deregistration succeeded</returns>
            public bool RegisterForDeviceChange(bool Register, ContainerControl Control)
            {
                // Registering needs a control: its window handle receives the notifications, and
                // reading Handle creates the window if it does not exist yet. The filter asks for
                // device-interface events of all interface classes, so its class GUID is left
                // unset. Unregistering calls the API only when a handle exists, and clears the
                // handle and the shared control in any case. The result is true only when the
                // register or unregister call succeeded.
                bool flg_Ok = false;
                if (Register)
                {
                    if (Control == null )
                    {
                        return false;
                    }

                    // Kept so that Dispose can unregister later; it is static and shared by every
                    // checker.
                    _Control = Control;

                    long LastError;

                    // register for device notification
                    WinAPIWrapper.DEV_BROADCAST_DEVICEINTERFACE dbh = new WinAPIWrapper.DEV_BROADCAST_DEVICEINTERFACE();
                    int size = Marshal.SizeOf(dbh);

                    // The filter has to state its own size and type for the registration call to
                    // accept it.
                    dbh.dbcc_size = size;
                    dbh.dbcc_devicetype = (int)WinAPIWrapper.DBTDEVTYP.DBT_DEVTYP_DEVICEINTERFACE;

                    IntPtr devicehook = new IntPtr();
                    devicehook = Marshal.AllocHGlobal(size);
                    Marshal.StructureToPtr(dbh, devicehook, true);    //copy the DEV_BROADCAST_DEVICEINTERFACE structure to devicehook
                    // The flags are 0 | 4: the recipient is a window handle, and notifications
                    // cover all interface classes.
                    _DeviceEventHandle = WinAPIWrapper.RegisterDeviceNotification(_Control.Handle, devicehook, (int)WinAPIWrapper.DEVICE_NOTIFY.DEVICE_NOTIFY_WINDOW_HANDLE | (int)WinAPIWrapper.DEVICE_NOTIFY.DEVICE_NOTIFY_ALL_INTERFACE_CLASSES);
                    flg_Ok = _DeviceEventHandle != IntPtr.Zero;
                    if(!flg_Ok)
                    {
                        LastError = Marshal.GetLastWin32Error();
                    }

                    // Freed right after registering; only the returned handle is kept.
                    Marshal.FreeHGlobal(devicehook);
                }
                else
                {   // deregister notification if it exists
                    if (_DeviceEventHandle != IntPtr.Zero)
                    {
                        // The handle is forgotten below even if this call fails.
                        flg_Ok = WinAPIWrapper.UnregisterDeviceNotification(_DeviceEventHandle); // might get Access Denied error
                    }
                    _Control = null;
                    _DeviceEventHandle = IntPtr.Zero;
                }
                return flg_Ok;
            }
            #endregion

            #region Window handler
            /// <summary>
            /// The message pump(s) process(es) windows messages from the Windows system.
            /// Therefore if you call RegisterForDeviceChange to catch the device change
            /// messages then you'll need to call ProcessWindowsMessage in your Windows message pump.
            /// </summary>
            /// <param name="m">The message</param>
            public void ProcessWindowsMessage(ref Message m)
            {
                // Acts only on WM_DEVICECHANGE arrivals and completed removals of device
                // interfaces. The interface path becomes a device instance id:
                // "\\?\USB#VID_1234&PID_5678#A1#{guid}" loses its first four characters and
                // everything from the last '#', and its '#' turn into '\', giving
                // "USB\VID_1234&PID_5678\A1". The first part selects the enumerator; ROOT devices
                // are skipped. A found device's properties and the current port list are raised as
                // DeviceChangeEventArgs for class Ports. Every exception is swallowed.
                try
                {
                    switch (m.Msg)
                    {
                        case (int )WinAPIWrapper.WM_DEVICECHANGE:
                            {
                                // WParam holds the event code, e.g. 0x8000 for an arrival and
                                // 0x8004 for a completed removal.
                                uint WParam = (uint)m.WParam.ToInt32();
                                if ((WParam != (uint)WinAPIWrapper.DBTDEVICE.DBT_DEVICEARRIVAL)
                                    && (WParam != (uint)WinAPIWrapper.DBTDEVICE.DBT_DEVICEREMOVECOMPLETE))
                                {
                                    break;
                                }

                                WinAPIWrapper.DBTDEVICE Event = (WinAPIWrapper.DBTDEVICE)WParam;

                                WinAPIWrapper.DEV_BROADCAST_HDR dev_broadcast_hdr = new WinAPIWrapper.DEV_BROADCAST_HDR();
                                //  to get the name of whatever device triggers this event.
                                IntPtr LParam = m.LParam;

                                // Some WM_DEVICECHANGE messages carry no structure; those are
                                // ignored.
                                if ((int)LParam != 0) // close brackets of if() after evaluating _Dev
                                {
                                    // Get the event and the type of the device.
                                    dev_broadcast_hdr = (WinAPIWrapper.DEV_BROADCAST_HDR)
                                        Marshal.PtrToStructure(m.LParam, WinAPIWrapper._DEV_BROADCAST_HDR.GetType());
                                    // Only the header is read first, since its device type decides
                                    // which larger structure LParam points to.
                                    uint Type = dev_broadcast_hdr.dbco_devicetype;
                                    switch (Type)       //WinAPIWrapper.DEV_BROADCAST_HDR
                                    {
                                        // Other device types, such as volumes or ports, are
                                        // ignored.
                                        case (int)WinAPIWrapper.DBTDEVTYP.DBT_DEVTYP_DEVICEINTERFACE:
                                            WinAPIWrapper.DEV_BROADCAST_DEVICEINTERFACE dev_broadcast_deviceinterface =
                                                new WinAPIWrapper.DEV_BROADCAST_DEVICEINTERFACE();  //WinAPIWrapper.DEV_BROADCAST_DEVICEINTERFACE

                                            dev_broadcast_deviceinterface = (WinAPIWrapper.DEV_BROADCAST_DEVICEINTERFACE)
                                                Marshal.PtrToStructure(LParam, WinAPIWrapper._DEV_BROADCAST_DEVICEINTERFACE.GetType());

                                            // Names of four characters or fewer cannot hold the
                                            // prefix plus a path, so they are skipped.
                                            if (dev_broadcast_deviceinterface.dbcc_name.Length > 4)
                                            {
                                                // split dbcc_name into PNPDeviceID and ClassGuid
                                                String DevicePathName = dev_broadcast_deviceinterface.dbcc_name.Substring(4);

                                                // get the end of PNPDeviceID
                                                int pos = DevicePathName.LastIndexOf('#');
                                                if (pos == -1)
                                                {
                                                    break;
                                                }

                                                // get PNPDeviceID without ClassGuid
                                                DevicePathName = DevicePathName.Substring(0, pos);

                                                // repair string to PNPDeviceID
                                                DevicePathName = DevicePathName.Replace('#', '\\');

                                                // all UpperCase
                                                DevicePathName = DevicePathName.ToUpper();
                                                // The DBTDEVICE enum seems to specify these events hard (32768).
                                                // Construct the device object corresponding to this device event and fire the event

                                                string[] tmpDevicePathName = DevicePathName.Split('\\');
                                                // The enumerator name, e.g. "USB", which
                                                // SetupDiGetClassDevs uses to narrow the set.
                                                string DeviceClass = tmpDevicePathName[0];
                                                if (DeviceClass.Equals("ROOT"))         //e.g."ROOT\\*PNP0501\\000A"
                                                {                                       // Ignoring this device
                                                    // Returns before any device set is created, so
                                                    // nothing is left to free.
                                                    return;
                                                }

                                                int hwProfileFlags = 0;

                                                // For a removal the device is already gone, so a
                                                // search limited to present devices would not find
                                                // it; an arrival can limit the search to present
                                                // ones.
                                                if (WParam == (int)WinAPIWrapper.DBTDEVICE.DBT_DEVICEARRIVAL)
                                                {
                                                    hwProfileFlags = 6;     // DIGCF_PRESENT | DIGCF_ALLCLASSES
                                                }
                                                else
                                                {
                                                    hwProfileFlags = 4;     // DIGCF_ALLCLASSES
                                                }

                                                // grab a handle to the device information set for the device that generated this event
                                                IntPtr hDevInfoTarget = WinAPIWrapper.SetupDiGetClassDevs(
                                                    IntPtr.Zero,
                                                    DeviceClass,
                                                    IntPtr.Zero,
                                                    hwProfileFlags
                                                    );
                                                // An invalid handle means no set could be built for
                                                // that enumerator, so the method returns without an
                                                // event.
                                                if (hDevInfoTarget.ToInt32() == (int)WinAPIWrapper.INVALID_HANDLE_VALUE)
                                                {
                                                    return;
                                                }

                                                WinAPIWrapper.SP_DEVINFO_DATA spDevinfo_data =
                                                    new WinAPIWrapper.SP_DEVINFO_DATA();

                                                if (FindDevice(hDevInfoTarget, DevicePathName, ref spDevinfo_data))
                                                {
                                                    string NewPortList = "";

                                                    // Built after the change, so on a removal it lists
                                                    // the ports still present and on an arrival it
                                                    // includes the new one; CallBack compares the
                                                    // configured port name with this list.
                                                    GetAvailablePortListe(ref NewPortList);
                                                    DeviceProperties info = GetDeviceProperties(hDevInfoTarget, ref spDevinfo_data, (int)WParam, NewPortList);
                                                    // Non-port devices, and devices whose class,
                                                    // friendly name or description could not be read,
                                                    // raise no event.
                                                    if (info.IsPortClass)
                                                    {
                                                        OnDeviceChange(new DeviceChangeEventArgs(info));
                                                    }
                                                }
                                                // close the device information handle.
                                                WinAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfoTarget);
                                            }
                                            break;
                                    }
                                }
                            }
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    // All errors are swallowed, so no exception leaves this method into the
                    // caller's window procedure.
                    string message = ex.Message;
                }
            }
            #endregion

            #region SerialPortChecker - private functions
            /// <summary>
            /// Takes a pointer to a SP_DEVINFO_DATA structure for the device we are interested in,
            /// and repackage it as a new DeviceInformationSet. This is for when invoked from
            /// the Devicechanged window messsage pump.
            /// </summary>
            /// <param name="Handle">Handle to a "hardware information set"</param>
            /// <param name="spDevinfo_Data">SP_DEVINFO_DATA structure to check against a device id (DeviceId)</param>
            /// <returns>true, if spDevInfo_Data is a structure which is assigned to DeviceId, elsewhere false</returns>
            private bool FindDevice(IntPtr Handle, string DeviceId, ref WinAPIWrapper.SP_DEVINFO_DATA spDevinfo_Data)
            {
                // setupapi needs cbSize set before the enumeration call fills the structure. The
                // set is then walked from index 0 until SetupDiEnumDeviceInfo fails, comparing
                // each instance id exactly with DeviceId; on a match spDevinfo_Data is left
                // describing that device.
                spDevinfo_Data.cbSize = (uint)Marshal.SizeOf(WinAPIWrapper._SP_DEVINFO_DATA.GetType());

                for (uint index = 0;
                     WinAPIWrapper.SetupDiEnumDeviceInfo(Handle, index, ref spDevinfo_Data);
                     index++)
                {
                    int requiredSize = 0;
                    // A fresh buffer for each device, sized to the shared BUFFER_SIZE in
                    // characters.
                    StringBuilder DeviceInstanceId = new StringBuilder(WinAPIWrapper.BUFFER_SIZE);

                    if (!WinAPIWrapper.SetupDiGetDeviceInstanceId(
                        Handle,
                        ref spDevinfo_Data,
                        DeviceInstanceId,
                        WinAPIWrapper.BUFFER_SIZE,
                        out requiredSize
                        )
                        )
                    {
                        int LastError = Marshal.GetLastWin32Error();

                        // An id that cannot be read ends the whole search, not only the check of
                        // this device.
                        return false;
                    }

                    // compare start of returned device instance ID with desired instance ID

                    if (DeviceId.Equals(DeviceInstanceId.ToString()))
                    {
                        return true;
                    }
                }

                // items not found
                return false;
            }

            /// <summary>
            /// Gets the information from devicemanager
            /// </summary>
            /// <param name="Handle">Handle from SetupDiGetClassDevs"</param>
            /// <param name="spDevinfo_Data">Structure from SP_DEVINFO_DATA</param>
            /// <returns>DeviceProperties - if not possible DeviceProperties is empty</returns>
            private DeviceProperties GetDeviceProperties(IntPtr Handle, ref WinAPIWrapper.SP_DEVINFO_DATA spDevinfo_Data, int WParam, string ComPorts)
            {
                // Reads class, friendly name and description; a failed read leaves that value
                // empty, and DeviceProperties then keeps its "UnKnown" defaults with IsPortClass
                // false.
                string Class = "";
                string FriendlyName = "";
                string DeviceDescription = "";

                if (!GetDeviceRegistryProperty(Handle, ref spDevinfo_Data, WinAPIWrapper.SPDRP.SPDRP_CLASS, ref Class))
                {
                    Class = "";
                }

                if (!GetDeviceRegistryProperty(Handle, ref spDevinfo_Data, WinAPIWrapper.SPDRP.SPDRP_FRIENDLYNAME, ref FriendlyName))
                {
                    FriendlyName = "";
                }
                if (!GetDeviceRegistryProperty(Handle, ref spDevinfo_Data, WinAPIWrapper.SPDRP.SPDRP_DEVICEDESC, ref DeviceDescription))
                {
                    DeviceDescription = "";
                }
                DeviceProperties info = new DeviceProperties(
                    Class,
                    FriendlyName,
                    DeviceDescription,
                    WParam,
                    ComPorts
                    );
                return info;
            }
            /// <summary>
            /// Builds a ';'-terminated upper-case list such as "COM3;COM5;" from the "PortName"
            /// registry values of devices in the setup class named "ports". A device is listed only
            /// if its key opens, the value reads, its devnode status query succeeds and its
            /// ConfigFlags parse to "Available". Returns false only when the class GUID or the
            /// device set cannot be obtained.
            /// </summary>
            public bool GetAvailablePortListe(ref string ComPorts)
            {
                // Reset first, so a failure leaves an empty list.
                ComPorts = "";

                _LastWinError = 0;
                bool AllOK = true;
                unsignedint memberIndex = 0;
                bool flg_OpenRegistryOk = false;

                // create GUID for serial port class
                Guid serial = Guid.Empty;
                IntPtr hDevInfo = new IntPtr();
                WinAPIWrapper.SP_DEVINFO_DATA spDevinfo_Data = new WinAPIWrapper.SP_DEVINFO_DATA();

                IntPtr KeyHandle = new IntPtr();
                unsignedint requiredSize = 0;
                // One GUID slot is passed for the class name "ports".
                if (!WinAPIWrapper.SetupDiClassGuidsFromName("ports", ref serial, 1, out requiredSize))
                {
                    _LastWinError = Marshal.GetLastWin32Error();
                    return false;
                }

                // Flags 0 apply no DIGCF filter, so the set holds the class's installed devices
                // whether or not they are present; the status check below must still succeed for a
                // device to be listed.
                hDevInfo = WinAPIWrapper.SetupDiGetClassDevs(ref serial, IntPtr.Zero, IntPtr.Zero, 0);
                if (hDevInfo.ToInt32() == (int)WinAPIWrapper.INVALID_HANDLE_VALUE)
                {
                    _LastWinError = Marshal.GetLastWin32Error();
                    WinAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                    return false;
                }

                // Set once before the loop; the enumeration call reads it for every index.
                spDevinfo_Data.cbSize = (unsignedint)Marshal.SizeOf(spDevinfo_Data);
                while (AllOK)
                {
                    // AllOK takes the enumeration result here, so the loop ends at the first index
                    // without a device.
                    if (AllOK = WinAPIWrapper.SetupDiEnumDeviceInfo(hDevInfo, memberIndex, ref spDevinfo_Data))
                    {
                        // Opens the device key read-only; the scope value passed is DIREG_DEV's 1,
                        // the same number as DICS_FLAG_GLOBAL.
                        KeyHandle = WinAPIWrapper.SetupDiOpenDevRegKey(
                                    hDevInfo,
                                    ref spDevinfo_Data,
                                    (unsignedint)WinAPIWrapper.DIREG.DIREG_DEV,
                                    0,
                                    (unsignedint)WinAPIWrapper.DIREG.DIREG_DEV,
                                    (unsignedint)WinAPIWrapper.REGKEYSECURITY.KEY_READ);

                        // A failed key open records the Win32 error and skips the device.
                        if (KeyHandle.ToInt32() != (int)WinAPIWrapper.INVALID_HANDLE_VALUE)
                        {
                            // The "PortName" value holds the COM name, e.g. "COM4".
                            StringBuilder strRegBuffer = new StringBuilder(WinAPIWrapper.BUFFER_SIZE);
                            unsignedint ulLength = (unsignedint)strRegBuffer.Capacity;
                            unsignedlong ulTye = 0;
                            int Ok = WinAPIWrapper.RegQueryValueEx(KeyHandle, "PortName", 0, out ulTye, strRegBuffer, ref ulLength);
                            // CR_SUCCESS is 0, the same value as the ERROR_SUCCESS that
                            // RegQueryValueEx returns.
                            if (Ok == (int)WinAPIWrapper.CR_SUCCESS) flg_OpenRegistryOk = true;
                            else flg_OpenRegistryOk = false;
                            // The key is closed right after the read, whether the read succeeded
                            // or not.
                            WinAPIWrapper.RegCloseKey(KeyHandle);
                            if (flg_OpenRegistryOk)
                            {
                                // analyze if the USB device is not using COMx
                                unsignedint status, problem;
                                if ((Ok = WinAPIWrapper.CM_Get_DevNode_Status(out status, out problem, spDevinfo_Data.DevInst, 0)) == (int)WinAPIWrapper.CR_SUCCESS)
                                {
                                    // The COM port fits with the registry
                                    HW_DeviceEntry newentry = new HW_DeviceEntry();
                                    GetDeviceEntry(hDevInfo, ref spDevinfo_Data, ref newentry);
                                    string Test1 = newentry.ConfigFlags;
                                    // PropertyParser reports "Available" when the ConfigFlags
                                    // value is 0. Disabled devices, other flag values, and devices
                                    // whose flags could not be read, which leaves the field empty,
                                    // are all left out.
                                    if (Test1.ToUpper().Equals("AVAILABLE"))
                                    {
                                        // a free port was found
                                        ComPorts += (strRegBuffer.ToString() + ";").ToUpper();
                                    }
                                }
                            }
                        }
                        else
                        {
                            _LastWinError = Marshal.GetLastWin32Error();
                        }
                    }
                    else
                    {
                        _LastWinError = Marshal.GetLastWin32Error();
                        // Reaching the end of the set reports ERROR_NO_MORE_ITEMS, which counts as
                        // success; any other code stays in LastWinError.
                        switch (_LastWinError)
                        {
                            case (int)WinAPIWrapper.WinErrors.ERROR_NO_MORE_ITEMS:
                                _LastWinError = (int)WinAPIWrapper.WinErrors.ERROR_SUCCESS;
                                break;
                        }
                    }
                    // Incremented after every attempt, including failed key reads, so each device
                    // is visited once.
                    memberIndex++;
                }
                // Freed once the loop ends; the early error return above frees it as well.
                WinAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                return true;
            }

            /// <summary>
            ///  Copy data for the COM device into a new struct and return it
            /// </summary>
            /// <param name="Handle"></param>
            /// <param name="DevInfoData"></param> 
            /// <param name="newentry"></param>
            /// <returns>true, if copy procedure is successful, false on error</returns>
            private static bool GetDeviceEntry(IntPtr Handle, ref WinAPIWrapper.SP_DEVINFO_DATA DevInfoData, ref HW_DeviceEntry newentry)
            {
                // Returns false for a zero handle or a null entry, else true. Each property that
                // reads successfully is stored, and a failed read leaves that field at its default
                // "".
                if (Handle.Equals(IntPtr.Zero))
                {
                    return false;
                }
                if (newentry == null)
                {
                    return false;
                }

                string buffer = "";

                // The same buffer variable is reused for each read; GetDeviceRegistryProperty
                // resets it, so no value carries over into the next field.
                if (GetDeviceRegistryProperty(Handle, ref DevInfoData, WinAPIWrapper.SPDRP.SPDRP_DEVICEDESC, ref buffer))
                {
                    newentry.DeviceDesc = buffer;
                }
                if (GetDeviceRegistryProperty(Handle, ref DevInfoData, WinAPIWrapper.SPDRP.SPDRP_HARDWAREID, ref buffer))
                {
                    newentry.HardwareID = buffer;
                }
                if (GetDeviceRegistryProperty(Handle, ref DevInfoData, WinAPIWrapper.SPDRP.SPDRP_CLASS, ref buffer))
                {
                    newentry.Class = buffer;
                }
                if (GetDeviceRegistryProperty(Handle, ref DevInfoData, WinAPIWrapper.SPDRP.SPDRP_CONFIGFLAGS, ref buffer))
                {
                    newentry.ConfigFlags = buffer;
                }
                if (GetDeviceRegistryProperty(Handle, ref DevInfoData, WinAPIWrapper.SPDRP.SPDRP_FRIENDLYNAME, ref buffer))
                {
                    newentry.FriendlyName = buffer;
                }
                return true;
            }

           /// <summary>
            /// 
            /// </summary>
            /// <param name="Handle">Device Information Set identifier used to query the system's device setup information set</param>
            /// <param name="DevInfoData">bstract referring to a device described by a device information element</param>
            /// <param name="Property">Property code identifying the plug-and-play device property that is to be retrieved</param>
            /// <param name="Result">The returned result from system's device setup information set 
            ///   - e.g. "Not a USB device" for a bus controller - on error an error text 
            ///   - see remarks
            /// </param>
            /// <returns>true if everything is OK, on error false</returns>
            /// <remarks>
            ///   e.g. "Not a USB device" in buffer for a bus controller
            /// </remarks>
            private static bool GetDeviceRegistryProperty(IntPtr Handle, ref WinAPIWrapper.SP_DEVINFO_DATA DevInfoData, WinAPIWrapper.SPDRP Property, ref string Result)
            {
                // Reads one property into a 1024-byte unmanaged buffer that is freed in finally on
                // every path. After the handle check Result is set to "", so a failed read leaves
                // the caller's string empty. A property larger than the buffer also gives false.
                if (Handle.Equals(IntPtr.Zero))
                {
                    return false;
                }

                // Fixed size from BUFFER_SIZE; the size check below rejects larger properties.
                IntPtr IntPtrBuffer = Marshal.AllocHGlobal((int)WinAPIWrapper.BUFFER_SIZE);
                try
                {
                    unsignedint PropertyRegDataType = 0;
                    unsignedint requiredSize = 0;
                    Result = "";
                    if (!WinAPIWrapper.SetupDiGetDeviceRegistryProperty(
                            Handle,
                            ref DevInfoData,
                            (unsignedint)Property,
                            ref PropertyRegDataType,
                            IntPtrBuffer,
                            WinAPIWrapper.BUFFER_SIZE,
                            ref requiredSize
                        ))
                    {
                        return false;
                    }

                    if (requiredSize > WinAPIWrapper.BUFFER_SIZE)
                    {   // Get out
                        return false;
                    }
                    else
                    {
                        Result = PropertyParser(Property, IntPtrBuffer, requiredSize);
                    }
                    return true;
                }
                finally
                {
                    Marshal.FreeHGlobal(IntPtrBuffer);
                }
            }

            /// <summary>
            /// Converts the raw property buffer into a readable string.
            /// </summary>
            /// <param name="Property">Property code identifying the plug-and-play device property that was retrieved</param>
            /// <param name="IntPtrBuffer">Buffer holding the raw property data</param>
            /// <param name="RequiredSize">Number of valid bytes in the buffer</param>
            /// <returns>the converted property, on error an error text</returns>
           private static string PropertyParser(WinAPIWrapper.SPDRP Property, IntPtr IntPtrBuffer, unsignedint RequiredSize)
            {
                // Copies the valid bytes and converts them by property. ConfigFlags is a
                // little-endian number: bytes 01 00 00 00 are read back to front as "00000001",
                // which is 1 and gives "Disabled"; all-zero bytes give "Available"; 20 00 00 00
                // gives the text "00000020". Other properties keep every non-zero byte as a
                // character, so UTF-16 text such as 'C',0,'O',0,'M',0 becomes "COM", and the zero
                // separators of a multi-string vanish, joining its parts.
                if (IntPtrBuffer.Equals(IntPtr.Zero))
                {
                    return "ERROR: IntPtrBuffer is null";
                }

                if (RequiredSize > WinAPIWrapper.BUFFER_SIZE)
                {   // Get out
                    return "ERROR: buffer to small";
                }

                string retval = "";
                // Only the valid bytes are copied, so the rest of the buffer is never read.
                byte[] bbuffer = new byte[RequiredSize];
                Marshal.Copy(IntPtrBuffer, bbuffer, 0, (int)RequiredSize);

                // Reads the error code left by the last P/Invoke that stored one, i.e. the
                // property query.
                int LastWinErr = Marshal.GetLastWin32Error();
                if (LastWinErr == (int)WinAPIWrapper.WinErrors.ERROR_INVALID_DATA) return "ERROR: ERROR_INVALID_DATA";

                switch (Property)
                {
                    case WinAPIWrapper.SPDRP.SPDRP_CONFIGFLAGS:
                        string hexString = "";
                        for (int ocnt = bbuffer.Length - 1; ocnt >= 0; ocnt--)
                        {
                            hexString += Convert.ToString(bbuffer[ocnt], 16).PadLeft(2, '0').ToUpper();
                        }
                        // e.g. "00000001" parses to 1.
                        int ivalue = System.Convert.ToInt32(hexString, 16);
                        if (ivalue == 0)
                        {
                            retval = "Available";
                        }
                        else
                        {
                            if (ivalue == 1) retval = "Disabled";
                            else
                                retval = hexString;
                        }
                        break;

                    default:
                        for (int i = 0; i < bbuffer.Length; i++)
                        {
                            // Zero bytes are skipped, which also drops the terminating null.
                            if (bbuffer[i] != 0)
                            {
                                retval += System.Convert.ToChar(bbuffer[i]).ToString();
                            }
                        }
                        break;
                }
                return retval;
            }

            #endregion
        }

        #region nested types for SerialPortChecker
        /// <summary>
        /// Holds the strings GetDeviceEntry reads for one device; every field starts as "", so a
        /// property that could not be read compares as empty.
        /// </summary>
        internal class HW_DeviceEntry
        {
            /// ------------------------------------------
            /// <summary>
            /// Returns  DeviceDesc for the Device
            /// </summary>
            /// ------------------------------------------
            public string DeviceDesc
            {
                get
                {
                    return _DeviceDesc;
                }
                set
                {
                    _DeviceDesc = value;
                }
            }

            /// ------------------------------------------
            /// <summary>
            /// Returns HardwareID for the Device
            /// </summary>
            /// ------------------------------------------
            public string HardwareID
            {
                get
                {
                    return _HardwareID;
                }
                set
                {
                    _HardwareID = value;
                }
            }

            /// ------------------------------------------
            /// <summary>
            /// Returns Class for the Device
            /// </summary>
            /// ------------------------------------------
            public string Class
            {
                get
                {
                    return _Class;
                }
                set
                {
                    _Class = value;
                }
            }

            /// ------------------------------------------
            /// <summary>
            /// Returns ConfigFlags for the Device
            /// </summary>
            /// ------------------------------------------
            public string ConfigFlags
            {
                get
                {
                    return _ConfigFlags;
                }
                set { _ConfigFlags = value; }
            }

            /// ------------------------------------------
            /// <summary>
            /// Returns FriendlyName for the Device
            /// </summary>
            /// ------------------------------------------
            public string FriendlyName
            {
                get
                {
                    return _FriendlyName;
                }
                set { _FriendlyName = value; }
            }

            private string _DeviceDesc = "";
            private string _HardwareID = "";
            private string _Class = "";
            private string _ConfigFlags = "";
            private string _FriendlyName = "";

        }

        /// ==========================================
        /// <summary>
        /// Simple encapsulation of the Windows API
        /// </summary>
        /// ==========================================
        private class WinAPIWrapper
        {
            #region Constants
            //
            // values from Microsoft SDK's WinUser.h
            //
            public const int WM_DEVICECHANGE = 0x0219;	// for windows message handling

            /// <summary>
            /// Handles are cast to int before the comparison, so -1 matches in both forms.
            /// </summary>
            public const long INVALID_HANDLE_VALUE = -1;

            /// <summary>
            /// Size in bytes of the property buffer, and in characters of the string buffers used
            /// with setupapi and the registry.
            /// </summary>
            public const int BUFFER_SIZE = 1024;
            /// <summary>
            /// The success code shared by the CM_ and registry calls in the code here.
            /// </summary>
            public const int CR_SUCCESS = (0x00000000);
            #endregion
            #region WinAPI - DLL-Functions / System-Calls
            #region setupapi.dll

            // CM_Get_DevNode_Status - returns info about plugged in device
            // Returns the status (odwStatus) and problem (pulProblemNumber) for 
            // the specified device instance (dnDevInst)
            [DllImport("setupapi.dll", SetLastError = true)]
            public static extern int CM_Get_DevNode_Status(
                out uint status,    // SPDRP_Status
                out uint probNum,   // check if probNumber = 0
                uint devInst,       // SP_DEVINFO-Data.DevInst
                int flags);

            //SetupDiEnumDeviceInfo - returns a structure (SP_DEVINFO_DATA) which specifies a device 
            // information element in a device information set. 
            // DeviceInfoSet
            //		Supplies a handle to the device information set to enumerate. 
            // MemberIndex
            //		Supplies the zero-based index of the device information element to retrieve.
            //		Calling this function repeatedly to retrieve information about all the elements 
            //		in a device information set.
            // DeviceInfoData
            //		Retrieves a SP_DEVINFO_DATA based structure that specifies the device information element. 
            //		The caller must allocate this structure.
            // return
            //		Returns TRUE if the function completed without error. 
            //		If the function completed with an error, FALSE is returned and the corresponding error 
            //		code can be retrieved with GetLastError
            [DllImport("setupapi.dll", SetLastError = true)]
            public static extern bool SetupDiEnumDeviceInfo(
                IntPtr DeviceInfoSet,								// found with SetupDiGetClassDevs
                uint MemberIndex,
                ref SP_DEVINFO_DATA DeviceInfoData
                );

            // SetupDiGetDeviceInstanceId - gets the device specific string 
            // e.g. "NM101"
            // Retrieves the instance ID of the device;
            // DeviceInfoSet
            //     Supplies a handle to the instances device information set that contains the interface 
            //         and its underlying device. 
            // DeviceInfoData
            //     Supplies the address of an SP_DEVINFO_DATA structure that defines the device instance.
            // DeviceInstanceId
            //     Supplies the address of a character buffer to be set 
            //	   with the device instance ID.
            // DeviceInstanceIdSize
            //     Specifies the maximum size, in characters, to write into the buffer
            //     pointed to by DeviceInstanceId. 
            // RequiredSize
            //     Supplies the address of a variable that receives the size, in characters, 
            // of the required buffer buffer hold the property. 
            [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern bool SetupDiGetDeviceInstanceId(
                IntPtr DeviceInfoSet,
                ref SP_DEVINFO_DATA DeviceInfoData,
                StringBuilder DeviceInstanceId,
                int DeviceInstanceIdSize,
                out int RequiredSize
                );

            /// Returns the GUIDs for the specified class name.
            /// Returns a GUID - used to relate serial port name and friendly name
            ///
            /// ClassName
            /// Supplies the string representation of the class whose GUIDs to retrieve.
            /// The class name can be the name of a device setup class.
            /// ClassGuidArray1stItem
            /// Supplies a reference to the first element of a GUID array into which one 
            /// or more GUIDs are copied. The number of GUIDs that are copied in the 
            /// buffer is specified by the ClassGuidArraySize parameter. The number of 
            /// GUIDs that are actually retrieved is returned in RequiredSize parameter.
            /// ClassGuidArraySize
            /// Supplies the number of elements in ClassGuidArray buffer specifying the 
            /// maximum number of GUIDs to copy. This size is not verified to be less 
            /// than the maximum GUID limit. If the caller programs GUID limit assumption
            /// is wrong, then caller will see a buffer overrun error.
            /// RequiredSize
            /// Supplies the address of a variable that receives the number of GUIDs 
            /// that are copied to the class GUID array.
            /// If the function succeeds, the return value is true.
            /// If the function fails, the return value is false. 
            /// For extended error information, call GetLastError.
            [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern bool SetupDiClassGuidsFromName(
                string ClassName,
                ref Guid ClassGuidArray1stItem,
                uint ClassGuidArraySize,
                out uint RequiredSize
                );

            //SetupDiGetDeviceRegistryProperty - returns the requested registry property for the device:
            //DeviceInfoSet
            //	Supplies a handle to the device information set that contains a device information element 
            //	that represents the device for which to retrieve a property.
            //
            //DeviceInfoData
            //	Supplies the address of an SP_DEVINFO_DATA structure 
            //	that defines the device information element for the specified device.
            //
            //Property
            //	Specifies the property to retrieve
            //
            //PropertyRegDataType
            //	Supplies the address of a variable that receives the data type of the property that was retrieved. 
            //	This is one of the registry data types defined by Windows.
            //	This parameter is optional and can be set to NULL if the caller does not require this data.
            //
            //PropertyBuffer
            //	Supplies the address of a buffer that receives the property being retrieved.
            //	If this parameter is null, and the RequiredSize parameter receives the size required to hold the property.
            //	This parameter is ignored if the Property parameter is SPDRP_DEVICE_POWER_DATA.
            //
            //PropertyBufferSize
            //	Specifies the size, in bytes, of the PropertyBuffer buffer.
            //
            //RequiredSize
            //	Returns the size of the required buffer buffer hold the property. 
            //	This parameter is ignored if the Property parameter is SPDRP_DEVICE_POWER_DATA.
            //
            //return 
            //	Returns TRUE if the function completed without error. 
            //	If the function completed with an error, FALSE is returned 
            //	and the corresponding error code can be retrieved with GetLastError. 
            [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern bool SetupDiGetDeviceRegistryProperty(
                IntPtr DeviceInfoSet,
                ref SP_DEVINFO_DATA DeviceInfoData,
                uint Property,
                ref uint PropertyRegDataType,
                IntPtr PropertyBuffer,
                uint PropertyBufferSize,
                ref uint RequiredSize
                );

            //  The GUID and enumerator flags parameters can be used to filter and limit returned elements in a useful way
            //  Some examples:
            //
            //		Configured, present local devices for a given GUID:
            //		DICS_FLAG_CONFIGSPECIFIC|DICS_FLAG_GLOBAL,
            //		DIGCF_PROFILE|DIGCF_PRESENT
            //
            //		All local devices that are plugged in for a GUID:
            //		DICS_FLAG_CONFIGSPECIFIC|DICS_FLAG_GLOBAL,
            //		DIGCF_PRESENT
            //
            //		All local devices installed for a GUID:
            //		DICS_FLAG_CONFIGSPECIFIC|DICS_FLAG_GLOBAL,
            //		DIGCF_PROFILE

            // GUID overloading for C#: Passing in a ref of a GUID structure equates to Guid *
            [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
            public static extern IntPtr SetupDiGetClassDevs(
                ref Guid ClassGuid,
                IntPtr Enumerator,
                IntPtr hwndParent,
                uint Flags
            );

            // Returns a ptr to a device information set. The first parameter can
            // refer to a GUID structure or it can be null. The second param can
            // be a string e.g. if the class is USB, PCI, etc. or it can be null.
            // The last two specify interesting options i.e. present and profile.
            [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
            public static extern IntPtr SetupDiGetClassDevs(
                IntPtr ClassGuid,
                string Enumerator,
                IntPtr hwndParent,
                int Flags
            );

            //SetupDiOpenDevRegKey - opens a registry key for device-specific configuration information.
            //hDeviceInfoSet [in] Device Information Set identifier used to query the system's device setup information set.
            //DeviceInfoData [in, out] Device Information Structure that specifies the device instance.
            //Scope [in] Key's scope - DICS_FLAG_CONFIGSPECIFIC means the key for device-specific configuration information
            //HwProfile [in] Internal device's hardware reference,this must be zero because only the current 
            // hardware profile is supported in this version.
            //KeyType [in] DIREG_DEV device's driver key is opened, used on USB serial devices
            //samDesired [in] Security access rights to the key, one typical parameter is KEY_QUERY_VALUE - 
            // e.g. reading the key's value entries
            [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern IntPtr SetupDiOpenDevRegKey(
                IntPtr hDeviceInfoSet,
                ref SP_DEVINFO_DATA DeviceInfoData,
                uint Scope,
                uint HwProfile,
                uint KeyType,
                uint samDesired
            );

            // close device information handle originally opened by SetupDiGetClassDevs - see SetupDiGetClassDevs
            [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern bool SetupDiDestroyDeviceInfoList(
                IntPtr hDevInfo
            );
            #endregion

            #region Buildin methode advapi32.dll
            // RegQueryValueEx - returns the string from Windows-registry e.g. "COMx"
            // <param name="hKey">in - the handle to return the key from RegOpenkey</param>
            // <param name="lpValueName">The name of the key.</param>
            // <param name="lpReserved">Reserved.</param>
            // <param name="lpType">The returned type of the value.</param>
            // <outparam name="lpData">The returned value.</outparam>
            // <param name="lpcbData">Input: The buffer to hold the result. Output: The length of the output.</param>

            //The RegCloseKey() function releases the handle of the specified key. 
            //Once the handle has been released, the subkey cannot be accessed.

            //Param HKEY key handle to open
            //return int (Integer), ERROR_SUCCESS if all is fine
            [DllImport("advapi32.dll", EntryPoint = "RegQueryValueExW", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern int RegQueryValueEx(
                  IntPtr hKey,                  //Intptr 
                  string lpValueName,
                  unsignedint lpReserved,
                  out unsignedlong lpType,      //Specific unsignedint (unsigned 32 bit integer)
                  StringBuilder lpData,
                  ref unsignedint lpcbData      //Specific unsignedint (unsigned 32 bit integer)
            );


            // close opened HKEY
            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern int RegCloseKey(
                IntPtr hKey                 //Intptr
            );
            #endregion

            #region Buildin methode user32.dll
            // register device notification to be able to catch all USB device changing submission
            // e.g. DEV_BROADCAST_DEVICEINTERFACE, DBT_DEVICEREMOVECOMPLETE, DEV_BROADCAST_DEVICEINTERFACE etc.
            [DllImport("user32.dll", SetLastError = true)]
            public static extern IntPtr RegisterDeviceNotification(
                IntPtr hRecipient,
                IntPtr NotificationFilter,
                int Flags
            );

            // unregister device notification
            [DllImport("user32.dll", SetLastError = true)]
            public static extern bool UnregisterDeviceNotification(IntPtr hHandle);
            #endregion
            #endregion

            #region static structure instances
            /// <summary>
            /// In the code here these instances only supply struct types, through GetType, to
            /// Marshal.SizeOf and Marshal.PtrToStructure.
            /// </summary>
            public static SP_DEVINFO_DATA _SP_DEVINFO_DATA = new SP_DEVINFO_DATA();
            public static DEV_BROADCAST_HDR _DEV_BROADCAST_HDR = new DEV_BROADCAST_HDR();
            public static DEV_BROADCAST_DEVICEINTERFACE _DEV_BROADCAST_DEVICEINTERFACE = new DEV_BROADCAST_DEVICEINTERFACE();
            #endregion

            #region nested Types

            #region nested Enums
            /// <summary>
            /// The WM_DEVICECHANGE event codes; ProcessWindowsMessage acts on 0x8000 and 0x8004,
            /// and DeviceProperties turns the code into its member name, e.g. 0x8004 into
            /// "DBT_DEVICEREMOVECOMPLETE".
            /// </summary>
            public enum DBTDEVICE : uint
            {
                DBT_DEVICEARRIVAL			= 0x8000,
                DBT_DEVICEQUERYREMOVE		= 0x8001,
                DBT_DEVICEQUERYREMOVEFAILED	= 0x8002,
                DBT_DEVICEREMOVEPENDING		= 0x8003,
                DBT_DEVICEREMOVECOMPLETE	= 0x8004,
                DBT_DEVICETYPESPECIFIC		= 0x8005,
                DBT_CUSTOMEVENT             = 0x8006,
                DBT_DEVNODES_CHANGED		= 7,		// Sent to a Window that registers for 
                // WM_DEVICECHANGE message when device nodes have changed
                DBT_QUERYCHANGECONFIG		= 0x17,		// WPARAM : not used
                // LPARAM : not used
                // Meaning : permission is requested to change the current configuration (dock or undock)
                DBT_CONFIGCHANGED			= 0x18,		// WPARAM : not used
                // LPARAM : not used
                // Meaning : the current configuration has changed, due to a dock or undock
                DBT_CONFIGCHANGECANCELED	= 0x19,		// WPARAM : not used
                // LPARAM : not used
                // Meaning : a request to change the current configuration (dock or undock) 
                //has been canceled.
                DBT_USERDEFINED             = 0xffff

            };
            /// <summary>
            /// Device types in the notification header; only DBT_DEVTYP_DEVICEINTERFACE (5) is
            /// handled, and it is also the registration filter type.
            /// </summary>
            public enum DBTDEVTYP : uint
            {
                DBT_DEVTYP_OEM = 0x00000000,
                DBT_DEVTYP_DEVNODE = 0x00000001,
                DBT_DEVTYP_VOLUME = 0x00000002,
                DBT_DEVTYP_PORT = 0x00000003,
                DBT_DEVTYP_NET = 0x00000004,
                DBT_DEVTYP_DEVICEINTERFACE = 0x00000005,
                DBT_DEVTYP_HANDLE = 0x00000006
            };

            // possible dwFlags values for SetupDiGetClassDevs
            // copied from file inc\ddk\setupapi.h from the WinDDK to 
            // be able to read how the flags are defined.
            // The shell could then decide which setup fits best for the flag set
            public enum DICS_FLAG : uint
            {   //DI Configuration Specific flags
                DICS_FLAG_GLOBAL = 0x00000001,   // global configuration changes
                DICS_FLAG_CONFIGSPECIFIC = 0x00000002,   // config-specific changes
                DICS_FLAG_CONFIGGENERAL = 0x00000004    // config-general changes
            };

            /// <summary>
            /// Combined with '|' for RegisterDeviceNotification; the window-handle value is 0, so
            /// only the all-classes bit changes the flags.
            /// </summary>
            [Flags]
            public enum DEVICE_NOTIFY : uint
            {
                DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000,
                DEVICE_NOTIFY_SERVICE_HANDLE = 0x00000001,
                DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 0x00000004
            };

            /// <summary>
            /// DIREG_DEV is the key type GetAvailablePortListe opens to read PortName.
            /// </summary>
            public enum DIREG : uint
            {
                //SetupDiCreateDevRegKey,SetupDiOpenDevRegKey, and RegisterDeviceInfo KeyType
                DIREG_DEV = 0x00000001,  // Open/Create/Delete device key
                DIREG_DRV = 0x00000002,  // Open/Create/Delete driver key
                DIREG_BOTH = 0x00000004   // Delete both driver and Device key
            };

            public enum REGKEYSECURITY : uint
            {
                // For Wow6432node on x64 (needs testing on XP)
                // Certain registry redirections have been implemented to separately store apps 
                // that are 32-bit and apps that are 64-bit. 
                // For example, DWORD value HKLM\SOFTWARE\MyApp is transparently redirected to 
                // HKLM\SOFTWARE\Wow6432Node\MyApp. Additionally, the registry split causes any
                // changes under HKCU\SOFTWARE\Classes (such as file associations) to be 
                // transparently redirected to HKCU\SOFTWARE\Classes\Wow6432Node. 
                KEY_WOW64_32KEY = 0x00000200,
                KEY_WOW64_64KEY = 0x00000100,

                KEY_QUERY_VALUE = (0x0001),
                KEY_SET_VALUE = (0x0002),
                KEY_CREATE_SUB_KEY = (0x0004),
                KEY_ENUMERATE_SUB_KEYS = (0x0008),
                KEY_NOTIFY = (0x0010),
                KEY_CREATE_LINK = (0x0020),
                /// <summary>
                /// The access GetAvailablePortListe requests for the device key.
                /// </summary>
                KEY_READ = 0x00020019,
                KEY_WRITE = 0x00020006,
                KEY_EXECUTE = 0x00020019,
                KEY_ALL_ACCESS = 0x000F003F,
            };
            // an enum for different device property types we retrieve
            public enum SPDRP : int // static device properties, only read when a device enumeration changes
            {
                /// <summary>
                /// Passed as the uint Property code to SetupDiGetDeviceRegistryProperty; in
                /// PropertyParser only SPDRP_CONFIGFLAGS has its own conversion.
                /// </summary>
                SPDRP_DEVICEDESC = (0x00000000), // DeviceDesc (R/W)
                SPDRP_HARDWAREID = (0x00000001), // HardwareID (R/W)
                SPDRP_COMPATIBLEIDS = (0x00000002), // CompatibleIDs (R/W)
                SPDRP_UNUSED0 = (0x00000003), // unused
                SPDRP_SERVICE = (0x00000004), // Service (R/W)
                SPDRP_UNUSED1 = (0x00000005), // unused
                SPDRP_UNUSED2 = (0x00000006), // unused
                SPDRP_CLASS = (0x00000007), // Class (R--tied to ClassGUID)
                SPDRP_CLASSGUID = (0x00000008), // ClassGUID (R/W)
                SPDRP_DRIVER = (0x00000009), // Driver (R/W)
                SPDRP_CONFIGFLAGS = (0x0000000A), // ConfigFlags (R/W)
                SPDRP_MFG = (0x0000000B), // Mfg (R/W)
                SPDRP_FRIENDLYNAME = (0x0000000C), // FriendlyName (R/W)
                SPDRP_LOCATION_INFORMATION = (0x0000000D), // LocationInformation (R/W)
                SPDRP_PHYSICAL_DEVICE_OBJECT_NAME = (0x0000000E), // PhysicalDeviceObjectName (R)
                SPDRP_CAPABILITIES = (0x0000000F), // Capabilities (R)
                SPDRP_UI_NUMBER = (0x00000010), // UiNumber (R)
                SPDRP_UPPERFILTERS = (0x00000011), // UpperFilters (R/W)
                SPDRP_LOWERFILTERS = (0x00000012), // LowerFilters (R/W)
                SPDRP_BUSTYPEGUID = (0x00000013), // BusTypeGUID (R)
                SPDRP_LEGACYBUSTYPE = (0x00000014), // LegacyBusType (R)
                SPDRP_BUSNUMBER = (0x00000015), // BusNumber (R)
                SPDRP_ENUMERATOR_NAME = (0x00000016), // Enumerator Name (R)
                SPDRP_SECURITY = (0x00000017), // Security (R/W, binary form)
                SPDRP_SECURITY_SDS = (0x00000018), // Security (W, SDS form)
                SPDRP_DEVTYPE = (0x00000019), // Device Type (R/W)
                SPDRP_EXCLUSIVE = (0x0000001A), // Device is exclusive-access (R/W)
                SPDRP_CHARACTERISTICS = (0x0000001B), // Device Characteristics (R/W)
                SPDRP_ADDRESS = (0x0000001C), // Device Address (R)
                SPDRP_UI_NUMBER_DESC_FORMAT = (0X0000001D), // UiNumberDescFormat (R/W)
                SPDRP_DEVICE_POWER_DATA = (0x0000001E), // Device Power Data (R)
                SPDRP_REMOVAL_POLICY = (0x0000001F), // Removal Policy (R)
                SPDRP_REMOVAL_POLICY_HW_DEFAULT = (0x00000020), // Hardware Removal Policy (R)
                SPDRP_REMOVAL_POLICY_OVERRIDE = (0x00000021), // Removal Policy Override (RW)
                SPDRP_INSTALL_STATE = (0x00000022), // Device Install State (R)
                SPDRP_LOCATION_PATHS = (0x00000023)  // Device Location Paths (R)
            };

            /// <summary>
            /// Compared with results of Marshal.GetLastWin32Error after a cast to int.
            /// </summary>
            public enum WinErrors : long
            {
                ERROR_SUCCESS = 0,
                ERROR_INVALID_FUNCTION = 1,
                ERROR_FILE_NOT_FOUND = 2,
                ERROR_PATH_NOT_FOUND = 3,
                ERROR_TOO_MANY_OPEN_FILES = 4,
                ERROR_ACCESS_DENIED = 5,
                ERROR_INVALID_HANDLE = 6,
                ERROR_ARENA_TRASHED = 7,
                ERROR_NOT_ENOUGH_MEMORY = 8,
                ERROR_INVALID_BLOCK = 9,
                ERROR_BAD_ENVIRONMENT = 10,
                ERROR_BAD_FORMAT = 11,
                ERROR_INVALID_ACCESS = 12,
                ERROR_INVALID_DATA = 13,
                ERROR_OUTOFMEMORY = 14,
                ERROR_INSUFFICIENT_BUFFER = 122,
                ERROR_MORE_DATA = 234,
                ERROR_NO_MORE_ITEMS = 259,
                ERROR_SERVICE_SPECIFIC_ERROR = 1066,
                ERROR_INVALID_USER_BUFFER = 1784
            };

            /// <summary>
            /// PropertyParser compares the flags with the literals 0 and 1, the values of
            /// CONFIGFLAG_NULL and CONFIGFLAG_DISABLED.
            /// </summary>
            public enum CONFIGFLAG : int
            {
                CONFIGFLAG_NULL = 0,
                CONFIGFLAG_DISABLED = 0x00000001,
                CONFIGFLAG_REMOVED = 0x00000002,
                CONFIGFLAG_MANUAL_INSTALL = 0x00000004,
                CONFIGFLAG_IGNORE_BOOT_LC = 0x00000008,
                CONFIGFLAG_NET_BOOT = 0x00000010,
                CONFIGFLAG_REINSTALL = 0x00000020,
                CONFIGFLAG_FAILEDINSTALL = 0x00000040,
                CONFIGFLAG_CANTSTOPACHILD = 0x00000080,
                CONFIGFLAG_OKREMOVEROM = 0x00000100,
                CONFIGFLAG_NOREMOVEEXIT = 0x00000200
            };
            #endregion
            #region nested Structures
            /// <summary>
            /// Filled per device by SetupDiEnumDeviceInfo; DevInst identifies the device for
            /// CM_Get_DevNode_Status, and cbSize must hold Marshal.SizeOf of this layout before
            /// use.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            public struct SP_DEVINFO_DATA
            {
                public unsignedint cbSize;
                public Guid ClassGuid;
                public unsignedint DevInst; // handle to Device Issue
                public IntPtr Reserved; //int for reserved
            };

            /// <summary>
            /// Common header of every device-change structure; only the device type is read.
            /// </summary>
            public struct DEV_BROADCAST_HDR
            {
                public unsignedint dbco_size;
                public unsignedint dbco_devicetype;
                public unsignedint dbco_reserved;
            };

            ///DEV_BROADCAST_DEVICEINTERFACE
            //  typedef struct soDEV_BROADCAST_DEVICEINTERFACE {
            //  DWORD     dbcc_size;
            //  DWORD     dbcc_devicetype;
            //  DWORD     dbcc_reserved;
            //  GUID      dbcc_classguid;
            //  TCHAR     dbcc_name[1];
            //  } DEV_BROADCAST_DEVICEINTERFACE_A, *PDEV_BROADCAST_DEVICEINTERFACE_A;
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct DEV_BROADCAST_DEVICEINTERFACE
            {
                /// <summary>
                /// Marshal.SizeOf of this layout, with the name inlined as 255 UTF-16 characters,
                /// is the dbcc_size passed at registration; PtrToStructure reads the name back from
                /// a notification.
                /// </summary>
                public int dbcc_size;
                public int dbcc_devicetype;
                public int dbcc_reserved;

                /// <summary>
                /// The interface class GUID as 16 raw bytes; it is left unset for the registration
                /// filter.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U1, SizeConst = 16)]
                public byte[] dbcc_classguid;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
                public string dbcc_name;
            }
            #endregion
            #endregion
        }
        #endregion

        #region Eventargs
        /// <summary>
        /// Base for the event arguments; Cancel has no setter, so it always reads false.
        /// </summary>
        public class DeviceEventArgs : EventArgs
        {
            public bool Cancel
            {
                get
                {
                    return _Cancel;
                }
            }
            private bool _Cancel = false;
            public DeviceEventArgs()
            {

            }
        }
        /// <summary>
        /// Carries event name, device type and port list as text; each getter upper-cases the
        /// stored string.
        /// </summary>
        private class DeviceInfoEventArgs : DeviceEventArgs
        {
            public string ComportList
            {
                get
                {
                    return _ComportList.ToUpper();
                }
            }
            public string DbtDeviceEvent
            {
                get
                {
                    return _DbtDeviceEvent.ToUpper();
                }
            }
            public string DbtDevType
            {
                get
                {
                    return _DbtDevType.ToUpper();
                }
            }
            private string _ComportList = "";
            private string _DbtDeviceEvent = "";
            private string _DbtDevType = "";
            public DeviceInfoEventArgs()
            {

            }
            public DeviceInfoEventArgs(string DbtDeviceEvent, string DbtDevType, string ComportList)
            {
                _DbtDeviceEvent = DbtDeviceEvent;
                _DbtDevType = DbtDevType;
                _ComportList = ComportList;
            }

        }
        /// <summary>
        /// Wraps the DeviceProperties built for one device change, and both getters upper-case
        /// their values. The parameterless constructor holds default properties whose event name is
        /// "DBT_USERDEFINED", which CheckConnectedDevices maps to NO_CHANGING.
        /// </summary>
        public class DeviceChangeEventArgs : DeviceEventArgs
        {
            public string ComportList
            {
                get
                {
                    return _ChangingInformation.ComPorts.ToUpper();
                }
            }
            public string DbtDeviceEvent
            {
                get
                {
                    return _ChangingInformation.DbtDeviceEvent.ToUpper();
                }
            }

            /// ------------------------------------------
            /// <summary>
            /// Whatever the device sent
            /// may be nothing (empty structure)
            /// </summary>
            /// ------------------------------------------
            public DeviceProperties ChangingInformation
            {
                get
                {
                    return _ChangingInformation;
                }
            }
            /// <summary>
            /// Defaults to a fresh DeviceProperties, so the getters have an object to read even
            /// when the parameterless constructor was used.
            /// </summary>
            private DeviceProperties _ChangingInformation = new DeviceProperties();

            public DeviceChangeEventArgs()
            {
            }

            /// ------------------------------------------
            /// <summary>
            /// The constructor, require whatever the device sent
            /// </summary>
            /// <param name="ChangingInformation">Whatever the device sent</param>
            /// ------------------------------------------
            public DeviceChangeEventArgs(DeviceProperties ChangingInformation)
            {
                _ChangingInformation = ChangingInformation;
            }

        }
        #region DeviceProperties
        /// <summary>
        /// Converted properties of one device plus the port list taken with the event; IsPortClass
        /// and ComPortName are set only for class "Ports".
        /// </summary>
        public class DeviceProperties
        {

            #region Data structure
            /// ------------------------------------------
            /// <summary>
            /// A set of converted properties
            /// of a SP_DEVINFO_DATA structure.
            /// </summary>
            /// ------------------------------------------
            #region private data
            private string _FriendlyName = "UnKnown";
            private string _Class = "UnKnown";
            private string _DeviceDescription = "UnKnown";
            /// <summary>
            /// Stays DBT_USERDEFINED, with DbtDeviceEvent "DBT_USERDEFINED", when the constructor
            /// returns early.
            /// </summary>
            private WinAPIWrapper.DBTDEVICE _Event = WinAPIWrapper.DBTDEVICE.DBT_USERDEFINED;
            private string _DbtDeviceEvent = WinAPIWrapper.DBTDEVICE.DBT_USERDEFINED.ToString();
            private bool _IsPortClass = false;
            private string _ComPortName = "";
            private string _ComPorts = "";
            #endregion

            #region Public properties
            /// ------------------------------------------
            /// <summary>
            /// Returns the friendly name of the device
            /// </summary>
            /// ------------------------------------------
            public string FriendlyName
            {
                get
                {
                    return _FriendlyName;
                }
            }

            /// ------------------------------------------
            /// <summary>
            /// Returns the class of the device
            /// </summary>
            /// ------------------------------------------
            public string Class
            {
                get
                {
                    return _Class;
                }
            }

            /// ------------------------------------------
            /// <summary>
            /// Returns the device description
            /// </summary>
            /// ------------------------------------------
            public string DeviceDescription
            {
                get
                {
                    return _DeviceDescription;
                }
            }

            /// <summary>
            /// The stored code as an int: 0xFFFF (65535) when the constructor returned early.
            /// </summary>
            public int Event
            {
                get
                {
                    return (int)_Event;
                }
            }
            public string DbtDeviceEvent
            {
                get
                {
                    return _DbtDeviceEvent;
                }
            }
            public bool IsPortClass
            {
                get
                {
                    return _IsPortClass;
                }
            }
            /// <summary>
            /// Empty unless the class is Ports.
            /// </summary>
            public string ComPortName
            {
                get
                {
                    return _ComPortName;
                }
            }
            /// <summary>
            /// Empty when the constructor returned early.
            /// </summary>
            public string ComPorts
            {
                get
                {
                    return _ComPorts;
                }
            }
            #endregion
            #endregion
            #region Constructor
            #region public
            public DeviceProperties()
            {

            }

            /// <summary>
            /// If class, friendly name or description is empty, the constructor returns at once and
            /// every field, the event and ComPorts included, keeps its default, so such a device is
            /// not a port-class device and carries an empty port list.
            /// </summary>
            public DeviceProperties(string Class, string FriendlyName, string DeviceDescription, int Event, string ComPorts)
            {
                if ((string.IsNullOrEmpty(Class))
                    || (string.IsNullOrEmpty(FriendlyName))
                    || (string.IsNullOrEmpty(DeviceDescription)))
                {
                    return;
                }
                _Class = Class;
                _FriendlyName = FriendlyName;
                _DeviceDescription = DeviceDescription;
                try
                {
                    // Casting an int to an enum does not check the value; a code without a member,
                    // e.g. 0x1234, gives "4660" from ToString.
                    _Event = (WinAPIWrapper.DBTDEVICE)Event;
                }
                catch
                {
                    _Event = WinAPIWrapper.DBTDEVICE.DBT_USERDEFINED;
                }
                // Member names are already upper case, so the text matches the names
                // CheckConnectedDevices compares.
                _DbtDeviceEvent = _Event.ToString().ToUpper();

                // Compared without regard to letter case, so "Ports" and "PORTS" both qualify.
                if (_Class.ToUpper().Equals("PORTS"))
                {
                    _IsPortClass = true;
                    _ComPortName = GetComportName();
                }
                _ComPorts = ComPorts;
            }
            #endregion
            #region private
            /// <summary>
            /// Takes the text between the last '(' and the last ')' after it: "USB Serial Device
            /// (COM13)" gives "COM13". Without a '(' or a closing ')', the fixed text "Has no com
            /// port name." comes back.
            /// </summary>
            private string GetComportName()
            {
                // FriendlyName e.g.: e.g. Serial NM101 (COM13) OR  Silicon Labs Dual CP210x USB to UART Bridge (COM3)
                string ComPortName = "Has no com port name.";

                int pos = _FriendlyName.LastIndexOf('(');
                if (pos == -1)
                {
                    return "Has no com port name.";
                }
                ComPortName = _FriendlyName.Substring(pos + 1);

                pos = ComPortName.LastIndexOf(')');
                if (pos == -1)
                {
                    return "Has no com port name.";
                }
                ComPortName = ComPortName.Substring(0, pos);
                return ComPortName;
            }
            #endregion
            #endregion
        }
        /// <summary>
        /// Results of CheckConnectedDevices. The two device values equal the WM_DEVICECHANGE codes
        /// for an arrival and a completed removal. NO_EVENT means nothing was queued, and
        /// NO_CHANGING means an event of another kind.
        /// </summary>
        [Flags]
        internal enum eDEVICE_CHANGING_EVENTS : unsignedint
        {
            NO_EVENT = 0x000,
            NO_CHANGING= 0x0001,
            DEVICEARRIVAL = 0x8000, 
            DEVICEREMOVECOMPLETE = 0x8004
        }
        #endregion
        #endregion
        #endregion
    }

}
