using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using melleria.Messaging;
using melleria.Threading;

namespace melleria.PlugIn
{
    using System.Windows.Forms;

    /// <summary>
    /// This is a OS60 basic plugin device class which communicated via plugIn pipe to the CCU Engine.
    /// </summary>
    public class OsDevicePlugInBase : OsPlugInBase, IOsDevicePlugInBase
    {
        #region Member

        #region MailBox
        /// <summary>
        /// Handle the communication pipe (MailBoxPipe) between PlugIn and CCU Engine.
        /// </summary>
        private MailBoxPipe mMailBoxPipe = null;

        /// <summary>
        /// Handle after Run() call via BgW the busy state. This property is used in your plugIn to run with the loop and 
        /// to detect the end.
        /// </summary>
        private bool mIsRunning = false;
        #endregion

        #region User interface
        /// <summary>
        /// The user interface of the Device.
        /// </summary>
        private UserControl mUserControl = null;
        #endregion

        #region IOsPlugInDevice
        /// <summary>
        /// Show that this plugin is used as virtual device for validation (true) or the operational device (false).
        /// </summary>
        private bool mIsVirtuelDevice = true;

        /// <summary>
        /// Show that the device officer interface is busy by code execution.
        /// </summary>
        private bool mIsBusy = false;

        /// <summary>
        /// Show that the device is open and ready to execute.
        /// </summary>
        private bool mIsOpen = false;

        /// <summary>
        /// Show that an response operation has been completed and wait for a response. BuildUp(), BuildDown(), Init(),
        /// GetCurrentStettings(), CmdRun(), CmdStop(), CmdTrans(), CmdStart(), CmdClear() and CmdReset() rises this
        /// flag after execution. The command ReadResponse() receives the response from the device.
        /// </summary>
        private bool mHasResponse = false;

        /// <summary>
        /// Responce Command of the last operation.
        /// </summary>
        private MessageBase mResponseMsg = null;
        #endregion

        #region State
        /// <summary>
        /// Use to get actual state definition.
        /// </summary>
        private eDeviceState mState;
        #endregion

        #region Working thread
        /// <summary>
        /// These are separate from the worker and pipe that the OsPlugInBase constructor creates.
        /// Start, Stop and the progress reports use only these two. The base Dispose releases the
        /// base objects, not these. mMsg holds the message read in IDLE until RESPONSE writes it
        /// back.
        /// </summary>
        private BgW mWorker;
        private IMessageBase mMsg;
        #endregion
        #endregion

        #region Parameter

        #region MailBox
        /// <summary>
        /// This is the MailBox of the CCU Engine.
        /// </summary>
        public override IMailBox MailBox
        {
            get
            {
                // Uses this class's pipe, which is named after the plug-in, not the unnamed base
                // class pipe.
                return mMailBoxPipe.MailBoxExtern;
            }
        }

        /// <summary>
        /// Get the actual busy state for the Run() operation. This property is used in your plugin to run with the loop
        /// and to detect the end in on Stop() -> CancelWork()
        /// </summary>
        public override bool IsRunning
        {
            get
            {
                return mIsRunning;
            }
        }
        #endregion

        #region User interface
        /// <summary>
        /// Get the UserControl interface for the device.
        /// </summary>
        public override UserControl Interface
        {
            get
            {
                return mUserControl;
            }

            set
            {
                mUserControl = value;
            }
        }
        #endregion

        #region IOsPlugInDevice
        /// <summary>
        /// This property report that this plugin is used as virtual device for validation (true) or the operational
        /// device (false).
        /// </summary>
        public virtual bool IsVirtuelDevice
        {
            get
            {
                return mIsVirtuelDevice;
            }
        }

        /// <summary>
        /// This flag shows the actual busy state to the system. The 
        /// CCU-Core thread show a wait message for the operator. If the busy state was false, then the steady way
        /// through the management was finished.
        /// </summary>
        public virtual bool IsBusy
        {
            get
            {
                return mIsBusy;
            }
        }

