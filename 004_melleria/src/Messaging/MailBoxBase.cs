using System;

namespace melleria.Messaging
{
    /// <summary>
    /// MailBox mit interner Message-Queue
    /// </summary>
    public class MailBoxBase : aMailBox, IDisposable
    {
        /// <summary>
        /// Messages live in this queue. The single slot of aMailBox is never used, because every
        /// member that touches it is overridden.
        /// </summary>
        private MessageQueue mMessageQueue;
        private string mName;

        /// <summary>
        /// MailBoxBase.Name
        /// Name of this MailBox
        /// </summary>
        public override string Name
        {
            get { return this.mName; }
        }

        /// <summary>
        /// Anzahl der wartenden Messages
        /// </summary>
        public int Count
        {
            // Number of queued messages not yet read.
            get { return this.mMessageQueue.Count; }
        }

        /// <summary>
        /// MailBoxBase.IsEmpty
        /// Check if a message is waiting in the MailBox
        /// </summary>
        public override bool IsEmpty
        {
            get { return this.mMessageQueue.IsEmpty; }
        }

        #region Konstruktoren

        public MailBoxBase()
        {
            this.mName = "MailBoxBase";
            this.mMessageQueue = new MessageQueue(this.mName);
        }

        public MailBoxBase(string Name)
        {
            this.mName = Name;
            this.mMessageQueue = new MessageQueue(this.mName);
        }

        ~MailBoxBase()
        {
            Dispose(); // Queue freigeben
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

            if (disposing)
            {
                this.mMessageQueue.Clear();
                this.mMessageQueue.Dispose();
            }

            // After Dispose the queue reference is null, so the mailbox must not be used again.
            this.mMessageQueue = null;
            _disposed = true;
        }

        private bool _disposed = false; //Dispose counter

        #endregion

        #region Methoden

        /// <summary>
        /// MailBoxBase.Write
        /// Write a message to the MailBox
        /// </summary>
        public override bool Write(IMessageBase Msg)
        {
            // Null messages are refused with false and never enqueued.
            if (Msg == null)
            {
                return false;
            }
            return this.mMessageQueue.Write(Msg);
        }

        /// <summary>
        /// MailBoxBase.Read
        /// Waits a short time until a message has received.
        /// </summary>
        public override IMessageBase Read()
        {
            // Waits at most 10 ms and returns null if nothing arrived in that time.
            return this.mMessageQueue.Read(10);
        }

        /// <summary>
        /// MailBoxBase.Read
        /// Waits a specified amount of time until a message has received.
        /// </summary>
        public override IMessageBase Read(int WaitTime)
        {
            // A WaitTime below 1 makes the queue wait without limit.
            return this.mMessageQueue.Read(WaitTime);
        }

        /// <summary>
        /// Loescht die MailBox
        /// </summary>
        public void Clear()
        {
            this.mMessageQueue.Clear();
        }

        #endregion
    }
}
