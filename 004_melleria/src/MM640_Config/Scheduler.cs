/*
 * Passes operations from a producer to a consumer one at a time. Scheduler accepts a new operation
 * only while none is pending and hands it out through GetOperation, which clears the pending flag.
 * Underneath, SchedulerQueue is a lock-protected queue with a manual-reset event that wakes a
 * waiting reader when an item is written. Clear empties the queue and resets the flag together,
 * and Dispose releases the queue and its event.
 */
using System;

namespace melleria.MM640_Config
{
    public class Scheduler : ISchedulerInPut, ISchedulerOutPut, IDisposable
    {
        private string _Name;
        private bool _IsBusy;
        private SchedulerQueue _SchedulerQueue;
        private bool _disposed;

        public string Name
        {
            get { return _Name; }
        }
        public bool IsBusy
        {
            get { return _IsBusy;  }
        }

        #region ISchedulerInPut Mitglieder

        /// <summary>
        /// Returns false while an operation is pending or when the operation is null; a successful
        /// write marks the scheduler busy, so Add keeps at most one operation waiting until
        /// GetOperation takes it.
        /// </summary>
        public bool Add(IBaseOperation Operation)
        {
            if (!_IsBusy)
            {
                _IsBusy = _SchedulerQueue.Write(Operation);
                return _IsBusy;
            }
            return false;
        }

        #endregion

        #region ISchedulerOutPut Mitglieder

        /// <summary>
        /// Returns null when nothing is pending. When busy, the pending operation is already
        /// queued, so Read returns it without waiting, and the busy flag is cleared so Add accepts
        /// the next operation.
        /// </summary>
        public IBaseOperation GetOperation(int WaitTime)
        {
            IBaseOperation operation = null;

            if (_IsBusy)
            {
                operation = _SchedulerQueue.Read(WaitTime);
                _IsBusy = false;
            }

            return operation;
        }

        /// <summary>
        /// Resets the busy flag together with the queue so that a pending operation can be
        /// discarded and Add works again.
        /// </summary>
        public void Clear()
        {
            _SchedulerQueue.Clear();
            _IsBusy = false;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The event signals that an item was written. Reads check Count first because the Reset
        /// after each dequeue clears the signal even when further items remain.
        /// </summary>
        internal class SchedulerQueue : IDisposable
        {
            private string _Name;

            private System.Collections.Generic.Queue<IBaseOperation> _SchedulerQueue = new System.Collections.Generic.Queue<IBaseOperation>();
            private object _Mutex = new object();
            private System.Threading.ManualResetEvent _OperationArrivedEvent = new System.Threading.ManualResetEvent(false);
            private bool _disposed = false;

            public string Name
            {
                get  {  return _Name;  }
            }
            public int Count
            {
                get { return _SchedulerQueue.Count; }
            }
            public bool IsEmpty
            {
                get
                {
                    if (_SchedulerQueue.Count > 0)
                    {
                        return false;
                    }
                    else 
                    {
                        return true;
                    }
                }
            }

            #region Constructors & Destructors

            public SchedulerQueue() 
            { 
                InitData(this.GetType().Name);
            }
            public SchedulerQueue(string Name) 
            { 
                InitData(Name);
            }

            private void InitData(string Name)
            {
                _Name = Name;
            }

            ~SchedulerQueue()
            {
                this.Dispose();
            }

            #endregion

            #region Dispose

            public void Dispose()
            {
                this.Dispose(true);
                System.GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (!this._disposed)
                {
                    if (disposing)
                    {
                        _SchedulerQueue.Clear();
                        _OperationArrivedEvent.Dispose();
                    }

                    _SchedulerQueue = null;
                    _OperationArrivedEvent = null;

                    _disposed = true;
                }
            }
            #endregion

            #region Funktions and Eventhandler

            public bool Write(IBaseOperation Operation)
            {
                if (Operation != null)
                {
                    lock (_Mutex)
                    {
                        _SchedulerQueue.Enqueue(Operation);
                        _OperationArrivedEvent.Set();
                    }
                    return true;
                }
                return false;
            }

            public IBaseOperation Read()
            {
                IBaseOperation operation = null;

                if (_SchedulerQueue.Count == 0)
                {
                    _OperationArrivedEvent.WaitOne();
                }
                lock (_Mutex)
                {
                    operation = _SchedulerQueue.Dequeue();
                    _OperationArrivedEvent.Reset();
                }
                return operation;
            }

            public IBaseOperation Read(int WaitTime)
            {
                IBaseOperation operation = null;

                // A wait time below one becomes -1, which WaitOne treats as infinite, so 0 blocks
                // until an item arrives instead of polling; on timeout null is returned.
                if (WaitTime < 1)
                {
                    WaitTime = -1;
                }
                if (_SchedulerQueue.Count > 0 || _OperationArrivedEvent.WaitOne(WaitTime))
                {
                    lock (_Mutex)
                    {
                        operation = _SchedulerQueue.Dequeue();
                        _OperationArrivedEvent.Reset();
                    }
                }
                return operation;
            }

            public void Clear()
            {
                lock (_Mutex)
                {
                    _SchedulerQueue.Clear();
                    _OperationArrivedEvent.Reset();
                }
            }

            #endregion
        }
        #endregion

        public Scheduler()
        {
            InitData(this.GetType().Name);
        }
        public Scheduler(string Name)
        {
            InitData(Name);
        }

        /// <summary>
        /// Each scheduler creates its own queue carrying the scheduler's name and starts not busy.
        /// </summary>
        private void InitData(string Name)
        {
            _Name = Name;

            _IsBusy = false;
            _SchedulerQueue = new SchedulerQueue(_Name);
        }

        #region Destructors & dispose

        ~Scheduler()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by _disposed so repeated calls do nothing; disposing the queue empties it and
        /// disposes its event, after which the scheduler's methods can no longer use it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(!_disposed)
            {
                if (disposing)
                {
                    if (_SchedulerQueue != null)
                    {
                        _SchedulerQueue.Dispose();
                    }
                }

                _SchedulerQueue = null;

                _disposed = true;
            }
        }

        #endregion
    }
}
