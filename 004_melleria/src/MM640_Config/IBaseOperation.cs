using System;

namespace melleria.MM640_Config
{
    /// <summary>
    /// An operation the scheduler hands to the plug-in's worker: Execute returns a negative value
    /// on failure, and the info texts are shown before, after and on failure.
    /// </summary>
    public interface IBaseOperation
    {
        string Name { get; }

        Func<int> Execute { get; }

        string StartInfo { get; }

        string ReadyInfo { get; }

        string ErrorInfo { get; }
    }
}
