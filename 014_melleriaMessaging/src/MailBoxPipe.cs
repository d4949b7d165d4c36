using System;
using System.Linq;

namespace melleria.Messaging
{
    /// <summary>
    /// Class implementing a mailbox pipe with two crossed running mailboxes.
    /// The connections can be used exact in the inversely way. In this case the exchage of 
    /// messages between different threads is possible. In addition, one mailbox could be used 
    /// the connection with the messageQueue, a dispatcher continuously works.
    /// </summary>
    public class MailBoxPipe : IDisposable
    {
        /// <summary>
        /// Constructor. Initialize the mailbox pipe.
        /// </summary>
        public MailBoxPipe() 
        {
            // The default name is the runtime type name. Both inner boxes and both connectors
            // share the pipe name.
            Init(GetType().Name);
        }


        /// <summary>
        /// Constructor. Initialize the mailbox pipe with a name.
        /// </summary>
        public MailBoxPipe(string Name)
        {
            Init(Name);
        }


        /// <summary>
        /// Destructor.
        /// </summary>
        ~MailBoxPipe()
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
        /// Helper function for the implementation of the IDisposable interface.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing) 
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // The pipe owns both inner boxes and disposes them. The connectors do not.
                    mReadBox.Dispose();
                    mWriteBox.Dispose();
                }

                mReadBox  = null;
                mWriteBox = null;

                _disposed = true;
            } 
        }
 
 
        private MailBoxBase      mReadBox;
        private MailBoxBase      mWriteBox;

        private bool  _disposed  = false;


        /// Init function called from the constructors.
        private void Init(string Name)
        {
            mName           = Name;

            // Both boxes get the same name, so Name alone does not tell the two directions apart.
            mReadBox        = new MailBoxBase(Name);
            mWriteBox       = new MailBoxBase(Name);
            // The connectors are crossed. The outer side writes into mWriteBox and reads mReadBox,
            // and the inner side does the reverse. A message written on one side is therefore read
            // on the other.
            mMailBoxExtern  = new MailBoxConnector(mName, mWriteBox, mReadBox);
            mMailBoxIntern  = new MailBoxConnector(mName, mReadBox,  mWriteBox);
        }


        private string mName;
        /// <summary>
        /// Name of the mail box pipe.
        /// </summary>
        public string Name
        {
            get { return mName; }
        }


        private MailBoxConnector mMailBoxExtern;
        /// <summary>
        /// Extern mailbox for reading and writing.
        /// </summary>
        public IMailBox MailBoxExtern
        {
            get { return mMailBoxExtern; }
        }


        private MailBoxConnector mMailBoxIntern;
        /// <summary>
        /// Intern mailbox for reading and writing.
        /// </summary>
        public IMailBox MailBoxIntern 
        {
            get { return mMailBoxIntern; }
        }

        
        /// <summary>
        /// Clear the mailbox pipe and skip all messages.
        /// </summary>
        public void Clear()
        {
            // Drops pending messages in both directions.
            mReadBox.Clear();
            mWriteBox.Clear();
        }
    }
}
