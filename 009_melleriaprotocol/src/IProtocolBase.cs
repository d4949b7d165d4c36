namespace melleria.protocol
{
    /// <summary>
    /// Common contract for protocols: take source bytes, return a result code and expose the
    /// details in ResultData.
    /// </summary>
    public interface IProtocolBase
    {
        //properties
        bool IsProtocol
        {
            get; // base interface
        }

        byte[] Msg
        {
            get; set; // base interface
        }

        string Name
        {
            get; // base interface
        }




        /// <summary>
        /// Holds the outcome of the last Execute call.
        /// </summary>
        aMessageDataBase ResultData
        {
            get; // result data set 
        }

        //methods
        int Execute(byte[] Source); // default command execute
    }
}
