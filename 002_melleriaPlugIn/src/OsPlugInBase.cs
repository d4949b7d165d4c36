using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using melleria.Messaging;
using melleria.Threading;

namespace melleria.PlugIn
{
    /// <summary>
    /// This is the most common base class for plugin classe modules like, used for child or visual-child or for device
    /// based plugins.
    /// </summary>
    public class OsPlugInBase : IOsPlugInBase, IDisposable
    {
        #region Member
        /// <summary>
        /// mIsCompleted is set only by OnCompleted, and it is the only signal Stop and Dispose wait
        /// for.
        /// </summary>
        private BgW mBgW;
        private bool _disposed = false;
        private string mName;

        /// <summary>
        /// Use to make a MailBox based communication over a pipe to a data-producer or -receiver.
        /// </summary>
        protected MailBoxPipe mMailPipe = null;

        private UserControl mUserControl;

        private bool mIsRunning;
        private bool mIsCompleted;
        #endregion

        #region Parameter

        /// <summary>
        /// The plugIn module name.
        /// </summary>
        public virtual string Name {get {return mName;}set {mName = value;}}

        #region IMailBox
        /// <summary>
        /// The MailBox interface to transmit data beside CCU-Core to the plugIn module and back.
        /// </summary>
        public virtual IMailBox MailBox {get {return mMailPipe.MailBoxExtern;}}
        #endregion

        #region IUserInterface
        /// <summary>
        /// User interface as UserControl.
        /// </summary>
        public virtual UserControl Interface {get {return mUserControl;}set {mUserControl = value;}}
        #endregion

        #region IOsPlugInBase
        /// <summary>
        /// Get the run state of the worker. If this handle is False the thread is finished. It can not be loop again.
        /// To check the loop loose of your worker thread you scan the mRunning for each thread loop. If this value is
        /// False you have to break your loop. If you work with a events you read the RunWorkerCompletedEventArgs element
        /// <para> RunWorkerCompletedEventArgs.Cancelled becomes True.</para>
        /// </summary>
        public virtual bool IsRunning{get{return mIsRunning;}}
        #endregion
        #endregion

        #region Constructors

        #region OsPlugInBase
        /// <summary>
        /// Create a standard OS60 plugin base class.
        /// </summary>
        public OsPlugInBase()
        {
            Init("OsPlugInBase", null);
        }

        /// <summary>
        /// Create a standard OS60 plugin base class.
        /// </summary>
        /// <param name="Name">The name of the plugIn module.</param>
        public OsPlugInBase(string Name)
        {
            Init(Name, null);
        }

        /// <summary>
        /// Create a standard OS60 plugin base class.
        /// </summary>
        /// <param name="Name">The name of the plugIn module.</param>
        /// <param name="Control">An user interface as UserControl.</param>
        public OsPlugInBase(string Name, UserControl Control)
        {
            Init(Name, Control);
        }

        /// <summary>
        /// Initialize all necessary data.
        /// </summary>
        /// <param name="Name">The name of the plugIn module.</param>
        /// <param name="Control">An user interface as UserControl.</param>
        private void Init(string Name, UserControl Control)
        {
            this.mName = Name;
            // This pipe is unnamed, unlike the named one in OsDevicePlugInBase.
            mMailPipe = new MailBoxPipe();
            mBgW = new BgW(CallBack, mName);
            // Must be attached before the worker ever runs, because Stop and Dispose loop until
            // OnCompleted sets mIsCompleted.
            mBgW.RunWorkerCompleted += OnCompleted;
            mIsCompleted = false;
            mUserControl = Control;            
            mIsRunning = false;
        }
        #endregion

        #endregion

        #region Methods

        #region IOsPlugInBase
        /// <summary>
        /// The plugIn loop to handle the MailBox.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event argument.</param>
        private void CallBack(object sender, DoWorkEventArgs e)
        {
            bool mLoop = true;

            while (mLoop)
            {
                // Cancel the loop by setting the CancelFlag to true
                if (mBgW.CancellationPending)
                {

                    // Cancellation is checked before the mailbox, so a pending message is left
                    // unread.
                    e.Cancel = true;
                    mLoop = false;
                    mIsRunning = false;
                }
                else
                {
                    mIsRunning = true;

                    // Each message read is written straight back into the same internal mailbox; a
                    // null read writes nothing. With an empty mailbox the loop polls again at
                    // once.
                    if (mMailPipe.MailBoxIntern.IsEmpty == false)
                    {
                        // Read a message send by user space
                        IMessageBase m = mMailPipe.MailBoxIntern.Read();
                        if (m != null)
                        {
                            // Write back the message to the mailbox to the user
                            mMailPipe.MailBoxIntern.Write(m);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Use the Run command after init call to start the plugIn system. The Run command handle also the device
        /// management from CCU-Engine and MailBox management.
        /// <para>
        /// Call the worker thread to handle the message loop.  
        /// <code>
        /// mIsRunning = true;  
        /// mWorker.RunWorkerAsync();
        /// </code>
        /// </para>
        /// </summary>
        public virtual bool Start()
        {
            // Returns false while a run is active; the running worker is not restarted.
            if (mBgW.IsBusy == true)
            {
                return false;
            }
            mBgW.RunWorkerAsync();
            mIsCompleted = false;
            return true;
        }

        /// <summary>
        /// Use to stop the worker thread loop. The worker thread is asynchronous thread inside the process. To stop
        /// asynchronous loop in a separate thread. In this loop you check the loop chancel state like: If
        /// (worker.CancellationPending == true).
        /// <para>
        /// There you have to set the RunWorkerCompletedEventArgs.Cancelled = true. After the Queue for Cancellation
        /// check the thread busy state. Run the method in your own thread (which raised the Communications event) 
        /// to determine the result. The result is Boolean whose value is true if the operation was cancelled and false
        /// if it ran to completion.
        /// </para>
        /// </summary>
        public virtual void Stop()
        {
            // Blocks the caller, polling every 10 ms, until the completed event has run. Without a
            // running worker it returns at once.
            if (mBgW.IsBusy == true)
            {
                mBgW.CancelAsync();
                while (mIsCompleted == false)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
        }

        /// <summary>
        /// Clear all interface resources.
        /// </summary>
        public virtual void Clear()
        {
        }
        #endregion

        #region Event handling
        private void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mIsCompleted = true;
        }
        #endregion
        #endregion

        #region IDisposable
        /// <summary>
        /// Default using pattern.
        /// </summary>
        ~OsPlugInBase()
        {
            Dispose();
        }

        /// <summary>
        /// Default disposable pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Default disposable pattern.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // After the first call, repeated calls do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    if (mBgW.IsBusy == true)
                    {
                        if (mBgW.IsBusy == true)
                        {
                            mBgW.CancelAsync();
                            while (mIsCompleted == false)
                            {
                                Application.DoEvents();
                                Thread.Sleep(10);
                            }
                        }
                        
                    }
                    // The handler is removed only after the wait, since the wait depends on it.
                    mBgW.RunWorkerCompleted -= OnCompleted;
                    mBgW.Dispose();
                    mMailPipe.Dispose();
                }
                // Once these fields are null, MailBox and Start can no longer be used.
                mBgW = null;
                mMailPipe = null;
                _disposed = true;
            }
        }
        #endregion
    }
}
