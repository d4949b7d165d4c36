/*
 * Describes a timestamp by its format, text value, parsed DateTime and whether it was initialized
 * correctly.
 */
using System;

namespace melleria.Update
{
    public interface ITimeStamp
    {
        
        string Format { get; }
        string Value { get; }
        DateTime DateTime { get; }
        bool IsCorrectInitialized { get; } 
    }
}
