namespace melleria.Messaging
{
    /// <summary>
    /// Derived object of message data to pass Errors.
    /// </summary>
    public class ErrorDataBase : MessageDataBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ErrorDataBase()
        {
            // Id keeps its default 0 here.
            mErrorCode = 0;
            mSource    = "";
            mErrorText = "";
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ErrorCode">Error number.</param>
        /// <param name="Message">Error description.</param>
        /// <param name="Source">Error source description i.e. device name.</param>
        /// <param name="Id">Unique Id for this error message.</param>
        public ErrorDataBase(int ErrorCode, string Message, string Source, ulong Id)
        {
            // Text and source are stored as passed, null included. No value can change after
            // construction.
            mErrorCode = ErrorCode;
            mErrorText = Message;
            mSource    = Source;
            // Nothing here checks that Id is unique.
            _Id        = Id;
        }


        /// <summary>
        /// Constructor, the id is 0. Values are stored as given without checks.
        /// </summary>
        /// <param name="ErrorCode">Error number.</param>
        /// <param name="Message">Error description.</param>
        /// <param name="Source">Error source description i.e. device name.</param>
        public ErrorDataBase(int ErrorCode, string Message, string Source)
        {
            mErrorCode = ErrorCode;
            mErrorText = Message;
            mSource    = Source;
        }


        /// <summary>
        /// Fixed for every instance. Neither constructor sets it, and it replaces the name set by
        /// MessageDataBase.
        /// </summary>
        private string mName = "ErrorDataBase";
        /// <summary>
        /// Name of message object.
        /// </summary>
        public override string Name
        {
            get { return mName; }
        }


        private int mErrorCode;
        /// <summary>
        /// Error code.
        /// </summary>
        public virtual int ErrorCode
        {
            get { return mErrorCode; }
        }


        private string mErrorText;
        /// <summary>
        /// Error description.
        /// </summary>
        public virtual string ErrorText
        {
            get { return mErrorText; }
        }


        private string mSource;
        /// <summary>
        /// Error source i.e. device name
        /// </summary>
        public virtual string ErrorSource
        {
            get { return mSource; }
        }


        /// <summary>
        /// Unique Id for this error message.
        /// </summary>
        public ulong Id
        {
            get { return _Id; }
        }
        private ulong _Id = 0;
    }
}
