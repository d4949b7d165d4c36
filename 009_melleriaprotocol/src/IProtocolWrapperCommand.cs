using System;
using melleria.Messaging;



namespace melleria.protocol
{
    /// <summary>
    /// Command driven by incoming messages. Schedule decides from a message whether the command
    /// acts, Update passes a message in and Execute runs the command.
    /// </summary>
    public interface IProtocolWrapperCommand
    {
        //properties
        string Name // default name property
        {
            get; // base interface
        }

        Func<IMessageBase, bool> Schedule
        {
            get; set; // default scheduling function
        }

        //methods
        int Execute();
        void Update(IMessageBase Msg);
    }
}
