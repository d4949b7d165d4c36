namespace melleria.Messaging
{
    /// <summary>
    /// Base class for message data used in the message object.
    /// </summary>
    public abstract class aMessageData : IMessageData
    {
        /// <summary>
        /// Protected constructor.
        /// </summary>
        protected aMessageData()
        {
            mName = "aMessageData";
            // Msg starts as a one-byte array rather than null. The setter does accept null.
            mMsg  = new byte[1];
            mMsg[0] = 0;
        }


        private string mName;
        /// <summary>
        /// CLass name.
        /// </summary>
        public virtual string Name 
        { 
            get { return mName; } 
        }


        private byte[] mMsg;
        /// <summary>
        /// Message Data as byte array.
        /// </summary>
        public virtual byte[] Msg 
        { 
            get { return mMsg; } 
            set { mMsg = value; } 
        }
    }
}
