/*
 * A thread-safe FIFO queue: producers call Write, and consumers call Read, which blocks until an
 * entry arrives or a timeout passes. A manual-reset event is set on every Write and reset after
 * every dequeue. Because the reset happens even when entries remain, both Read overloads check
 * Count before waiting, so leftover entries are not stranded. Enqueue, dequeue and Clear all run
 * under mMutex. After Dispose the queue and event are null, so any further call on the instance
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace melleria
{
    public class Scheduler<T> : IScheduler<T>, System.IDisposable
    {
        private string _Name;

        private Queue<T> _Queue;
        private Object mMutex;
        private System.Threading.ManualResetEvent mOperationArrivedEvent;

        private bool _disposed = false;

        // implementation IScheduler<T>////////////////////////////////////////
        public string Name { get { return _Name; } }

        public int Count { get { return _Queue.Count; } }

        public bool IsEmpty
        {
            get
            {
                if (_Queue.Count > 0)
                    return false;
                return true;
            }
        }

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
            this._Name = Name;
            this._Queue = new System.Collections.Generic.Queue<T>();
            this.mMutex = new object();
            this.mOperationArrivedEvent = new ManualResetEvent(false);
        }

        ~Scheduler()
        {
            this.Dispose();
        }

        /// <summary>
        /// Einhaltung des IDisposable-Patterns
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Einhaltung des IDisposable-Patterns
        /// </summary>
        /// <param name="disposing">wahr, wenn der Aufruf vom Code generiert</param>

        protected virtual void Dispose(bool disposing)
        {
            // Disposal runs under mMutex so it cannot interleave with Write, Clear or the locked
            // part of Read.
            if (!this._disposed)
            {
                lock (mMutex)
                {
                    if (disposing)
                    {
                        this._Queue.Clear();
                        this.mOperationArrivedEvent.Dispose();
                    }

                    //managed and unmanaged ressources
                    this._Queue = null;
                    this.mOperationArrivedEvent = null;

                    this._disposed = true;
                }
            }
        }

        public bool Write(T Entry)
        {
            // object.Equals(Entry, null) rejects null references and returns false for them; for a
            // non-nullable value type T every entry is accepted.
            if (!object.Equals(Entry, null))
            {
                lock (this.mMutex)
                {
                    this._Queue.Enqueue(Entry);
                    // Setting the event inside the lock wakes any reader blocked in WaitOne.
                    this.mOperationArrivedEvent.Set();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// if one entry existing and scheduler empty, then wait for new entry
        /// </summary>
        /// <returns></returns>
        public T Read()
        {
            T data = default(T);

            // A reader that finds the queue emptied by another reader waits again.
            while (true)
            {
                if (this._Queue.Count == 0)
                    this.mOperationArrivedEvent.WaitOne();

                lock (this.mMutex)
                {
                    if (this._Queue.Count > 0)
                    {
                        data = this._Queue.Dequeue();
                        // After this reset, the next Read finds remaining entries through its
                        // Count check rather than the event.
                        this.mOperationArrivedEvent.Reset();
                        break;
                    }
                }
            }

            return data;
        }

        ///<summary>
        ///if WaitTime given then it is polling until given waittime elapsed
        ///</summary>
        public T Read(int WaitTime)
        {
            T data = default(T);

            // Zero or negative WaitTime becomes -1, which WaitOne treats as an infinite wait, so
            // Read(0) blocks like Read(). A positive value such as 500 waits at most 500 ms.
            if (WaitTime < 1)
                WaitTime = -1;

            if (this._Queue.Count > 0 || this.mOperationArrivedEvent.WaitOne(WaitTime))
            {
                lock (this.mMutex)
                {
                    if (this._Queue.Count > 0)
                    {
                        data = this._Queue.Dequeue();
                        this.mOperationArrivedEvent.Reset();
                    }
                }
            }

            // On timeout, or when another reader took the entry first, default(T) is returned.
            return data;
        }

        /// <summary>
        /// Resetting the event keeps a following Read from waking for entries that were just
        /// discarded.
        /// </summary>
        public void Clear()
        {
            lock (this.mMutex)
            {
                this._Queue.Clear();
                this.mOperationArrivedEvent.Reset();
            }
        }
    }
}
