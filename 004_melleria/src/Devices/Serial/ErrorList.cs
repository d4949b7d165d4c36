/*
 * Turns an eErrorCode into a message object that carries the code's integer value, a fixed English
 * text and the source named by the caller. GetError keeps no state apart from the constant Name,
 * so one instance can serve any number of calls.
 */
using melleria.Messaging;

namespace melleria.Devices.Serial
{
    public class ErrorList
    {
        private string mName = "SerialDevice_ErrorList";

        public string Name
        {
            get
            {
                return mName;
            }
        }

        public ErrorList()
        {
        }

        public IMessageData GetError(eErrorCode ErrorCode, string Source)
        {
            string text = "";

            switch (ErrorCode)
            {

                case eErrorCode.cError_NoComPort:
                    text = "ERROR: no com port.";
                    break;

                case eErrorCode.cSuccess:
                    text = "Successfully completed.";
                    break;

                case eErrorCode.cNoError:
                    text = "Still working.";
                    break;

                case eErrorCode.cError_NoMessage:
                    text = "ERROR: no message.";
                    break;

                case eErrorCode.cError_NoProtocolForSending:
                    text = "ERROR: no protocol.";
                    break;

                case eErrorCode.cError_TimeOut:
                    text = "ERROR: Timeout.";
                    break;

                case eErrorCode.cError_Device_IsBusy:
                    text = "ERROR: Device is busy.";
                    break;

                case eErrorCode.cError_WrongCmd:
                    text = "ERROR: incorrect command.";
                    break;

                // Any code without its own case above is reported as a closed device.
                default:
                    text = "ERROR: device is closed.";
                    break;
            }

            // The enum is cast to int so that the numeric code travels with the text.
            return new ErrorDataBase(((int)ErrorCode), text, Source);
        }
    }
}
