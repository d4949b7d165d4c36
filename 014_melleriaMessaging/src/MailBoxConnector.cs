using System.Linq;

namespace melleria.Messaging
{
    /// <summary>
    /// Mail Box Connector class implement an object to connect two queues. It will replace the 
    /// normal MailBox class and add the Read and Write functionality to an external target.
    /// </summary>
    public class MailBoxConnector : IMailBox
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MailBoxConnector()
        {
            mName      = string.Empty;
            mWriteBox  = null;
            mReadBox   = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Name">Name of the mail box connector.</param>
        public MailBoxConnector(string Name)
        {
            // Without boxes the connector writes nothing (false) and reads null.
            mName      = Name;
            mWriteBox  = null;
            mReadBox   = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Name">Name of the mail box connector.</param>
        /// <param name="WriteBox">Mail box the messages are written to.</param>
        /// <param name="ReadBox">Mail box the messages are read from.</param>
        public MailBoxConnector(string Name, IMailBox WriteBox,  IMailBox ReadBox)
        {
            mName      = Name;
            // Writes go to WriteBox and reads come from ReadBox. The boxes are referenced, not
            // owned: the connector never disposes them.
            mWriteBox  = WriteBox;
            mReadBox   = ReadBox;
        }


        private IMailBox mWriteBox;
        private IMailBox mReadBox;

        
        private string mName;
        /// <summary>
        /// Mailbox connector connection name.
        /// </summary>
        public string Name 
        {
            get { return mName; }
        }

        /// <summary>
        /// Read only property for checking if the mailbox connector is empty.
        /// </summary>
        public bool IsEmpty
        {
            get 
            {
                // A connector without a read box always reports empty.
                if (mReadBox == null)
                {
                    return true;
                }
                else
                {
                    return mReadBox.IsEmpty;
                }
            }
        }


        /// <summary>
        /// Write a message into the mailbox. Due to the connector exist only one connection.
        /// </summary>
        /// <param name="Msg">Message to write.</param>
        /// <returns>True on success.</returns>
        public bool Write(IMessageBase Msg)
        {
            if (mWriteBox != null)
            {
                // The result is whatever the target box returns. For MailBoxBase, a null message
                // gives false.
                return mWriteBox.Write(Msg);
            }
            return false;
        }

        /// <summary>
        /// Read a message from the connected read mailbox and wait up to 10 ms.
        /// </summary>
        /// <returns>Read message or null in case no message is written to the mailbox.</returns>
        public IMessageBase Read()
        {
            if (mReadBox == null)
            {
                return null;
            }
            // Passes 10 ms to the read box. MailBoxBase waits up to that long, while aMailBox and
            // MailBoxConnectorBase ignore the timeout.
            return mReadBox.Read(10);
        }

        /// <summary>
        /// Read a message from the connected read mailbox and wait up to the given time.
        /// </summary>
        /// <returns>Read message or null in case no message is written to the mailbox.</returns>
        public IMessageBase Read(int TimeOut)
        {
            if (mReadBox == null)
            {
                return null;
            }
            // The timeout is forwarded unchanged. For MailBoxBase, a value below 1 means waiting
            // without limit.
            return mReadBox.Read(TimeOut);
        }
    }
}
