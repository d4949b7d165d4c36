using System.Linq;

namespace melleria.Messaging
{
    /// <summary>
    /// Base class of all mail box classes.
    /// </summary>
    public abstract class aMailBox : IMailBox
    {

        /// <summary>
        /// Protected constructor.
        /// </summary>
        protected aMailBox() 
        {
            // Derived mailboxes override Name, so this default is only seen by classes that do
            // not.
            mName = "aMailBox";
            mMsg  = null;
        }


        /// <summary>
        /// Single slot: the box holds at most one message.
        /// </summary>
        private IMessageBase mMsg;


        private string mName;
        /// <summary>
        /// Name of the mailbox.
        /// </summary>
        public virtual string Name
        {
            get { return mName; }
        }

        /// <summary>
        /// Returns true if no message is pending.
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                if (mMsg == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Write a message into the mailbox. The mailbox holds only one message.
        /// </summary>
        /// <param name="Msg">Message to write.</param>
        /// <returns>True on success.</returns>
        public virtual bool Write(IMessageBase Msg) 
        {
            // Overwrites any unread message without notice. Writing null empties the slot and
            // still returns true.
            mMsg = Msg;
            return true;
        }

        /// <summary>
        /// Read a message from the mailbox without queuing or waiting.
        /// </summary>
        /// <returns>Read message or null in case no message is written to the mailbox.</returns>
        public virtual IMessageBase Read() 
        {
            // Taking the message clears the slot, so an immediate second Read returns null.
            IMessageBase Result = mMsg;
            mMsg = null;
            return Result;
        }

        /// <summary>
        /// Read a message from the mailbox without queuing or waiting. TimeOut will be ignored.
        /// </summary>
        /// <returns>Read message or null in case no message is written to the mailbox.</returns>
        public virtual IMessageBase Read(int TimeOut) 
        {
            // Behaves exactly like Read(); there is no waiting.
            IMessageBase Result = mMsg;
            mMsg = null;
            return Result;
        }
    }
}
