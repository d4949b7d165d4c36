/*
 * Turns a serial-device status code into a message object. GetError picks a fixed English text for
 * the code. It then wraps the code's integer value, that text, and the caller's source and id in
 * an ErrorDataBase, which it returns as IMessageData. Nothing is kept between calls apart from a
 * constant name.
 */
using System;
using melleria.Messaging;

namespace melleria.Devices.Serial
{
    //----------------------------------------------------------------------------------
    /// <summary>
    /// class that provide a list of error code for CDE units communication error
    /// </summary>
    //----------------------------------------------------------------------------------
    public class ErrorList
    {
        #region member variables
        /// <summary>
        /// This is a fixed identifier exposed through Name, and nothing in this class changes it
        /// after construction.
        /// </summary>
        private string mName = "SerialDevice_ErrorList";
        #endregion
        #region constructor
        public ErrorList() { }
        #endregion

        #region public properties
        public string Name { get { return mName; } }
        #endregion

        #region Public methods
        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// create a new ErrorDataBase-object in response to the given code
        /// </summary>
        /// <param name="ErrorCode"></param>
        /// <param name="Source"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        // ----------------------------------------------------------------------------------------
        public IMessageData GetError(eErrorCode ErrorCode, string Source, UInt64 Id)
        {
            // The empty start value is always replaced, because every path through the switch,
            // default included, assigns a message.
            string ErrorString = "";

            // Only cSuccess and cNoError get non-error texts, and every other listed code gets an
            // ERROR text.
            switch (ErrorCode)
            {
                case eErrorCode.cSuccess:
                    ErrorString = "Serial Device: Successfully completed.";
                    break;
                case eErrorCode.cNoError:
                    ErrorString = "Serial Device: Still working.";
                    break;
                case eErrorCode.cError_UNKNOWN:
                    ErrorString = "Serial Device ERROR: UnKnown Error.";
                    break;
                case eErrorCode.cError_NoMessage:
                    ErrorString = "Serial Device ERROR: no message.";
                    break;
                case eErrorCode.cError_NoProtocolForSending:
                    ErrorString = "Serial Device ERROR: no protocol.";
                    break;
                case eErrorCode.cError_TimeOut:
                    ErrorString = "Serial Device ERROR: Timeout.";
                    break;
                case eErrorCode.cError_Device_IsBusy:
                    ErrorString = "Serial Device ERROR: Device is busy.";
                    break;
                case eErrorCode.cError_WrongCmd:
                    ErrorString = "Serial Device ERROR: incorrect command.";
                    break;
                case eErrorCode.cError_NoProtocol:
                    ErrorString = "Serial Device ERROR: No Protocol for sending.";
                    break;
                // Each of the five serial-line cases, from parity through transmit-buffer
                // overflow, gets its own hardware-level text.
                case eErrorCode.cError_SerialError_RXParity:
                    ErrorString = "Serial Device ERROR: Parity error detected.";
                    break;
                case eErrorCode.cError_SerialError_Frame:
                    ErrorString = "Serial Device ERROR: Framing error detected.";
                    break;
                case eErrorCode.cError_SerialError_Overrun:
                    ErrorString = "Serial Device ERROR: Hardware overrun detected.";
                    break;
                case eErrorCode.cError_SerialError_RXOver:
                    ErrorString = "Serial Device ERROR: Buffer overflow of the receive buffer detected.";
                    break;
                case eErrorCode.cError_SerialError_TXFull:
                    ErrorString = "Serial Device ERROR: Buffer overflow of the transmit buffer detected.";
                    break;
                case eErrorCode.cError_NoComPort:
                    ErrorString = "Serial Device ERROR: no com port.";
                    break;
                // Any code without its own case, including integer values outside the enum's named
                // members, is reported as a closed device. A new enum member added without a case
                // here would therefore produce this text.
                default:
                    ErrorString = "Serial Device ERROR: device is closed.";
                    break;
            }


            // The enum is cast to int, so the message carries the code's numeric value, while
            // Source and Id are passed through unchanged.
            ErrorDataBase err = new ErrorDataBase((int)ErrorCode, ErrorString, Source, Id);

            return err;
        }
        #endregion
    }
}
