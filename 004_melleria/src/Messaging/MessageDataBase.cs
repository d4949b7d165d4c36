/*
 * Acts as a named payload base whose constructors are protected, so only derived types such as
 * ErrorDataBase can be built; without a name it reports MessageDataBase.
 */
namespace melleria.Messaging
{
    public class MessageDataBase : aMessageData
    {
        private string mName;

        /// <summary>
        /// MessageDataBase.Name
        /// </summary>
        public override string Name
        {
            get { return this.mName; }
        }

        protected MessageDataBase()
        {
            this.mName = "MessageDataBase";
        }

        protected MessageDataBase(string Name)
        {
            this.mName = Name;
        }
    }
}
