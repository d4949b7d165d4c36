namespace melleria.Messaging
{
    /// <summary>
    /// Base class for message data. Used to implement own message data objects with a user
    /// defined functionality. Due to the serializing the message data has to be a byte array.
    /// </summary>
    public class MessageDataBase : aMessageData
    {
        /// <summary>
        /// Shadows the base field. Name is overridden to return this one, so the base default is
        /// not visible through Name.
        /// </summary>
        private string mName;
        /// <summary>
        /// Name of the current message.
        /// </summary>
        public override string Name 
        {
            get { return mName; }
        }


        /// <summary>
        /// Proteced construcor, Initialize the object.
        /// </summary>
        protected MessageDataBase() 
        {
            // The parameterless base constructor always runs first and sets the base name. This
            // name is what Name returns.
            mName = "MessageDataBase";
        }

        /// <summary>
        /// Proteced construcor, Initialize the object passing the object name.
        /// </summary>
        protected MessageDataBase(string Name)
        {
            mName = Name;
        }
   }
}
