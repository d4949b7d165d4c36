using System;
using System.Linq;

namespace melleria.Messaging
{
    /// <summary>
    /// Internal interface used to connect the two connector objects. It exist exact two 
    /// connector boxes used for external and internal data transfer. The externam MailBox can
    /// be used by the service code like that all data are going to the service. The internal 
    /// mailbox is used to write messages to the service queue . 
    /// </summary>
    public interface IMailBoxConnectorInside
    {
        /// <summary>
        /// Function used to dispatch the data read or write function call of the connected connector.
        /// </summary>
        Func<IMessageBase, bool> WriteFunc { get; set; }

        /// <summary>
        /// Function used from the connection partner to pass the read message.
        /// </summary>
        /// <param name="ResultMsg">Result message.</param>
        void ReadFunc(IMessageBase ResultMsg);

        /// <summary>
        /// Function used from the connection partner to inform about an empty message.
        /// True: Message is empty. False: Message is present.
        /// </summary>
        /// <param name="Value">True: Message is empty.</param>
        void SetIsEmpty(bool Value);
    }
    


    /// <summary>
    /// Mail Box Connector class implement an object to connect two queues. It will replace the 
    /// normal MailBox class and add the Read and Write functionality to an external target.
    /// </summary>
    public class MailBoxConnectorBase : IMailBoxConnectorInside, IMailBox
    {
        /// <summary>
        /// Constructor. Initialize the mailbox connector.
        /// </summary>
        public MailBoxConnectorBase() 
        { 
            // Uses the runtime type name, so a derived connector is named after its own class.
            Init(GetType().Name, null);
        }


        /// <summary>
        /// Constructor. Initialize the mailbox connector.
        /// </summary>
        /// <param name="Name">Name of the mailbox connector.</param>
        public MailBoxConnectorBase(string Name)
        {
            Init(Name,  null);
        }


        /// <summary>
        /// Constructor. Initialize the mailbox connector.
        /// </summary>
        /// <param name="Name">Name of the mailbox connector.</param>
        /// <param name="WriteFunc">Write function used for the data transfer.</param>
        public MailBoxConnectorBase(string Name, Func<IMessageBase, bool> WriteFunc)
        {
            Init(Name, WriteFunc);
        }


        /// <summary>
        /// Init all data.
        /// </summary>
        private void Init(string Name, Func<IMessageBase, bool> WriteFunc)
        {
            mName       = Name;
            mWriteFunc  = WriteFunc;
            mResultMsg  = null;
            // A new connector reports empty and has no result until the partner calls ReadFunc.
            mIsEmpty    = true;
        }
        

        private IMessageBase mResultMsg;


        private Func<IMessageBase, bool> mWriteFunc;
        /// <summary>
        /// Function used to dispatch the data read or write function call of the connected connector.
        /// </summary>
        public Func<IMessageBase, bool> WriteFunc 
        { 
            get { return mWriteFunc; } 
            set { mWriteFunc = value; } 
        }

        /// <summary>
        /// Function used from the connection partner to pass the read message.
        /// </summary>
        /// <param name="ResultMsg">Result message.</param>
        public void ReadFunc(IMessageBase ResultMsg) 
        {
            // A null result marks the connector empty. Any other value marks it filled.
            mResultMsg = ResultMsg;
            if (ResultMsg != null)
            {
                mIsEmpty = false;
            }
            else
            {
                mIsEmpty = true;
            }
        }

        /// <summary>
        /// Function used from the connection partner to inform about an empty message.
        /// True: Message is empty. False: Message is present.
        /// </summary>
        /// <param name="Value">True: Message is empty.</param>
        public void SetIsEmpty(bool Value)
        {
            // Changes only the flag. Read still returns whatever ReadFunc stored last, so IsEmpty
            // and Read can disagree.
            mIsEmpty = Value;
        }


        private string mName;
        /// <summary>
        /// Mailbox connector name.
        /// </summary>
        public string Name
        {
            get { return mName; }
        }


        private bool mIsEmpty;
        /// <summary>
        /// Read only property to check, if the mailbox is empty. True: Mailbox is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return mIsEmpty; }
        }


        /// <summary>
        /// Write a message into the mailbox. Due to the connector exist only one connection.
        /// </summary>
        /// <param name="Msg">Message to write.</param>
        /// <returns>True on success.</returns>
        public bool Write(IMessageBase Msg)
        {
            // The old result is cleared before forwarding. A result the partner passes back
            // through ReadFunc during mWriteFunc therefore survives; swapping the order would
            // discard it.
            mResultMsg = null;
            mIsEmpty   = true;

            // Without a write function the message is dropped and false is returned.
            if (mWriteFunc != null)
            {
                // The partner's return value is passed straight through as the write result.
                return mWriteFunc(Msg);
            }
            return false;
        }

        /// <summary>
        /// Read a message from the mailbox. The connector connect the two mailboxes with a 
        /// function call, without queuing or waiting.
        /// </summary>
        /// <returns>Read message or null in case no message is written to the mailbox.</returns>
        public IMessageBase Read()
        {
            // Reading does not consume the result. Repeated reads return the same message until
            // the next Write or ReadFunc.
            return mResultMsg;
        }

        /// <summary>
        /// Read a message from the mailbox. The connector connect the two mailboxes with a 
        /// function call, without queuing or waiting. TimeOut will be ignored.
        /// </summary>
        /// <returns>Read message or null in case no message is written to the mailbox.</returns>
        public IMessageBase Read(int TimeOut)
        {
            // The timeout is ignored; this is the same as Read().
            return mResultMsg;
        }
    }
}
