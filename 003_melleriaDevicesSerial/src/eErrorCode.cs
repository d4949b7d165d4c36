namespace melleria.Devices.Serial
{
    /// <summary>
    /// Result codes of the serial device. Only cSuccess is positive, so a caller that takes a
    /// positive code as success sees every device error as a failure; the errors stay below the
    /// codes of the protocols.
    /// </summary>
    public enum eErrorCode
    {
        cSuccess = 1,
        cNoError = 0,
        cError_UNKNOWN = -200,
        cError_NoMessage = -201,
        cError_NoMessageData = -202,
        cError_NoProtocol = -203,
        cError_NoProtocolForSending = -204,
        cError_TimeOut = -205,
        cError_Device_IsBusy = -206,
        cError_Device_Close = -207,
        cError_WrongCmd = -208,
        cError_NoComPort = -209,
        cError_SerialError_RXParity = -210,
        cError_SerialError_Frame = -211,
        cError_SerialError_Overrun = -212,
        cError_SerialError_RXOver = -213,
        cError_SerialError_TXFull = -214
    }
}
