/*
 * Parse buffer that tracks how far parsing has got: MaxLength sets the buffer size and ActPos
 * marks the next unparsed byte. Name and Msg are overridden to use this class's own fields, so the
 * base class storage is not reached through them.
 */
namespace melleria.protocol
{
    public class ParseDataBase: aMessageDataBase
    {
        private string      mName = "ParseDataBase";
        private byte[]      mMsg = null;
        private int         mMaxLength = 0;
        private int         mActPos = 0; //position of first not parsed byte

        //constructor
        public ParseDataBase()
        {
            mName = "ParseDataBase";
            //set data fields to standard values
            mActPos = 0;
            mMaxLength = 20;
            // The buffer is one byte shorter than MaxLength, so the default of 20 gives a 19-byte
            // array.
            mMsg = new byte[mMaxLength - 1];
        }

        public ParseDataBase(int MaxLength)
        {
            mName = "ParseDataBase";
            mActPos = 0;

            if (MaxLength > 0)
            {
                mMaxLength = MaxLength;
            }
            // A MaxLength of zero or less leaves mMaxLength at 0 and the buffer empty.
            mMsg = new byte[mMaxLength > 0 ? mMaxLength - 1 : 0];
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


        virtual public int MaxLength
        {
            get { return mMaxLength; }
            set 
            {
                if (value > 0)
                {
                    mMaxLength = value;
                    // Changing MaxLength replaces the buffer, so any bytes already stored are
                    // lost.
                    mMsg = null;
                    mMsg = new byte[mMaxLength - 1];
                }
                else
                {
                    mMaxLength = 0;
                    mMsg = null;
                    mMsg = new byte[0];
                }
            }
        }

        virtual public int ActPos
        {
            get { return mActPos; }
            set 
            {
                // Negative positions are ignored without notice, and the value is not checked
                // against the buffer length.
                if (value >= 0)
                {
                    mActPos = value;
                }
            }
        }

    }
}