        /// <summary>
        /// Get the open state of the device.
        /// </summary>
        public virtual bool IsOpen
        {
            get
            {
                return mIsOpen;
            }
        }

        /// <summary>
        /// This flag shows that an non blocked system command like, CmdInit() was finished with success and a response
        /// message is classifiable. Is this flag True and the PlugIn is not blocked, then can the CCU-Core known that
        /// the command was finish and the callback function can called via this::Response with the argument
        /// PlugIn.Message.CmdGetMsg().
        /// </summary>
        public virtual bool HasResponse
        {
            get
            {
                return mHasResponse;
            }
        }

        /// <summary>
        /// The last response message from the device.
        /// </summary>
        public virtual IMessageBase Response
        {
            get
            {
                return mResponseMsg;
            }
        }

        /// <summary>
        /// Get the current basic PlugIn settings.
        /// </summary>
        public virtual string CurrentSetting
        {
            get
            {
                // Always empty here. GetCurrentSetting is the object form of the settings.
                return string.Empty;
            }
        }
        #endregion

        #region State
        /// <summary>
        /// Get the actual state of this device class.
        /// </summary>
        public virtual eDeviceState State
        {
            get { return mState; }
        }
        #endregion

        #region Event handling
        public virtual event ProgressChangedEventHandler ProgressChanged
        {
            // Forwards to mWorker, which exists from the constructor on, so handlers can be
            // attached before Start. Every report carries percentage 0 and a ReportDeviceBase as
            // user state.
            add { mWorker.ProgressChanged += value; }
            remove { mWorker.ProgressChanged -= value; }
        }
        #endregion

        #endregion

        #region Constructors

        #region IOsPlugInBase
        /// <summary>
        /// Create a standard OS60 plugin base class for Devices.
        /// </summary>
        public OsDevicePlugInBase()
        {
            Init("OsDevicePlugInBase", null);
        }

        /// <summary>
        /// Create a standard OS60 plugin interface base class for Devices.
        /// </summary>
        /// <param name="Name">Transmit the plugin name. It will used to identify the plugin.</param>
        public OsDevicePlugInBase(string Name)
        {
            Init(Name, null);
        }

        /// <summary>
        /// Create a standard OS60 plugin interface base class for Devices.
        /// </summary>
        /// <param name="Name">Store the name of the plugin. It will used to identify the plugin.</param>
        /// <param name="Control">Store an user interface as UserControl.</param>
        public OsDevicePlugInBase(string Name, UserControl Control)
        {
            Init(Name, Control);
        }

        /// <summary>
        /// Initialize all necessary data.
        /// </summary>
        /// <param name="Name">Transmit the plugin name. It will used to identify the plugin.</param>
        /// <param name="Control">Transmit an user interface as UserControl.</param>
        private void Init(string Name, UserControl Control)
        {
            
            // Name must be set before the worker below, which takes this.Name. If the order were
            // swapped, the worker would get the base default "OsPlugInBase".
            this.Name = Name;
            this.Interface = Control;
            mIsRunning = false;
            mIsVirtuelDevice = true;
            mResponseMsg = null;
            mMailBoxPipe = new MailBoxPipe(Name);
            mIsOpen = false;
            // In DOWN the loop in CallBack ends on its first pass, so Start has to move the state
            // to IDLE first.
            mState = eDeviceState.DOWN;
            mWorker = new BgW(CallBack, this.Name);

            // Stop depends on cancellation support. ReportUserInfo sends nothing unless progress
            // reporting is on.
            mWorker.WorkerSupportsCancellation = true;
            mWorker.WorkerReportsProgress = true;
        }
        #endregion

        #endregion

        #region Method

        #region IOsUserInterfacePlugInBase

        /// <summary>
        /// Clear all interface resources.
        /// </summary>
        public override void Clear()
        {
        }

