using System;

namespace melleria
{
    /// <summary>
    /// Specific event arguments provider for data values.
    /// </summary>
    /// <typeparam name="T">The type of data defined by the event.</typeparam>
    public class ValueEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Assigned only in the constructor and exposed without a setter, so handlers see the value
        /// the event was raised with.
        /// </summary>
        private T _Value;

        /// <summary>
        /// The data carried with the event.
        /// </summary>
        public T Value { get { return _Value; } }

        /// <summary>
        /// Constructs the event arguments with the specified generic data type.
        /// </summary>
        /// <param name="Value">The data of the event.</param>
        public ValueEventArgs(T Value)
        {
            _Value = Value;
        }
    }
}
