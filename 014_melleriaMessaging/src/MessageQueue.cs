using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;

namespace melleria.Messaging
{
    /// <summary>
    /// Mailbox class used for message exchange between threads. Implement a message queue 
    /// for storing messages waiting for reading.
    /// 
    /// Note: Due to the internal queue a dynamic allocation with a new operator 
    /// is necessary. Therefore normal no realtime safe access is possible.
    /// </summary>
    internal class MessageQueue : IMailBox, IDisposable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MessageQueue()
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Name"></param>
        public MessageQueue(string Name)
        {
            mName = Name;
        }

        ~MessageQueue()
        {
            Dispose();
        }

        /// <summary>
        /// Implementation of the IDisposable interface.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
 
        /// <summary>
        /// Helper funcion for implementing the Dispose() function.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing) 
        {
            if (!_disposed)
            {
                // Dispose takes the same lock as Write and Clear, so it cannot interleave with an
                // enqueue or a clear.
                lock (mMutex)
                {
                    if (disposing)
                    {
                        mMsgQueue.Clear();
                        if (mMsgArrivedEvent != null) mMsgArrivedEvent.Dispose();
                    }
                    // The event becomes null. Clear checks for this, but Write and Read use the
                    // event directly and would throw NullReferenceException.
                    mMsgArrivedEvent = null;
                    _disposed = true;
                }
            } 
        }
   

        private string mName = "MessageQueue";
        /// <summary>
        /// Name of the message queue.
        /// </summary>
        public string Name
        {
            get { return mName; }
        }


        private Queue<IMessageBase> mMsgQueue         = new Queue<IMessageBase>();
        private object              mMutex            = new object();
        /// <summary>
        /// Manual reset: the event stays signaled until Reset. It is set on every write and reset
        /// after every dequeue, even when messages remain, so readers must check Count before
        /// waiting.
        /// </summary>
        private ManualResetEvent    mMsgArrivedEvent  = new ManualResetEvent(false);
        private bool                _disposed         = false;


        /// <summary>
        /// Returns the number of messages in the message queue.
        /// </summary>
        public int Count 
        { 
            get { return mMsgQueue.Count; }
        }

        /// <summary>
        /// Returns true if no message is present in the queue.
        /// </summary>
        public bool IsEmpty
        {
            get 
            {
                if (mMsgQueue.Count > 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }


        /// <summary>
        /// Write a message to the queue.
        /// </summary>
        /// <param name="Msg">Message to write into the queue.</param>
        /// <returns>True on success.</returns>
        public bool Write(IMessageBase Msg)
        {
            // Null is rejected with false and never enqueued.
            if (Msg != null)
            {
                lock (mMutex)
                {
                    mMsgQueue.Enqueue(Msg);
                    // Set after Enqueue inside the lock, so a reader woken by the event finds the
                    // message already queued.
                    mMsgArrivedEvent.Set();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Read a message from the queue and wait until at least one message is present.
        /// </summary>
        /// <returns>The waiting message.</returns>
        public IMessageBase Read()
        {
            IMessageBase Msg = null;

            // Waits only when the queue is empty. Because the event is reset after each dequeue,
            // waiting while messages are pending would block until the next Write.
            while (Msg == null)
            {
                if (mMsgQueue.Count == 0)
                {
                    mMsgArrivedEvent.WaitOne();
                }
                lock (mMutex)
                {
                    if (mMsgQueue.Count > 0) Msg = mMsgQueue.Dequeue();
                    mMsgArrivedEvent.Reset();
                }
            }
            return Msg;
        }

        /// <summary>
        /// Read a message from the queue in a queue for a given time.
        /// </summary>
        /// <param name="WaitTime">Time in ms to wait for the next message.</param>
        /// <returns>The waiting message or null if no message is present.</returns>
        public IMessageBase Read(int WaitTime) 
        {
            IMessageBase Msg = null;

            // A value below 1 becomes -1, which WaitOne treats as an infinite wait. For example,
            // Read(0) blocks until a message is written.
            if (WaitTime < 1)
            {
                WaitTime = -1;
            }
            // Count is checked first, so pending messages are returned without waiting even when
            // the event has been reset. A timed-out wait returns null.
            if (mMsgQueue.Count > 0 || mMsgArrivedEvent.WaitOne(WaitTime))
            {
                lock (mMutex)
                {
                    if (mMsgQueue.Count > 0) Msg = mMsgQueue.Dequeue();
                    mMsgArrivedEvent.Reset();
                }
            }
            return Msg;
        }

        /// <summary>
        /// Clear the message queue.
        /// </summary>
        public void Clear()
        {
            lock (mMutex) 
            {
                mMsgQueue.Clear();
                // The null check lets Clear run after Dispose.
                if (mMsgArrivedEvent != null)
                {
                    // Reset so that the next reader waits for a new Write instead of passing a
                    // stale signal.
                    mMsgArrivedEvent.Reset();
                }
            }
        }
    }
}
