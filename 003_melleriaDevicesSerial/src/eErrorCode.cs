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
        cError_UNKNOWN = -100,
        cError_NoMessage = -101,
        cError_NoMessageData = -102,
        cError_NoProtocol = -103,
        cError_NoProtocolForSending = -104,
        cError_TimeOut = -105,
        cError_Device_IsBusy = -106,
        cError_Device_Close = -107,
        cError_WrongCmd = -108,
        cError_NoComPort = -109,
        cError_SerialError_RXParity = -110,
        cError_SerialError_Frame = -111,
        cError_SerialError_Overrun = -112,
        cError_SerialError_RXOver = -113,
        cError_SerialError_TXFull = -114
    }
}
