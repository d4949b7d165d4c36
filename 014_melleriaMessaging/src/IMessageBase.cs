using System;

namespace melleria.Messaging
{
    /// <summary>
    /// Common interface for all concrete message objects. Defines the behavior of message objects 
    /// (implement classes of the IMessage interface) to send between devices.
    /// </summary>
    public interface IMessageBase
    {
        /// <summary>
        /// Destination MailBox name.
        /// </summary>
        string To { get; set; }

        /// <summary>
        /// Sender MailBox name.
        /// </summary>
        string From { get; set; }

        /// <summary>
        /// Unique Id of this message.
        /// </summary>
        ulong MessageId { get; set; }

        /// <summary>
        /// Priority of the message.
        /// </summary>
        eMessagePriority Priority { get; }

        /// <summary>
        /// User data of the message. It Has to implement the IMessageData Interface. 
        /// By assigning a byte array as Data Object, any message data could be used.
        /// </summary>
        object Data { get; set; }

        /// <summary>
        /// Timestamp of the log. Initialized in the constructor with the Melleria
        /// TimeStamp System.
        /// </summary>
        TimeStamp LogTime { get; }

    }
}
