namespace melleria.Messaging
{
    /// <summary>
    /// Joins two mailboxes: writes go to one and reads come from the other. Two connectors given
    /// the same pair in swapped roles make a two-way pipe.
    /// </summary>
    public class MailBoxConnector : IMailBox
    {
        /***************************************
        * Definitionen 
        */

        /// <summary>
        /// This is the message destination mailbox
        /// </summary>
        private IMailBox mWriteBox;

        /// <summary>
        /// This is the sender mailbox
        /// </summary>
        private IMailBox mReadBox;
                
        /// <summary>
        /// Mailbox connector name
        /// </summary>
        private string mName;

        /***************************************
        * Properties 
        */

        /// <summary>
        /// IMailBox.Name
        /// Name of this MailBox
        /// </summary>
        public string Name
        {
            get { return this.mName; }
        }

        /// <summary>
        /// IMailBox.IsEmpty
        /// Check if a message is waiting in the MailBox
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Without a read box nothing can arrive, so the box reports empty.
                if (this.mReadBox == null)
                {
                    return true;
                }
                return this.mReadBox.IsEmpty;
            }

        }

        /************************************************
        * Methoden
        */

        /// <summary>
        /// IMailBox.Write
        /// Write a message to the MailBox
        /// </summary>
        public bool Write(IMessageBase Msg)
        {
            if (this.mWriteBox != null)
            {
                return this.mWriteBox.Write(Msg);
            }
            // Without a write box the message is dropped and false is returned.
            return false;
        }

        /// <summary>
        /// MailBoxBase.Read
        /// Waits until message has received. Check IsEmpty first.
        /// </summary>
        public IMessageBase Read()
        {
            if (this.mReadBox != null)
            {
                // Read() waits at most 10 ms on the read box. Without a read box it returns null.
                return this.mReadBox.Read(10);
            }
            return null;
        }

        /// <summary>
        /// MailBoxBase.Read
        /// Waits a specified amount of time until a message has received.
        /// </summary>
        public IMessageBase Read(int TimeOut)
        {
            if (this.mReadBox != null)
            {
                return this.mReadBox.Read(TimeOut);
            }
            return null;        
        }

        /********************************************************************
         * Konstruktoren
         */

        /// <summary>
        /// Default Konstruktor for MailBoxConnector
        /// </summary>
        public MailBoxConnector()
        {
            // Both boxes stay null, so this connector writes nothing and reads only null.
            this.mName = string.Empty;
            this.mWriteBox = null;      // dummy
            this.mReadBox = null;       // dummy
        }

        /// <summary>
        /// Default Konstruktor for MailBoxConnector
        /// </summary>
        public MailBoxConnector(string Name)
        {
            this.mName = Name;
            this.mWriteBox = null;      // dummy
            this.mReadBox = null;      // dummy
        }

        /// <summary>
        /// Konstruktor for MailBoxConnector
        /// </summary>
        public MailBoxConnector(string Name, IMailBox WriteBox, IMailBox ReadBox)
        {
            this.mName = Name;
            this.mWriteBox = WriteBox;
            this.mReadBox = ReadBox;
        }

    } // end of class
} // end of namespace
