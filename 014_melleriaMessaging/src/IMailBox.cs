using System.Linq;

namespace melleria.Messaging
{
    /// <summary>
    /// Defines the behavior of objects used as mailboxes for sending and receiving messages. 
    /// Different implementation like a message queue and a mailbox connection are defined.
    /// It is possible to implement alternative mailboxes for special functionality.
    /// </summary>
    public interface IMailBox
    {
        /// <summary>
        /// Returns the mailbox name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns true if the mailbox is empty and no data are stored.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Write a message into the mailbox.
        /// </summary>
        /// <param name="Msg">Message to write.</param>
        /// <returns>True on success.</returns>
        bool Write(IMessageBase Msg);

        /// <summary>
        /// Read a message from the mailbox.
        /// </summary>
        /// <returns>Read message or null when empty.</returns>
        IMessageBase Read();

        /// <summary>
        /// Read a message from the mailbox and wait with a given timeout until data is available.
        /// </summary>
        /// <returns>Read message or null when empty.</returns>
        IMessageBase Read(int TimeOut);
    }
}
