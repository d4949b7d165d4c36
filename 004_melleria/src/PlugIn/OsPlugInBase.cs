using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

using melleria.Messaging;
using melleria.Threading;

namespace melleria.PlugIn
{
    /// <summary>
    /// Hosts a worker loop and a mailbox pipe. Whatever outsiders write to MailBox is handed back
    /// to them by the loop.
    /// </summary>
    public class OsPlugInBase : IOsPlugInBase, System.IDisposable
    {
        private BgW mBgW;
        private string mName;

        protected MailBoxPipe mMailPipe;

        private Form mUserControl;

        private bool mIsRunning;
        private volatile bool mIsCompleted;

        #region Background/Worker Thread
        /// <summary>
        /// Runs on the worker thread until cancellation is requested. Each pass takes at most one
        /// message from the internal side, that is one written to MailBox. It writes that message
        /// to the internal side again, where MailBox readers receive it.
        /// </summary>
        private void CallBack(object sender, DoWorkEventArgs e)
        {

            bool loop = true;

            //
            // CancellationPending ist intern im RunWorkerAsync als EventHandler eingebunden
            //  
            while (loop)
            {
                if (this.mBgW.CancellationPending)
                {
                    e.Cancel = true;
                    loop = false;
                    // IsRunning is true only while the loop is passing, and it drops to false once
                    // cancellation is seen.
                    mIsRunning = false;

                }
                else
                {
                    mIsRunning = true;
                    if (!mMailPipe.MailBoxIntern.IsEmpty)
                    {
                        // This read waits up to 10 ms. Null means nothing arrived, and the pass
                        // ends without writing.
                        IMessageBase Msg = mMailPipe.MailBoxIntern.Read();
                        if (Msg != null)
                        {
                            mMailPipe.MailBoxIntern.Write(Msg);
                        }
                    }
                }
            } // end of while 
        } // end of CallBack


        #endregion

        #region Interface of IOsPlugInBase
        /// <summary>
        /// Name of a plugin
        /// Hardcode the Name !! 
        /// </summary>
        public virtual string Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                this.mName = value;
            }
        }

        /// <summary>
        /// MailBox Extern 
        /// </summary>
        /// <value>MailBox</value>
        public virtual IMailBox MailBox
        {
            get {
                // The external end of the pipe: writes go to the worker loop, and reads return
                // what the loop wrote back.
                return mMailPipe.MailBoxExtern; 
            }
        }


        /// <summary>
        /// Interface
        /// User Control for slave devices
        /// </summary>
        /// <value>user control</value>
        public virtual Form Interface
        {
            get 
            { 
                return this.mUserControl; 
            }
            set
            {
                this.mUserControl = value;
            }
        }

        /// <summary>
        /// Variable wer ob die Arbeits-Schleife im Thread laeuft !!! 
        /// </summary>
        /// <value><c>true</c> if this instance is running; otherwise, <c>false</c>.</value>
        public virtual bool IsRunning
        {
            get 
            { 
                return this.mIsRunning; 
            }
        }
        #endregion

        /// <summary>
        ///  Start the Background Worker Thread Method
        /// </summary>
        /// <returns><c>true</c>, if start was successful, <c>false</c> Thread is busy on startup.</returns>
        public virtual bool Start()
        {
            // Returns false while the worker is still busy, so a second Start never starts a
            // second loop.
            if (mBgW.IsBusy)
            {
                return false;
            }

            this.mBgW.RunWorkerAsync();
            // Cleared on each start so that Stop waits for this run's completion.
            this.mIsCompleted = false;
            return true;

        }

        /// <summary>
        /// Stop the Background Worker Thread Method
        /// </summary>
        public virtual void Stop()
        {

            // Requests cancellation and blocks the caller, checking every 10 ms, until OnCompleted
            // has run. Returns at once when the worker is idle.
            if (this.mBgW.IsBusy)
            {
                this.mBgW.CancelAsync();

                // WARTEN bis beendet
                while (!this.mIsCompleted)
                {
                    // wait until completed
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }

        }

        /// <summary>
        /// Clears the MailBox.
        /// </summary>
        public virtual void Clear()
        {
        }
        
        #region Background/Worker Thread
        private void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This is the only place the flag becomes true, and Stop and Dispose wait on it.
            this.mIsCompleted = true;
        }
        #endregion
        #region Konstruktore

        /// <summary>
        /// OsPlugInBase()
        /// Hier werden die Standartdaten im Konstruktor gesetzt
        /// </summary>
        public OsPlugInBase()
        {
            Init("OsPlugInBase", null);
        }

        /// <summary>
        /// OsPlugInBase(string)
        /// </summary>
        public OsPlugInBase(string Name)
        {
            Init(Name, null);
        }

        /// <summary>
        /// OsPlugInBase(string,Form)
        /// </summary>
        public OsPlugInBase(string Name, Form Control)
        {
            Init(Name, Control);
        }

        /// <summary>
        /// Init
        /// </summary>
        private void Init(string Name, Form Control)
        {
            // Name
            this.mName = Name;
            // Die MailBox
            this.mMailPipe = new MailBoxPipe();
            // BckGroundWorker 
            this.mBgW = new BgW(this.CallBack, this.mName);
            this.mBgW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnCompleted);
            this.mIsCompleted = false;
            // OBI
            this.mUserControl = Control;
            // State aller Devices
            this.mIsRunning = false;
        }
        #endregion
        #region Destructor

        ~OsPlugInBase()
        {
            Dispose(); // MailBox freigeben
        }

        /// <summary>
        /// Dispose the underlying resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        // Protected implementation of Dispose pattern. 
        protected virtual void Dispose(bool disposing)
        {
            // Runs once. It stops the worker as Stop does, unhooks the completion handler and
            // disposes the worker and the pipe. Afterwards both references are null, so the
            // instance must not be used again.
            if (_disposed)
                return; // allready disposed

            if (disposing)
            {

                if (this.mBgW.IsBusy && this.mBgW.IsBusy)
                {
                    this.mBgW.CancelAsync();

                    // WARTEN bis beendet
                    while (!this.mIsCompleted)
                    {
                        // wait until completed
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                }
                
                // A new delegate for the same method and target equals the one added in Init, so
                // this removes that subscription.
                this.mBgW.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnCompleted);
                this.mBgW.Dispose();
                this.mMailPipe.Dispose();
            }
            this.mBgW = null;
            this.mMailPipe = null;
            _disposed = true;
        }

        private bool _disposed = false; //Dispose counter

        #endregion
    }
}
