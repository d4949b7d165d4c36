using System;
using System.Linq;

namespace melleria.Messaging
{
    /// <summary>
    /// Message Base class implement a message for exchanging between different execution
    /// threads. Derived from this message base class your own concrete message can be used. 
    /// </summary>
    public class MessageBase : aMessageBase
    {
        /// <summary>
        /// Default constructor. Initialize all Members with default values.
        /// </summary>
        public MessageBase() 
            :base()
        {
            // Repeats the base defaults so that this class's own priority field is set as well.
            InitData(eMessagePriority.cPRIORITY_LOW, string.Empty, string.Empty, null, 0);
        }


        /// <summary>
        /// Kept separate from the base field because the base Priority has no setter. This override
        /// is what callers see through IMessageBase.
        /// </summary>
        private eMessagePriority mPriority;  
        /// <summary>
        /// Priority of the message.
        /// </summary>      
        public override eMessagePriority Priority
        {
            get { return mPriority; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Priority">Priority of the message.</param>
        /// <param name="To">Destination service, device or module name.</param>
        /// <param name="From">Sender service, device or module name.</param>
        /// <param name="Data">User data of the message. It Has to implement the IMessageData Interface. 
        /// By assigning a byte array as Data Object, any message data could be used.</param>
        /// <param name="MessageId">Unique Id of this message.</param>
        public MessageBase(eMessagePriority Priority, string To, string From, object Data, ulong MessageId) 
            :base()
        {
            InitData(Priority, To, From, Data, MessageId);
        }


        /// <summary>
        /// Constructor, the message id is 0.
        /// </summary>
        public MessageBase(eMessagePriority Priority, string To, string From, object Data)
            :base()
        {
            InitData(Priority, To, From, Data, 0);
        }


        /// <summary>
        /// Init all members with the passed values.
        /// </summary>
        private void InitData( eMessagePriority Priority, string To, string From, object Data, ulong MessageId)
        {
            // base-qualified access always calls the aMessageBase setters, even if a
            // further-derived class overrides To, From, MessageId or Data.
            base.To             = To;
            base.From           = From;
            base.MessageId      = MessageId;

            // The priority is fixed here. Neither class exposes a setter for it.
            mPriority           = Priority;

            base.Data           = Data;
        }
    }
}
