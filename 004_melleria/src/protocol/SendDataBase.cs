namespace melleria.protocol {
    /// <summary>
    /// Class for data to be send in a message struct.
    /// </summary>
    public class SendDataBase : aMessageDataBase {
        private string mName;
        private byte[] mMsg;
        private int mMaxLength;
        // Properties ///////////////////////////////////////////////////////
        public override string Name {
            get { return mName; }
        }
        public override byte[] Msg {
            get { return mMsg; }
            set { mMsg = value; }
        }
        /// <summary>
        /// Sets the max lenth for the Msg variable.
        /// This property will reset the Msg buffer.
        /// Setting a value below zero will clear the Msg varible completely.
        /// </summary>
        public virtual int MaxLength {
            get { return mMaxLength; }
            // Assigning always replaces the buffer, discarding any content already in Msg.
            set {
                if(value > 0) {
                    mMaxLength = value;
                    mMsg = null;
                    mMsg = new byte[mMaxLength];
                } else {
                    mMaxLength = 0;
                    mMsg = null;
                    mMsg = new byte[0];
                }
            }
        }
        // Constructors ///////////////////////////////////////////////////
        public SendDataBase() {
            mName = "SendDataBase";
            mMaxLength = 20;
            mMsg = new byte[mMaxLength];
        }
        public SendDataBase(int MaxLength) {
            mName = "SendDataBase";
            // A zero or negative argument leaves mMaxLength at 0, so the allocation below gives an
            // empty buffer.
            if(MaxLength > 0) {
                mMaxLength = MaxLength;
            }
            mMsg = new byte[mMaxLength];
        }
    }
}
