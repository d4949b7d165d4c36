/*
 * Builds a concrete message whose priority is fixed at construction; it keeps its own priority
 * field because the inherited Priority is read-only. Every constructor goes through InitData,
 * which also sets MessageId back to 0, even when copying.
 */
namespace melleria.Messaging
{
    public class MessageBase : aMessageBase
    {
        private eMessagePriority mPriority;

        /// <summary>
        /// MessageBase.Priority
        /// </summary>
        public override eMessagePriority Priority
        {
            get { return this.mPriority; }
        }

        #region Konstruktoren

        public MessageBase()
        {
            InitData(eMessagePriority.cPRIORITY_LOW, string.Empty, string.Empty, null);
        }

        public MessageBase(eMessagePriority Priority)
        {
            // To and From still hold the empty strings set by the aMessageBase constructor, so
            // they come back empty.
            InitData(Priority, this.To, this.From, null);
        }

        /// <summary>
        /// Kopier-Konstruktor
        /// </summary>
        public MessageBase(MessageBase Msg)
        {
            // A null source yields the same low-priority, empty message as the default
            // constructor.
            if (Msg == null)
            {
                InitData(eMessagePriority.cPRIORITY_LOW, string.Empty, string.Empty, null);
                return;
            }
            InitData(Msg.Priority, Msg.To, Msg.From, Msg.Data);
        }

        public MessageBase(eMessagePriority Priority, string To, string From, object Data)
        {
            InitData(Priority, To, From, Data);
        }

        #endregion

        private void InitData(eMessagePriority Priority, string To, string From, object Data)
        {
            base.To = To;
            base.From = From;
            base.MessageId = 0;
            this.mPriority = Priority;
            base.Data = Data;
        }
    }
}
