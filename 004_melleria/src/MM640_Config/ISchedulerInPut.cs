namespace melleria.MM640_Config
{
    /// <summary>
    /// The side of the scheduler the user interface queues operations on.
    /// </summary>
    public interface ISchedulerInPut
    {
        /// <summary>
        /// Returns false when the operation was not queued.
        /// </summary>
        bool Add(IBaseOperation Operation);
    }
}
