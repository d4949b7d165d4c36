/*
 * Base protocol that holds an outgoing message buffer and turns received bytes into a
 * ResultDataBase. Execute wraps the source in a new result with error code -1 for null and 1
 * otherwise, replacing any earlier result. ResultData is therefore null until Execute has run.
 */
namespace melleria.protocol {
    /// <summary>
    /// General protocol interface.
    /// </summary>
    public class ProtocolBase : IProtocolBase {
        private byte[] mMsg;
        private ResultDataBase mResultData;
        // Properties ///////////////////////////////////////////////////////////
        private string mName = "ProtocolBase";
        public virtual string Name {
            get { return mName; }
        }
        public virtual byte[] Msg {
            get { return mMsg; }
            set { mMsg = value; }
        }
        public virtual aMessageDataBase ResultData {
            get { return mResultData; }
        }
        public bool IsProtocol {
            get { return true; }
        }
        // Constructors ////////////////////////////////////////////////////////
        public ProtocolBase() {
            // The default message is a single byte with value 6.
            mMsg = new byte[1];
            mMsg[0] = 6;
        }
        public ProtocolBase(byte[] Msg) {
            if(Msg != null) {
                mMsg = Msg;
            } else {
                // A null argument gives a one-byte buffer holding zero, unlike the parameterless
                // constructor.
                mMsg = new byte[1];
            }
        }
        // Methods /////////////////////////////////////////////////////////////
        public virtual int Execute(byte[] Source) {
            int tError;
            if(Source == null) {
                tError = -1;
            } else {
                tError = 1;
            }
            // The source array is stored by reference, not copied.
            mResultData = new ResultDataBase(tError, Source);
            return mResultData.ErrorCode;
        }
    }
}
