using System;
using System.Linq;

namespace melleria.Messaging
{
    /// <summary>
    /// Implements the Mailbox functionality. It is possible to exchange message between different
    /// execution threads.
    /// </summary>
    public class MailBoxBase : aMailBox, IDisposable
    {

        /// <summary>
        /// Constructor. Initialize the mailbox with a default name.
        /// </summary>
        public MailBoxBase() 
            :base()
        {
            // The implicit aMailBox constructor has already set its own name. Name is overridden
            // to return this field instead.
            mName = "MailBoxBase";
            // The queue takes the mailbox name. Every message goes through this queue rather than
            // the single slot of aMailBox.
            mMessageQueue = new MessageQueue(mName);
        }


        /// <summary>
        /// Constructor. Initialize the mailbox with a name.
        /// </summary>
        /// <param name="Name">Mailbox name.</param>
        public MailBoxBase(string Name) 
        {
            mName = Name;
            mMessageQueue = new MessageQueue(mName);
        }


        ~MailBoxBase()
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
        /// Free all memory of allocated resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing) 
        {
            // Repeated Dispose calls do nothing after the first.
            if (!_disposed)
            {
                if (disposing)
                {
                    mMessageQueue.Clear();
                    mMessageQueue.Dispose();
                }

                // After disposal the queue reference is null, so Count, IsEmpty, Read, Write and
                // Clear throw NullReferenceException.
                mMessageQueue = null;
                _disposed = true;
            } 
        }

 
        private MessageQueue mMessageQueue = null;
        private bool         _disposed     = false;


        private string mName;
        /// <summary>
        /// Mailbox name
        /// </summary>
        public override string Name
        {
            get { return mName; }
        }

        /// <summary>
        /// Returns the number of waiting messages. 
        /// </summary>
        public int Count 
        { 
            get { return mMessageQueue.Count; }
        }

        /// <summary>
        /// Returns true if no messages are pending in the mailbox.
        /// </summary>
        public override bool IsEmpty
        {
            get { return mMessageQueue.IsEmpty; }
        }

        /// <summary>
        /// Write a message into the mailbox to the messages queue.
        /// </summary>
        /// <param name="Msg">Message to write into the mailbox.</param>
        /// <returns>True on success.</returns>
        public override bool Write(IMessageBase Msg)
        {
            // A null message is rejected with false and never reaches the queue.
            if (Msg != null)
            {
                return mMessageQueue.Write(Msg);
            }
            return false;
        }

        /// <summary>
        /// Read a message from the mailbox and wait up to 10 ms for a message.
        /// </summary>
        /// <returns>The waiting message or null if no message is present.</returns>
        public override IMessageBase Read() 
        {
            // Unlike aMailBox.Read(), this blocks for up to 10 ms and returns null if nothing
            // arrives.
            return mMessageQueue.Read(10); // wait 10 ms
        }

        /// <summary>
        /// Read a message from the mailbox and wait until a message is present.
        /// </summary>
        /// <returns>A message or null if no message is available after the waiting time has been 
        /// expired.</returns>
        public override IMessageBase Read(int WaitTime) 
        {
            // A WaitTime below 1 makes the queue wait without limit. For example, Read(0) blocks
            // until a message is written.
            return mMessageQueue.Read(WaitTime);
        }

        /// <summary>
        /// Clear the queue.
        /// </summary>
        public void Clear()
        {
            mMessageQueue.Clear();
        }
    }
}
