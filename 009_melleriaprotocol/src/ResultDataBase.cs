/*
 * Result record of a protocol step: an error code with its text and source, plus the message bytes
 * concerned. ProtocolBase.Execute sets code -9999 for a missing source and 1 for success.
 */
namespace melleria.protocol
{
    public class ResultDataBase: aMessageDataBase
    {
        private string mName = "ResultDataBase";
        private byte[] mMsg = null;
        private int mErrorCode = 0;
        private string mErrorText = "";
        private string mErrorSource = "";

        //constructor
        public ResultDataBase()
        {
        }

        /// <summary>
        /// Leaves ErrorSource empty; the parameterless constructor instead keeps code 0, empty
        /// texts and a null Msg.
        /// </summary>
        public ResultDataBase(int ErrorCode, byte[]Msg, string ErrorText)
        {
            mErrorCode = ErrorCode;
            mMsg = Msg;
            mErrorText = ErrorText;
            mErrorSource = "";
        }

        public ResultDataBase(int ErrorCode, byte[] Msg, string ErrorText, string ErrorSource)
        {
            mErrorCode = ErrorCode;
            mMsg = Msg;
            mErrorText = ErrorText;
            mErrorSource = ErrorSource;
        }

        //properties
        override public string Name
        {
            get { return mName; } //readonly configuration
        }

        override public byte[] Msg
        {
            get { return mMsg; }
            set { mMsg = value; }
        }

        /// <summary>
        /// The error fields have only getters, so they are fixed once constructed and only Msg can
        /// change later.
        /// </summary>
        virtual public int ErrorCode
        {
            get { return mErrorCode; }
        }

        virtual public string ErrorText
        {
            get { return mErrorText; }
        }

        virtual public string ErrorSource
        {
            get { return mErrorSource; }
        }

        public bool IsResultData
        {
            get { return true; }
        }

    }
}
