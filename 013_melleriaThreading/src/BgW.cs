/*
 * Wraps a BackgroundWorker so that a delegate passed to the constructor runs on a pool thread,
 * with the wrapper itself handed to that delegate as sender. RunWorkerAsync starts the inner
 * worker, whose DoWork handler calls the delegate. The inner worker's completion and progress
 * events are relayed through private events, and one lock guards subscriptions to both. The
 * delegate reports progress and polls CancellationPending through the wrapper, while callers use
 * CancelAsync and the relayed events. Dispose detaches the three inner handlers and disposes the
 * worker.
 */
using System.ComponentModel;

namespace melleria.Threading
{
    public class BgW : System.IDisposable
    {
        private System.ComponentModel.BackgroundWorker mWorker;
        public bool IsBusy { get { return mWorker.IsBusy; } }
        private System.Action<object, System.ComponentModel.DoWorkEventArgs> mCallBackFunction = null;
        private string _User = string.Empty;
        /// <summary>
        /// Guards subscription changes to both relayed events.
        /// </summary>
        private object objectLock = new object();

        private event System.ComponentModel.RunWorkerCompletedEventHandler mRunWorkerCompleted = null;
        private event ProgressChangedEventHandler mProgressChanged = null;

        /// <summary>
        /// Leaves the delegate null, so a run started from this instance does no work but still
        /// raises RunWorkerCompleted; progress reporting starts off.
        /// </summary>
        public BgW()
        {
            mCallBackFunction = null;
            mWorker = new System.ComponentModel.BackgroundWorker();
            mWorker.WorkerSupportsCancellation = true;
            mWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(mWorker_DoWork);
            mWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(mBGW_OnRunWorkerCompleted);
            mRunWorkerCompleted = null;
            mWorker.ProgressChanged += new ProgressChangedEventHandler(mBGW_OnProgressChanged);
            mWorker.WorkerReportsProgress = false;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one turns progress reporting on, so
        /// ReportProgress calls from the delegate reach ProgressChanged subscribers.
        /// </summary>
        public BgW(System.Action<object, System.ComponentModel.DoWorkEventArgs> CallBack, string User)
        {
            mCallBackFunction = CallBack;
            _User = User;

            mWorker = new System.ComponentModel.BackgroundWorker();

            mWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(mWorker_DoWork);
            mWorker.WorkerSupportsCancellation = true;
            mWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(mBGW_OnRunWorkerCompleted);
            mRunWorkerCompleted = null;
            mWorker.WorkerReportsProgress = true;
            mWorker.ProgressChanged += new ProgressChangedEventHandler(mBGW_OnProgressChanged);
        }

        /// <summary>
        /// The handlers are detached before the inner worker is disposed, so the wrapper's relays
        /// are no longer attached to it.
        /// </summary>
        public void Dispose()
        {
            mWorker.DoWork -= mWorker_DoWork;
            mWorker.ProgressChanged -= this.mBGW_OnProgressChanged;
            mWorker.RunWorkerCompleted -= this.mBGW_OnRunWorkerCompleted;
            mCallBackFunction = null;
            mWorker.Dispose();
            System.GC.SuppressFinalize(this);
        }

        public void RunWorkerAsync()
        {
            mWorker.RunWorkerAsync();
        }

        public void RunWorkerAsync(object argument)
        {
            mWorker.RunWorkerAsync(argument);
        }

        /// <summary>
        /// Runs on the worker thread; whatever the delegate sets on e, such as Result or Cancel,
        /// comes back in the RunWorkerCompletedEventArgs.
        /// </summary>
        protected virtual void mWorker_DoWork(object Sender, System.ComponentModel.DoWorkEventArgs e)
        {
            if (mCallBackFunction != null)
                mCallBackFunction(this, e);
        }

        public event System.ComponentModel.RunWorkerCompletedEventHandler RunWorkerCompleted
        {
            add
            {
                lock (this.objectLock)
                {
                    mRunWorkerCompleted += value;
                }
            }

            remove
            {
                lock (this.objectLock)
                {
                    mRunWorkerCompleted -= value;
                }
            }
        }

        /// <summary>
        /// Passes this wrapper, not the inner worker, as sender to subscribers.
        /// </summary>
        protected virtual void mBGW_OnRunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (mRunWorkerCompleted != null)
                mRunWorkerCompleted(this, e);
        }

        //WorkerReportsProgress
        public bool WorkerReportsProgress { get { return mWorker.WorkerReportsProgress; } set { mWorker.WorkerReportsProgress = value; } }

        public void ReportProgress(System.Int32 percentProgress)
        {
            // BackgroundWorker throws InvalidOperationException when reporting is off, so the call
            // is skipped instead.
            if (mWorker.WorkerReportsProgress)
                mWorker.ReportProgress(percentProgress);
        }

        public void ReportProgress(System.Int32 percentProgress, object userState)
        {
            // Any exception from the report is caught and discarded, so the delegate on the worker
            // thread carries on.
            if (mWorker.WorkerReportsProgress)
                try { mWorker.ReportProgress(percentProgress, userState); }
                catch(System.Exception e) { var s = e.Message; }
        }

        public event ProgressChangedEventHandler ProgressChanged
        {
            add
            {
                lock (this.objectLock)
                {
                    mProgressChanged += value;
                }
            }

            remove
            {
                lock (this.objectLock)
                {
                    mProgressChanged -= value;
                }
            }
        }

        /// <summary>
        /// Forwards the inner worker's sender unchanged, unlike the completion relay, which passes
        /// this wrapper.
        /// </summary>
        protected virtual void mBGW_OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (mProgressChanged != null)
                mProgressChanged(sender, e);
        }

        //WorkerSupportsCancellation
        public bool WorkerSupportsCancellation { get { return mWorker.WorkerSupportsCancellation; } set { mWorker.WorkerSupportsCancellation = value; } }

        public bool CancellationPending { get { return mWorker.CancellationPending; } }

        public void CancelAsync()
        {
            // BackgroundWorker.CancelAsync throws InvalidOperationException when cancellation
            // support is off, and that exception is caught here. Cancelling only sets
            // CancellationPending, which the delegate has to poll in order to stop.
            try
            {
                mWorker.CancelAsync();
            }
            catch(System.Exception e)
            {
                var s = e.Message;
            }
        }
    }
}
