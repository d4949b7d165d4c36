using System;

namespace melleria.Messaging
{
    /// <summary>
    /// Base class for a message. Implements the IMessageBase interface.
    /// </summary>
    public abstract class aMessageBase : IMessageBase
    {
        /// <summary>
        /// protected constructor, set all Members to a default value
        /// </summary>
        protected aMessageBase()
        {
            mTo         = string.Empty;
            mFrom       = string.Empty;
            mMessageId  = 0;
            // Base default is low. MessageBase overrides Priority with its own field, so this
            // value is only seen through classes that do not override it.
            mPriority   = eMessagePriority.cPRIORITY_LOW;
            mData       = null;
        }


        private string              mTo;
        /// <summary>
        /// Destination MailBox name.
        /// </summary>
        public virtual string To 
        { 
            get { return mTo; }
            set { mTo = value; }
        }


        private string mFrom;
        /// <summary>
        /// Sender MailBox name.
        /// </summary>
        public virtual string From 
        { 
            get { return mFrom; }
            set { mFrom = value; }
        }

        /// <summary>
        /// Timestamp of the log. Initialized on creation with the Melleria
        /// TimeStamp System.
        /// </summary>
        public virtual TimeStamp LogTime
        {
            get { return _LogTime; }
        }
        /// <summary>
        /// Created once per instance by the field initializer, before the constructor body runs.
        /// There is no setter, so it cannot be replaced later.
        /// </summary>
        private TimeStamp _LogTime = new TimeStamp();

        private ulong mMessageId;
        /// <summary>
        /// Unique Id of this message. The number must be a high resolution time value and unique
        /// for each instance. 
        /// </summary>
        public virtual ulong MessageId  
        { 
            get { return mMessageId; }
            set { mMessageId = value; }
        }


        /// <summary>
        /// Only ever assigned in the constructor, because Priority has no setter here.
        /// </summary>
        private eMessagePriority mPriority;
        /// <summary>
        /// Priority of the message.
        /// </summary>
        public virtual eMessagePriority Priority 
        { 
            get { return mPriority; }
        }


        /// <summary>
        /// Typed as object: nothing here checks that the value implements IMessageData, and null is
        /// allowed.
        /// </summary>
        private object mData;
        /// <summary>
        /// User data of the message. It Has to implement the IMessageData Interface. 
        /// By assigning a byte array as Data Object, any message data could be used.
        /// </summary>
        public virtual object Data 
        {
            get { return mData; }
            set { mData = value; }
        }
    }
}
