namespace melleria.Messaging
{
    /// <summary>
    /// aMessageBase documents share the same characteristics
    /// </summary>
    public abstract class aMessageBase : IMessageBase
    {
        private string mTo;
        private string mFrom;
        private ulong mMessageId;
        private eMessagePriority mPriority;
        private object mData;

        /// <summary>
        /// aMessageBase.To
        /// Empfaenger der Message
        /// </summary>
        public virtual string To
        {
            get { return this.mTo; }
            set { this.mTo = value; }
        }

        /// <summary>
        /// aMessageBase.From
        /// Absender der Message
        /// </summary>
        public virtual string From
        {
            get { return this.mFrom; }
            set { this.mFrom = value; }
        }

        /// <summary>
        /// aMessageBase.MessageId
        /// </summary>
        public virtual ulong MessageId
        {
            get { return this.mMessageId; }
            set { this.mMessageId = value; }
        }

        /// <summary>
        /// aMessageBase.Priority
        /// </summary>
        public virtual eMessagePriority Priority
        {
            // Read-only here and fixed to low priority by this constructor. Subclasses override it
            // to carry another priority.
            get { return this.mPriority; }
        }

        /// <summary>
        /// aMessageBase.Data
        /// Nutzdaten der Message
        /// </summary>
        public virtual object Data
        {
            get { return this.mData; }
            // Data holds any object by reference, and the message does not copy it.
            set { this.mData = value; }
        }

        /// <summary>
        /// Default Constructors for aMessageBase
        /// </summary>
        protected aMessageBase()
        {
            // A new message has empty, not null, addresses, id 0 and no data.
            this.mTo = string.Empty;
            this.mFrom = string.Empty;
            this.mMessageId = 0;
            this.mPriority = eMessagePriority.cPRIORITY_LOW;
            this.mData = null;
        }
    }
}
