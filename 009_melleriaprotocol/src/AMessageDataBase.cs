/*
 * Abstract base for message data objects, holding a name and a byte-array message. Both are
 * virtual properties, so derived classes can back them with their own fields.
 */
namespace melleria.protocol
{
    abstract public class aMessageDataBase
    {
        private string mName = "aMessageDataBase";
        private byte[] mMsg = null;

        //constructor
        protected aMessageDataBase()
        {
            //set data fields to standard values
            mMsg = new byte[0];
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
    }

}
