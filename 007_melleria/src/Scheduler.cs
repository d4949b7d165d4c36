/*
 * A lock-guarded first-in, first-out queue passes messages of type T from writing threads to
 * reading threads. Write enqueues under the lock and sets a manual-reset event. Read waits on that
 * event until it can dequeue under the same lock, while Read(int) waits a bounded time and returns
 * default(T) otherwise. Each dequeue resets the event, so readers test the queue count before
 * waiting.
 */
using System;
using System.Collections.Generic;
using System.Threading;


namespace melleria
{
    public class Scheduler<T> : IScheduler<T>, IDisposable
    {

        string _Name;
        Queue<T> _Queue;
        /// <summary>
        /// Taken by every enqueue, dequeue, Clear and Dispose.
        /// </summary>
        object mMutex;

        /// <summary>
        /// Set by Write, reset by each dequeue and by Clear; readers wait on it only when the queue
        /// is empty.
        /// </summary>
        ManualResetEvent mOperationArrivedEvent;

        public string Name
        { get { return _Name; } }

        public int Count
        { get { return _Queue.Count; } }

        public bool IsEmpty
        {
            get
            {
                if (_Queue.Count > 0)
                    return false;
                return true;
            }
        }

        bool _disposed = false;

        public Scheduler()
        {
            InitData(GetType().Name);
        }

        public Scheduler(string Name)
        {
            InitData(Name);
        }


        private void InitData(string Name)
        {
            _Name = Name;
            _Queue = new Queue<T>();
            mMutex = new object();
            mOperationArrivedEvent = new ManualResetEvent(false);
        }


        ~Scheduler()
        {
            Dispose();
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                lock (mMutex)
                {
                    if (disposing)
                    {
                        _Queue.Clear();
                        mOperationArrivedEvent.Dispose();
                    }
                    _Queue = null;
                    mOperationArrivedEvent = null;
                    _disposed = true;
                }
            }
        }


        /// <summary>
        /// Null entries are refused with false, so for reference types a default(T) from Read(int)
        /// means that no entry was taken.
        /// </summary>
        public bool Write(T Entry)
        {
            if (Entry != null)
            {
                lock (mMutex)
                {
                    _Queue.Enqueue(Entry);
                    mOperationArrivedEvent.Set();
                }
                return true;
            }
            return false;
        }


        public T Read()
        {
            T vEntry = default(T);
            // Loops because another reader can take the entry between the wake-up and the lock,
            // and this reader then waits again.
            while (true)
            {
                if (_Queue.Count == 0)
                {
                    mOperationArrivedEvent.WaitOne();
                }
                lock (mMutex)
                {
                    if (_Queue.Count > 0)
                    {
                        vEntry = _Queue.Dequeue();
                        mOperationArrivedEvent.Reset();
                        break;
                    }
                }
            }
            return vEntry;
        }



        public T Read(int WaitTime)
        {
            T vEntry = default(T);
            // Zero or negative becomes -1, which WaitOne treats as infinite, so Read(0) waits
            // until a Write.
            if (WaitTime < 1)
            {
                WaitTime = -1;
            }
            if (_Queue.Count > 0 || mOperationArrivedEvent.WaitOne(WaitTime))
            {
                lock (mMutex)
                {
                    if (_Queue.Count > 0)
                    {
                        vEntry = _Queue.Dequeue();
                        mOperationArrivedEvent.Reset();
                    }
                }
            }
            return vEntry;
        }


        /// <summary>
        /// Resetting the event makes readers block until the next Write.
        /// </summary>
        public void Clear()
        {
            lock (mMutex)
            {
                _Queue.Clear();
                mOperationArrivedEvent.Reset();
            }
        }

    }

}
