namespace melleria.Messaging
{
    /// <summary>
    /// aMailBox documents share the same characteristics
    /// </summary>
    public abstract class aMailBox : IMailBox
    {
        /// <summary>
        /// aMailBox.Name
        /// Name of this MailBox
        /// </summary>
        private string mName;
        public virtual string Name
        {
            get { return this.mName; }
        }

        /// <summary>
        /// aMailBox.IsEmpty
        /// Check if a message is waiting in the MailBox
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                if (mMsg == null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Mailbox mark slot
        /// </summary>
        private IMessageBase mMsg;

        /// <summary>
        /// aMailBox.Write
        /// Write a message to the MailBox
        /// </summary>
        public virtual bool Write(IMessageBase Msg)
        {
            // Single slot: a second Write before Read replaces the unread message. Always returns
            // true, and writing null just empties the slot.
            this.mMsg = Msg;
            return true;
        }

        /// <summary>
        /// aMailBox.Read
        /// Returns the stored message and clears the slot. Check before with IsEmpty.
        /// </summary>
        public virtual IMessageBase Read()
        {
            // Reading empties the slot, so each message is returned at most once.
            IMessageBase Msg = mMsg;  
            this.mMsg = null; // clear message 
            return Msg;
        }

        /// <summary>
        /// aMailBox.Read
        /// Returns the stored message and clears the slot.
        /// </summary>
        public virtual IMessageBase Read(int TimeOut)
        {
            // The timeout is ignored. This returns at once, with null when the slot is empty.
            IMessageBase Msg = mMsg;
            this.mMsg = null;
            return Msg;
        }


        /// <summary>
        /// Default Constructors for aMailBox
        /// </summary>
        protected aMailBox()
        {
            this.mName = "aMailBox";
            this.mMsg  = null;
        }

    }
}
