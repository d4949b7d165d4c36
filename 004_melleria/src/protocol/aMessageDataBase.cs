/*
 * Common base for message data with a name and a byte buffer, starting as "aMessageDataBase" and
 * an empty array. ResultDataBase, ParseDataBase and SendDataBase override both properties with
 * their own fields, so these base fields go unread for them.
 */
namespace melleria.protocol {
    /// <summary>
    /// Abstract class for all message structs.
    /// </summary>
    public abstract class aMessageDataBase {
        private string mName;
        private byte[] mMsg;
        // Properties //////////////////////////////////////////
        public virtual string Name {
            get { return mName; }
        }
        public virtual byte[] Msg {
            get { return mMsg; }
            set { mMsg = value; }
        }
        // Constructors ////////////////////////////////////////
        protected aMessageDataBase() {
            mName = "aMessageDataBase";
            mMsg = new byte[0];
        }
    }
}
