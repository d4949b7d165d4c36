/*
 * BgW wraps a BackgroundWorker and re-exposes it with itself as the sender. DoWork calls the
 * callback given to the constructor, and the worker's completed and progress-changed events are
 * forwarded to subscribers of this class's own events. The callback receives the BgW instance and
 * the DoWorkEventArgs, so it can call ReportProgress, poll CancellationPending and set a result on
 * the arguments. Subscriptions to both forwarded events are guarded by one lock object. Dispose
 * detaches the inner handlers and the callback and then disposes the worker.
 */
using System;
using System.ComponentModel;

namespace melleria.Threading
{
    public class BgW : IDisposable
    {
        private BackgroundWorker mWorker;
        private System.Action<object, DoWorkEventArgs> mCallBackFunction = null;

        public bool IsBusy { get { return this.mWorker.IsBusy; } }

        #region Constructor
        private string _User = string.Empty;
        /// <summary>
        /// With no callback, running the worker does nothing, and progress reporting stays off
        /// until WorkerReportsProgress is set.
        /// </summary>
        public BgW()
        {
            mCallBackFunction = null;

            mWorker = new BackgroundWorker();
            mWorker.WorkerSupportsCancellation = true;
            mWorker.DoWork += new DoWorkEventHandler(mWorker_DoWork);

            mWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mBGW_OnRunWorkerCompleted);
            mRunWorkerCompleted = null;

            mWorker.ProgressChanged += new ProgressChangedEventHandler(mBGW_OnProgressChanged);
            mWorker.WorkerReportsProgress = false;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one turns progress reporting on, so
        /// ReportProgress works at once.
        /// </summary>
        public BgW(Action<object, DoWorkEventArgs> CallBack, string User)
        {
            mCallBackFunction = CallBack;
            _User = User;

            mWorker = new BackgroundWorker();
            mWorker.DoWork += new DoWorkEventHandler(mWorker_DoWork);
            mWorker.WorkerSupportsCancellation = true;

            mWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mBGW_OnRunWorkerCompleted);
            mRunWorkerCompleted = null;

            mWorker.WorkerReportsProgress = true;
            mWorker.ProgressChanged += new ProgressChangedEventHandler(mBGW_OnProgressChanged);
        }
        #endregion Constructor

        #region IDisposable Support

        /// <summary>
        /// Removing handlers with new delegate instances works because delegate removal compares
        /// target and method, not object identity.
        /// </summary>
        public void Dispose()
        {
            this.mWorker.DoWork -= new DoWorkEventHandler(mWorker_DoWork);
            this.mWorker.ProgressChanged -= new ProgressChangedEventHandler(mBGW_OnProgressChanged);
            this.mWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(mBGW_OnRunWorkerCompleted);
            this.mCallBackFunction = null;
            this.mWorker.Dispose();

            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Support

        /// <summary>
        /// RunWorkerAsync
        /// </summary>
        public void RunWorkerAsync()
        {
            // BackgroundWorker throws InvalidOperationException when it is already busy, so
            // callers can check IsBusy first.
            this.mWorker.RunWorkerAsync();
        }

        /// <summary>
        /// RunWorkerAsync
        /// </summary>
        /// <param name="argument"></param>
        public void RunWorkerAsync(object argument)
        {
            this.mWorker.RunWorkerAsync(argument);
        }

        /// <summary>
        /// Runs on a thread-pool thread; the sender handed to the callback is the wrapper, not the
        /// inner BackgroundWorker.
        /// </summary>
        protected virtual void mWorker_DoWork(object Sender, DoWorkEventArgs e)
        {
            if (this.mCallBackFunction != null)
                this.mCallBackFunction(this, e);
        }

        private object objectLock = new object();

        private event RunWorkerCompletedEventHandler mRunWorkerCompleted;
        /// <summary>
        /// Custom add and remove accessors make subscription changes under objectLock.
        /// </summary>
        public event RunWorkerCompletedEventHandler RunWorkerCompleted
        {
            add
            {
                lock (objectLock)
                {
                    this.mRunWorkerCompleted += value;
                }
            }
            remove
            {
                lock (objectLock)
                {
                    this.mRunWorkerCompleted -= value;
                }
            }
        }

        /// <summary>
        /// BackgroundWorker raises this after DoWork ends, whether the work completed, was
        /// cancelled or threw; e carries Result, Cancelled and Error, and the wrapper replaces the
        /// original sender.
        /// </summary>
        protected virtual void mBGW_OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.mRunWorkerCompleted != null)
                this.mRunWorkerCompleted(this, e);
        }

        public bool WorkerReportsProgress
        {
            set
            {
                this.mWorker.WorkerReportsProgress = value;
            }
            get
            {
                return this.mWorker.WorkerReportsProgress;
            }
        }

        /// <summary>
        /// Calls are ignored while reporting is disabled, since BackgroundWorker would throw
        /// InvalidOperationException in that case.
        /// </summary>
        public void ReportProgress(int percentProgress)
        {
            if (this.mWorker.WorkerReportsProgress)
                this.mWorker.ReportProgress(percentProgress);
        }
        /// <summary>
        /// Besides the enabled check, any exception from the inner call is caught and discarded, so
        /// a progress report does not end the worker's job.
        /// </summary>
        public void ReportProgress(int percentProgress, object userState)
        {
            if (this.mWorker.WorkerReportsProgress)
            {
                try
                {
                    this.mWorker.ReportProgress(percentProgress, userState);
                }
                catch (Exception e) { string s = e.Message; }
            }
        }

        private event ProgressChangedEventHandler mProgressChanged;
        public event ProgressChangedEventHandler ProgressChanged
        {

            add
            {
                lock (objectLock)
                {
                    this.mProgressChanged += value;
                }
            }
            remove
            {
                lock (objectLock)
                {
                    this.mProgressChanged -= value;
                }
            }
        }

        protected virtual void mBGW_OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Like the completed event, this passes the wrapper as sender.
            if (this.mProgressChanged != null)
                this.mProgressChanged(this, e);
        }

        public bool WorkerSupportsCancellation
        {
            set
            {
                this.mWorker.WorkerSupportsCancellation = value;
            }
            get
            {
                return this.mWorker.WorkerSupportsCancellation;
            }
        }

        /// <summary>
        /// Becomes true after CancelAsync. The callback has to poll this and set e.Cancel itself,
        /// because the worker is not stopped from outside.
        /// </summary>
        public bool CancellationPending
        {
            get
            {
                return this.mWorker.CancellationPending;
            }
        }

        /// <summary>
        /// BackgroundWorker throws when cancellation support is off; that exception is caught and
        /// discarded here, and the request then has no effect.
        /// </summary>
        public void CancelAsync()
        {
            try
            {
                this.mWorker.CancelAsync();
            }
            catch (Exception e)
            {
                string s = e.Message;
            }
        }
    }

}//eof namespace melleria.Threading
