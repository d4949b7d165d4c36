namespace melleria.Messaging
{
    /// <summary>
    /// aMessageData documents share the same characteristics
    /// </summary>
    public abstract class aMessageData : IMessageData
    {
        private string mName;
        private byte[] mMsg;

        /// <summary>
        /// aMessageData.Name
        /// </summary>
        public virtual string Name
        {
            get { return this.mName; }
        }

        /// <summary>
        /// aMessageData.Msg
        /// Rohdaten der Message
        /// </summary>
        public virtual byte[] Msg
        {
            get { return this.mMsg; }
            set { this.mMsg = value; }
        }

        /// <summary>
        /// Default Constructors for aMessageData
        /// </summary>
        protected aMessageData()
        {
            this.mName = "aMessageData";
            // Msg starts as a single zero byte rather than null or empty. Any other length comes
            // from the setter.
            this.mMsg = new byte[1];
            this.mMsg[0] = 0;
        }
    }
}
