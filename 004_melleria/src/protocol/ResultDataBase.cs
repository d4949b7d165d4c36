/*
 * Carries the error code and raw bytes that a protocol produces. The error code can only be set
 * through the constructor, while Msg stays writable.
 */
namespace melleria.protocol {
    /// <summary>
    /// Structure of the result received by a protocol after succesful
    /// workload.
    /// </summary>
    public class ResultDataBase : aMessageDataBase {
        private byte[] mMsg;
        private int mErrorCode;
        // Properties ///////////////////////////////////////////////////////
        private string mName = "ResultDataBase";
        public override string Name {
            get { return mName; }
        }
        public override byte[] Msg {
            get { return mMsg; }
            set { mMsg = value; }
        }
        public virtual int ErrorCode {
            get { return mErrorCode; }
        }
        public bool IsResultData {
            get { return true; }
        }
        // Constructor ////////////////////////////////////////////
        public ResultDataBase() { }
        /// <summary>
        /// The parameterless constructor instead leaves ErrorCode at 0 and Msg at null, since this
        /// class uses its own field rather than the base buffer.
        /// </summary>
        public ResultDataBase(int ErrorCode, byte[] Msg) {
            mErrorCode = ErrorCode;
            mMsg = Msg;
        }
    }
}
