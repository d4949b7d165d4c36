namespace melleria.protocol {
    /// <summary>
    /// ParseData class for parsing messages 
    /// </summary>
    public class ParseDataBase : aMessageDataBase {
        private string mName;
        private byte[] mMsg;
        private int mMaxLength;
        private int mActPos;
        // Properties ///////////////////////////////////////////////////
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
        /// </summary>
        public virtual int MaxLength {
            get { return mMaxLength; }
            // Assigning always replaces the buffer and discards parsed content, but ActPos is left
            // unchanged.
            set {
                if(value > 0) {
                    mMaxLength = value;
                    mMsg = null;
                    // One byte shorter than MaxLength, e.g. 20 gives a 19-byte buffer.
                    mMsg = new byte[mMaxLength - 1];
                } else {
                    mMaxLength = 0;
                    mMsg = null;
                    mMsg = new byte[0];
                }
            }
        }
        public virtual int ActPos {
            get { return mActPos; }
            // Negative positions are ignored and the previous position is kept; there is no check
            // against the buffer length.
            set { if(value >= 0) { mActPos = value; } }
        }
        // Constructors /////////////////////////////////////////////////
        public ParseDataBase() {
            mName = "ParseDataBase";
            mActPos = 0;
            mMaxLength = 20;
            // With the default MaxLength of 20 the buffer is 19 bytes.
            mMsg = new byte[mMaxLength - 1];
        }
        public ParseDataBase(int MaxLength) {
            mName = "ParseDataBase";
            mActPos = 0;
            // A zero or negative argument leaves mMaxLength at 0, so an empty buffer is allocated.
            if(MaxLength > 0) {
                mMaxLength = MaxLength;
            }
            mMsg = new byte[mMaxLength > 0 ? mMaxLength - 1 : 0];
        }
    }
}
