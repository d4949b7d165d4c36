using System.Linq;

namespace melleria
{
    /// <summary>
    /// Implements a scheduling for message communication between threads.
    /// </summary>
    /// <typeparam name="T">Defines the type of message communicated.</typeparam>
    public interface IScheduler<T>
    {
        /// <summary>
        /// Determines the own name of the scheduler.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// TRUE if the scheduler is empty.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Writes an entry into the message queue of the scheduler.
        /// </summary>
        /// <param name="Entry"> The message to be queued.</param>
        /// <returns></returns>
        bool Write(T Entry);

        /// <summary>
        /// Reads a message from the beginning of the message queue.
        /// </summary>
        /// <returns></returns>
        T Read();


        /// <summary>
        /// Reads a message from the beginning of the message queue.
        /// </summary>
        /// <returns></returns>
        T Read(int TimeOut);
    }
}
