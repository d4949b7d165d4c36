/*
 * Fixed-size send buffer whose byte array length equals MaxLength, 20 by default. Unlike
 * ParseDataBase, it has no one-byte reduction and no position tracking.
 */
namespace melleria.protocol
{
    public class SendDataBase: aMessageDataBase
    {
        private string      mName = "SendDataBase";
        private byte[]      mMsg = null;
        private int         mMaxLength = 0;

        //constructor
        public SendDataBase()
        {
            mName = "SendDataBase";
            //set data fields to standard values
            mMaxLength = 20;
            mMsg = new byte[mMaxLength];
        }

        public SendDataBase(int MaxLength)
        {
            mName = "SendDataBase";

            if (MaxLength > 0)
            {
                mMaxLength = MaxLength;
            }
            // A MaxLength of zero or less keeps mMaxLength at 0 and allocates an empty array.
            mMsg = new byte[mMaxLength];
        }

        //properties
        override public string Name
        {
            get { return mName; } //readonly configuration
        }

        /// <summary>
        /// Assigning Msg does not update MaxLength, so the two can disagree.
        /// </summary>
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
                    // Setting MaxLength always allocates a fresh zeroed array and discards the
                    // previous content, even when the value is unchanged.
                    mMsg = null;
                    mMsg = new byte[mMaxLength];
                }
                else
                {
                    mMaxLength = 0;
                    mMsg = null;
                    mMsg = new byte[0];
                }
            } 
        }

    }
}
