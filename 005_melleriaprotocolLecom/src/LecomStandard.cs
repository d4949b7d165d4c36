/*
 * Builds request frames for a serial device protocol and decodes the replies byte by byte, with a
 * nested class for each operation plus shared code, buffer, result and error types. An operation's
 * constructor fills the inherited Msg with the request and prepares a ParseData buffer tied to the
 * requested Code. The caller then passes received bytes to Execute. The read operations keep their
 * position in ParseData between calls, run a per-position check in ParseByte until an end marker
 * and check byte are seen, and confirm the frame with an XOR test in Checking. The outcome lands
 * in a ResultData whose ErrorCode uses eErrorCode's numbers, while Write judges a single answer
 * byte.
 */
using System;
using System.Text;

using melleria.Messaging;

namespace melleria.protocol.Lecom
{
    /// <summary>
    /// Outer container for the nested operation and data classes. An instance itself only carries a
    /// name, and mMyName is derived from that name by SetMyAdress.
    /// </summary>
    public class LecomStandard
    {
         // --------------------------------------------------------------------
        // Constructor
        // --------------------------------------------------------------------
        public LecomStandard()
        {
            mName = "LecomStandard";

            // SetMyAdress just returns mName, so mName has to be assigned first; mMyName then
            // starts as the same string.
            mMyName = SetMyAdress();
        }

        // --------------------------------------------------------------------
        // Properties
        // --------------------------------------------------------------------
        public string Name
        {
            get { return mName; }
            set
            {
                // A null name is ignored, leaving both mName and mMyName as they were. Any other
                // value, the empty string included, replaces mName and is copied into mMyName.
                if (value != null)
                {
                    mName = value;
                    mMyName = SetMyAdress();
                }
            }
        }

        // --------------------------------------------------------------------
        // Members
        // --------------------------------------------------------------------
        protected string mMyName = String.Empty;

        protected String mSenderName = String.Empty;

        private string mName = "LecomStandard";

