using System;
using System.Collections.Generic;
using System.Threading;

namespace melleria.Messaging
{
    /// <summary>
    /// Temporaere aber NICHT oeffentlich zugängliche Klasse welche vom MailBoxBase verwendet wird
    /// </summary>
    internal class MessageQueue : IMailBox, IDisposable
    {
        ///<summary>
        /// Pass own name to this class on every new message added.
        ///</summary>
        ///<example>
        ///   this.mName = "Device:NodeId11"; // add dynamic name parts include device type, instance, maybe node id or port
        ///</example>
        private string mName = "MessageQueue";
        /// <summary>
        /// Unbounded first-in first-out queue. Write never blocks and never drops a non-null
        /// message.
        /// </summary>
        private Queue<IMessageBase> mMsgQueue = new Queue<IMessageBase>();

        private Object mMutex = new Object();
        /// <summary>
        /// Manual reset: after Write the event stays signalled until a reader resets it, and it
        /// wakes every waiting reader.
        /// </summary>
        private ManualResetEvent mMsgArrivedEvent = new ManualResetEvent(false);

        #region Konstruktoren

        public MessageQueue()
        {            
        }

        public MessageQueue(string Name)
        {
            this.mName = Name;
        }

        ~MessageQueue()
        {
            Dispose();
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
            if (_disposed)
                return; // allready disposed

            // Holding the lock makes a concurrent Write wait while the event is disposed.
            // Afterwards the event is null.
            lock (mMutex)
            {
                if (disposing)
                {
                    // Free any other managed objects here.
                    mMsgQueue.Clear();                                      // Queue loeschen mit allem drum und dran               
                    if (mMsgArrivedEvent != null)
                        mMsgArrivedEvent.Dispose();                         // WaitOne freigeben
                }

                mMsgArrivedEvent = null;       
                _disposed = true;
            }
        }

        private bool _disposed = false; //Dispose counter

        #endregion

        // Write => Sendet
        #region Methoden 

        public string Name { get { return mName; } }

        public int Count { get{ return mMsgQueue.Count;}}

        public bool IsEmpty
        {
            get
            {
                if (mMsgQueue.Count > 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        ///  Schreibt in die Message-Queue zum Versand
        /// </summary>
        /// <param name="Msg">Message to write</param>
        public bool Write( IMessageBase Msg)
        {
            // Null is refused with false.
            if (Msg != null)
            {
                lock (mMutex)
                {
                    mMsgQueue.Enqueue(Msg); // Endlos-Queue
                    mMsgArrivedEvent.Set(); // notify queue not empty
                }
                return true;
            }
            return false;
        }

        /// <summary>
        ///  Lesen der Message-Queue
        /// </summary>
        public IMessageBase Read()
        {
            IMessageBase Msg = null;
            // When the queue is empty this waits without limit until a Write signals the event.
            while (Msg == null)
            {
                if (mMsgQueue.Count == 0)
                    mMsgArrivedEvent.WaitOne(); // Abbruch kann durch mMsgArrivedEvent.Set() erfolgen 
                lock (mMutex)
                {
                    if (mMsgQueue.Count > 0) Msg = mMsgQueue.Dequeue();
                    // The event is reset after every dequeue even when more messages remain, so
                    // readers check Count before waiting.
                    mMsgArrivedEvent.Reset();
                }
            }
            return Msg;
        }

        /// <summary>
        ///  Lesen der Message-Queue mit Timeout
        /// </summary>
        public IMessageBase Read(int WaitTime)
        {
            // A WaitTime of 0 or below becomes -1, an unlimited wait. For example, Read(0) blocks
            // until a message is written.
            IMessageBase Msg = null;
            // Schutz gegen oeffenbare Endlosschleife
            if (WaitTime < 1) 
                WaitTime = -1; // Endloses Warten

            // Abfrage ob Message vorhanden oder Event signalisiert worden
            if (mMsgQueue.Count > 0 || mMsgArrivedEvent.WaitOne(WaitTime))
            {
                // Reached when a message is already queued or the event fired. On timeout nothing
                // is dequeued and null is returned. The Count test avoids waiting for a queued
                // message whose event was already reset.
                lock (mMutex)
                {
                    if (mMsgQueue.Count > 0) Msg = mMsgQueue.Dequeue();
                    mMsgArrivedEvent.Reset(); // disable event
                }
            }
            return Msg;
        }

        public void Clear()
        {
            lock (mMutex)
            {
                mMsgQueue.Clear();
                // This check lets Clear run after Dispose has dropped the event.
                if (mMsgArrivedEvent != null)
                    mMsgArrivedEvent.Reset();
            }
        }
        #endregion
    }
}
