/*
 * Describes an error as a message payload made of a numeric code, a text and a source, all fixed
 * at construction and read-only afterwards. The default constructor gives code 0 with an empty
 * text and source. Name reports ErrorDataBase even though the inherited constructor sets a
 * different name.
 */
namespace melleria.Messaging
{
    public class ErrorDataBase : MessageDataBase
    {
        private int mErrorCode;
        private string mMessage;
        private string mSource;
        private string mName = "ErrorDataBase";

        /// <summary>
        /// ErrorDataBase.Name
        /// </summary>
        public override string Name
        {
            get { return this.mName; }
        }

        /// <summary>
        /// Fehlernummer
        /// </summary>
        public virtual int ErrorCode
        {
            get { return this.mErrorCode; }
        }

        /// <summary>
        /// Fehlertext
        /// </summary>
        public virtual string Message
        {
            get { return this.mMessage; }
        }

        /// <summary>
        /// Fehlerquelle
        /// </summary>
        public virtual string Source
        {
            get { return this.mSource; }
        }

        public ErrorDataBase()
        {
            this.mErrorCode = 0;
            this.mSource = "";
            this.mMessage = "";
        }

        /// <summary>
        /// Values are stored as given; a null text or source is not replaced by an empty string.
        /// </summary>
        public ErrorDataBase(int ErrorCode, string Message, string Source)
        {
            this.mErrorCode = ErrorCode;
            this.mMessage = Message;
            this.mSource = Source;
        }
    }
}
