using System;

namespace melleria.Messaging
{
    /// <summary>
    /// Two queues crossed between an external and an internal connector, so each side reads what
    /// the other wrote.
    /// </summary>
    public class MailBoxPipe : IDisposable
    {
        private MailBoxBase mReadBox;
        private MailBoxBase mWriteBox;

        private string mName;

        private MailBoxConnector mMailBoxExtern;
        private MailBoxConnector mMailBoxIntern;

        #region Definitionen
        /// <summary>
        /// kurzname dieses objektes
        /// </summary>
        public string Name
        {
            get
            {
                return this.mName;
            }
        }

        /// <summary>
        /// Properties zum Mailbox PlugInLib extern
        /// </summary>
        public IMailBox MailBoxExtern
        {
            get
            {
                return this.mMailBoxExtern;
            }
        }

        /// <summary>
        /// Properties zum Mailbox PlugInLib intern
        /// </summary>
        public IMailBox MailBoxIntern
        {
            get
            {
                return this.mMailBoxIntern;
            }
        }

        #endregion
        #region Konstruktoren

        /// <summary>
        /// Defaaultkonstruktor ohne parameter
        /// </summary>
        public MailBoxPipe()
        {
            Init(this.GetType().Name);            
        }

        /// <summary>
        /// Konstruktor des MailBoxPipeInstanz-Objektes
        /// </summary>
        /// <param name="Name"></param>
        public MailBoxPipe(string Name)
        {            
            Init(Name);
        }

        ~MailBoxPipe()
        {
            Dispose(); // Pipe freigeben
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

            // Only the two queues hold resources, and the connectors just refer to them. After
            // Dispose the queue references are null, so Clear must not be called.
            if (disposing)
            {                
                // Free any other managed objects here.
                mReadBox.Dispose();
                mWriteBox.Dispose();
            }

            this.mReadBox = null;    
            this.mWriteBox = null;        

            _disposed = true;
        }

        private bool _disposed = false; //Dispose counter

        #endregion

        private void Init(string Name)
        {
            this.mName = Name;
            // Both queues carry the pipe's name.
            this.mReadBox = new melleria.Messaging.MailBoxBase(Name);       // Empfangsbox 
            this.mWriteBox = new melleria.Messaging.MailBoxBase(Name);       // Sendebox
            // Extern writes into mWriteBox and reads from mReadBox, and Intern does the reverse.
            // Swapping either pair would make a side read its own messages.
            this.mMailBoxExtern = new melleria.Messaging.MailBoxConnector(this.mName, this.mWriteBox, this.mReadBox);
            this.mMailBoxIntern = new melleria.Messaging.MailBoxConnector(this.mName, this.mReadBox, this.mWriteBox);
        }


        /// <summary>
        /// Loescht beide MailBoxen
        /// </summary>
        public void Clear()
        {
            this.mReadBox.Clear();
            this.mWriteBox.Clear();
        }
    }
}
