namespace melleria.MM640_Config
{
    /// <summary>
    /// The side of the scheduler the worker takes operations from.
    /// </summary>
    public interface ISchedulerOutPut
    {
        /// <summary>
        /// Returns the queued operation, or null when none arrives within WaitTime milliseconds.
        /// </summary>
        IBaseOperation GetOperation(int WaitTime);

        void Clear();
    }
}