        /// <summary>
        /// The Start command sets the device to the idle state and starts the background worker, which reads the
        /// messages of the mailbox and sends the responses back.
        /// </summary>
        /// <returns>True if the worker was started, false if it is already busy.</returns>
        public override bool Start()
        {
            // A second Start while the worker runs returns false and leaves the state untouched.
            if (mWorker.IsBusy == false)
            {
                ReportUserInfo("OsDevicePlugInBase.Start " + Name);
                // IDLE must be set before RunWorkerAsync. The loop's default case ends the worker
                // for any state other than IDLE, WAIT or RESPONSE, such as the DOWN left by a
                // Stop.
                mState = eDeviceState.IDLE;

                mWorker.RunWorkerAsync(this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Request the cancellation of the background worker. The worker clears the mailbox pipe, sets the state to
        /// DOWN and resets the busy flag mIsRunning.
        /// </summary>
        public override void Stop()
        {
            ReportUserInfo("OsDevicePlugInBase.Stopping " + Name);
            // Does not wait. The worker sees the request on its next loop pass, which is about 10
            // ms later when idle. Start returns false until the worker has finished.
            mWorker.CancelAsync();
        }
        #endregion

        #region IOsDevicePlugInBase
        /// <summary>
        /// The user will be blocked by the thread to wait at the end point of this call. Use this call to open the
        /// device connection like, USB, TCis a RequestOpen() is fired all other commands are not longer accepted and
        /// blocked in internal queue.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        public virtual bool Open()
        {
            // Only the flag changes, and the flag is the return value, so Open yields true and
            // Close yields false.
            mIsOpen = true;
            return mIsOpen;
        }

        /// <summary>
        /// The user will be blocked by the thread to wait at the end point of this call. Use this call to close the
        /// device connection like, USB, TCis a RequestOpen() is fired all other commands are not longer accepted and
        /// blocked in internal queue.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        public virtual bool Close()
        {
            mIsOpen = false;
            return mIsOpen;
        }

        /// <summary>
        /// Get back the current setting. You must overload this call like: "return ( mDeviceSettings );".
        /// </summary>
        /// <returns>The setting structure as object.</returns>
        public virtual object GetCurrentSetting()
        {
            return null;
        }

        /// <summary>
        /// Get back the Update settings.
        /// You must overload this call like:
        /// <para>
        /// return( (MoveDeviceSettings)ObjSettings );
        /// </para>
        /// </summary>
        /// <param name="NewSettings">Transmit the name of the settings.</param>
        /// <returns>The setting structure as object.</returns>
        public virtual object GetNewSetting(string NewSettings)
        {
            return NewSettings;
        }

        /// <summary>
        /// Get back the Update settings.
        /// You must overload this call like:
        /// <para>
        /// return( (MoveDeviceSettings)ObjSettings );
        /// </para>
        /// </summary>
        /// <param name="NewSettings">Transmit the name of the settings.</param>
        /// <returns>The setting structure as object.</returns>
        public virtual object GetNewSetting(string Name, string NewSettings)
        {
            // Joins both strings: ("Speed", "10") gives "Speed=10". A null part becomes empty, so
            // (null, "10") gives "=10".
            return Name + "=" + NewSettings;
        }

        public virtual void SetDefault()
        {
            // Resets only these three flags; the state, the worker and the mailbox stay as they
            // are.
            mIsBusy = false;
            mIsOpen = false;
            mHasResponse = false;
        }

        /// <summary>
        /// The run command call the configuration masks of the device plugIn to configure the device. To work with the
        /// IFile file characteristics you have to pass a new reference to this command such a: NewRef(ref IFil).
        /// </summary>
        /// <param name="data">The configure data.</param>
        /// <returns>True on success, otherwise false.</returns>
        public virtual bool Setup(object data)
        {
            // The content of data is not read; only null decides the result. SaveSettings follows
            // the same rule.
            if (data != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The run command call the configuration masks of the device plugIn to configure the device. To work with the
        /// IFile file characteristics you have to pass a new reference to this command such a: NewRef(ref IFile).
        /// </summary>
        public virtual bool Setup(ref IFile data)
        {
            if (data != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Implement the saving of the device settings type object.
        /// </summary>
        public virtual bool SaveSettings(object Settings)
        {
            if (Settings != null)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Process handling
        /// <summary>
        /// This is the OS60 system management loop to handle the interface part of CCU-Core.
        /// </summary>
        /// <param name="sender">Object with system information of the CCU-Core.</param>
        /// <param name="e">DoWorkEventArgs handle the cancel state of the management loop.</param>
        private void CallBack(object sender, DoWorkEventArgs e)
        {
            // This local flag controls the loop; mIsRunning is the copy other threads read.
            bool IsRunning = true;

            ReportUserInfo("OsDevicePlugInBase.CallBack: Starting background thread");
            while (IsRunning)
            {
                // Cancel the loop by setting the CancelFlag to true
                if (mWorker.CancellationPending)
                {
                    // Cancellation is checked before any state. A message still held in mMsg is
                    // dropped and the pipe is cleared, so a later Start begins with an empty
                    // mailbox.
                    mState = eDeviceState.DOWN;
                    ReportUserInfo("OsDevicePlugInBase.CallBack: Stopping background thread");
                    mIsRunning = false;
                    mMailBoxPipe.Clear();

                    e.Cancel = true;
                    IsRunning = false;
                }
                else
                {
                    // This is set on every pass, so IsRunning turns true only once the worker is
                    // actually looping.
                    mIsRunning = true;
                    switch (mState)
                    {
                        case eDeviceState.IDLE:
                            {
                                // One message is read per pass. With none waiting, the loop sleeps
                                // 10 ms instead of spinning.
                                if (mMailBoxPipe.MailBoxIntern.IsEmpty == false)
                                {
                                    mMsg = mMailBoxPipe.MailBoxIntern.Read();
                                    string NameOfMethod = Name + ".btnSend_Click";
                                    string InfoText = "Read msg ...";
                                    ReportUserInfo(NameOfMethod + ": " + InfoText + " ...");

                                    mState = eDeviceState.WAIT;
                                }
                                else
                                {
                                    mMsg = null;
                                    Thread.Sleep(10);
                                }
                            }
                            break;
                        case eDeviceState.WAIT:
                            {
                                // WAIT lasts exactly one pass and moves on without further checks.
                                mState = eDeviceState.RESPONSE;
                            }
                            break;
                        case eDeviceState.RESPONSE:
                            {
                                ReportUserInfo("OsDevicePlugInBase.CallBack: Send response message back ...");
                                string NameOfMethod = Name + ".btnSend_Click";
                                // The message is written back into the same internal mailbox it
                                // was read from.
                                if (mMailBoxPipe.MailBoxIntern.Write(mMsg) == true)
                                {
                                    ReportUserInfo("OsDevicePlugInBase.CallBack: Send response message back ...");
                                    mMsg = null;
                                }
                                else
                                {
                                    // A failed write drops the message without retrying. Either
                                    // way the loop returns to IDLE for the next message.
                                    ReportUserInfo("OsDevicePlugInBase.CallBack: Error during sending response message ...");
                                    mMsg = null;
                                }
                                // The empty report clears the info text shown for this device.
                                ReportUserInfo(string.Empty);
                                mState = eDeviceState.IDLE;
                            }
                            break;
                        default:
                            // Any other state, such as DOWN or ERROR, ends the worker without
                            // setting e.Cancel.
                            IsRunning = false;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Write the progress from the moveing worker thread to the UI Thread.
        /// </summary>
        /// <param name="Text">Progress information.</param>
        void ReportUserInfo(string Text)
        {
            // This runs on the worker and also from Start and Stop on the caller's thread. Text
            // must not be null; an empty Text sends an empty Info.
            if (mWorker.WorkerReportsProgress == true)
            {
                string State = "DeviceReport";
                string Info = "";
                if (Text.Length > 0)
                {
                    Info = Name + ": " + Text;
                }

                // The report's Name is always "DeviceReport", and the plug-in name travels in
                // Info. For a plug-in "Dev1", Start sends "Dev1: OsDevicePlugInBase.Start Dev1".
                ReportDeviceBase report = new ReportDeviceBase(State, Info, mState);
                mWorker.ReportProgress(0, report);
            }
        }
        #endregion

        #endregion
    }
}