        // --------------------------------------------------------------------
        // private Functions
        // --------------------------------------------------------------------
        private int StringToInt(string Data)
        {
            // Accumulates decimal digits from left to right: each character's offset from '0' is
            // added, and the total is multiplied by ten before every digit but the last. For "123"
            // the running value goes 1, 10, 12, 120, 123. Characters are not checked to be digits.
            int Result = 0;

            // An empty string fails on d[0] and a null string fails on Data.Length; the catch
            // below swallows both, so the method returns 0.
            try
            {
                int Len = Data.Length;
                char[] d = Data.ToCharArray();

                if (d[0] == '-')
                {
                    for (int ii = 1; ii < Len; ii++)
                    {
                        Result += (d[ii] - '0');

                        if (ii < (Len - 1))
                        {
                            Result *= 10;
                        }
                    }
                }
                else
                {
                    for (int ii = 0; ii < Len; ii++)
                    {
                        Result += (d[ii] - '0');

                        if (ii < (Len - 1))
                        {
                            Result *= 10;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                String dummy = e.Message;
            }

            return Result;
        }

        private bool IsNumeric(string Data)
        {
            // Convert.ToInt32 with base 10 decides the answer. Any string it can turn into an
            // Int32 gives true. Any exception it throws, such as for non-digit text or a value
            // beyond the Int32 range, is caught and gives false.
            bool Result = false;

            try
            {
                int val = Convert.ToInt32(Data, 10);
                Result = true;
            }
            catch (Exception e)
            {
                String dummy = e.Message;

                Result = false;
            }

            return Result;
        }

        private byte[] ParseBytes(byte[] Source)
        {
            byte[] Result = null;

            int mPos = 4;
            byte mETX = 3;

            if (Source != null)
            {
                while (Source[mPos] != mETX) // ETX
                {
                    mPos++;
                }

                Result = new byte[mPos - 3];

                for (int ii = 4; ii < mPos; ii++)
                {
                    Result[ii - 4] = Source[ii];
                }
            }

            return Result;
        }

        private string ParseString(byte[] Source)
        {
            string Result = string.Empty;

            int mPos = 4;
            byte mETX = 3;

            if (Source != null)
            {
                while (Source[mPos] != mETX) // ETX
                {
                    mPos++;
                    Result += Source[mPos];
                }
            }

            return Result;
        }

        /// <summary>
        /// Returns mName unchanged. The constructor and the Name setter both call it, so after
        /// either of them runs mMyName equals mName.
        /// </summary>
        protected String SetMyAdress()
        {
            return mName;
        }

        
        // -----------------------------------------------------------------------
        // ReadByteArray - Operation
        // -----------------------------------------------------------------------
        public class ReadByteArray : melleria.protocol.ProtocolBase
        {
            // private Properties
            private string mName = "Lecom_Standard_Read";
            /// <summary>
            /// The receive-side state lives here. mParseData holds the reply buffer and read
            /// position across Execute calls, and mResultData stays null until Execute meets an
            /// error or a finished frame.
            /// </summary>
            private ResultData mResultData = null;

            /// <summary>
            /// Turns eErrorCode values into the ErrorText stored in each ResultData this operation
            /// produces.
            /// </summary>
            private ErrorList _LecomErrorList = new ErrorList();

            private ParseData mParseData = null;

            // public Properties
            public override string Name
            {
                get { return mName; }
            }
            /// <summary>
            /// Null until Execute has produced a result. A call that only reports that more bytes
            /// are needed leaves the previous value in place.
            /// </summary>
            public override melleria.protocol.aMessageDataBase ResultData
            {
                get { return mResultData; }
            }

            // Constructor
            public ReadByteArray()
            {
                // With no arguments, the request goes to a default UnitId for the code "00", which
                // Code's parameterless constructor sets.
                UnitId Id = new UnitId();
                Code Code = new Code();

                // Msg, inherited from ProtocolBase, is the outgoing request. It is fixed here and
                // Execute does not change it. The reply buffer that follows gets MaxLength 25 and
                // the same Code object, whose two bytes the reply must echo.
                Msg = GetSendMsg(Id, Code);

                // ParseProperties

                mParseData = GetParseData(Code, 25);
            }

            /// <summary>
            /// Null arguments fall back to the same defaults as the parameterless constructor.
            /// Non-null ones are kept by reference, so the caller's Code object is the one later
            /// compared against the reply and placed into ResultData.
            /// </summary>
            public ReadByteArray(UnitId Id, Code Code)
            {
                UnitId mId;
                Code mCode;

                if (Id == null)
                {
                    mId = new UnitId();
                }
                else
                {
                    mId = Id;
                }

                if (Code == null)
                {
                    mCode = new Code();
                }
                else
                {
                    mCode = Code;
                }

                Msg = GetSendMsg(mId, mCode);

                // ParseProperties
                mParseData = GetParseData(mCode, 25);
            }

            /// <summary>
            /// Can be called repeatedly with successive chunks of one reply, because the read
            /// position lives in mParseData. A return of 0 (cNO_ERROR) means the frame is not
            /// finished and ResultData is untouched. A negative value is a framing error that is
            /// recorded at once. cSUCCSESSFUL from ParseBytes only means the end was reached;
            /// Checking then decides the final code.
            /// </summary>
            public override int Execute(byte[] Source)
            {
                eErrorCode Result = eErrorCode.cERROR_UNKOWN;

                try
                {
                    Result = ParseBytes(Source);

                    // Negative codes are failures. The buffer up to and including the rejected
                    // byte is still copied out, so the caller can see what arrived before parsing
                    // stopped.
                    if ((int)Result < 0)
                    {
                        mResultData = GetResultData(mParseData, Result);
                    }
                    else
                    {
                        // Zero means more bytes are needed, so nothing is stored. Only the
                        // end-of-frame signal leads to the length and check byte test.
                        if (Result != eErrorCode.cNO_ERROR)
                        {
                            Result = Checking(mParseData);
                            mResultData = GetResultData(mParseData, Result);
                        }
                    }
                }
                catch (Exception e)
                {
                    // ParseBytes catches its own exceptions, so an exception reaching here comes
                    // from Checking or GetResultData. The method then returns whatever Result last
                    // held, and ResultData keeps its previous value.
                    String dummy = e.Message;
                }

                return (int)Result;
            }

            /// <summary>
            /// Builds a six-byte request: byte 4, the first two UnitId bytes, the two code bytes,
            /// then byte 5. No check byte is added, unlike Write's frames. Both GetBytes results
            /// must have at least two entries; any further bytes are ignored.
            /// </summary>
            private byte[] GetSendMsg(UnitId Id, Code Code)
            {
                byte[] mResult = new byte[6];

                mResult[0] = 4;//STX
                mResult[1] = Id.GetBytes[0]; // HighNibble
                mResult[2] = Id.GetBytes[1]; // LowNibble
                mResult[3] = Code.GetBytes[0]; // HighNibble
                mResult[4] = Code.GetBytes[1]; // LowNibble
                mResult[5] = 5;//ETX

                return mResult;
            }

            /// <summary>
            /// Setting MaxLength also allocates the receive buffer, so Code and MaxLength are the
            /// only setup a new ParseData needs. ActPos starts at 0.
            /// </summary>
            private ParseData GetParseData(Code Code, int MaxLength)
            {
                ParseData Result = new ParseData();

                Result.Code = Code;
                Result.MaxLength = MaxLength;

                return Result;
            }

            /// <summary>
            /// ActPos points at the byte that followed the first end marker, and that byte is taken
            /// as the check byte. The method returns cERROR_INCORRECT_PACKET_LENGTH,
            /// cERROR_INCORRECT_BCC or cSUCCSESSFUL, so a frame that reached this point never
            /// yields cNO_ERROR.
            /// </summary>
            private eErrorCode Checking(ParseData Source)
            {
                eErrorCode Result = eErrorCode.cNO_ERROR;

                int mEndPos = Source.ActPos;
                // The check byte must sit at index 5 or later, so at least one byte has to lie
                // between the echoed code and the end marker. The reply 2, c0, c1, 3, check ends
                // at index 4 and is rejected as too short.
                if (mEndPos < 5)
                {
                    Result = eErrorCode.cERROR_INCORRECT_PACKET_LENGTH;
                }
                else
                {
                    byte _BCC = 0;
                    // XORs every stored byte from index 1 through the end marker, leaving out the
                    // leading byte at index 0. Example reply 2, '0', '1', '5', 3: 0x30^0x31 =
                    // 0x01, then ^0x35 = 0x34, then ^0x03 = 0x37, so the next byte must be 0x37.
                    for (int ii = 1; ii <= (mEndPos - 1); ii++)
                    {
                        int Logic_BCC = (int)_BCC;
                        Logic_BCC = (Logic_BCC ^ (int)Source.Msg[ii]);
                        _BCC = (byte)Logic_BCC;
                    }

                    // Only the single byte at ActPos is compared; any bytes after it in the chunk
                    // were never stored.
                    if (Source.Msg[mEndPos] != _BCC)
                    {
                        Result = eErrorCode.cERROR_INCORRECT_BCC;
                    }
                    else
                    {
                        Result = eErrorCode.cSUCCSESSFUL;
                    }
                }

                return Result;
            }


            /// <summary>
            /// Copies Msg[0] through Msg[ActPos] into a new array, so the result holds the reply up
            /// to the check byte or the rejected byte and does not share the parse buffer.
            /// ErrorText comes from the ErrorList, and Code is the object the reply was compared
            /// against.
            /// </summary>
            private ResultData GetResultData(ParseData Source, eErrorCode ErrorCode)
            {
                ResultData Result = new ResultData();

                byte[] Answer = new byte[Source.ActPos + 1];

                for (int ii = 0; ii <= Source.ActPos; ii++)
                {
                    Answer[ii] = Source.Msg[ii];
                }

                Result.Msg = Answer;
                Result.ErrorCode = (int)ErrorCode;
                Result.ErrorText = _LecomErrorList.GetErrorText(ErrorCode);
                Result.Code = Source.Code;

                return Result;
            }

            /// <summary>
            /// Walks the chunk and stores each byte at Msg[ActPos] before ParseByte judges it,
            /// because ParseByte's end test looks back at the previously stored byte. ActPos
            /// advances only on cNO_ERROR. On an error or at the frame end it stays on the current
            /// byte, and the loop is cut short by moving ii past the upper bound, so later bytes in
            /// the chunk are dropped.
            /// </summary>
            private eErrorCode ParseBytes(byte[] Source)
            {
                eErrorCode Result = eErrorCode.cNO_ERROR;

                try
                {
                    // An empty chunk leaves the state alone and returns cNO_ERROR, which Execute
                    // reports as still waiting. A null chunk throws on Length, which the catch
                    // turns into cERROR_UNKOWN.
                    if (Source.Length != 0)
                    {
                        for (int ii = Source.GetLowerBound(0); ii <= Source.GetUpperBound(0); ii++)
                        {
                            // Once ActPos reaches MaxLength, no more bytes are taken and the call
                            // ends with cERROR_UNKOWN.
                            if (mParseData.ActPos < mParseData.MaxLength)
                            {
                                mParseData.Msg[mParseData.ActPos] = Source[ii];

                                Result = ParseByte(Source[ii]);

                                if ((int)Result < 0)
                                {
                                    ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                }
                                else
                                {
                                    if (Result == eErrorCode.cNO_ERROR)
                                    {
                                        mParseData.ActPos++;
                                    }
                                    else
                                    {
                                        // Any positive ParseByte result is mapped to cSUCCSESSFUL,
                                        // the one value Execute treats as frame complete.
                                        Result = eErrorCode.cSUCCSESSFUL;

                                        ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                    }
                                }
                            }
                            else
                            {
                                // The loop is ended first; the code is set next and returned once
                                // the loop exits.
                                ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                Result = eErrorCode.cERROR_UNKOWN;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                    Result = eErrorCode.cERROR_UNKOWN;
                }

                return Result;
            }

            /// <summary>
            /// Judges a byte by its position. Index 0 must be 2. Indexes 1 and 2 must echo the
            /// request's code characters. Index 3 is rejected only when it is 4. From index 4 on,
            /// the frame ends when the byte before the current one is 3, which makes the current
            /// byte the check byte. Returns cNO_ERROR to keep reading, cSUCCSESSFUL at the end, or
            /// a negative code.
            /// </summary>
            private eErrorCode ParseByte(byte ActByte)
            {
                eErrorCode Result = eErrorCode.cNO_ERROR;

                try
                {
                    byte mSTX_OK = 0x04;
                    byte mETX = 0x03;
                    byte mNAK = 0x02;

                    switch (mParseData.ActPos)
                    {
                        case 0://STX
                            {
                                // Any first byte other than 2 stops parsing with cERROR_NO_STX,
                                // and ActPos stays 0.
                                if (ActByte != mNAK)//negativ answer -> unknown code
                                {
                                    Result = eErrorCode.cERROR_NO_STX;
                                }
                            }
                            break;

                        case 1://Response Code high nibble
                            {
                                // GetBytes encodes the code again on every call. With code "01"
                                // the reply must carry 0x30 here and 0x31 at index 2.
                                if (ActByte != mParseData.Code.GetBytes[0])
                                {
                                    Result = eErrorCode.cERROR_NO_CODE_HIGH_NIBBLE;
                                }
                            }
                            break;

                        case 2://Response Code low nibble
                            {
                                if (ActByte != mParseData.Code.GetBytes[1])
                                {
                                    Result = eErrorCode.cERROR_NO_CODE_LOW_NIBBLE;
                                }
                                
                            }
                            break;

                        case 3:// ETX
                            {
                                // A 4 at index 3 is reported as cERROR_UNKNOWN_CODE. Any other
                                // byte, a 3 included, passes at this position.
                                if (ActByte == mSTX_OK)
                                {
                                    Result = eErrorCode.cERROR_UNKNOWN_CODE;
                                }
                            }
                            break;

                        default:
                            {
                                // Looks back at the byte stored one position earlier. The first
                                // byte of value 3 found at index 3 or later is therefore taken as
                                // the end marker, and the byte now being judged becomes the check
                                // byte.
                                if (mParseData.Msg[mParseData.ActPos - 1] == mETX)
                                {
                                    Result = eErrorCode.cSUCCSESSFUL;
                                }
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                    // The look-back or the code access failing ends up here as cERROR_UNKOWN.
                    Result = eErrorCode.cERROR_UNKOWN;
                }

                return Result;
            }
        }

        // -----------------------------------------------------------------------
        // Code - Operation
        // -----------------------------------------------------------------------
        public class Code : ICode, IEquatable<Code>
        {
            /// <summary>
            /// Holds a two-character ASCII code and steps it up or down inside fixed bounds. A
            /// valid code has a first character from 0x30 to 0x7E and a second from 0x29 to 0x7E.
            /// "00" and "~~" are the values SetFirst and SetLast store.
            /// </summary>
            private const string cFirstCode = "00";
            private const string cLastCode = "~~";

            // Members:
            private string mName;
            /// <summary>
            /// Within this class it is written only by InitData, the validated Value setter,
            /// SetFirst/SetLast and the Set...Code methods, each of which stores a two-character
            /// string. The byte-level helpers depend on indexes 0 and 1 existing.
            /// </summary>
            private string mValue;

            // Properties
            [System.ComponentModel.CategoryAttribute("Code"),
            System.ComponentModel.Description("Name of the Code.")]
            public string Name
            {
                get { return mName; }
            }

            [System.ComponentModel.CategoryAttribute("Code"),
            System.ComponentModel.Description("Value of the code.")]
            public virtual string Value
            {
                get { return mValue; }
                // An invalid value is dropped without any signal. Check IsCode first, or compare
                // Value afterwards, to know whether the assignment took.
                set
                {
                    if (this.IsCode(value))
                    {
                        mValue = value;
                    }
                }
            }

            public byte[] GetBytes
            {
                // Encodes on every access, so the frame builders, which read it twice per frame,
                // encode twice.
                get
                {
                    var Result = Encoding.ASCII.GetBytes(mValue);
                    return Result;
                }
            }

            [System.ComponentModel.CategoryAttribute("Code"),
            System.ComponentModel.Description("First code.")]
            public string GetFirst
            {
                get { return cFirstCode; }
            }

            [System.ComponentModel.CategoryAttribute("Code"),
            System.ComponentModel.Description("Last code.")]
            public string GetLast
            {
                get { return cLastCode; }
            }

            // Constructor
            public Code()
            {
                // Starts at the first code, "00".
                InitData(Code.cFirstCode);
            }

            public Code(string Value)
            {
                // An invalid string falls back to "00" instead of throwing.
                if (IsCode(Value))
                {
                    InitData(Value);
                }
                else
                {
                    InitData(Code.cFirstCode);
                }

            }

            public Code(Code Code)
            {
                // Copies the other code's value directly, without passing it through IsCode again.
                InitData(Code.Value);
            }

            private void InitData(string Value)
            {
                // Every constructor sets this same fixed name, which is also what ToString
                // returns.
                mName = "Standard-Lecom-Code";
                mValue = Value;
            }

            // Functions
            public void SetFirst()
            {
                mValue = cFirstCode;
            }

            public void SetLast()
            {
                mValue = cLastCode;
            }

            /// <summary>
            /// Checks length first, so a string of any other length is rejected before encoding.
            /// Example: "0A" gives 0x30 and 0x41, both inside their ranges, so it is a code. " 0"
            /// fails because 0x20 is below 0x30. The low character may be 0x29, one below the high
            /// character's lowest value.
            /// </summary>
            public virtual bool IsCode(string Code)
            {
                bool Result = false;

                if (Code.Length == 2)
                {
                    var ByteCodes = Encoding.ASCII.GetBytes(Code);

                    byte HighByte = ByteCodes[0];
                    byte LowByte = ByteCodes[1];

                    if (HighByte >= 0x30 && HighByte <= 0x7E)
                    {
                        if (LowByte >= 0x29 && LowByte <= 0x7E)
                        {
                            Result = true;
                        }
                    }
                }

                return Result;
            }

            // ICode
            public void Clean()
            {
                // The ICode reset: returns the value to the first code, "00".
                this.SetFirst();
            }

            public string GetPrevious()
            {
                // Computes the step back from the current value without storing it;
                // SetPreviousCode is the storing variant.
                var ByteCodes = Encoding.ASCII.GetBytes(mValue);

                return GetPrevious(ByteCodes[0], ByteCodes[1]);
            }

            public string GetPrevious(string Code)
            {
                // An invalid argument yields "00" instead of an error.
                string Result = cFirstCode;

                if (this.IsCode(Code))
                {
                    var ByteCodes = Encoding.ASCII.GetBytes(Code);

                    Result = GetPrevious(ByteCodes[0], ByteCodes[1]);
                }

                return Result;
            }

            public string GetPrevious(Code Code)
            {
                // Uses the other Code's value as it is, with no IsCode check; a null Code throws
                // here.
                var s = Code.Value;
                var ByteCodes = Encoding.ASCII.GetBytes(s);

                return GetPrevious(ByteCodes[0], ByteCodes[1]);
            }

            /// <summary>
            /// Decrements the low character. When it is already at or below '0', it wraps to '9'
            /// and borrows from the high character, so "10" becomes "09" and "05" becomes "04".
            /// With the high character at '0' no borrow is possible and the low character stops at
            /// '0', so "00" stays "00" and "0)" becomes "00". Because the wrap lands on '9', this
            /// step undoes GetNextCode on digit codes, not GetNext.
            /// </summary>
            private string GetPrevious(byte HighByte, byte LowByte)
            {
                if (HighByte > 0x30)
                {
                    if (LowByte > 0x30)
                    {
                        LowByte -= 1;
                    }
                    else
                    {
                        LowByte = 0x39; // Hex: 0x39 Digits: 57
                        HighByte -= 1;
                    }
                }
                else
                {
                    if (LowByte > 0x30)
                    {
                        LowByte -= 1;
                    }
                    else
                    {
                        LowByte = 0x30; // Hex: 0x30 Digits: 48
                    }
                }

                string Result;

                var ByteCodes = new byte[2] { HighByte, LowByte };

                Result = Encoding.ASCII.GetString(ByteCodes);

                return Result;
            }

            /// <summary>
            /// Steps through every allowed low character, 0x30 to 0x7E, before carrying into the
            /// high character.
            /// </summary>
            public string GetNext()
            {
                var ByteCodes = Encoding.ASCII.GetBytes(mValue);

                return GetNext(ByteCodes[0], ByteCodes[1]);
            }

            public string GetNext(string Code)
            {
                // An invalid argument yields "00".
                string Result = cFirstCode;

                if (this.IsCode(Code))
                {
                    var ByteCodes = Encoding.ASCII.GetBytes(Code);

                    Result = GetNext(ByteCodes[0], ByteCodes[1]);
                }

                return Result;
            }

            /// <summary>
            /// Uses the other Code's value without an IsCode check; a null Code throws on Value.
            /// </summary>
            public string GetNext(Code Code)
            {
                var s = Code.Value;
                var ByteCodes = Encoding.ASCII.GetBytes(s);

                return GetNext(ByteCodes[0], ByteCodes[1]);
            }

            /// <summary>
            /// Increments the low character up to 0x7E; beyond that it wraps to 0x30 and carries,
            /// so "0~" becomes "10" and "09" becomes "0:". With the high character at 0x7E no carry
            /// is possible, and "~~" stays "~~". A low character of 0x29, which IsCode accepts,
            /// steps to 0x2A.
            /// </summary>
            private string GetNext(byte HighByte, byte LowByte)
            {
                if (HighByte < 0x7E)
                {
                    if (LowByte < 0x7E)
                    {
                        LowByte += 1;
                    }
                    else
                    {
                        LowByte = 0x30;
                        HighByte += 1;
                    }
                }
                else
                {
                    if (LowByte < 0x7E)
                    {
                        LowByte += 1;
                    }
                    else
                    {
                        LowByte = 0x7E;
                    }
                }

                string Result;

                var ByteCodes = new byte[2] { HighByte, LowByte };

                Result = Encoding.ASCII.GetString(ByteCodes);

                return Result;
            }

            /// <summary>
            /// Like GetNext, but the low character only runs through the digits, so consecutive
            /// results look like decimal numbers.
            /// </summary>
            public string GetNextCode()
            {
                var ByteCodes = Encoding.ASCII.GetBytes(mValue);

                return GetNextCode(ByteCodes[0], ByteCodes[1]);
            }

            /// <summary>
            /// An invalid argument yields "00" rather than an error.
            /// </summary>
            public string GetNextCode(string Code)
            {
                string Result = cFirstCode;

                if (this.IsCode(Code))
                {
                    var ByteCodes = Encoding.ASCII.GetBytes(Code);

                    Result = GetNextCode(ByteCodes[0], ByteCodes[1]);
                }

                return Result;
            }

            public string GetNextCode(Code Code)
            {
                var s = Code.Value;
                var ByteCodes = Encoding.ASCII.GetBytes(s);

                return GetNextCode(ByteCodes[0], ByteCodes[1]);
            }

            /// <summary>
            /// Uses the same carry scheme, but the low character only runs from 0x30 to 0x39. "09"
            /// gives "10" and "19" gives "20". A non-digit low character, as in "0A", counts as
            /// past '9' and also gives "10". With the high character at 0x7E and the low at '9' or
            /// above, the value no longer moves: "~9" and "~A" stay as they are.
            /// </summary>
            private string GetNextCode(byte HighByte, byte LowByte)
            {
                if (HighByte < 0x7E)
                {
                    if (LowByte < 0x39)
                    {
                        LowByte += 1;
                    }
                    else
                    {
                        LowByte = 0x30;
                        HighByte += 1;
                    }
                }
                else
                {
                    if (LowByte < 0x39)
                    {
                        LowByte += 1;
                    }
                }

                string Result;

                var ByteCodes = new byte[2] { HighByte, LowByte };

                Result = Encoding.ASCII.GetString(ByteCodes);

                return Result;
            }

            /// <summary>
            /// Goes through the validating string overload of GetNextCode and stores the result. It
            /// returns this, so calls can be chained.
            /// </summary>
            public Code SetNextCode()
            {
                mValue = GetNextCode(mValue);

                return this;
            }

            public Code SetNextCode(string Code)
            {
                // An invalid argument leaves the current value unchanged, while
                // GetNextCode(string) would have returned "00".
                if (this.IsCode(Code))
                {
                    mValue = GetNextCode(Code);
                }

                return this;
            }

            /// <summary>
            /// Stores the step after the other Code's value; the other object itself is not
            /// changed.
            /// </summary>
            public Code SetNextCode(Code Code)
            {
                mValue = GetNextCode(Code);

                return this;
            }

            /// <summary>
            /// Stores the GetPrevious step, so on digit codes it reverses SetNextCode: "10" goes
            /// back to "09", and "00" stays put.
            /// </summary>
            public Code SetPreviousCode()
            {
                mValue = GetPrevious(mValue);

                return this;
            }

            public Code SetPreviousCode(string Code)
            {
                // An invalid argument leaves the current value as it was.
                if (IsCode(Code))
                {
                    mValue = GetPrevious(Code);
                }

                return this;
            }

            public Code SetPreviousCode(Code Code)
            {
                mValue = GetPrevious(Code);

                return this;
            }


            /// <summary>
            /// Maps an index to a two-byte code without touching mValue. After clamping to 0..6229,
            /// value % 790 supplies a tens digit for the high byte and a units digit for the low
            /// byte, and each full 790 adds 10 to the low byte. Examples: 25 gives 0x32 0x35, "25";
            /// 790 gives 0x30 0x3A, "0:"; 6229 gives high 0x30+69 = 0x75 and low 0x30+9+70 = 0x7F.
            /// </summary>
            public string GetStandardLecomCode(int value)
            {
                //Standard Lecom Code 30 21 - 39 99 - 30 30 - 31 00 - 32 11 - 33 22 - 34 33 - 35 44 - 36 55 - 37 66 - 38 77 - 39 88 - 31 11 - 32 22 - 33 33 ...
                string Result = "";
                int high, low;
                byte[] bCode = new byte[2];

                // Out-of-range indexes are clamped rather than rejected: -5 is handled as 0 and
                // 7000 as 6229.
                if (value < 0) value = 0;
                if (value > 6229) value = 6229;

                // (value % 790) / 10 lies between 0 and 78, so the high byte stays between 0x30
                // and 0x7E.
                high = (value % 790) / 10 + 0x30;
                low  = (value % 790) % 10 + value / 790 * 10 + 0x30;

                bCode[0] = (byte)high;
                bCode[1] = (byte)low;
                Result = Encoding.ASCII.GetString(bCode);

                return Result;
            }

            /// <summary>
            /// Returns the fixed name, not the two characters; use Value when the code itself is
            /// needed.
            /// </summary>
            public override string ToString()
            {
                return mName;
            }

            /// <summary>
            /// Compares only the two-character values, using an invariant-culture string
            /// comparison; the name plays no part.
            /// </summary>
            public bool Equals(Code other)
            {
                return mValue.Equals(other.Value, StringComparison.InvariantCulture);
            }
        }


        // -----------------------------------------------------------------------
        // LecomErrorList
        // -----------------------------------------------------------------------
        public class ErrorList
        {

            // private Properties
            private string _Name = "ErrorList";

            // public Properties
            public string Name
            {
                get { return _Name; }
            }

            // Constructor
            public ErrorList() { }

            /// <summary>
            /// Wraps an eErrorCode in an ErrorDataBase together with its text from GetErrorText,
            /// the caller's source string and an id, and returns it as IMessageData.
            /// </summary>
            public IMessageData GetError(eErrorCode ErrorCode, string Fehlerquelle, ulong Id)
            {
                ErrorDataBase Result = new ErrorDataBase((int)ErrorCode, GetErrorText(ErrorCode), Fehlerquelle, Id);

                return Result;
            }

            /// <summary>
            /// Maps each listed eErrorCode to a fixed English message. cERROR_UNKOWN and any value
            /// without its own case, including plain ints cast to eErrorCode, get the general
            /// protocol-error text.
            /// </summary>
            public string GetErrorText(eErrorCode ErrorCode)
            {
                string Result = "";

                switch (ErrorCode)
                {
                    // Normaler Ablauf
                    case eErrorCode.cSUCCSESSFUL:
                        {
                            Result = "Protocol Lecom: Successfully completed.";
                        }
                        break;
                    // cNO_ERROR reads as still working because 0 is the parser's need-more-bytes
                    // result, not a final state.
                    case eErrorCode.cNO_ERROR:
                        {
                            Result = "Protocol Lecom: Still working.";
                        }
                        break;

                    // Transmissionsfehler
                    case eErrorCode.cERROR_TRANSMIT_NAK:
                        {
                            Result = "Protocol Lecom ERROR: NAK has arrived.";
                        }
                        break;
                    case eErrorCode.cERROR_TRANSMIT_UNKNOWN_CHAR:
                        {
                            Result = "Protocol Lecom ERROR: unknown char has arrived.";
                        }
                        break;

                    // Protokollfehler
                    case eErrorCode.cERROR_UNKNOWN_CODE:
                        {
                            Result = "Protocol Lecom ERROR: Unknown Code.";
                        }
                        break;

                    case eErrorCode.cERROR_NO_STX:
                        {
                            Result = "Protocol Lecom ERROR: no STX as start character.";
                        }
                        break;

                    case eErrorCode.cERROR_NO_CODE_HIGH_NIBBLE:
                        {
                            Result = "Protocol Lecom ERROR: high nibble of response code ist wrong.";
                        }
                        break;

                    case eErrorCode.cERROR_NO_CODE_LOW_NIBBLE:
                        {
                            Result = "Protocol Lecom ERROR: low nibble of response code ist wrong.";
                        }
                        break;
  
                    case eErrorCode.cERROR_INCORRECT_PACKET_LENGTH:
                        {
                            Result = "Protocol Lecom ERROR: lenght of response messsage is too small.";
                        }
                        break;

                    case eErrorCode.cERROR_NO_ETX:
                        {
                            Result = "Protocol Lecom ERROR: no ETX in response messsage.";
                        }
                        break;

                    case eErrorCode.cERROR_INCORRECT_BCC:
                        {
                            Result = "Protocol Lecom ERROR: BCC of response messsage is wrong.";
                        }
                        break;

                    case eErrorCode.cERROR_READ_STATUS:
                        {
                            Result = "Protocol Lecom ERROR: Binary data can not be read.";
                        }
                        break;

                    case eErrorCode.cERROR_NUMBER_OF_CHAR:
                        {
                            Result = "Protocol Lecom ERROR: incorrect paket lenght of the response messsage.";
                        }
                        break;

                    // Also covers cERROR_UNKOWN, which has no case of its own.
                    default:
                        {
                            Result = "Protocol Lecom ERROR: protocol error.";
                        }
                        break;
                }

                return Result;
            }
        }

        // -----------------------------------------------------------------------
        // Read - Operation
        // -----------------------------------------------------------------------
        public class Read : melleria.protocol.ProtocolBase
        {
            // private Properties
            private string mName = "Lecom_Standard_Read";
            /// <summary>
            /// Parses exactly like ReadByteArray, with the same 25-byte MaxLength and the same Name
            /// string. The two classes differ only in type, so a change to one parsing step has to
            /// be made in both to keep them alike.
            /// </summary>
            private ResultData mResultData = null;

            /// <summary>
            /// Source of the ErrorText placed into each ResultData.
            /// </summary>
            private ErrorList _LecomErrorList = new ErrorList();

            private ParseData mParseData = null;

            // public Properties
            public override string Name
            {
                get { return mName; }
            }
            public override melleria.protocol.aMessageDataBase ResultData
            {
                get { return mResultData; }
            }

            // Constructor
            public Read()
            {
                UnitId Id = new UnitId();
                Code Code = new Code();

                Msg = GetSendMsg(Id, Code);

                // ParseProperties

                mParseData = GetParseData(Code, 25);
            }
            /// <summary>
            /// Null arguments are replaced by a default UnitId and the code "00". Non-null ones are
            /// used by reference.
            /// </summary>
            public Read(UnitId Id, Code Code)
            {
                UnitId mId;
                Code mCode;

                if (Id == null)
                {
                    mId = new UnitId();
                }
                else
                {
                    mId = Id;
                }

                if (Code == null)
                {
                    mCode = new Code();
                }
                else
                {
                    mCode = Code;
                }

                Msg = GetSendMsg(mId, mCode);

                // ParseProperties
                mParseData = GetParseData(mCode, 25);
            }

            /// <summary>
            /// Same chunked flow as ReadByteArray.Execute: 0 means wait for more, a negative code
            /// is stored at once, and the end signal is confirmed by Checking before ResultData is
            /// filled.
            /// </summary>
            public override int Execute(byte[] Source)
            {
                eErrorCode Result = eErrorCode.cERROR_UNKOWN;

                try
                {
                    Result = ParseBytes(Source);

                    if ((int)Result < 0)
                    {
                        mResultData = GetResultData(mParseData, Result);
                    }
                    else
                    {
                        if (Result != eErrorCode.cNO_ERROR)
                        {
                            Result = Checking(mParseData);
                            mResultData = GetResultData(mParseData, Result);
                        }
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                }

                return (int)Result;
            }

            /// <summary>
            /// Six-byte request: byte 4, two unit bytes, two code bytes, byte 5, with no check
            /// byte.
            /// </summary>
            private byte[] GetSendMsg(UnitId Id, Code Code)
            {
                byte[] mResult = new byte[6];

                mResult[0] = 4;//STX
                mResult[1] = Id.GetBytes[0]; // HighNibble
                mResult[2] = Id.GetBytes[1]; // LowNibble
                mResult[3] = Code.GetBytes[0]; // HighNibble
                mResult[4] = Code.GetBytes[1]; // LowNibble
                mResult[5] = 5;//ETX

                return mResult;
            }

            private ParseData GetParseData(Code Code, int MaxLength)
            {
                ParseData Result = new ParseData();

                Result.Code = Code;
                Result.MaxLength = MaxLength;

                return Result;
            }

            /// <summary>
            /// Needs the check byte at index 5 or later, then XORs indexes 1 through the end marker
            /// and compares the sum with the byte at ActPos.
            /// </summary>
            private eErrorCode Checking(ParseData Source)
            {
                eErrorCode Result = eErrorCode.cNO_ERROR;

                int mEndPos = Source.ActPos;
                if (mEndPos < 5)
                {
                    Result = eErrorCode.cERROR_INCORRECT_PACKET_LENGTH;
                }
                else
                {
                    byte _BCC = 0;
                    for (int ii = 1; ii <= (mEndPos - 1); ii++)
                    {
                        int Logic_BCC = (int)_BCC;
                        Logic_BCC = (Logic_BCC ^ (int)Source.Msg[ii]);
                        _BCC = (byte)Logic_BCC;
                    }

                    if (Source.Msg[mEndPos] != _BCC)
                    {
                        Result = eErrorCode.cERROR_INCORRECT_BCC;
                    }
                    else
                    {
                        Result = eErrorCode.cSUCCSESSFUL;
                    }
                }

                return Result;
            }


            /// <summary>
            /// Copies Msg[0..ActPos] into a new array and adds the ErrorList text for the code.
            /// </summary>
            private ResultData GetResultData(ParseData Source, eErrorCode ErrorCode)
            {
                ResultData Result = new ResultData();

                byte[] Answer = new byte[Source.ActPos + 1];

                for (int ii = 0; ii <= Source.ActPos; ii++)
                {
                    Answer[ii] = Source.Msg[ii];
                }

                Result.Msg = Answer;
                Result.ErrorCode = (int)ErrorCode;
                Result.ErrorText = _LecomErrorList.GetErrorText(ErrorCode);
                Result.Code = Source.Code;

                return Result;
            }

            /// <summary>
            /// Stores each byte before judging it and advances ActPos only on cNO_ERROR. An error
            /// or the end stops the loop and leaves ActPos on that byte.
            /// </summary>
            private eErrorCode ParseBytes(byte[] Source)
            {
                eErrorCode Result = eErrorCode.cNO_ERROR;

                try
                {
                    if (Source.Length != 0)
                    {
                        for (int ii = Source.GetLowerBound(0); ii <= Source.GetUpperBound(0); ii++)
                        {
                            if (mParseData.ActPos < mParseData.MaxLength)
                            {
                                mParseData.Msg[mParseData.ActPos] = Source[ii];

                                Result = ParseByte(Source[ii]);

                                if ((int)Result < 0)
                                {
                                    ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                }
                                else
                                {
                                    if (Result == eErrorCode.cNO_ERROR)
                                    {
                                        mParseData.ActPos++;
                                    }
                                    else
                                    {
                                        Result = eErrorCode.cSUCCSESSFUL;

                                        ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                    }
                                }
                            }
                            else
                            {
                                ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                Result = eErrorCode.cERROR_UNKOWN;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                    Result = eErrorCode.cERROR_UNKOWN;
                }

                return Result;
            }

            /// <summary>
            /// Positional checks: 2 at index 0, the code echo at indexes 1 and 2, no 4 at index 3,
            /// and the frame end once the previous byte is 3.
            /// </summary>
            private eErrorCode ParseByte(byte ActByte)
            {
                eErrorCode Result = eErrorCode.cNO_ERROR;

                try
                {
                    byte mSTX_OK = 0x04;
                    byte mETX    = 0x03;
                    byte mNAK    = 0x02;

                    switch (mParseData.ActPos)
                    {
                        case 0://STX
                            {
                                if (ActByte != mNAK)//negativ answar -> unknown code
                                {
                                    Result = eErrorCode.cERROR_NO_STX;
                                }
                            }
                            break;

                        case 1://Response Code high nibble
                            {
                                if (ActByte != mParseData.Code.GetBytes[0])
                                {
                                    Result = eErrorCode.cERROR_NO_CODE_HIGH_NIBBLE;
                                }
                            }
                            break;

                        case 2://Response Code low nibble
                            {
                                if (ActByte != mParseData.Code.GetBytes[1])
                                {
                                    Result = eErrorCode.cERROR_NO_CODE_LOW_NIBBLE;
                                }
                            }
                            break;

                        case 3:// ETX
                            {
                                if (ActByte == mSTX_OK)
                                {
                                    Result = eErrorCode.cERROR_UNKNOWN_CODE;
                                }
                            }
                            break;

                        default:
                            {                              
                                // The first 3 from index 3 on is taken as the end marker, and the
                                // current byte as the check byte.
                                if (mParseData.Msg[mParseData.ActPos - 1] == mETX)
                                {
                                    Result = eErrorCode.cSUCCSESSFUL;
                                }
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                    Result = eErrorCode.cERROR_UNKOWN;
                }

                return Result;
            }
        }

        // -----------------------------------------------------------------------
        // ReadBin - Operation
        // -----------------------------------------------------------------------
        public class ReadBin : melleria.protocol.ProtocolBase
        {
            // private Properties
            private string mName = "Lecom_Standard_ReadBin";
            /// <summary>
            /// Reads a reply whose byte at index 3 must match a fixed value and whose check byte
            /// must sit at index 7 or 9. Unlike Read, it returns plain ints that match eErrorCode
            /// values (-17 is cERROR_READ_STATUS, -18 is cERROR_NUMBER_OF_CHAR) and leaves
            /// ErrorText empty.
            /// </summary>
            private ResultData mResultData = null;

            private ParseData mParseData = null;

            // public Properties
            public override string Name
            {
                get { return mName; }
            }
            public override melleria.protocol.aMessageDataBase ResultData
            {
                get { return mResultData; }
            }

            // Constructor
            public ReadBin()
            {
                UnitId Id = new UnitId();
                Code Code = new Code();

                // Same six-byte request as Read; the reply buffer that follows uses MaxLength 20.
                Msg = GetSendMsg(Id, Code);

                // ParseProperties

                mParseData = GetParseData(Code, 20);
            }
            public ReadBin(UnitId Id, Code Code)
            {
                UnitId mId;
                Code mCode;

                if (Id == null)
                {
                    mId = new UnitId();
                }
                else
                {
                    mId = Id;
                }

                if (Code == null)
                {
                    mCode = new Code();
                }
                else
                {
                    mCode = Code;
                }

                Msg = GetSendMsg(mId, mCode);

                // ParseProperties
                mParseData = GetParseData(mCode, 20);
            }

            public override int Execute(byte[] Source)
            {
                // -9999 equals cERROR_UNKOWN; ParseBytes' result replaces it right away.
                int Result = -9999;

                try
                {
                    Result = ParseBytes(Source);

                    // Negative is a failure that is recorded at once, 0 means more bytes are
                    // needed, and 1 from ParseBytes goes on to Checking.
                    if (Result < 0)
                    {
                        mResultData = GetResultData(mParseData, Result);
                    }
                    else
                    {
                        if (Result != 0)
                        {
                            Result = Checking(mParseData);
                            mResultData = GetResultData(mParseData, Result);
                        }
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                }

                return Result;
            }

            private byte[] GetSendMsg(UnitId Id, Code Code)
            {
                byte[] mResult = new byte[6];

                mResult[0] = 4;//STX
                mResult[1] = Id.GetBytes[0]; // HighNibble
                mResult[2] = Id.GetBytes[1]; // LowNibble
                mResult[3] = Code.GetBytes[0]; // HighNibble
                mResult[4] = Code.GetBytes[1]; // LowNibble
                mResult[5] = 5;//ETX

                return mResult;
            }

            private ParseData GetParseData(Code Code, int MaxLength)
            {
                ParseData Result = new ParseData();

                Result.Code = Code;
                Result.MaxLength = MaxLength;

                return Result;
            }

            /// <summary>
            /// Accepts only frames whose check byte sits at index 7 or 9, which means two or four
            /// bytes between index 3 and the end marker: 2, c0, c1, 0x48, d, d, 3, check. Any other
            /// length gives -18 before the XOR is computed. A wrong XOR gives -15 and a match gives
            /// 1.
            /// </summary>
            private int Checking(ParseData Source)
            {
                int Result = 0;

                int mEndPos = Source.ActPos;
                if ((mEndPos == 0x07) || (mEndPos == 0x09))
                {
                    byte _BCC = 0;
                    // The XOR covers indexes 1 through the end marker, so the code echo and the
                    // byte at index 3 are included.
                    for (int ii = 1; ii <= (mEndPos - 1); ii++)
                    {
                        int Logic_BCC = (int)_BCC;
                        Logic_BCC = (Logic_BCC ^ (int)Source.Msg[ii]);
                        _BCC = (byte)Logic_BCC;
                    }

                    if (Source.Msg[mEndPos] != _BCC)
                    {
                        Result = -15;
                    }
                    else
                    {
                        Result = 1;
                    }
                }
                else
                {
                    Result = -18;
                }

                return Result;
            }


            /// <summary>
            /// Copies Msg[0..ActPos] into a new array and sets the numeric code. No ErrorText is
            /// filled in here.
            /// </summary>
            public ResultData GetResultData(ParseData Source, int ErrorCode)
            {
                ResultData Result = new ResultData();

                byte[] Answer = new byte[Source.ActPos + 1];

                for (int ii = 0; ii <= Source.ActPos; ii++)
                {
                    Answer[ii] = Source.Msg[ii];
                }

                Result.Msg = Answer;
                Result.Code = Source.Code;
                Result.ErrorCode = ErrorCode;

                return Result;
            }

            /// <summary>
            /// Follows Read's loop, except that ActPos is also advanced when a byte is rejected.
            /// </summary>
            private int ParseBytes(byte[] Source)
            {
                int Result = 0;

                try
                {
                    if (Source.Length != 0)
                    {
                        for (int ii = Source.GetLowerBound(0); ii <= Source.GetUpperBound(0); ii++)
                        {
                            if (mParseData.ActPos < mParseData.MaxLength)
                            {
                                mParseData.Msg[mParseData.ActPos] = Source[ii];

                                Result = ParseByte(Source[ii]);

                                // Because ActPos moves past the rejected byte before the loop
                                // stops, the copy GetResultData makes also contains the slot after
                                // that byte.
                                if (Result < 0)
                                {
                                    mParseData.ActPos++;
                                    ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                }
                                else
                                {
                                    if (Result == 0)
                                    {
                                        mParseData.ActPos++;
                                    }
                                    else
                                    {
                                        Result = 1;

                                        ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                    }
                                }
                            }
                            else
                            {
                                ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                Result = -9999;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                    Result = -9999;
                }

                return Result;
            }

            /// <summary>
            /// Uses the same positional checks as Read for indexes 0 to 2 and for the end, with a
            /// stricter rule at index 3.
            /// </summary>
            private int ParseByte(byte ActByte)
            {
                int Result = 0;

                try
                {
                    byte mSTX_OK = 0x04;
                    byte mETX    = 0x03;
                    byte mNAK    = 0x02;
                    byte mOK     = 0x48;

                    switch (mParseData.ActPos)
                    {
                        case 0://STX (2)
                            {
                                if (ActByte != mNAK)//negativ answar -> unknown code
                                {
                                    Result = -10;
                                }
                            }
                            break;

                        case 1://Response Code high nibble
                            {
                                if (ActByte != mParseData.Code.GetBytes[0])
                                {
                                    Result = -11;
                                }
                            }
                            break;

                        case 2://Response Code low nibble
                            {
                                if (ActByte != mParseData.Code.GetBytes[1])
                                {
                                    Result = -12;
                                }
                            }
                            break;

                        case 3:// ETX - Error(4)
                            {
                                // The 4 test comes first, so a 4 reports -3 rather than -17.
                                if (ActByte == mSTX_OK)
                                {
                                    Result = -3;
                                }
                                // Only 0x48 lets the frame go on.
                                else if (ActByte != mOK)//negativ answar -> unknown code
                                {
                                    Result = -17;//0x11
                                }
                            }
                            break;

                        default:
                            {
                                // From index 4 on, the frame ends when the previous byte is 3; the
                                // current byte is the check byte.
                                if (mParseData.Msg[mParseData.ActPos - 1] == mETX)
                                {
                                    Result = 1;
                                }
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                    Result = -9999;
                }

                return Result;
            }
        }

        // -----------------------------------------------------------------------
        // Write - Operation
        // -----------------------------------------------------------------------
        public class Write : ProtocolBase
        {
            // private Properties
            private string mName = "Lecom_Standard_Write";
            /// <summary>
            /// Sends a value for a code and reads a one-byte answer. Unlike the read requests, its
            /// frames carry byte 2 before the code, then the value, a 3 and an XOR check byte.
            /// </summary>
            private ResultData mResultData = null;

            private ParseData mParseData = null;

            // public Properties
            public override string Name
            {
                get { return mName; }
            }
            public override melleria.protocol.aMessageDataBase ResultData
            {
                get { return mResultData; }
            }

            // Constructor

            public Write()
            {
                // The parameterless form writes the value "0" for code "00" to a default unit,
                // which makes a nine-byte request.
                UnitId Id = new UnitId();
                Code Code = new Code();

                Msg = GetSendMsg(Id, Code, "0");

                // ParseProperties

                mParseData = GetParseData(Code, 20);
            }
            /// <summary>
            /// With no value the request is eight bytes: index 6 holds the 3, and index 7 holds the
            /// XOR of the two code bytes and that 3.
            /// </summary>
            public Write(UnitId Id, Code Code)
            {
                UnitId mId;
                Code mCode;

                if (Id == null)
                {
                    mId = new UnitId();
                }
                else
                {
                    mId = Id;
                }

                if (Code == null)
                {
                    mCode = new Code();
                }
                else
                {
                    mCode = Code;
                }

                // A write telegram with no value bytes.
                Msg = GetSendMsg(mId, mCode, "");

                // ParseProperties
                mParseData = GetParseData(mCode, 20);
            }

            /// <summary>
            /// Value must be non-null, because GetSendMsg reads its Length. It is sent as its ASCII
            /// characters.
            /// </summary>
            public Write(UnitId Id, Code Code, string Value)
            {
                UnitId mId;
                Code mCode;

                if (Id == null)
                {
                    mId = new UnitId();
                }
                else
                {
                    mId = Id;
                }

                if (Code == null)
                {
                    mCode = new Code();
                }
                else
                {
                    mCode = Code;
                }

                Msg = GetSendMsg(mId, mCode, Value);

                // ParseProperties
                mParseData = GetParseData(mCode, 20);
            }

            /// <summary>
            /// The int is sent as decimal text from Convert.ToString, so 42 becomes the characters
            /// '4' and '2', not a binary number.
            /// </summary>
            public Write(UnitId Id, Code Code, int Value)
            {
                UnitId mId;
                Code mCode;

                if (Id == null)
                {
                    mId = new UnitId();
                }
                else
                {
                    mId = Id;
                }

                if (Code == null)
                {
                    mCode = new Code();
                }
                else
                {
                    mCode = Code;
                }

                string mValue = Convert.ToString(Value);
                Msg = GetSendMsg(mId, mCode, mValue);

                // ParseProperties
                mParseData = GetParseData(mCode, 20);
            }

            /// <summary>
            /// A null or empty array returns before Msg and mParseData are assigned.
            /// </summary>
            public Write(UnitId Id, Code Code, byte[] Value)
            {
                if (Value == null)
                {
                    return;
                }
                else
                {
                    if (Value.Length == 0)
                    {
                        return;
                    }
                    else
                    {
                        UnitId mId;
                        Code mCode;

                        if (Id == null)
                        {
                            mId = new UnitId();
                        }
                        else
                        {
                            mId = Id;
                        }

                        if (Code == null)
                        {
                            mCode = new Code();
                        }
                        else
                        {
                            mCode = Code;
                        }

                        // The bytes go into the frame unchanged, so this form can carry values
                        // that are not ASCII text.
                        Msg = GetSendMsg(mId, mCode, Value);

                        // ParseProperties
                        mParseData = GetParseData(mCode, 20);
                    }
                }
            }

            /// <summary>
            /// Treats the answer as a single byte. Only Source[0] is stored and judged, and the
            /// rest of the chunk is ignored. ActPos is never advanced, so each call overwrites
            /// Msg[0] and the stored answer is one byte long.
            /// </summary>
            public override int Execute(byte[] Source)
            {
                int Result = -9999;

                try
                {
                    mParseData.Msg[mParseData.ActPos] = Source[0];

                    // ParseByte here yields 1, -100 or -101, none of them 0, so every call that
                    // reaches this point replaces ResultData. An empty chunk throws on Source[0]
                    // and returns -9999 without touching ResultData.
                    Result = ParseByte(Source[0]);

                    if (Result < 0)
                    {
                        mResultData = GetResultData(mParseData, Result);
                    }
                    else
                    {
                        if (Result != 0)
                        {
                            mResultData = GetResultData(mParseData, Result);
                        }
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                }

                return Result;
            }

            private byte[] GetSendMsg(UnitId Id, Code Code)
            {
                byte[] mResult = new byte[6];

                mResult[0] = 4;                  //STX
                mResult[1] = Id.GetBytes[0];     // HighNibble
                mResult[2] = Id.GetBytes[1];     // LowNibble
                mResult[3] = Code.GetBytes[0];   // HighNibble
                mResult[4] = Code.GetBytes[1];   // LowNibble
                mResult[5] = 5;                  //ETX

                return mResult;
            }


            /// <summary>
            /// The frame for n value characters is 8 + n bytes: [0] 4, [1..2] unit bytes, [3] 2,
            /// [4..5] code, [6..5+n] value, [6+n] 3, [7+n] check byte. The check byte XORs indexes
            /// 4 through 6+n, which covers the code, the value and the 3, but not the unit bytes or
            /// the 2. Code "01" with value "5" gives 0x30^0x31^0x35^0x03 = 0x37.
            /// </summary>
            private byte[] GetSendMsg(UnitId Id, Code Code, string Value)
            {
                // The array is sized from Value.Length, which matches the encoded length because
                // Encoding.ASCII writes one byte per character; a character outside ASCII is
                // written as '?'.
                byte[] mResult = new byte[8 + Value.Length];

                mResult[0] = 4;                  //STX
                mResult[1] = Id.GetBytes[0];     // HighNibble
                mResult[2] = Id.GetBytes[1];     // LowNibble
                mResult[3] = 2;                  // Start_Text
                mResult[4] = Code.GetBytes[0];   // HighNibble
                mResult[5] = Code.GetBytes[1];   // LowNibble

                var ValueBuffer = Encoding.ASCII.GetBytes(Value);
                for (int ii = 0; ii < ValueBuffer.Length; ii++)
                {
                    mResult[6 + ii] = ValueBuffer[ii];
                }

                mResult[6 + Value.Length] = 3;                  // End_Text

                byte _BCC = 0;
                // The bound n + 7 stops right after the 3 at index 6 + n, so the check byte's own
                // slot is not part of the XOR.
                for (int ii = 4; ii < (Value.Length + 7); ii++)
                {
                    _BCC = (byte)(_BCC ^ mResult[ii]);
                }
                mResult[7 + Value.Length] = _BCC;

                return mResult;
            }

            /// <summary>
            /// Same layout and check byte as the string version, with the raw bytes as the value.
            /// </summary>
            private byte[] GetSendMsg(UnitId Id, Code Code, byte[] Value)
            {
                byte[] mResult = new byte[8 + Value.Length];

                mResult[0] = 4;                  //STX
                mResult[1] = Id.GetBytes[0];     // HighNibble
                mResult[2] = Id.GetBytes[1];     // LowNibble
                mResult[3] = 2;                  // Start_Text
                mResult[4] = Code.GetBytes[0];   // HighNibble
                mResult[5] = Code.GetBytes[1];   // LowNibble
                
                for (int ii = 0; ii < Value.Length; ii++)
                {
                    mResult[6 + ii] = Value[ii];
                }

                mResult[6 + Value.Length] = 3;                  // End_Text

                byte _BCC = 0;
                for (int ii = 4; ii < (Value.Length + 7); ii++)
                {
                    _BCC = (byte)(_BCC ^ mResult[ii]);
                }
                mResult[7 + Value.Length] = _BCC;

                return mResult;
            }

            private ParseData GetParseData(Code Code, int MaxLength)
            {
                ParseData Result = new ParseData();

                Result.Code = Code;
                Result.MaxLength = MaxLength;

                return Result;
            }

            /// <summary>
            /// Copies Msg[0..ActPos] into a new array; with ActPos fixed at 0 that is the one
            /// answer byte. No ErrorText is set.
            /// </summary>
            public ResultData GetResultData(ParseData Source, int ErrorCode)
            {
                ResultData Result = new ResultData();

                byte[] Answer = new byte[Source.ActPos + 1];

                for (int ii = 0; ii <= Source.ActPos; ii++)
                {
                    Answer[ii] = Source.Msg[ii];
                }

                Result.Msg = Answer;
                Result.Code = Source.Code;
                Result.ErrorCode = ErrorCode;

                return Result;
            }

            /// <summary>
            /// Maps the answer byte to a code: 0x06 completes with 1, 0x15 gives -100
            /// (cERROR_TRANSMIT_NAK), and any other byte gives -101 (cERROR_TRANSMIT_UNKNOWN_CHAR).
            /// </summary>
            private int ParseByte(byte ActByte)
            {
                int Result = 0;

                try
                {
                    switch (ActByte)
                    {
                        case 0x06:  //Acknowledge 
                            {
                                Result = 1;
                            }
                            break;

                        case 0x15:  //Non Acknowledge 
                            {
                                Result = -100;
                            }
                            break;

                        default:
                            {
                                Result = -101;
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                    Result = -9999;
                }

                return Result;
            }
        }


        // -----------------------------------------------------------------------
        // ParseData
        // -----------------------------------------------------------------------
        public class ParseData : ParseDataBase
        {
            // private Properties
            private string mName = "ParseData";

            /// <summary>
            /// Receive buffer shared across an operation's Execute calls: Msg holds the bytes
            /// stored so far, ActPos the index of the byte being judged, Code the code the reply
            /// must echo, and DataLength the payload size ReadLarge reads from the reply.
            /// </summary>
            private byte[] mMsg = new byte[0];
            private int mMaxLength = 0;
            private int mActPos = 0;
            private int mCount = 0;
            private ICode mCode = null;
            private int mDataLength = 0;

            // public Properties
            public override string Name
            {
                get { return mName; }
            }

            public override byte[] Msg
            {
                get { return mMsg; }
                set
                {
                    mMsg = value;
                }
            }
            /// <summary>
            /// Setting it replaces Msg with a new zero-filled array of MaxLength - 1 bytes and
            /// drops anything stored, so it must be set before parsing starts. MaxLength 25 gives a
            /// 24-byte Msg and MaxLength 1 an empty one. Zero or a negative value becomes MaxLength
            /// 1 with a one-byte Msg.
            /// </summary>
            public override int MaxLength
            {
                get { return mMaxLength; }
                set
                {
                    if (value > 0)
                    {
                        mMaxLength = value;
                        mMsg = null;
                        mMsg = new byte[mMaxLength - 1];
                    }
                    else
                    {
                        mMaxLength = 1;

                        mMsg = null;
                        mMsg = new byte[1];
                    }
                }
            }
            public override int ActPos
            {
                get { return mActPos; }
                set
                {
                    // Negative positions are ignored and the old one is kept.
                    if (value >= 0)
                    {
                        mActPos = value;
                    }
                }
            }

            public int Count
            {
                get { return mCount; }
                set { mCount = value; }
            }
            /// <summary>
            /// Typed as ICode, so the readers call GetBytes on it to get the two bytes the reply
            /// must echo.
            /// </summary>
            public ICode Code
            {
                get { return mCode; }
                set { mCode = value; }
            }
            public int DataLength
            {
                get { return mDataLength; }
                set
                {
                    // Only positive values are stored, so 0 or less keeps the previous value. In
                    // ReadLarge a 0x00 high length byte therefore leaves the starting 0 in place,
                    // and the low byte is added to that.
                    if (value > 0)
                    {
                        mDataLength = value;
                    }
                }
            }
            // Constructor
            public ParseData()
            {
            }
        }

        // -----------------------------------------------------------------------
        // ProtocolRead - Operation
        // -----------------------------------------------------------------------
        public class ProtocolRead : melleria.protocol.ProtocolBase
        {
            // private Properties
            private string mName = "Lecom_Standard_Read";
            /// <summary>
            /// Uses the same request and positional reply checks as Read, but with int results,
            /// MaxLength 20 and no ErrorText. Its Checking tests only that at least five bytes
            /// precede the check byte and that the XOR matches.
            /// </summary>
            private ResultData mResultData = null;

            private ParseData mParseData = null;

            // public Properties
            public override string Name
            {
                get { return mName; }
            }
            public override melleria.protocol.aMessageDataBase ResultData
            {
                get { return mResultData; }
            }

            // Constructor
            public ProtocolRead()
            {
                UnitId Id = new UnitId();
                Code Code = new Code();

                Msg = GetSendMsg(Id, Code);

                // ParseProperties

                mParseData = GetParseData(Code, 20);
            }

            /// <summary>
            /// Null arguments fall back to a default UnitId and the code "00". Non-null ones are
            /// used by reference.
            /// </summary>
            public ProtocolRead(UnitId Id,Code Code)
            {
                UnitId mId;
                Code mCode;

                if (Id == null)
	            {
                    mId = new UnitId();
	            }
                else
	            {
                    mId = Id;
	            }

                if (Code == null)
	            {
                    mCode = new Code();
	            }
                else
	            {
                    mCode = Code;
	            }

                Msg = GetSendMsg(mId, mCode);

                // ParseProperties
                mParseData = GetParseData(mCode, 20);
            }

            /// <summary>
            /// 0 asks for more bytes, a negative value is stored at once, and 1 from ParseBytes is
            /// passed through Checking before ResultData is filled.
            /// </summary>
            public override int Execute(byte[] Source)
            {
                int Result = -9999;

                try
                {
                    Result = ParseBytes(Source);

                    if (Result < 0)
                    {
                        mResultData = GetResultData(mParseData, Result);
                    }
                    else
                    {
                        if (Result != 0)
                        {
                            Result = Checking(mParseData);
                            mResultData = GetResultData(mParseData, Result);
                        }
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                }

                return Result;
            }

            /// <summary>
            /// Six-byte request with no check byte, laid out as in Read.
            /// </summary>
            private byte[] GetSendMsg(UnitId Id, Code Code)
            {
                byte[] mResult = new byte[6];

                mResult[0] = 4;                 //Start_of_Transmission
                mResult[1] = Id.GetBytes[0];    // HighNibble
                mResult[2] = Id.GetBytes[1];    // LowNibble
                mResult[3] = Code.GetBytes[0];  // HighNibble
                mResult[4] = Code.GetBytes[1];  // LowNibble
                mResult[5] = 5;                 //ASCII_Eneque

                return mResult;
            }


            private ParseData GetParseData(Code Code, int MaxLength)
            {
                ParseData Result = new ParseData();

                Result.Code = Code;
                Result.MaxLength = MaxLength;

                return Result;
            }

            private int Checking(ParseData Source)
            {
                int Result = 0;

                int mEndPos = Source.ActPos;

                // Fewer than five bytes before the check byte give -13, the value of
                // cERROR_INCORRECT_PACKET_LENGTH.
                if (mEndPos >= 0x05)
                {
                    byte _BCC = 0;
                    for (int ii = 1; ii <= (mEndPos - 1); ii++)
                    {
                        int Logic_BCC = (int)_BCC;
                    Logic_BCC = (Logic_BCC ^ (int)Source.Msg[ii]);
                        _BCC = (byte)Logic_BCC;
                    }

                    if (Source.Msg[mEndPos] != _BCC)
                    {
                        Result = -15;
                    }
                    else
                    {
                        Result = 1;
                    }
                }
                else
                {
                    Result = -13;
                }

                return Result;
            }


            /// <summary>
            /// Hands out the parse buffer itself rather than a copy up to ActPos. ResultData.Msg
            /// therefore has the full MaxLength - 1 length (19 bytes here), with zeros after the
            /// last stored byte.
            /// </summary>
            private ResultData GetResultData(ParseData Source, int ErrorCode)
            {
                ResultData Result = new ResultData();

                Result.Msg = Source.Msg;

                Result.Code = Source.Code;
                Result.ErrorCode = ErrorCode;

                return Result;
            }

            /// <summary>
            /// As in ReadBin, ActPos is advanced past a rejected byte before the loop stops. An
            /// empty chunk returns 0, and an exhausted buffer or an exception returns -9999.
            /// </summary>
            private int ParseBytes(byte[] Source)
            {
                int Result = 0;

                try
                {
                    if (Source.Length != 0)
                    {
                        for (int ii = Source.GetLowerBound(0); ii <= Source.GetUpperBound(0); ii++)
                        {
                            if (mParseData.ActPos < mParseData.MaxLength)
                            {
                                mParseData.Msg[mParseData.ActPos] = Source[ii];

                                Result = ParseByte(Source[ii]);

                                if (Result < 0)
                                {
                                    mParseData.ActPos++;
                                    ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                }
                                else
                                {
                                    if (Result == 0)
                                    {
                                        mParseData.ActPos++;
                                    }
                                    else
                                    {
                                        Result = 1;

                                        ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                    }
                                }
                            }
                            else
                            {
                                ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                Result = -9999;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                    Result = -9999;
                }

                return Result;
            }

            /// <summary>
            /// Index 0 must be 2, indexes 1 and 2 echo the code, a 4 at index 3 gives -3, and the
            /// frame ends once the previous byte is 3.
            /// </summary>
            private int ParseByte(byte ActByte)
            {
                int Result = 0;

                try
                {
                    byte mSTX_OK = 0x04;
                    byte mETX = 0x03;
                    byte mNAK = 0x02;

                    switch (mParseData.ActPos)
                    {
                        case 0://STX
                            {
                                if (ActByte != mNAK)//negativ answar -> unknown code
                                {
                                    Result = -10;
                                }
                            }
                            break;

                        case 1://Response Code high nibble
                            {
                                if (ActByte != mParseData.Code.GetBytes[0])
                                {
                                    Result = -11;
                                }
                            }
                            break;

                        case 2://Response Code low nibble
                            {
                                if (ActByte != mParseData.Code.GetBytes[1])
                                {
                                    Result = -12;
                                }
                            }
                            break;

                        case 3:// ETX
                            {
                                if (ActByte == mSTX_OK)
                                {
                                    Result = -3;
                                }
                            }
                            break;

                        default:
                            {
                                if (mParseData.Msg[mParseData.ActPos - 1] == mETX)
                                {
                                    Result = 1;
                                }
                            }
                            break;
                    }

                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                    Result = -9999;
                }

                return Result;
            }
        }

        // -----------------------------------------------------------------------
        // ResultData
        // -----------------------------------------------------------------------
        public class ResultData : ResultDataBase
        {
            // private Properties
            private string mName = "ResultData";

            /// <summary>
            /// Holds the outcome of one Execute: the received bytes, the Code the reply was checked
            /// against, the numeric result and a message text. Of the operations here, only
            /// ReadByteArray and Read fill the text.
            /// </summary>
            private byte[] mMsg = null;
            private ICode mCode = null;
            private int mErrorCode = 0;
            private string mErrorText = "";

            // public Properties
            public override string Name
            {
                get { return mName; }
            }

            public override byte[] Msg
            {
                get { return mMsg; }
                set
                {
                    mMsg = value;
                }
            }
            /// <summary>
            /// The same object the operation compared the reply against, not a copy.
            /// </summary>
            public ICode Code
            {
                get { return mCode; }
                set { mCode = value; }
            }

            /// <summary>
            /// Holds 1 for a finished frame or a negative eErrorCode number. Operations store no
            /// ResultData for 0.
            /// </summary>
            public int ErrorCode
            {
                get { return mErrorCode; }
                set
                {
                    mErrorCode = value;
                }
            }

            public string ErrorText
            {
                get { return mErrorText; }
                set
                {
                    mErrorText = value;
                }
            }
            // Constructor
            public ResultData()
            {
            }
        }

        // -----------------------------------------------------------------------
        // eErrorCode
        // -----------------------------------------------------------------------
        public enum eErrorCode
        {
            /// <summary>
            /// 1 marks a finished frame and 0 means keep feeding bytes. Every failure is negative,
            /// which is why the readers test (int)Result &lt; 0. The int-based operations return
            /// these same numbers directly.
            /// </summary>
            cSUCCSESSFUL = +0x01,             // normal
            cNO_ERROR    = 0x00,              // normal

            cERROR_UNKNOWN_CODE = -3,           // unknown Code
            cERROR_NO_STX    = -10,              // kein STX als Startzeichen
            cERROR_NO_CODE_HIGH_NIBBLE = -11,    // high nibble des response codes stimmt nicht
            cERROR_NO_CODE_LOW_NIBBLE = -12,     // low nibble des response codes stimmt nicht

            cERROR_INCORRECT_PACKET_LENGTH = -13,   // Laenge der Antwortnachricht zu klein
            cERROR_NO_ETX = -14,                 // kein ECT als Endezeichen
            cERROR_INCORRECT_BCC = -15,          // BCC der Antwortnachticht falsch

            cERROR_READ_STATUS = -17,
            cERROR_NUMBER_OF_CHAR = -18,

            cERROR_TRANSMIT_NAK = -100,
            cERROR_TRANSMIT_UNKNOWN_CHAR = -101,
            /// <summary>
            /// Also returned when a receive buffer fills up before the frame ends.
            /// </summary>
            cERROR_UNKOWN = -9999,               // interner Fehler

        }



        // -----------------------------------------------------------------------
        // ReadLarge - Operation
        // -----------------------------------------------------------------------
        public class ReadLarge : melleria.protocol.ProtocolBase
        {
            // private Properties
            private string mName = "LecomStandardReadLarge";
            /// <summary>
            /// Reads a reply that announces its own payload length: 2, the two code bytes, a high
            /// and a low length byte, that many data bytes, 3 and a check byte. The default
            /// MaxLength is 10240.
            /// </summary>
            private ResultData mResultData = null;

            private ParseData mParseData = null;

            // public Properties
            public override string Name
            {
                get { return mName; }
            }
            public override melleria.protocol.aMessageDataBase ResultData
            {
                get { return mResultData; }
            }

            // Constructor
            public ReadLarge()
            {
                UnitId Id = new UnitId();
                Code Code = new Code();

                Msg = GetSendMsg(Id, Code);
                // No BufferLength is given, so the 10240 default applies.
                mParseData = GetParseData(Code, 10240);
            }
            public ReadLarge(UnitId Id, Code Code)
            {
                UnitId mId;
                Code mCode;

                if (Id == null)
                {
                    mId = new UnitId();
                }
                else
                {
                    mId = Id;
                }

                if (Code == null)
                {
                    mCode = new Code();
                }
                else
                {
                    mCode = Code;
                }

                Msg = GetSendMsg(mId, mCode);

                // ParseProperties
                mParseData = GetParseData(mCode, 10240);
            }

            /// <summary>
            /// A BufferLength of 0 or less falls back to 10240. Msg holds MaxLength - 1 bytes and a
            /// payload of L bytes needs indexes up to L + 6, so MaxLength must be at least L + 8.
            /// With 10240 the largest payload is 10232 bytes.
            /// </summary>
            public ReadLarge(UnitId Id, Code Code, int BufferLength)
            {
                UnitId mId;
                Code mCode;

                if (Id == null)
                {
                    mId = new UnitId();
                }
                else
                {
                    mId = Id;
                }

                if (Code == null)
                {
                    mCode = new Code();
                }
                else
                {
                    mCode = Code;
                }

                // The request is the usual six bytes; only the reply buffer size depends on
                // BufferLength.
                Msg = GetSendMsg(mId, mCode);

                // ParseProperties
                if (BufferLength > 0)
                {
                    mParseData = GetParseData(mCode, BufferLength);
                }
                else
                {
                    mParseData = GetParseData(mCode, 10240);
                }
            }

            /// <summary>
            /// A completed frame or an error fills ResultData, and 0 means more bytes are needed.
            /// </summary>
            public override int Execute(byte[] Source)
            {
                int Result = -9999;

                try
                {
                    Result = ParseBytes(Source);

                    if (Result < 0)
                    {
                        mResultData = GetResultData(mParseData, Result);
                    }
                    else if (Result >= 0)
                    {
                        if (Result != 0)
                        {
                            // Checking replaces the 1 from ParseBytes with its own result, so the
                            // caller sees 1 only when the end marker, the length and the XOR all
                            // pass.
                            Result = Checking(mParseData);
                            mResultData = GetResultData(mParseData, Result);
                        }
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                }

                return Result;
            }

            private byte[] GetSendMsg(UnitId Id, Code Code)
            {
                byte[] mResult = new byte[6];

                mResult[0] = 4;                 //STX
                mResult[1] = Id.GetBytes[0];    // HighNibble
                mResult[2] = Id.GetBytes[1];    // LowNibble
                mResult[3] = Code.GetBytes[0];  // HighNibble
                mResult[4] = Code.GetBytes[1];  // LowNibble
                mResult[5] = 5;                 //ETX

                return mResult;
            }

            private ParseData GetParseData(Code Code, int MaxLength)
            {
                ParseData Result = new ParseData();

                Result.Code = Code;
                Result.MaxLength = MaxLength;

                return Result;
            }

            /// <summary>
            /// The byte before the check byte must be 3 (otherwise -14), at least five bytes must
            /// precede it (otherwise -13), and the XOR over indexes 1 through that 3, length bytes
            /// included, must match (otherwise -15). Success returns 1.
            /// </summary>
            private int Checking(ParseData Source)
            {
                int Result = 0;
                byte mETX = 0x03;

                int mEndPos = Source.ActPos;
                if (mEndPos < 5)
                {
                    Result = -13;
                }
                else
                {
                    if (Source.Msg[Source.ActPos - 1] != mETX)
                    {
                        Result = -14;
                    }
                    else
                    {
                        byte _BCC = 0;
                        // Example: code "01", length 0x00 0x01 and data 0x35 give the XOR chain
                        // 0x30, 0x31, 0x00, 0x01, 0x35, 0x03, which yields 0x36.
                        for (int ii = 1; ii <= (mEndPos - 1); ii++)
                        {
                            int Logic_BCC = (int)_BCC;
                            Logic_BCC = (Logic_BCC ^ (int)Source.Msg[ii]);
                            _BCC = (byte)Logic_BCC;
                        }

                        if (Source.Msg[mEndPos] != _BCC)
                        {
                            Result = -15;
                        }
                        else
                        {
                            Result = 1;
                        }
                    }
                }

                return Result;
            }


            /// <summary>
            /// Copies Msg[0..ActPos] into a new array. No ErrorText is set.
            /// </summary>
            public ResultData GetResultData(ParseData Source, int ErrorCode)
            {
                ResultData Result = new ResultData();

                byte[] Answer = new byte[Source.ActPos + 1];

                for (int ii = 0; ii <= Source.ActPos; ii++)
                {
                    Answer[ii] = Source.Msg[ii];
                }

                Result.Msg = Answer;
                Result.Code = Source.Code;
                Result.ErrorCode = ErrorCode;

                return Result;
            }

            /// <summary>
            /// Same loop as ReadBin's. The reply is complete when ParseByte reports 1 at index
            /// DataLength + 6.
            /// </summary>
            private int ParseBytes(byte[] Source)
            {
                int Result = 0;

                try
                {
                    if (Source.Length != 0)
                    {
                        for (int ii = Source.GetLowerBound(0); ii <= Source.GetUpperBound(0); ii++)
                        {
                            if (mParseData.ActPos < mParseData.MaxLength)
                            {
                                mParseData.Msg[mParseData.ActPos] = Source[ii];

                                Result = ParseByte(Source[ii]);

                                // ActPos moves past a rejected byte before the loop stops, as in
                                // ReadBin.
                                if (Result < 0)
                                {
                                    mParseData.ActPos++;
                                    ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                }
                                else
                                {
                                    if (Result == 0)
                                    {
                                        mParseData.ActPos++;
                                    }
                                    else
                                    {
                                        Result = 1;

                                        ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                    }
                                }
                            }
                            else
                            {
                                ii = Source.GetUpperBound(0) + 1; // Schleife beenden
                                Result = -9999;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                    Result = -9999;
                }

                return Result;
            }

            /// <summary>
            /// Indexes 3 and 4 carry the payload length as high and low byte, so 0x01, 0x02
            /// announce 258 data bytes at indexes 5 to 262. Index 263 must then be 3, and the byte
            /// at 264 completes the frame as the check byte. Because the end is found by counting,
            /// a data byte of value 3 does not end the frame early.
            /// </summary>
            private int ParseByte(byte ActByte)
            {
                int Result = 0;

                try
                {
                    byte mETX = 0x03;
                    byte mNAK = 0x02;

                    switch (mParseData.ActPos)
                    {
                        case 0://STX
                            {
                                if (ActByte != mNAK)//negativ answar -> unknown code
                                {
                                    Result = -10;
                                }
                            }
                            break;

                        case 1://Response Code high nibble
                            {
                                if (ActByte != mParseData.Code.GetBytes[0])
                                {
                                    Result = -11;
                                }
                            }
                            break;

                        case 2://Response Code low nibble
                            {
                                if (ActByte != mParseData.Code.GetBytes[1])
                                {
                                    Result = -12;
                                }
                            }
                            break;

                        case 3:// high nibble
                            {
                                // A high byte of 0 computes 0, which DataLength ignores; the
                                // starting 0 stays, so the sum at index 4 is still right.
                                mParseData.DataLength = 0x100 * ActByte;
                            }
                            break;

                        case 4:// low nibble
                            {
                                // Reads the stored length, adds the low byte and stores the sum. A
                                // zero low byte adds nothing.
                                mParseData.DataLength += ActByte;
                            }
                            break;

                        default:
                            {
                                // The byte right after the payload must be 3; any other byte stops
                                // parsing with -14.
                                if (mParseData.DataLength + 5 == mParseData.ActPos)
                                {
                                    if (ActByte != mETX)
                                    {
                                        Result = -14;
                                    }
                                }
                                else
                                {
                                    // Positions between 5 and DataLength + 4 hold payload and are
                                    // accepted unchecked. The byte after the 3 is the check byte
                                    // and ends the frame.
                                    if (mParseData.DataLength + 6 == mParseData.ActPos)
                                    {
                                        Result = 1;
                                    }
                                }
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    String dummy = e.Message;
                    Result = -9999;
                }

                return Result;
            }
        }



    }
}
