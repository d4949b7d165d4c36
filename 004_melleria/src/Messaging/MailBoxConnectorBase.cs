using System;

namespace melleria.Messaging
{
    /// <summary>
    /// Interface to the MailBoxConnector class
    /// </summary>
    public interface IMailBoxConnectorInside
    {
        /// <summary>
        /// This is the side used by whatever runs WriteFunc: it hands the result back through
        /// ReadFunc or resets the empty flag.
        /// </summary>
        void ReadFunc(IMessageBase ResultMsg);  // Aufrufparameter f > ergebnisfunc
        Func<IMessageBase, bool> WriteFunc  { set; get; } // Read Methode
        void SetIsEmpty(bool Value);            // cleanup

    }

    /// <summary>
    /// A mailbox that stores no outgoing messages: Write passes them to WriteFunc, and the answer
    /// arrives later through ReadFunc. Read does not clear the answer, so the same one is returned
    /// until the next Write or ReadFunc. The read timeout is ignored.
    /// </summary>
    public class MailBoxConnectorBase : IMailBoxConnectorInside, IMailBox
    {
        ///<summary> 
        /// IMailBoxConnectorInside.ReadFunc
        /// Stores the Message from Mailbox 
        ///</summary>
        private IMessageBase mResultMsg;
        public void ReadFunc(IMessageBase ResultMsg)
        {
            mResultMsg = ResultMsg;
            // A null result marks the box empty, and any other result marks it as holding a
            // message.
            if (ResultMsg != null)
            {
                // hat was gelesen
                mIsEmpty = false;
            }
            else
            {
                mIsEmpty = true;
            }
        }

        /// <summary>
        /// implemenation from interface IMailBoxConnectorInside
        /// </summary>
        private Func<IMessageBase, bool> mWriteFunc;
        public Func<IMessageBase, bool> WriteFunc
        {
            get
            {
                return this.mWriteFunc;
            }
            set
            {
                this.mWriteFunc = value;
            }
        }

        /// <summary>
        /// Lets the party running WriteFunc mark the result as taken or available without replacing
        /// the stored message.
        /// </summary>
        public void SetIsEmpty(bool Value)
        {
            this.mIsEmpty = Value;
        }

        /// <summary>
        /// MailBoxBase.Name
        /// Name of MailBox
        /// </summary>
        private string mName;
        public string Name
        {
            get
            {
                return this.mName;
            }
        }

        /// <summary>
        /// MailBoxBase.IsEmpty
        /// Check if a message has received and waiting in the MailBox
        /// </summary>
        private bool mIsEmpty;
        public bool IsEmpty
        {
            get
            {
                return this.mIsEmpty;
            }
        }

        /// <summary>
        /// MailBoxBase.Write
        /// Write a message to the MailBox
        /// </summary>
        public bool Write(IMessageBase Msg)
        {
            // Clearing first means an answer to an earlier Write cannot be read as the answer to
            // this one. Without a WriteFunc the message is dropped and false is returned.
            this.mResultMsg = null;
            this.mIsEmpty = true;
            if (this.mWriteFunc != null)
            {
                return this.mWriteFunc(Msg);
            }
            return false;
        }

        /// <summary>
        /// MailBoxBase.GetResult
        /// Returns the stored result message. Check before with IsEmpty.
        /// </summary>
        public IMessageBase Read()
        {
            // falls Func fertig ist
            return this.mResultMsg;
        }

        /// <summary>
        /// MailBoxBase.Read
        /// Returns the stored result message.
        /// </summary>
        public IMessageBase Read(int TimeOut)
        {
            // falls Func fertig ist
            return this.mResultMsg;
        }

        /**********************************************************
         * Konstruktors etc.
         */

        /// <summary>
        /// Default Constructors for MailBoxBase
        /// </summary>
        public MailBoxConnectorBase()
        {
            this.Init(this.GetType().Name, null);
        }

        /// <summary>
        /// Default Constructors for MailBoxBase
        /// </summary>
        /// <param name="Name">Name of an MailBoxConnectorBase Instance</param>
        public MailBoxConnectorBase(string Name)
        {
            this.Init(Name, null);
        }

        /// <summary>
        /// Default Constructors for MailBoxBase
        /// </summary>
        /// <param name="Name">Name of an MailBoxConnectorBase Instance</param>
        /// <param name="WriteFunc">Pointer to a write Func</param>
        public MailBoxConnectorBase(string Name, Func<IMessageBase, bool> WriteFunc)
        {
            this.Init(Name, WriteFunc);
        }

        /// <summary>
        /// A new connector is empty and has no result. With a null WriteFunc every Write returns
        /// false.
        /// </summary>
        private void Init(string Name, Func<IMessageBase, bool> WriteFunc)
        {
            this.mName = Name;
            this.mWriteFunc = WriteFunc;
            this.mResultMsg = null;
            this.mIsEmpty = true;
        }
    }
}
