/*
 * Minimal protocol step: Execute checks only whether a source array was given, stores a
 * ResultDataBase describing that outcome and returns its code. ResultData stays null until Execute
 * has run once, and each call replaces the previous result.
 */
namespace melleria.protocol
{
    public class ProtocolBase: IProtocolBase
    {
        private string mName = "ProtocolBase";
        private byte[] mMsg = null;

        // protocol result data set
        private ResultDataBase mResultData = null;

        // constructor
        public ProtocolBase()
        {
            mMsg = new byte[1] { 6 }; // ACK
        }

        public ProtocolBase(byte[] Msg)
        {
            if (Msg != null)
            {
                // The caller's array reference is stored, not a copy, so later changes made by the
                // caller show through Msg.
                mMsg = Msg;
            }
            else
            {
                // A null argument yields a single zero byte rather than a null message.
                mMsg = new byte[1];
            }
        }

        //properties
        virtual public string Name
        {
            get { return mName; } //readonly configuration
        }

        virtual public byte[] Msg
        {
            get { return mMsg; }
            set { mMsg = value; }
        }

        virtual public aMessageDataBase ResultData
        {
            get { return mResultData; }
        }

        public bool IsProtocol
        {
            get { return true; }
        }

        //methods
        virtual public int Execute(byte[] Source)
        {
            int result = 0;

            if (Source == null)
            {
                // in case of missing data source
                result = -9999;
                
                // The null Source is passed on, so the result's Msg is null in this case.
                mResultData = new ResultDataBase(result,
                                                    Source,
                                                    "ERROR: no data source",
                                                    "Protocol");
            }
            else
            {
                // data source was found
                result = 1;

                // Any non-null array counts as success, including an empty one, because its
                // content is never inspected.
                mResultData = new ResultDataBase(result,
                                                    Source,
                                                    "Successful: data source found",
                                                    "Protocol");
            }
            
            return result;
        }
    }
   
}
