/*
 * Builds request frames and parses reply frames for a character-framed protocol that addresses
 * two-digit unit ids and two-character codes. Read, ReadBin, ReadLarge and Write share one order:
 * SetSendMessage builds the request in SendMessage.Data and resets ParseData and ReceiveMessage,
 * then Execute is fed reply bytes over one or more calls. The read classes store each byte at
 * ParseData.ActPosition, validate it by position, and on the checksum byte verify an XOR and fill
 * ReceiveMessage; Write judges a single reply byte. Execute returns a negative eErrorCode on
 * failure, 0 while a read reply is incomplete and 1 on success.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace melleria.protocol.Lecom
{
   public class LecomProtocol
   {
      #region enum ErrorCode

      /// <summary>
      /// Execute and the parse methods use these as int results: negative values mark failures,
      /// cNO_ERROR (0) means the frame is not complete yet and cSUCCSESSFUL (1) means a complete
      /// frame has been accepted.
      /// </summary>
      public enum eErrorCode
      {
         cSUCCSESSFUL = 1,
         cNO_ERROR = 0,
         cERROR_TIMEOUT = -1,
         cERROR_UNKNOWN_CODE = -3,
         cERROR_NO_STX = -10,
         cERROR_NO_CODE_HIGH_NIBBLE = -11,
         cERROR_NO_CODE_LOW_NIBBLE = -12,
         cERROR_INCORRECT_PACKET_LENGTH = -13,
         cERROR_NO_ETX = -14,
         cERROR_INCORRECT_BCC = -15,
         cERROR_PACKET_LENGTH = -16,
         cERROR_READ_STATUS = -17,
         cERROR_NUMBER_OF_CHAR = -18,
         cERROR_READSTATUS = -19,

         cERROR_TRANSMIT_NAK = -100,
         cERROR_TRANSMIT_UNKNOWN_CHAR = -101,

         cERROR_UNKOWN = -9999
      }
      #endregion

      #region Control characters and positions
      /// <summary>
      /// ASCII control codes. Requests begin with EOT and read requests end with ENQ. Replies begin
      /// with STX and close with ETX followed by a checksum byte. Write replies are a single ACK or
      /// NAK.
      /// </summary>
      private const byte SOH = 1;
      private const byte STX = 2;
      private const byte ETX = 3;
      private const byte EOT = 4;
      private const byte ENQ = 5;
      private const byte ACK = 6;
      private const byte NAK = 21;

      /// <summary>
      /// Byte indexes within a reply frame. Index 0 holds STX, and 1 and 2 echo the two code
      /// characters. From index 3 the layouts differ: Read data starts at 3; ReadBin puts its
      /// marker at 3 and hex digits from 4 (ACK_BIN); ReadLarge holds a two-byte length at 3 and 4
      /// with the payload from 5 (ACK_LARGE_CNT). ACK_ADR_CNT_0 and ACK_LARGE_CNT_HIGH share index
      /// 3, so each parser uses only one of them.
      /// </summary>
      private const int ACK_STX = 0;
      private const int ACK_CODE_CNT_HIGH = 1;
      private const int ACK_CODE_CNT_LOW = 2;
      private const int ACK_ADR_CNT_0 = 3;
      private const int ACK_LARGE_CNT_HIGH = 3;
      private const int ACK_LARGE_CNT_LOW = 4;

      private const int ACK_CODE_CNT = 3;
      private const int ACK_BIN = 4;
      private const int ACK_LARGE_CNT = 5;
      #endregion

      public string Name { get { return "LecomProtocol"; } }

      /// <summary>
      /// Returns a new, default SendMessage on every read; nothing is kept, so two reads never give
      /// the same instance.
      /// </summary>
      public LecomProtocol.SendMessage Message
      {
         get
         {
            return new LecomProtocol.SendMessage();
         }
      }

      public LecomProtocol() { }

      #region Class Code
      /// <summary>
      /// Holds a two-character code, validated by IsCode, and computes neighbouring codes by
      /// stepping its two ASCII bytes. The byte-level helpers index [0] and [1] without checks, so
      /// they depend on the value being two characters, which Value, the string constructor,
      /// SetFirst and SetLast keep.
      /// </summary>
      public class Code
      {
         // CONSTANTS section
         private const string cFirstCode = "00";
         /// <summary>
         /// cFirstCode is also the fallback: the string overloads of GetPrevious, GetNext and
         /// GetNextCode return it for an invalid input, and the string constructor uses it when
         /// IsCode fails.
         /// </summary>
         private const string cLastCode = "~~";

         // Data section
         private string mName;
         private string mValue;

         #region Properties section
         [Description("Name of the Code.")]
         [Category("Code")]
         public string Name { get { return mName; } }

         [Description("Value of the code.")]
         [Category("Code")]
         public virtual string Value
         {
            get { return mValue; }
            // An invalid string is ignored silently and the previous value stays, so a caller can
            // only detect the rejection by reading Value back.
            set { if (IsCode(value)) { mValue = value; } }
         }

         /// <summary>
         /// Each read encodes the value again and returns a new array; ParseByte and GetSendMsg
         /// read it once per character.
         /// </summary>
         public byte[] GetBytes
         {
            get
            {
               byte[] buf = System.Text.Encoding.ASCII.GetBytes(mValue);
               return buf;
            }
         }

         [Category("Code")]
         [Description("First code.")]
         public string GetFirst { get { return cFirstCode; } }

         [Category("Code")]
         [Description("Last code.")]
         public string GetLast { get { return cLastCode; } }
         #endregion

         public Code()
         {
            InitData(cFirstCode);
         }

         public Code(string Value)
         {
            // An invalid string does not throw; the code falls back to "00".
            if (IsCode(Value))
            {
               InitData(Value);
            }
            else
            {
               InitData(cFirstCode);
            }
         }

         public Code(Code Code)
         {
            // Copies the text, not the instance, so later changes to the source Code do not affect
            // this one. A null argument throws a NullReferenceException.
            InitData(Code.Value);
         }

         private void InitData(string Value)
         {
            // Name is the same fixed label for every instance, and ToString returns it rather than
            // the code value.
            mName = "Standard-Lecom-Code";
            mValue = Value;
         }

         public void SetFirst()
         {
            mValue = cFirstCode;
         }

         public void SetLast()
         {
            mValue = cLastCode;
         }

         /// <summary>
         /// Accepts exactly two characters whose ASCII values lie in 48–126 for the first ('0' to
         /// '~') and 41–126 for the second. Examples: "0A" passes, "A" fails on length, and " 1"
         /// fails because a space (32) is below 48. The method is virtual, so a subclass can change
         /// the accepted set; Value and the string constructor go through it.
         /// </summary>
         public virtual bool IsCode(string Code)
         {
            bool Result = false;
            byte[] buf;
            byte HighByte;
            byte LowByte;

            if (string.IsNullOrEmpty(Code))
            {
               return false;
            }

            if (Code.Length == 2)
            {
               buf = System.Text.Encoding.ASCII.GetBytes(Code);
               HighByte = buf[0];
               LowByte = buf[1];

               if (HighByte >= 48 &&
                    HighByte <= 126)
               {
                  if (LowByte >= 41 &&
                       LowByte <= 126)
                  {
                     Result = true;
                  }
               }
            }
            return Result;
         }        

         /// <summary>
         /// Resets to "00", exactly as SetFirst does.
         /// </summary>
         public void Clean()
         {
            SetFirst();
         }

         /// <summary>
         /// Steps back from the current value without changing it; SetPreviousCode is the variant
         /// that stores the result.
         /// </summary>
         public string GetPrevious()
         {
            byte[] Code = System.Text.Encoding.ASCII.GetBytes(mValue);
            return GetPrevious(Code[0], Code[1]);
         }
         /// <summary>
         /// An invalid code string yields "00" instead of a neighbour.
         /// </summary>
         public string GetPrevious(string Code)
         {
            string sCode = cFirstCode;
            if (IsCode(Code))
            {
               byte[] bCode = System.Text.Encoding.ASCII.GetBytes(Code);
               sCode = GetPrevious(bCode[0], bCode[1]);
            }
            return sCode;
         }
         /// <summary>
         /// Skips IsCode and reads the argument's value directly; a null Code throws.
         /// </summary>
         public string GetPrevious(Code Code)
         {
            string sCode = Code.Value;
            byte[] bCode = System.Text.Encoding.ASCII.GetBytes(sCode);
            return GetPrevious(bCode[0], bCode[1]);
         }

         private string GetPrevious(byte HighByte, byte LowByte)
         {
            string Result;

            byte[] bCode;

            if (HighByte > 48)
            {
               if (LowByte > 48)
               {
                  LowByte--;
               }
               else
               {
                  LowByte = 57;
                  HighByte--;
               }
            }
            else
            {
               if (LowByte > 48)
               {
                  LowByte--;
               }
               else
               {
                  LowByte = 48;
               }
            }
            bCode = new byte[] { HighByte, LowByte };
            Result = System.Text.Encoding.ASCII.GetString(bCode);

            return Result;
         }

         /// <summary>
         /// Returns the successor of the current value without storing it.
         /// </summary>
         public string GetNext()
         {
            byte[] Code = System.Text.Encoding.ASCII.GetBytes(mValue);
            return GetNext(Code[0], Code[1]);
         }
         public string GetNext(string Code)
         {
            string sCode = cFirstCode;
            if (IsCode(Code))
            {
               byte[] bCode = System.Text.Encoding.ASCII.GetBytes(Code);
               sCode = GetNext(bCode[0], bCode[1]);
            }
            return sCode;
         }
         public string GetNext(Code Code)
         {
            string sCode = Code.Value;
            byte[] bCode = System.Text.Encoding.ASCII.GetBytes(sCode);
            return GetNext(bCode[0], bCode[1]);
         }
         /// <summary>
         /// Increments the second character through every printable value up to '~'. Past '~' it
         /// wraps to '0' and the first character is incremented. With the first character at '~',
         /// the low character rises to '~' and stops, so "~~" maps to itself. Examples: "09" gives
         /// "0:", "0~" gives "10" and "~}" gives "~~".
         /// </summary>
         private string GetNext(byte HighByte, byte LowByte)
         {
            string Result;

            byte[] bCode;

            if (HighByte < 126)
            {
               if (LowByte < 126)
               {
                  LowByte++;
               }
               else
               {
                  LowByte = 48;
                  HighByte++;
               }
            }
            else
            {
               if (LowByte < 126)
               {
                  LowByte++;
               }
               else
               {
                  LowByte = 126;
               }
            }
            bCode = new byte[] { HighByte, LowByte };
            Result = System.Text.Encoding.ASCII.GetString(bCode);

            return Result;
         }

         /// <summary>
         /// Like GetNext, but the second character only runs through the decimal digits, so the
         /// sequence skips every non-digit low character.
         /// </summary>
         public string GetNextCode()
         {
            byte[] Code = System.Text.Encoding.ASCII.GetBytes(mValue);
            return GetNextCode(Code[0], Code[1]);
         }
         public string GetNextCode(string Code)
         {
            string sCode = cFirstCode;
            if (IsCode(Code))
            {
               byte[] bCode = System.Text.Encoding.ASCII.GetBytes(Code);
               sCode = GetNextCode(bCode[0], bCode[1]);
            }
            return sCode;
         }
         public string GetNextCode(Code Code)
         {
            string sCode = Code.Value;
            byte[] bCode = System.Text.Encoding.ASCII.GetBytes(sCode);
            return GetNextCode(bCode[0], bCode[1]);
         }
         /// <summary>
         /// Increments the second character only up to '9'. At '9' or above, it resets to '0' and
         /// the first character moves up. With the first character at '~' nothing wraps, so "~9"
         /// and "~A" stay as they are. Examples: "09" gives "10", "0~" gives "10" and "15" gives
         /// "16".
         /// </summary>
         private string GetNextCode(byte HighByte, byte LowByte)
         {
            string Result;

            byte[] bCode;

            if (HighByte < 126)
            {
               if (LowByte < 57)
               {
                  LowByte++;
               }
               else
               {
                  LowByte = 48;
                  HighByte++;
               }
            }
            else
            {
               if (LowByte < 57)
               {
                  LowByte++;
               }
            }
            bCode = new byte[] { HighByte, LowByte };
            Result = System.Text.Encoding.ASCII.GetString(bCode);

            return Result;
         }

         /// <summary>
         /// Stores GetNextCode of the current value and returns this instance so calls can be
         /// chained.
         /// </summary>
         public Code SetNextCode()
         {
            mValue = GetNextCode(mValue);
            return this;
         }
         /// <summary>
         /// An invalid string leaves the value unchanged rather than resetting it.
         /// </summary>
         public Code SetNextCode(string Code)
         {
            if (IsCode(Code))
            {
               mValue = GetNextCode(Code);
            }
            return this;
         }
         public Code SetNextCode(Code Code)
         {
            mValue = GetNextCode(Code);
            return this;
         }

         /// <summary>
         /// Steps with GetPrevious, which walks the low character through every printable value,
         /// whereas SetNextCode walks only digits. Stepping forward and back therefore returns to
         /// the start only when the second character is a digit: "19" goes to "20" and back to
         /// "19", but "0A" goes to "10" and then to "09". "~9" is the exception, because
         /// SetNextCode leaves it in place.
         /// </summary>
         public Code SetPreviousCode()
         {
            mValue = GetPrevious(mValue);
            return this;
         }

         public Code SetPreviousCode(string Code)
         {
            if (IsCode(Code))
            {
               mValue = GetPrevious(Code);
            }
            return this;
         }

         /// <summary>
         /// No IsCode check is made, and a null argument throws.
         /// </summary>
         public Code SetPreviousCode(Code Code)
         {
            mValue = GetPrevious(Code);
            return this;
         }

         /// <summary>
         /// Get the neares not blocked Code in relation to the given Byte.
         /// </summary>
         /// Destignated for conversion of UnitId to Code.
         /// <param name="value">value.</param>
         /// <returns>Neares code</returns>
         public string GetStandardLecomCode(int value)
         {
            // Clamps the input to 0–6229 and then splits it. (value % 790) / 10 moves the first
            // character up from '0', while (value % 790) % 10 plus ten for each whole 790 moves
            // the second. Examples: 123 gives '0'+12 = '<' and '0'+3 = '3', so "<3". 800 gives 800
            // % 790 = 10, so the first character is '1', and 0 + 10 + 48 = 58 gives ':', so "1:".
            string Result = "";
            int CodeLowByte, CodeHighByte;
            byte[] aRead;
            byte[] bRead = new byte[2];
            aRead = bRead;

            if (value < 0)
               value = 0;

            if (value > 6229)
               value = 6229;

            CodeHighByte = ((value % 790) / 10) + 48;
            CodeLowByte = ((value % 790) % 10) + ((value / 790) * 10) + 48;
            aRead[0] = (byte)CodeHighByte;
            aRead[1] = (byte)CodeLowByte;

            Result = System.Text.Encoding.ASCII.GetString(aRead);
            return Result;
         }

         public override string ToString()
         {
            // Returns the fixed name, not the code text; Value holds the two characters.
            return mName;
         }
      }
      #endregion

      #region class Converter
      /// <summary>
      /// Stateless public counterparts of the reply converters, taking a full reply frame laid out
      /// as STX, two code characters, payload, ETX and checksum. Each public overload rejects null
      /// and then calls the matching private method. The frame must still contain its ETX, because
      /// the scanning loops stop only there.
      /// </summary>
      public class Converter
      {
         // Constructor Section
         public Converter() { }

         /// <summary>
         /// Convert Byte to Int.
         /// Payload is converted to an Integer.
         /// </summary>
         /// <param name="Paket">Total answers of the Unit.</param>
         /// <param name="Value">The parsed integer.</param>
         /// <returns>true if the result is correct(<see cref="LecomProtocol.ParseData.MaxLength"/>).</returns>
         public bool ConvertTo(byte[] Paket, out int Value)
         {
            // int.MinValue marks a failed conversion, and ConvertTo also returns false.
            Value = int.MinValue;
            if (Paket == null)
            {
               return false;
            }
            return GetData(Paket, out Value);
         }
         private bool GetData(byte[] Paket, out int Value)
         {
            bool Result = false;

            int Sign;
            int Temp = 0;
            int ActPos = 3;

            Value = int.MinValue;

            // Only frames of 6 to 19 bytes are converted; any other length leaves Value at
            // int.MinValue and returns false.
            if (Paket.Length > 5
                 && Paket.Length < 20)
            {
               // A leading '-' at index 3 sets the sign and is skipped; a leading '+' is skipped
               // without effect.
               if (Paket[ActPos] == '-')
               {
                  Sign = -1;
               }
               else
               {
                  Sign = 1;
               }

               if (Paket[ActPos] == '-')
               {
                  ActPos++;
               }

               if (Paket[ActPos] == '+')
               {
                  ActPos++;
               }

               // Builds the number digit by digit, multiplying by ten after every digit except the
               // one at Length - 3. That is the last digit when ETX is at Length - 2 and the
               // checksum at Length - 1. Example: STX '1' '0' '4' '2' ETX BCC has length 7; '4' at
               // index 3 gives 4 and then 40, and '2' at index 4 (not below 4) gives 42. Each byte
               // counts as its offset from '0', so the payload must hold only digits.
               while (Paket[ActPos] != ETX)
               {
                  Temp += (Paket[ActPos] - 48);

                  if (ActPos < Paket.Length - 3)
                  {
                     Temp *= 10;
                  }
                  ActPos++;
               }

               Value = Sign * Temp;
               Result = true;
            }
            return Result;
         }

         public bool ConvertTo(byte[] Paket, out string Value)
         {
            Value = "";
            if (Paket == null)
            {
               return false;
            }
            return GetData(Paket, out Value);
         }
         /// <summary>
         /// Copies every byte from index 3 up to the first ETX as one character each, so a sign or
         /// decimal point stays in the text.
         /// </summary>
         private bool GetData(byte[] Paket, out string Value)
         {
            bool Result = false;

            int ActPos = 3;
            Value = "";

            if (Paket.Length > 5
                 && Paket.Length < 20)
            {
               while (Paket[ActPos] != ETX)
               {
                  Value += ((char)Paket[ActPos]).ToString();
                  ActPos++;
               }
               Result = true;
            }
            return Result;
         }

         public bool ConvertTo(byte[] Paket, out byte[] Value)
         {
            Value = null;
            if (Paket == null)
            {
               return false;
            }
            return GetData(Paket, out Value);
         }
         private bool GetData(byte[] Paket, out byte[] Value)
         {
            bool Result = false;

            int PacketLength = 0;
            Value = null;
            if (Paket.Length > 5 && Paket.Length < 20)
            {
               // Length - 5 bytes starting at index 3 are the payload without ETX and checksum.
               // For the 7-byte frame STX '1' '0' '4' '2' ETX BCC, that is the two bytes '4' and
               // '2'.
               PacketLength = Paket.Length - 5;
               Value = new byte[PacketLength];
               for (int i = 0; i < PacketLength; i++)
               {
                  Value[i] = Paket[ACK_CODE_CNT + i];
               }
               Result = true;
            }
            return Result;
         }

         #region Read Status
         /// <summary>
         /// The Bin converters expect a status frame of STX, two code characters, a marker at index
         /// 3, hex digits from index 4 (ACK_BIN), ETX and checksum, so a frame of length L carries
         /// L - 6 digits.
         /// </summary>
         public bool ConvertToBin(byte[] Paket, out int Value)
         {
            Value = int.MinValue;
            if (Paket == null)
            {
               return false;
            }
            return GetDataBin(Paket, out Value);
         }
         private bool GetDataBin(byte[] Paket, out int Value)
         {
            int LastPos = Paket.Length - 1;
            int Divisor = 1;
            Value = 0;
            byte act;

            // Reads the hex digits backwards from Length - 3, with the place value growing by 16
            // each step. Only '0'–'9' and uppercase 'A'–'F' are accepted; any other byte returns
            // false with Value holding the partial sum. A frame shorter than 7 bytes has no
            // digits, so Value stays 0 and the result is true.
            for (int i = 0; i <= LastPos - 6; i++)
            {
               act = Paket[LastPos - 2 - i];
               if (act >= 48
                    && act <= 57)
               {
                  Value += (act - 48) * Divisor;
               }
               else
               {
                  if (act >= 65
                       && act <= 70)
                  {
                     Value += (act - 65 + 10) * Divisor;
                  }
                  else
                  {
                     return false;
                  }
               }
               Divisor *= 16;
            }
            // Folds the result into a signed 16-bit range: the four digits "FFFE" give 65534,
            // which becomes -2. Values up to 32767 are left as they are.
            if (Value > 32767)
            {
               Value -= 65536;
            }

            return true;
         }

         public bool ConvertToBin(byte[] Paket, out long Value)
         {
            Value = int.MinValue;
            if (Paket == null)
            {
               return false;
            }
            return GetDataBin(Paket, out Value);
         }
         /// <summary>
         /// Same digit walk as the int version, but summed in a long and without the 16-bit sign
         /// folding, so "FFFE" stays 65534.
         /// </summary>
         private bool GetDataBin(byte[] Paket, out long Value)
         {
            int LastPos = Paket.Length - 1;
            long Divisor = 1;
            Value = 0;
            byte act;

            for (int i = 0; i <= LastPos - 6; i++)
            {
               act = Paket[LastPos - 2 - i];
               if (act >= 48 && act <= 57)
               {
                  Value += (act - 48) * Divisor;
               }
               else
               {
                  if (act >= 65 && act <= 70)
                  {
                     Value += (act - 65 + 10) * Divisor;
                  }
                  else
                  {
                     return false;
                  }
               }
               Divisor *= 16;
            }
            return true;
         }

         public bool ConvertToBin(byte[] Paket, out string Value)
         {
            Value = "";
            if (Paket == null)
            {
               return false;
            }
            return GetDataBin(Paket, out Value);
         }
         /// <summary>
         /// Reads forward from index 4 and keeps hex digits as characters. Any other byte becomes
         /// '?', and the method returns true in every case.
         /// </summary>
         private bool GetDataBin(byte[] Paket, out string Value)
         {
            int LastPos = Paket.Length - 1;
            Value = "";
            byte act;
            for (int i = 0; i <= LastPos - 6; i++)
            {
               act = Paket[ACK_BIN + i];
               if (act >= 48 && act <= 57)
               {
                  Value += (char)act;
               }
               else
               {
                  if (act >= 65 && act <= 70)
                  {
                     Value += (char)act;
                  }
                  else
                  {
                     Value += '?';
                  }
               }
            }
            return true;
         }

         public bool ConvertToBin(byte[] Paket, out byte[] Value)
         {
            Value = null;
            if (Paket == null)
            {
               return false;
            }
            return GetDataBin(Paket, out Value);
         }
         /// <summary>
         /// Sizes the result by frame length: an 8-byte frame (LastPos 7) gives a 2-byte array, and
         /// any other length gives a 4-byte one, matching the 8- and 10-byte frames ReadBin
         /// accepts. The raw ASCII digit bytes are copied, not their numeric values.
         /// </summary>
         private bool GetDataBin(byte[] Paket, out byte[] Value)
         {
            int LastPos = Paket.Length - 1;
            if (LastPos == 7)
            {
               Value = new byte[2];
            }
            else
            {
               Value = new byte[4];
            }

            for (int i = 0; i <= LastPos - 6; i++)
            {
               Value[i] = Paket[ACK_BIN + i];
            }

            return true;
         }

         public bool ConvertToLargeData(byte[] Paket, out string Value)
         {
            Value = "";
            if (Paket == null)
            {
               return false;
            }
            return GetLargeData(Paket, out Value);
         }
         /// <summary>
         /// Large replies put a two-byte length at indexes 3 and 4, so the payload starts at index
         /// 5. The text ends at the first ETX byte even when the length field says the payload is
         /// longer.
         /// </summary>
         private bool GetLargeData(byte[] Paket, out string Value)
         {
            bool Result = false;

            int ActPos = 5;
            Value = "";

            if (Paket.Length > 5)
            {
               while (Paket[ActPos] != ETX)
               {
                  Value += ((char)Paket[ActPos]).ToString();
                  ActPos++;
               }
               Result = true;
            }
            return Result;
         }

         public bool ConvertToLargeData(byte[] Paket, out byte[] Value)
         {
            Value = null;
            if (Paket == null)
            {
               return false;
            }
            return GetLargeData(Paket, out Value);
         }
         private bool GetLargeData(byte[] Paket, out byte[] Value)
         {
            bool Result = false;

            int PacketLength = 0;
            Value = null;
            if (Paket.Length > 5)
            {
               // Length - 7 accounts for STX, the two code characters, the two length bytes, ETX
               // and the checksum. The whole payload is copied, including any ETX bytes inside it.
               PacketLength = Paket.Length - 7;
               Value = new byte[PacketLength];
               for (int i = 0; i < PacketLength; i++)
               {
                  Value[i] = Paket[ACK_LARGE_CNT + i];
               }
               Result = true;
            }
            return Result;
         }

         #endregion Read status
      }
      #endregion

      #region Class ParseData
      /// <summary>
      /// Receive state for one exchange: the byte buffer, the next write index (ActPosition), the
      /// code the reply must echo, a length read from large replies and the time stamp of the first
      /// chunk. Read, ReadBin, ReadLarge and Write create a fresh instance in SetSendMessage, so
      /// its counters never need resetting.
      /// </summary>
      public class ParseData
      {
         private byte[] _Data = new byte[20];
         public byte[] Data
         {
            get { return _Data; }
            set { _Data = value; }
         }

         private int _MaxLength = 0;
         public int MaxLength
         {
            get { return _MaxLength; }
            // Each set replaces the buffer and drops bytes already received. The setter allocates
            // MaxLength - 1 bytes; the two-argument constructor then replaces that with a buffer
            // of exactly MaxLength bytes, which ParseBytes relies on when it writes while
            // ActPosition < MaxLength. Zero or a negative value becomes 1 with a one-byte buffer.
            set
            {
               if (value > 0)
               {
                  _MaxLength = value;
                  _Data = null;
                  _Data = new byte[_MaxLength - 1];
               }
               else
               {
                  _MaxLength = 1;
                  _Data = null;
                  _Data = new byte[1];
               }
            }
         }

         private int _DataLength = 0;
         public int DataLength
         {
            get { return _DataLength; }
            // Non-positive values are ignored. When ReadLarge sets 256 * 0 for a zero high length
            // byte, the previous value (0 on a fresh instance) stays before the low byte is added.
            set { if (value > 0) { _DataLength = value; } }
         }

         private int _ActPosition = 0;
         public int ActPosition
         {
            get { return _ActPosition; }
            set
            {
               // Negative positions are clamped to 0.
               if (value >= 0)
               {
                  _ActPosition = value;
               }
               else
               {
                  _ActPosition = 0;
               }
            }
         }

         private LecomProtocol.Code _Code = new LecomProtocol.Code();
         public LecomProtocol.Code Code
         {
            get { return _Code; }
            // Null is ignored, so Code is never null; ParseByte reads Code.GetBytes to match the
            // echoed code characters.
            set { if (value != null) { _Code = value; } }
         }

         private string Name { get { return "ParseData"; } }

         private bool _IsEmpty = true;
         public bool IsEmpty { get { return _IsEmpty; } }

         private uint _TimeStamp = 0;
         public uint TimeStamp
         {
            get { return _TimeStamp; }
            // Setting a time stamp also marks the data as not empty. Execute(Source, TimeStamp)
            // tests this, so only the first chunk of a reply stamps it.
            set { _TimeStamp = value; _IsEmpty = false; }
         }

         public ParseData() { }

         /// <summary>
         /// Keeps a reference to the given Code rather than a copy, so changing that Code while a
         /// reply is being parsed changes the characters the parser expects. The buffer is
         /// reallocated after the MaxLength setter runs, giving exactly MaxLength bytes.
         /// </summary>
         public ParseData(LecomProtocol.Code Code, int MaxLength)
         {
            this.Code = Code;
            this.MaxLength = MaxLength;
            _Data = new byte[MaxLength];
         }
      }
      #endregion

      #region Class SendMessage
      /// <summary>
      /// Plain carrier used both for outgoing requests, where Data holds the request frame, and for
      /// parsed replies, which use ResultCode, ResultString, ResultInt and ResultArray. Protocol is
      /// fixed, and the defaults are unit "11" and code "00".
      /// </summary>
      public class SendMessage
      {
         private string _Owner = string.Empty;
         public string Owner { get { return _Owner; } set { _Owner = value; } }

         public string Protocol { get { return "StandardLecom"; } }

         private string _Function = "Dummy";
         public string Function { get { return _Function; } set { _Function = value; } }

         private uint _TimeStamp = 0;
         public uint TimeStamp { get { return _TimeStamp; } set { _TimeStamp = value; } }

         private byte[] _Data = new byte[0];
         public byte[] Data
         {
            get { return _Data; }
            // Copies the incoming array element by element, so the caller can reuse its buffer;
            // null is ignored and the previous data stays.
            set
            {
               if (value != null)
               {
                  _Data = new byte[value.Length];
                  for (int i = 0; i < value.Length; i++)
                  {
                     _Data[i] = value[i];
                  }
               }
            }
         }

         private string _UnitId = "11";
         public string UnitId { get { return _UnitId; } set { _UnitId = value; } }

         private string _Code = "00";
         public string Code { get { return _Code; } set { _Code = value; } }

         private int _ResultCode = (int)LecomProtocol.eErrorCode.cNO_ERROR;
         public int ResultCode { get { return _ResultCode; } set { _ResultCode = value; } }

         private string _ResultString = "";
         public string ResultString { get { return _ResultString; } set { _ResultString = value; } }

         private int _ResultInt = (int)LecomProtocol.eErrorCode.cNO_ERROR;
         public int ResultInt { get { return _ResultInt; } set { _ResultInt = value; } }

         private byte[] _ResultArray = null;
         public byte[] ResultArray
         {
            get { return _ResultArray; }
            // Same copy-on-set rule as Data: null keeps the earlier array, so a ReceiveMessage
            // whose result was never set returns null here.
            set
            {
               if (value != null)
               {
                  _ResultArray = new byte[value.Length];
                  for (int i = 0; i < value.Length; i++)
                  {
                     _ResultArray[i] = value[i];
                  }
               }
            }
         }

         public SendMessage() { }
         /// <summary>
         /// Data is assigned through the property, so the given array is copied, and null keeps the
         /// empty default.
         /// </summary>
         public SendMessage(string Owner, string Function, uint TimeStamp, byte[] Data)
         {
            _Owner = Owner;
            _Function = Function;
            _TimeStamp = TimeStamp;
            this.Data = Data;
         }
      }
      #endregion

      #region class Read
      /// <summary>
      /// Runs one read exchange with decimal replies. First SetSendMessage builds the request frame
      /// in SendMessage.Data; then the reply bytes are passed to Execute until it returns something
      /// other than 0. ReceiveMessage then holds the result code, the raw frame and its converted
      /// forms. Calling SetSendMessage again starts a new exchange with a fresh 20-byte buffer.
      /// </summary>
      public class Read
      {
         public string Protocol { get { return "StandardLecom"; } }
         public string Name { get { return "Read"; } }

         private LecomProtocol.ParseData _ParseData = null;

         private LecomProtocol.SendMessage _SendMessage = null;
         public LecomProtocol.SendMessage SendMessage { get { return _SendMessage; } }

         private LecomProtocol.SendMessage _ReceiveMessage = null;
         public LecomProtocol.SendMessage ReceiveMessage { get { return _ReceiveMessage; } }

         public Read() { }

         /// <summary>
         /// Builds a request without touching this instance's state. An invalid Id string leaves
         /// the unit at its default 11, and an invalid code becomes "00", so the frame is six bytes
         /// in every case.
         /// </summary>
         public LecomProtocol.SendMessage MakeSendMessage(string Owner, string Id, string Code)
         {
            if (string.IsNullOrEmpty(Owner))
            {
               Owner = "";
            }
            LecomProtocol.UnitId newId = new LecomProtocol.UnitId(Id);
            LecomProtocol.Code newCode = new LecomProtocol.Code(Code);
            return MakeNewMsg(Owner, newId, newCode);
         }

         /// <summary>
         /// Returns false without changing state when Id or Code is null. Otherwise the request, a
         /// new ParseData of 20 bytes and a ReceiveMessage holding only the header fields are
         /// replaced together, so no bytes from an earlier exchange carry over.
         /// </summary>
         public bool SetSendMessage(string Owner, LecomProtocol.UnitId Id, LecomProtocol.Code Code)
         {
            if (Id == null)
            {
               return false;
            }
            if (Code == null)
            {
               return false;
            }
            _SendMessage = MakeNewMsg(Owner, Id, Code);
            _ParseData = null;
            _ParseData = new LecomProtocol.ParseData(Code, 20);
            _ReceiveMessage = MakeNewMsg(_SendMessage, false);
            return true;
         }

         public bool SetSendMessage(LecomProtocol.SendMessage Message)
         {
            if (Message == null)
            {
               return false;
            }
            // The code is rebuilt from Message.Code, so an invalid code string makes the parser
            // expect "00". The stored request copies only Owner, Function, UnitId and Code, and
            // its Data stays empty because MakeNewMsg is called with AddData false.
            LecomProtocol.Code Code = new LecomProtocol.Code(Message.Code);
            _SendMessage = MakeNewMsg(Message, false);
            _ParseData = null;
            _ParseData = new LecomProtocol.ParseData(Code, 20);
            _ReceiveMessage = MakeNewMsg(_SendMessage, false);
            return true;
         }

         private LecomProtocol.SendMessage MakeNewMsg(string Owner, LecomProtocol.UnitId Id, LecomProtocol.Code Code)
         {
            LecomProtocol.SendMessage NewMsg = new LecomProtocol.SendMessage();
            NewMsg.Owner = Owner;
            // Function is set to this class's Name, and TimeStamp stays 0 until a reply sets it.
            NewMsg.Function = Name;
            NewMsg.UnitId = Id.Id;
            NewMsg.Code = Code.Value;
            NewMsg.TimeStamp = 0;
            NewMsg.Data = GetSendMsg(Id, Code);
            return NewMsg;
         }
         /// <summary>
         /// Copies header fields only; Data is copied when AddData is true, and the result fields
         /// keep their defaults.
         /// </summary>
         private LecomProtocol.SendMessage MakeNewMsg(LecomProtocol.SendMessage Source, bool AddData)
         {
            LecomProtocol.SendMessage NewMsg = new LecomProtocol.SendMessage();
            NewMsg.Owner = Source.Owner;
            NewMsg.Function = Source.Function;
            NewMsg.UnitId = Source.UnitId;
            NewMsg.Code = Source.Code;
            NewMsg.TimeStamp = 0;
            if (AddData)
            {
               NewMsg.Data = Source.Data;
            }
            return NewMsg;
         }

         /// <summary>
         /// Request layout: EOT, the two ASCII address digits, the two code characters, ENQ. Unit
         /// 11 and code "10" give EOT '1' '1' '1' '0' ENQ. A single byte is returned when an
         /// argument is null: ETX when both are null, SOH when only Id is null and STX when only
         /// Code is null.
         /// </summary>
         private byte[] GetSendMsg(LecomProtocol.UnitId Id, LecomProtocol.Code Code)
         {
            byte[] Result = new byte[1];
            if (Id == null && Code == null)
            {
               Result[0] = (byte)ETX;
               return Result;
            }

            if (Id == null)
            {
               Result[0] = (byte)SOH;
               return Result;
            }
            if (Code == null)
            {
               Result[0] = (byte)STX;
               return Result;
            }

            Result = new byte[6];
            Result[0] = (byte)EOT;
            Result[1] = Id.GetBytes[0];
            Result[2] = Id.GetBytes[1];
            Result[3] = Code.GetBytes[0];
            Result[4] = Code.GetBytes[1];
            Result[5] = (byte)ENQ;

            return Result;
         }

         public int Execute(byte[] Source, uint TimeStamp)
         {
            // Only the first chunk of a reply sets the time stamp. This line reads _ParseData
            // outside any try block, so SetSendMessage must be called first or a
            // NullReferenceException reaches the caller.
            if (_ParseData.IsEmpty)
            {
               _ParseData.TimeStamp = TimeStamp;
            }
            return Execute(Source);
         }
         /// <summary>
         /// A negative result means the frame was rejected and ReceiveMessage already holds the
         /// error. 0 means more bytes are needed. Any other result means the complete frame has
         /// been checked, and the return is 1 or a checksum or length error. Exceptions are
         /// swallowed, leaving the last assigned result, or cERROR_UNKOWN if none was assigned.
         /// </summary>
         public int Execute(byte[] Source)
         {
            int Result = (int)eErrorCode.cERROR_UNKOWN;
            try
            {
               Result = ParseBytes(Source);
               if (Result < 0)
               {
                  // Error
                  SetResultMsg(_ParseData, Result);
               }
               else
               {
                  if (Result == (int)eErrorCode.cNO_ERROR)
                  {
                     // no Error; all data are not received
                  }
                  else
                  {
                     // ParseBytes reports 1 when the byte after ETX arrives; that byte is the
                     // checksum, which Checking compares.
                     Result = Checking(_ParseData);
                     SetResultMsg(_ParseData, Result);
                  }
               }
            }
            catch (Exception e)
            {
               string Error = e.Message;
            }
            return Result;
         }

         /// <summary>
         /// Copies Data[0] through Data[ActPosition] inclusive. After a completed frame,
         /// ActPosition is the checksum index, so the whole frame is copied. After a rejected byte,
         /// ParseBytes has already advanced past it, so one slot beyond the bad byte is included as
         /// well. The conversions also run on error frames and fall back to their defaults when the
         /// length is outside 6–19.
         /// </summary>
         private void SetResultMsg(LecomProtocol.ParseData Source, int ErrorCode)
         {
            _ReceiveMessage.ResultCode = ErrorCode;
            _ReceiveMessage.TimeStamp = Source.TimeStamp;

            byte[] Data = new byte[Source.ActPosition + 1];
            for (int i = 0; i <= Source.ActPosition; i++)
            {
               Data[i] = Source.Data[i];
            }
            _ReceiveMessage.Data = Data;
            _ReceiveMessage.ResultString = ConvertToString(Data);
            _ReceiveMessage.ResultInt = ConvertToInt(Data);
            _ReceiveMessage.ResultArray = ConvertToBytes(Data);
         }

         /// <summary>
         /// The checksum is the XOR of every byte after STX, up to and including ETX. A checksum
         /// index below 5 fails the length test: an empty reply STX '1' '0' ETX BCC puts it at 4.
         /// Example: code "10" with data '5' gives 0x31 ^ 0x30 ^ 0x35 ^ 0x03 = 0x37, so the frame
         /// STX '1' '0' '5' ETX '7' passes.
         /// </summary>
         private int Checking(LecomProtocol.ParseData Source)
         {
            int Result = (int)eErrorCode.cNO_ERROR;
            int LastPos = Source.ActPosition;
            byte BCC = 0;

            if (LastPos < 5)
            {
               // Incorrect packet length
               Result = (int)eErrorCode.cERROR_INCORRECT_PACKET_LENGTH;
            }
            else
            {
               for (int i = 1; i <= LastPos - 1; i++)
               {
                  BCC ^= Source.Data[i];
               }

               if (Source.Data[LastPos] != BCC)
               {
                  // checksum is incorrect
                  Result = (int)eErrorCode.cERROR_INCORRECT_BCC;
               }
               else
               {
                  Result = (int)eErrorCode.cSUCCSESSFUL;
               }
            }
            return Result;
         }

         /// <summary>
         /// Consumes the chunk byte by byte, storing each byte at ActPosition before ParseByte
         /// inspects it, so ParseByte can look back at earlier bytes. A rejected byte still
         /// advances ActPosition and stops the loop. A completing byte does not advance it, so
         /// ActPosition ends on the checksum. The rest of the chunk is dropped in both cases. An
         /// empty chunk returns 0.
         /// </summary>
         private int ParseBytes(byte[] Source)
         {
            int Result = (int)eErrorCode.cNO_ERROR;

            try
            {
               if (Source.Length > 0)
               {
                  for (int a = Source.GetLowerBound(0); a <= Source.GetUpperBound(0); a++)
                  {
                     if (_ParseData.ActPosition < _ParseData.MaxLength)
                     {
                        _ParseData.Data[_ParseData.ActPosition] = Source[a];
                        Result = ParseByte(Source[a]);

                        if (Result < 0)
                        {
                           _ParseData.ActPosition++;
                           // Setting the index past the upper bound ends the for loop after this
                           // pass.
                           a = Source.GetUpperBound(0) + 1;
                        }
                        else
                        {
                           if (Result == (int)eErrorCode.cNO_ERROR)
                           {
                              _ParseData.ActPosition++;
                           }
                           else
                           {
                              // Any positive ParseByte result is reduced to 1 before Execute sees
                              // it.
                              Result = 1;
                              a = Source.GetUpperBound(0) + 1;
                           }
                        }
                     }
                     else
                     {
                        // The buffer is full, so the remaining bytes are dropped and the chunk
                        // fails.
                        a = Source.GetUpperBound(0) + 1;
                        Result = (int)eErrorCode.cERROR_UNKOWN;
                     }
                  }
               }
            }
            catch (Exception e)
            {
               string Error = e.Message;
               Result = (int)eErrorCode.cERROR_UNKOWN;
            }
            return Result;
         }

         /// <summary>
         /// Checks a byte by its position. Index 0 must be STX, indexes 1 and 2 must equal the
         /// expected code characters, and an EOT at index 3 is reported as cERROR_UNKNOWN_CODE.
         /// From index 4 on, the frame is complete when the previous byte is ETX, and the current
         /// byte is taken as the checksum. Example: STX '1' '0' '4' '2' ETX BCC completes at index
         /// 6.
         /// </summary>
         private int ParseByte(byte ActByte)
         {
            int Result = (int)eErrorCode.cNO_ERROR;
            try
            {
               switch (_ParseData.ActPosition)
               {
                  case ACK_STX:    // STX
                        if (ActByte != STX)
                        {
                           Result = (int)eErrorCode.cERROR_NO_STX;
                        }
                     break;
                  case ACK_CODE_CNT_HIGH:    // Code High
                        if (ActByte != _ParseData.Code.GetBytes[0])
                        {
                           Result = (int)eErrorCode.cERROR_NO_CODE_HIGH_NIBBLE;
                        }
                     break;
                  case ACK_CODE_CNT_LOW:   // Code Low
                        if (ActByte != _ParseData.Code.GetBytes[1])
                        {
                           Result = (int)eErrorCode.cERROR_NO_CODE_LOW_NIBBLE;
                        }
                     break;
                  case ACK_ADR_CNT_0:   // first data byte
                        if (ActByte == EOT)
                        {
                           Result = (int)eErrorCode.cERROR_UNKNOWN_CODE;
                        }
                     break;
                  default:
                        // Index 3 never reaches this test, so an ETX there (an empty payload) is
                        // noticed one byte later at index 4, and Checking then rejects the length.
                        if (_ParseData.Data[_ParseData.ActPosition - 1] == ETX)
                        {
                           // Is ETX
                           Result = (int)eErrorCode.cSUCCSESSFUL;
                        }
                     break;
               }
            }
            catch (Exception e)
            {
               string Error = e.Message;
               Result = (int)eErrorCode.cERROR_UNKOWN;
            }
            return Result;
         }
         #region Converting
         #region Read status

         /// <summary>
         /// Returns 0 when the frame length is outside 6–19, so 0 can mean either a zero reading or
         /// no conversion.
         /// </summary>
         private int ConvertToInt(byte[] Paket)
         {
            int Value = 0;
            if (ConvertTo(Paket, out Value))
            {
               return Value;
            }
            return 0;
         }
         private bool ConvertTo(byte[] Paket, out int Value)
         {
            Value = int.MinValue;
            if (Paket == null)
            {
               return false;
            }
            return GetData(Paket, out Value);
         }
         /// <summary>
         /// Same rule as Converter's int conversion: an optional sign at index 3, then digits up to
         /// ETX, multiplying by ten except after the digit at Length - 3. SetResultMsg passes a
         /// frame that ends with the checksum, which puts ETX at Length - 2.
         /// </summary>
         private bool GetData(byte[] Paket, out int Value)
         {
            bool Result = false;

            int Sign;
            int Temp = 0;
            int ActPos = 3;

            Value = int.MinValue;

            if (Paket.Length > 5
                 && Paket.Length < 20)
            {
               if (Paket[ActPos] == '-')
               {
                  Sign = -1;
               }
               else
               {
                  Sign = 1;
               }

               if (Paket[ActPos] == '-')
               {
                  ActPos++;
               }

               if (Paket[ActPos] == '+')
               {
                  ActPos++;
               }

               while (Paket[ActPos] != ETX)
               {
                  Temp += (Paket[ActPos] - 48);

                  if (ActPos < Paket.Length - 3)
                  {
                     Temp *= 10;
                  }
                  ActPos++;
               }

               Value = Sign * Temp;
               Result = true;
            }
            return Result;
         }

         private string ConvertToString(byte[] Paket)
         {
            string Value = "";
            if (ConvertTo(Paket, out Value))
            {
               return Value;
            }
            return "";
         }
         private bool ConvertTo(byte[] Paket, out string Value)
         {
            Value = "";
            if (Paket == null)
            {
               return false;
            }
            return GetData(Paket, out Value);
         }
         /// <summary>
         /// Collects characters from index 3 up to ETX; the ActPos &lt; 20 bound matches the
         /// 20-byte buffer that SetSendMessage allocates.
         /// </summary>
         private bool GetData(byte[] Paket, out string Value)
         {
            bool Result = false;

            int ActPos = 3;
            Value = "";

            if (Paket.Length > 5 && Paket.Length < 20)
            {
               while (Paket[ActPos] != ETX && ActPos < 20)
               {
                  Value += ((char)Paket[ActPos]).ToString();
                  ActPos++;
               }
               Result = true;
            }
            return Result;
         }

         private byte[] ConvertToBytes(byte[] Paket)
         {
            byte[] Value;
            if (ConvertTo(Paket, out Value))
            {
               return Value;
            }
            return null; 
         }
         private bool ConvertTo(byte[] Paket, out byte[] Value)
         {
            Value = null;
            if (Paket == null)
            {
               return false;
            }
            return GetData(Paket, out Value);
         }
         /// <summary>
         /// Length - 5 bytes from index 3 are the payload without ETX and checksum.
         /// </summary>
         private bool GetData(byte[] Paket, out byte[] Value)
         {
            bool Result = false;

            int PacketLength = 0;
            Value = null;
            if (Paket.Length > 5 && Paket.Length < 20)
            {
               PacketLength = Paket.Length - 5;
               Value = new byte[PacketLength];
               for (int i = 0; i < PacketLength; i++)
               {
                  Value[i] = Paket[ACK_CODE_CNT + i];
               }
               Result = true;
            }
            return Result;
         }

         #endregion Read status

         #endregion Converting

      }
      #endregion

      #region Class ReadBin
      /// <summary>
      /// Runs a read exchange whose reply carries hex digits after an 'H' at index 3. The call
      /// order and chunk handling match Read, but Checking accepts only 8- or 10-byte frames (two
      /// or four digits), and the converted results are filled only on success.
      /// </summary>
      public class ReadBin
      {
         public string Protocol { get { return "StandardLecom"; } }
         public string Name { get { return "ReadBin"; } }

         private LecomProtocol.ParseData _ParseData = null;

         private LecomProtocol.SendMessage _SendMessage = null;
         public LecomProtocol.SendMessage SendMessage { get { return _SendMessage; } }

         private LecomProtocol.SendMessage _ReceiveMessage = null;
         public LecomProtocol.SendMessage ReceiveMessage { get { return _ReceiveMessage; } }

         public ReadBin() { }

         public LecomProtocol.SendMessage MakeSendMessage(string Owner, string Id, string Code)
         {
            if (string.IsNullOrEmpty(Owner))
            {
               Owner = "";
            }
            LecomProtocol.UnitId newId = new LecomProtocol.UnitId(Id);
            LecomProtocol.Code newCode = new LecomProtocol.Code(Code);
            return MakeNewMsg(Owner, newId, newCode);
         }
         public bool SetSendMessage(string Owner, LecomProtocol.UnitId Id, LecomProtocol.Code Code)
         {
            if (Id == null)
            {
               return false;
            }
            if (Code == null)
            {
               return false;
            }
            // Replaces the request, the 20-byte ParseData and the header-only ReceiveMessage
            // together, exactly as Read.SetSendMessage does.
            _SendMessage = MakeNewMsg(Owner, Id, Code);
            _ParseData = null;
            _ParseData = new LecomProtocol.ParseData(Code, 20);
            _ReceiveMessage = MakeNewMsg(_SendMessage, false);
            return true;
         }

         public bool SetSendMessage(LecomProtocol.SendMessage Message)
         {
            if (Message == null)
            {
               return false;
            }
            LecomProtocol.Code Code = new LecomProtocol.Code(Message.Code);
            _SendMessage = MakeNewMsg(Message, false);
            _ParseData = null;
            _ParseData = new LecomProtocol.ParseData(Code, 20);
            _ReceiveMessage = MakeNewMsg(_SendMessage, false);
            return true;
         }

         private LecomProtocol.SendMessage MakeNewMsg(string Owner, LecomProtocol.UnitId Id, LecomProtocol.Code Code)
         {
            LecomProtocol.SendMessage NewMsg = new LecomProtocol.SendMessage();
            NewMsg.Owner = Owner;
            NewMsg.Function = Name;
            NewMsg.UnitId = Id.Id;
            NewMsg.Code = Code.Value;
            NewMsg.TimeStamp = 0;
            NewMsg.Data = GetSendMsg(Id, Code);
            return NewMsg;
         }
         private LecomProtocol.SendMessage MakeNewMsg(LecomProtocol.SendMessage Source, bool AddData)
         {
            LecomProtocol.SendMessage NewMsg = new LecomProtocol.SendMessage();
            NewMsg.Owner = Source.Owner;
            NewMsg.Function = Source.Function;
            NewMsg.UnitId = Source.UnitId;
            NewMsg.Code = Source.Code;
            NewMsg.TimeStamp = 0;
            if (AddData)
            {
               NewMsg.Data = Source.Data;
            }
            return NewMsg;
         }

         /// <summary>
         /// The request bytes are identical to Read's (EOT, address digits, code characters, ENQ);
         /// the two classes differ in how the reply is parsed and in the Function name.
         /// </summary>
         private byte[] GetSendMsg(LecomProtocol.UnitId Id, LecomProtocol.Code Code)
         {
            byte[] Result = new byte[1];
            if (Id == null && Code == null)
            {
               Result[0] = (byte)ETX;
               return Result;
            }

            if (Id == null)
            {
               Result[0] = (byte)SOH;
               return Result;
            }
            if (Code == null)
            {
               Result[0] = (byte)STX;
               return Result;
            }

            Result = new byte[6];
            Result[0] = (byte)EOT;
            Result[1] = Id.GetBytes[0];
            Result[2] = Id.GetBytes[1];
            Result[3] = Code.GetBytes[0];
            Result[4] = Code.GetBytes[1];
            Result[5] = (byte)ENQ;

            return Result;
         }

         public int Execute(byte[] Source, uint TimeStamp)
         {
            // As in Read, only the first chunk sets the time stamp, and SetSendMessage must come
            // first.
            if (_ParseData.IsEmpty)
            {
               _ParseData.TimeStamp = TimeStamp;
            }
            return Execute(Source);
         }
         /// <summary>
         /// Same outcome rules as Read.Execute; a checked frame returns 1, cERROR_INCORRECT_BCC or
         /// cERROR_NUMBER_OF_CHAR.
         /// </summary>
         public int Execute(byte[] Source)
         {
            int Result = (int)eErrorCode.cERROR_UNKOWN;
            try
            {
               Result = ParseBytes(Source);
               if (Result < 0)
               {
                  // Error
                  SetResultMsg(_ParseData, Result);
               }
               else
               {
                  if (Result == (int)eErrorCode.cNO_ERROR)
                  {
                     // no Error; all data are not received
                  }
                  else
                  {
                     Result = Checking(_ParseData);
                     SetResultMsg(_ParseData, Result);
                  }
               }
            }
            catch (Exception e)
            {
               string Error = e.Message;
            }
            return Result;
         }

         /// <summary>
         /// The raw frame is copied every time. The converted results are set only when ErrorCode
         /// is cSUCCSESSFUL, so after a failure they keep the defaults of a fresh ReceiveMessage:
         /// an empty string, 0 and null.
         /// </summary>
         private void SetResultMsg(LecomProtocol.ParseData Source, int ErrorCode)
         {
            _ReceiveMessage.ResultCode = ErrorCode;
            _ReceiveMessage.TimeStamp = Source.TimeStamp;

            byte[] Data = new byte[Source.ActPosition + 1];
            for (int i = 0; i <= Source.ActPosition; i++)
            {
               Data[i] = Source.Data[i];
            }
            _ReceiveMessage.Data = Data;

            if (ErrorCode == (int)eErrorCode.cSUCCSESSFUL)
            {
               // Successfull
               _ReceiveMessage.ResultString = ConvertToString(Data);
               _ReceiveMessage.ResultInt = ConvertToInt(Data);
               _ReceiveMessage.ResultArray = ConvertToBytes(Data, Source.ActPosition + 1);
            }
         }

         /// <summary>
         /// Only a checksum at index 7 or 9 is accepted, meaning STX, two code characters, 'H', two
         /// or four hex digits, ETX and then the checksum. The checksum rule is the same XOR from
         /// index 1 through ETX.
         /// </summary>
         private int Checking(LecomProtocol.ParseData Source)
         {
            int Result = (int)eErrorCode.cNO_ERROR;
            int LastPos = Source.ActPosition;
            byte BCC = 0;

            if (LastPos == 7 || LastPos == 9)
            {
               for (int i = 1; i <= LastPos - 1; i++)
               {
                  BCC ^= Source.Data[i];
               }

               if (Source.Data[LastPos] != BCC)
               {
                  // checksum is incorrect
                  Result = (int)eErrorCode.cERROR_INCORRECT_BCC;
               }
               else
               {
                  Result = (int)eErrorCode.cSUCCSESSFUL;
               }
            }
            else
            {
               // Incorrect number of characters
               Result = (int)eErrorCode.cERROR_NUMBER_OF_CHAR;
            }
            return Result;
         }

         /// <summary>
         /// Same chunk handling as Read.ParseBytes.
         /// </summary>
         private int ParseBytes(byte[] Source)
         {
            int Result = (int)eErrorCode.cNO_ERROR;

            try
            {
               if (Source.Length > 0)
               {
                  for (int a = Source.GetLowerBound(0); a <= Source.GetUpperBound(0); a++)
                  {
                     if ((_ParseData.ActPosition < _ParseData.MaxLength))
                     {
                        _ParseData.Data[_ParseData.ActPosition] = Source[a];
                        Result = ParseByte(Source[a]);

                        if (Result < 0)
                        {
                           _ParseData.ActPosition++;
                           a = Source.GetUpperBound(0) + 1;
                        }
                        else
                        {
                           if (Result == (int)eErrorCode.cNO_ERROR)
                           {
                              _ParseData.ActPosition++;
                           }
                           else
                           {
                              Result = 1;
                              a = Source.GetUpperBound(0) + 1;
                           }
                        }
                     }
                     else
                     {
                        a = Source.GetUpperBound(0) + 1;
                        Result = (int)eErrorCode.cERROR_UNKOWN;
                     }
                  }
               }
            }
            catch (Exception e)
            {
               string Error = e.Message;
               Result = (int)eErrorCode.cERROR_UNKOWN;
            }
            return Result;
         }

         private int ParseByte(byte ActByte)
         {
            int Result = (int)eErrorCode.cNO_ERROR;
            try
            {
               switch (_ParseData.ActPosition)
               {
                  case ACK_STX:    // STX
                        if (ActByte != STX)
                        {
                           Result = (int)eErrorCode.cERROR_NO_STX;
                        }
                     break;
                  case ACK_CODE_CNT_HIGH:    // Code High
                        if (ActByte != _ParseData.Code.GetBytes[0])
                        {
                           Result = (int)eErrorCode.cERROR_NO_CODE_HIGH_NIBBLE;
                        }
                     break;
                  case ACK_CODE_CNT_LOW:   // Code Low
                        if (ActByte != _ParseData.Code.GetBytes[1])
                        {
                           Result = (int)eErrorCode.cERROR_NO_CODE_LOW_NIBBLE;
                        }
                     break;
                  // An EOT at index 3 also fails the 'H' test that follows, so it ends as
                  // cERROR_READ_STATUS.
                  case ACK_ADR_CNT_0:   // hexadecimal marker
                        if (ActByte == EOT)
                        {
                           Result = (int)eErrorCode.cERROR_UNKNOWN_CODE;
                        }
                        if (ActByte != 'H')
                        {
                           Result = (int)eErrorCode.cERROR_READ_STATUS;
                        }
                     break;
                  default:
                        if (_ParseData.Data[_ParseData.ActPosition - 1] == ETX)
                        {
                           // Is ETX
                           Result = (int)eErrorCode.cSUCCSESSFUL;
                        }
                     break;
               }
            }
            catch (Exception e)
            {
               string Error = e.Message;
               Result = (int)eErrorCode.cERROR_UNKOWN;
            }
            return Result;
         }

         #region Converting
         #region Read status

         /// <summary>
         /// Null gives int.MinValue. Otherwise the value from GetIntData is returned even when that
         /// method reports a bad digit, so a partial value can come back.
         /// </summary>
         private int ConvertToInt(byte[] Paket)
         {
            if (Paket == null)
            {
               return int.MinValue;
            }
            int Value = int.MinValue;
            GetIntData(Paket, out Value);
            return Value;
         }

         /// <summary>
         /// Reads hex digits forward from index 4 up to ETX, shifting the sum by one hex place per
         /// digit. Example: "00FF" gives 0, 0, 15 and then 255. No 16-bit sign folding is done, so
         /// "FFFE" gives 65534, unlike Converter.ConvertToBin. A lowercase digit stops the walk
         /// with false.
         /// </summary>
         private bool GetIntData(byte[] Paket, out int Value)
         {
            int Temp = 0;
            int ActPos = ACK_BIN;
            Value = 0;
            while (Paket[ActPos] != ETX)
            {
               if (ParseHexByte(Paket[ActPos], out Temp))
               {
                  Value = Value * 16 + Temp;
                  ActPos++;
               }
               else
               {
                  return false;
               }
            }
            return true;
         }

         /// <summary>
         /// Decodes each byte from index 3 up to ETX with UTF-7, one byte at a time, and stops at
         /// MaxLength. The text therefore includes the 'H' marker, for example "H00FF".
         /// </summary>
         private string ConvertToString(byte[] Paket)
         {
            string Value = "";

            if (Paket == null)
            {
               return Value;
            }

            int ActPos = 3;
            while (Paket[ActPos] != ETX && ActPos < _ParseData.MaxLength)
            {
               Value += System.Text.Encoding.UTF7.GetString(Paket, ActPos, 1);
               ActPos++;
            }

            return Value;
         }

         /// <summary>
         /// lenght is ActPosition + 1, the whole frame length. For 8 bytes, indexes 3–5 ('H' and
         /// two digits) are returned; for 10 bytes, indexes 3–7. Any other length gives a single
         /// 0xFF byte.
         /// </summary>
         private byte[] ConvertToBytes(byte[] Data, int lenght)
         {
            byte[] Result;

            if (lenght == 8)
            {
               Result = new byte[3];
               Result[0] = Data[3];
               Result[1] = Data[4];
               Result[2] = Data[5];
            }
            else if (lenght == 10)
            {
               Result = new byte[5];
               Result[0] = Data[3];
               Result[1] = Data[4];
               Result[2] = Data[5];
               Result[3] = Data[6];
               Result[4] = Data[7];
            }
            else
            {
               Result = new byte[1];
               Result[0] = 0xFF;
            }
            return Result;
         }

         /// <summary>
         /// Maps '0'–'9' to 0–9 and 'A'–'F' to 10–15; any other byte, lowercase included, gives
         /// false and int.MinValue.
         /// </summary>
         private bool ParseHexByte(byte Source, out int Value)
         {
            // 0 - 9
            if (48 <= Source && Source <= 57)
            {
               Value = Source - 48;
               return true;
            }
            // A - F
            if (65 <= Source && Source <= 70)
            {
               Value = Source - 65 + 10;
               return true;
            }
            Value = int.MinValue;
            return false;
         }

         /// <summary>
         /// Returns the byte's decimal value as text, not the character: 'A' (65) gives "65".
         /// </summary>
         private bool ParseHexByte(byte Source, out string Value)
         {
            // 0 - 9
            if (48 <= Source && Source <= 57)
            {
               Value = Source.ToString();
               return true;
            }
            // A - F
            if (65 <= Source && Source <= 70)
            {
               Value = Source.ToString();
               return true;
            }
            Value = "";
            return false;
         }
         #endregion
         #endregion
      }
      #endregion

      #region class ReadLarge
      /// <summary>
      /// Runs a read exchange for variable-length replies whose payload length is given in bytes 3
      /// and 4. Unlike Read, the end of the frame is found by counting bytes from that length, so
      /// the payload may contain ETX. The receive buffer defaults to 10 KiB and can be changed
      /// through the four-argument SetSendMessage.
      /// </summary>
      private class ReadLarge
      {
         public string Protocol { get { return "StandardLecom"; } }
         public string Name { get { return "ReadLarge"; } }

         private LecomProtocol.ParseData _ParseData = null;

         private LecomProtocol.SendMessage _SendMessage = null;
         public LecomProtocol.SendMessage SendMessage { get { return _SendMessage; } }

         private LecomProtocol.SendMessage _ReceiveMessage = null;
         public LecomProtocol.SendMessage ReceiveMessage { get { return _ReceiveMessage; } }

         /// <summary>
         /// Receive buffer size in bytes; once changed by SetSendMessage, it stays changed for
         /// later exchanges on this instance.
         /// </summary>
         private int _BufferLength = 10 * 1024;
         public int BufferLength { get { return _BufferLength; } }

         public ReadLarge() { }

         public LecomProtocol.SendMessage MakeSendMessage(string Owner, string Id, string Code)
         {
            if (string.IsNullOrEmpty(Owner))
            {
               Owner = "";
            }
            LecomProtocol.UnitId newId = new LecomProtocol.UnitId(Id);
            LecomProtocol.Code newCode = new LecomProtocol.Code(Code);
            return MakeNewMsg(Owner, newId, newCode);
         }

         public bool SetSendMessage(string Owner, LecomProtocol.UnitId Id, LecomProtocol.Code Code)
         {
            if (Id == null)
            {
               return false;
            }
            if (Code == null)
            {
               return false;
            }
            _SendMessage = MakeNewMsg(Owner, Id, Code);
            _ParseData = null;
            _ParseData = new LecomProtocol.ParseData(Code, _BufferLength);
            _ReceiveMessage = MakeNewMsg(_SendMessage, false);
            return true;
         }

         public bool SetSendMessage(string Owner, LecomProtocol.UnitId Id, LecomProtocol.Code Code, int BufferLength)
         {
            if (Id == null)
            {
               return false;
            }
            if (Code == null)
            {
               return false;
            }
            _SendMessage = MakeNewMsg(Owner, Id, Code);
            _ParseData = null;
            // A non-positive BufferLength keeps the current size.
            if (BufferLength > 0)
            {
               _BufferLength = BufferLength;
            }
            _ParseData = new LecomProtocol.ParseData(Code, _BufferLength);
            _ReceiveMessage = MakeNewMsg(_SendMessage, false);
            return true;
         }

         private LecomProtocol.SendMessage MakeNewMsg(string Owner, LecomProtocol.UnitId Id, LecomProtocol.Code Code)
         {
            LecomProtocol.SendMessage NewMsg = new LecomProtocol.SendMessage();
            NewMsg.Owner = Owner;
            NewMsg.Function = Name;
            NewMsg.UnitId = Id.Id;
            NewMsg.Code = Code.Value;
            NewMsg.TimeStamp = 0;
            NewMsg.Data = GetSendMsg(Id, Code);
            return NewMsg;
         }
         private LecomProtocol.SendMessage MakeNewMsg(LecomProtocol.SendMessage Source, bool AddData)
         {
            LecomProtocol.SendMessage NewMsg = new LecomProtocol.SendMessage();
            NewMsg.Owner = Source.Owner;
            NewMsg.Function = Source.Function;
            NewMsg.UnitId = Source.UnitId;
            NewMsg.Code = Source.Code;
            NewMsg.TimeStamp = 0;
            if (AddData)
            {
               NewMsg.Data = Source.Data;
            }
            return NewMsg;
         }

         private byte[] GetSendMsg(LecomProtocol.UnitId Id, LecomProtocol.Code Code)
         {
            byte[] Result = new byte[1];
            if (Id == null && Code == null)
            {
               Result[0] = (byte)ETX;
               return Result;
            }

            if (Id == null)
            {
               Result[0] = (byte)SOH;
               return Result;
            }
            if (Code == null)
            {
               Result[0] = (byte)STX;
               return Result;
            }

            Result = new byte[6];
            Result[0] = (byte)EOT;
            Result[1] = Id.GetBytes[0];
            Result[2] = Id.GetBytes[1];
            Result[3] = Code.GetBytes[0];
            Result[4] = Code.GetBytes[1];
            Result[5] = (byte)ENQ;

            return Result;
         }

         public int Execute(byte[] Source, uint TimeStamp)
         {
            if (_ParseData.IsEmpty)
            {
               _ParseData.TimeStamp = TimeStamp;
            }
            return Execute(Source);
         }
         /// <summary>
         /// Same outcome rules as Read.Execute. A finished frame returns 1, or Checking's
         /// cERROR_NO_ETX, cERROR_INCORRECT_BCC or cERROR_INCORRECT_PACKET_LENGTH.
         /// </summary>
         public int Execute(byte[] Source)
         {
            int Result = (int)eErrorCode.cERROR_UNKOWN;
            try
            {
               Result = ParseBytes(Source);

               if (Result < 0)
               {
                  // Error
                  SetResultMsg(_ParseData, Result);
               }
               else
               {
                  if (Result == (int)eErrorCode.cNO_ERROR)
                  {
                     // no Error; all data are not received
                  }
                  else
                  {
                     Result = Checking(_ParseData);
                     SetResultMsg(_ParseData, Result);
                  }
               }

            }
            catch (Exception e)
            {
               string Error = e.Message;
            }
            return Result;
         }

         /// <summary>
         /// Copies the frame through the checksum. ResultString and ResultArray hold the payload
         /// from index 5, and ResultInt is set to 0 in every case.
         /// </summary>
         private void SetResultMsg(LecomProtocol.ParseData Source, int ErrorCode)
         {
            _ReceiveMessage.ResultCode = ErrorCode;
            _ReceiveMessage.TimeStamp = Source.TimeStamp;
            byte[] Data = new byte[Source.ActPosition + 1];
            for (int i = 0; i <= Source.ActPosition; i++)
            {
               Data[i] = Source.Data[i];
            }
            _ReceiveMessage.Data = Data;
            _ReceiveMessage.ResultString = GetLargeString(Data);
            _ReceiveMessage.ResultArray = GetLargeByteArray(Data);
            _ReceiveMessage.ResultInt = 0;
         }

         /// <summary>
         /// Checks that the byte before the checksum is ETX, then applies the same XOR over indexes
         /// 1 up to ETX, which here includes both length bytes. Example: code "10", length bytes
         /// 0x00 0x01 and payload 'A' give 0x31 ^ 0x30 ^ 0x00 ^ 0x01 ^ 0x41 ^ 0x03 = 0x42, so the
         /// frame ends ETX 'B' with the checksum at index 7.
         /// </summary>
         private int Checking(LecomProtocol.ParseData Source)
         {
            int Result = (int)eErrorCode.cNO_ERROR;
            byte last = (byte)ETX;
            int LastPos = Source.ActPosition;
            byte BCC = 0;

            if (LastPos < 5)
            {
               // Incorrect packet length
               Result = (int)eErrorCode.cERROR_INCORRECT_PACKET_LENGTH;
            }
            else
            {
               if (Source.Data[Source.ActPosition - 1] != last)
               {
                  // Test whether we could achieve the last byte
                  Result = (int)eErrorCode.cERROR_NO_ETX;
               }
               else
               {
                  for (int i = 1; i <= LastPos - 1; i++)
                  {
                     BCC ^= Source.Data[i];
                  }

                  if (Source.Data[LastPos] != BCC)
                  {
                     // checksum is incorrect
                     Result = (int)eErrorCode.cERROR_INCORRECT_BCC;
                  }
                  else
                  {
                     Result = (int)eErrorCode.cSUCCSESSFUL;
                  }
               }
            }
            return Result;
         }

         /// <summary>
         /// Same chunk handling as Read.ParseBytes, but the limit is _BufferLength, so a reply
         /// longer than the buffer ends with cERROR_UNKOWN.
         /// </summary>
         private int ParseBytes(byte[] Source)
         {
            int Result = (int)eErrorCode.cNO_ERROR;

            try
            {
               if (Source.Length > 0)
               {
                  for (int a = Source.GetLowerBound(0); a <= Source.GetUpperBound(0); a++)
                  {
                     if ((_ParseData.ActPosition < _ParseData.MaxLength))
                     {
                        _ParseData.Data[_ParseData.ActPosition] = Source[a];
                        Result = ParseByte(Source[a]);

                        if (Result < 0)
                        {
                           _ParseData.ActPosition++;
                           a = Source.GetUpperBound(0) + 1;
                        }
                        else
                        {
                           if (Result == (int)eErrorCode.cNO_ERROR)
                           {
                              _ParseData.ActPosition++;
                           }
                           else
                           {
                              Result = 1;
                              a = Source.GetUpperBound(0) + 1;
                           }
                        }
                     }
                     else
                     {
                        a = Source.GetUpperBound(0) + 1;
                        Result = (int)eErrorCode.cERROR_UNKOWN;
                     }
                  }
               }
            }
            catch (Exception e)
            {
               string Error = e.Message;
               Result = (int)eErrorCode.cERROR_UNKOWN;
            }
            return Result;
         }

         /// <summary>
         /// Indexes 3 and 4 give the payload length, high byte first: 0x01 then 0x2C give 256 + 44
         /// = 300. With ACK_LARGE_CNT = 5, ETX must sit at DataLength + 5 and the checksum at
         /// DataLength + 6, where 1 is returned. Example: DataLength 3 puts the payload at 5–7, ETX
         /// at 8 and the checksum at 9. Bytes in between are not inspected, so an ETX inside the
         /// payload does not end the frame.
         /// </summary>
         private int ParseByte(byte ActByte)
         {
            int Result = (int)eErrorCode.cNO_ERROR;
            byte etx = (byte)ETX;
            byte stx = (byte)STX;

            try
            {
               switch (_ParseData.ActPosition)
               {
                  case ACK_STX:    // STX
                        if (ActByte != stx)
                        {
                           Result = (int)eErrorCode.cERROR_NO_STX;
                        }
                     break;
                  case ACK_CODE_CNT_HIGH:    // Code High
                        if (ActByte != _ParseData.Code.GetBytes[0])
                        {
                           Result = (int)eErrorCode.cERROR_NO_CODE_HIGH_NIBBLE;
                        }
                     break;
                  case ACK_CODE_CNT_LOW:   // Code Low
                        if (ActByte != _ParseData.Code.GetBytes[1])
                        {
                           Result = (int)eErrorCode.cERROR_NO_CODE_LOW_NIBBLE;
                        }
                     break;
                  case ACK_LARGE_CNT_HIGH:    // Length HIGH
                        _ParseData.DataLength = 256 * ActByte;
                     break;
                  case ACK_LARGE_CNT_LOW:  // Length LOW
                        _ParseData.DataLength += ActByte;
                     break;
                  default:

                        if (_ParseData.DataLength + ACK_LARGE_CNT == _ParseData.ActPosition)
                        {
                           // Is last byte
                           if (ActByte != etx)
                           {
                              Result = (int)eErrorCode.cERROR_NO_ETX;
                           }
                        }
                        else
                        {
                           if (_ParseData.DataLength + ACK_LARGE_CNT + 1 == _ParseData.ActPosition)
                           {
                              Result = 1;
                           }
                        }
                     break;
               }
            }
            catch (Exception e)
            {
               string Error = e.Message;
               Result = (int)eErrorCode.cERROR_UNKOWN;
            }
            return Result;
         }

         #region Converting
         #region Read status

         /// <summary>
         /// Returns an empty string when GetLargeData rejects a frame of five bytes or fewer.
         /// </summary>
         private string GetLargeString(byte[] Paket)
         {
            string Value;

            if (GetLargeData(Paket, out Value))
            {
               return Value;
            }

            Value = "";
            return Value;
         }

         private byte[] GetLargeByteArray(byte[] Paket)
         {
            byte[] Value = new byte[0];
            if (GetLargeData(Paket, out Value))
            {
               return Value;
            }

            Value = new byte[0];
            return Value;
         }

         /// <summary>
         /// The text starts at index 5 and stops at the first ETX or at _BufferLength, so a payload
         /// containing ETX is cut short here while the byte-array result keeps all of it.
         /// </summary>
         private bool GetLargeData(byte[] Paket, out string Value)
         {
            bool Result = false;

            int ActPos = ACK_LARGE_CNT_LOW + 1;
            Value = "";

            if (Paket.Length > 5)
            {
               while (Paket[ActPos] != ETX && ActPos < _BufferLength)
               {
                  Value += ((char)Paket[ActPos]).ToString();
                  ActPos++;
               }
               Result = true;
            }
            return Result;
         }

         /// <summary>
         /// A completed frame has DataLength + 7 bytes, so Length - 7 copies exactly DataLength
         /// payload bytes; for DataLength 3 (frame length 10), that is indexes 5–7.
         /// </summary>
         private bool GetLargeData(byte[] Paket, out byte[] Value)
         {
            bool Result = false;

            int PacketLength = 0;
            Value = null;
            if (Paket.Length > 5)
            {
               PacketLength = Paket.Length - 7;
               Value = new byte[PacketLength];
               for (int i = 0; i < PacketLength; i++)
               {
                  Value[i] = Paket[ACK_LARGE_CNT_LOW + 1 + i];
               }

               Result = true;
            }
            return Result;
         }
         #endregion
         #endregion
      }
      #endregion

      #region Class UnitId
      /// <summary>
      /// Holds a unit address from 0 to 99 and renders it as two ASCII digits for request frames.
      /// Both setters ignore invalid input, keeping the default 11, and each accepted value also
      /// updates UnitIdType.
      /// </summary>
      public class UnitId
      {
         public const uint DEFAULTID = 11;
         public const uint MINID = 0;
         public const uint MAXID = 99;

         public enum eUnitIdType
         {
            SINGLE,
            BROADCAST,
            UNKNOWN
         }

         #region Properties
         /// <summary>
         /// Object.ToString of this instance, which is the type's full name, not the address.
         /// </summary>
         public string Name { get { return base.ToString(); } }
         private LecomProtocol.UnitId.eUnitIdType mUnitIdType = LecomProtocol.UnitId.eUnitIdType.SINGLE;
         public LecomProtocol.UnitId.eUnitIdType UnitIdType { get { return mUnitIdType; } }

         public string Id
         {
            get
            {
               // Pads one-digit values with a leading zero: 7 gives "07" and 42 gives "42".
               if (mUnitId < 10)
               {
                  return "0" + mUnitId.ToString();
               }
               else
               {
                  return mUnitId.ToString();
               }
            }
            set
            {
               // Accepts only two ASCII digits; "7" or "1A" are ignored and the old value stays.
               if (IsUnitId(value))
               {
                  mUnitId = (uint)Convert(value);
                  mUnitIdType = GetIdType(mUnitId);
               }
            }
         }

         /// <summary>
         /// Text of DEFAULTID, "11"; it has no zero padding, which makes no difference for this
         /// value.
         /// </summary>
         public string DefaultId { get { return ((uint)UnitId.DEFAULTID).ToString(); } }

         private uint mUnitId = DEFAULTID;
         public uint Value
         {
            get
            {
               return mUnitId;
            }
            set
            {
               // Only 0–99 is accepted, and 100 or more is ignored. The lower bound is always met
               // by an unsigned value.
               if (IsUnitId(value))
               {
                  mUnitId = value;
                  mUnitIdType = GetIdType(value);
               }
            }
         }
         /// <summary>
         /// The address as a raw number (11 gives 0x0B), not the ASCII digits that GetBytes
         /// returns.
         /// </summary>
         public byte GetByte { get { return (byte)mUnitId; } }
         public byte[] GetBytes
         {
            get
            {
               byte[] Result = new byte[2];
               // Splits the address into tens and units and adds '0' (48) to each: 7 gives '0' '7'
               // and 42 gives '4' '2'.
               uint Adresshigh = mUnitId / 10 + 48;
               uint Adresslow = mUnitId % 10 + 48;

               Result[0] = (byte)Adresshigh;
               Result[1] = (byte)Adresslow;
               return Result;
            }
         }

         /// <summary>
         /// Every two-digit address whose last digit is not 0, 90 entries in all; "00" and the
         /// multiples of ten are absent. IdList hands out this same array, so changes made through
         /// it affect this instance.
         /// </summary>
         private string[] mIdList = new string[] { "01", "02", "03", "04", "05", "06", "07", "08", "09",
                                                   "11", "12", "13", "14", "15", "16", "17", "18", "19",
                                                   "21", "22", "23", "24", "25", "26", "27", "28", "29",
                                                   "31", "32", "33", "34", "35", "36", "37", "38", "39",
                                                   "41", "42", "43", "44", "45", "46", "47", "48", "49",
                                                   "51", "52", "53", "54", "55", "56", "57", "58", "59",
                                                   "61", "62", "63", "64", "65", "66", "67", "68", "69",
                                                   "71", "72", "73", "74", "75", "76", "77", "78", "79",
                                                   "81", "82", "83", "84", "85", "86", "87", "88", "89",
                                                   "91", "92", "93", "94", "95", "96", "97", "98", "99" };
         public string[] IdList { get { return mIdList; } }
         #endregion

         public UnitId() { }
         public UnitId(string UnitId) { Id = UnitId; }
         public UnitId(uint UnitId) { Value = UnitId; }

         /// <summary>
         /// Addresses below 10 and multiples of ten are BROADCAST, and all others are SINGLE: 5 and
         /// 20 are BROADCAST, 23 is SINGLE. UNKNOWN is never returned here.
         /// </summary>
         private LecomProtocol.UnitId.eUnitIdType GetIdType(uint UnitId)
         {
            if (UnitId < 10)
            {
               return LecomProtocol.UnitId.eUnitIdType.BROADCAST;
            }
            else
            {
               uint NewValue = UnitId % 10;
               if (NewValue != 0)
               {
                  return LecomProtocol.UnitId.eUnitIdType.SINGLE;
               }
               else
               {
                  return LecomProtocol.UnitId.eUnitIdType.BROADCAST;
               }
            }
         }

         public bool IsUnitId(string UnitId)
         {
            bool Result = false;
            byte[] buf;

            if (string.IsNullOrEmpty(UnitId))
            {
               return false;
            }

            if (UnitId.Length == 2)
            {
               buf = System.Text.Encoding.ASCII.GetBytes(UnitId);
               // The non-short-circuit & checks both characters, and both must be '0'–'9'.
               Result = CheckByte(buf[0]) & CheckByte(buf[1]);
            }
            return Result;
         }
         public bool IsUnitId(uint UnitId)
         {
            if (UnitId >= MINID && UnitId <= MAXID)
            {
               return true;
            }
            return false;
         }

         /// <summary>
         /// Turns two ASCII digits into a number: "42" gives 4 * 10 + 2 = 42. Any other length
         /// gives -1; the Id setter calls this only after IsUnitId has passed.
         /// </summary>
         private int Convert(string UnitId)
         {
            int Result = -1;

            if (UnitId.Length == 2)
            {
               byte[] buf = System.Text.Encoding.ASCII.GetBytes(UnitId);
               Result = ((buf[0] - 48) * 10) + (buf[1] - 48);
            }

            return Result;
         }
         private string Convert(uint UnitId)
         {
            if (UnitId < 10)
            {
               return "0" + UnitId.ToString();
            }
            else
            {
               return UnitId.ToString();
            }
         }

         private bool CheckByte(byte Value)
         {
            if (Value >= 48 && Value <= 57)
            {
               return true;
            }
            return false;
         }

         public override string ToString()
         {
            // Produces, for example, "Name = <type name>; Value = 11; Id = 11; Type = SINGLE".
            string Result = "Name = " + base.ToString();
            Result += "; Value = " + mUnitId;
            Result += "; Id = " + Id;
            Result += "; Type = " + mUnitIdType;
            return Result;
         }
      }
      #endregion

      #region class Write
      /// <summary>
      /// Runs a write exchange in which the request carries a value and its own checksum and the
      /// reply is a single byte. SetSendMessage comes first, then Execute with the reply. Each
      /// Execute call inspects only its first byte and ends the exchange: ACK gives 1, NAK gives
      /// cERROR_TRANSMIT_NAK and any other byte gives cERROR_TRANSMIT_UNKNOWN_CHAR.
      /// </summary>
      public class Write
      {
         public string Protocol { get { return "StandardLecom"; } }
         public string Name { get { return "Write"; } }

         private LecomProtocol.ParseData _ParseData = null;

         private LecomProtocol.SendMessage _SendMessage = null;
         public LecomProtocol.SendMessage SendMessage { get { return _SendMessage; } }

         private LecomProtocol.SendMessage _ReceiveMessage = null;
         public LecomProtocol.SendMessage ReceiveMessage { get { return _ReceiveMessage; } }

         public Write() { }

         /// <summary>
         /// Builds a request without storing it. Unlike SetSendMessage, Value is not checked here,
         /// and a null Value throws when the frame length is computed.
         /// </summary>
         public LecomProtocol.SendMessage MakeSendMessage(string Owner, string Id, string Code, string Value)
         {
            if (string.IsNullOrEmpty(Owner))
            {
               Owner = "";
            }
            LecomProtocol.UnitId newId = new LecomProtocol.UnitId(Id);
            LecomProtocol.Code newCode = new LecomProtocol.Code(Code);
            return MakeNewMsg(Owner, newId, newCode, Value);
         }

         public bool SetSendMessage(string Owner, LecomProtocol.UnitId Id, LecomProtocol.Code Code, string Value)
         {
            if (Id == null)
            {
               return false;
            }
            if (Code == null)
            {
               return false;
            }
            // An empty value is rejected, so every stored write request carries at least one value
            // byte.
            if (string.IsNullOrEmpty(Value))
            {
               return false;
            }

            _SendMessage = MakeNewMsg(Owner, Id, Code, Value);
            _ParseData = null;
            // A two-byte buffer is enough, because only one reply byte is stored and it always
            // goes to index 0.
            _ParseData = new LecomProtocol.ParseData(Code, 2);
            _ReceiveMessage = MakeNewMsg(_SendMessage, false);
            return true;
         }
         private LecomProtocol.SendMessage MakeNewMsg(string Owner, LecomProtocol.UnitId Id, LecomProtocol.Code Code, string Value)
         {
            LecomProtocol.SendMessage NewMsg = new LecomProtocol.SendMessage();
            NewMsg.Owner = Owner;
            NewMsg.Function = Name;
            NewMsg.UnitId = Id.Id;
            NewMsg.Code = Code.Value;
            NewMsg.TimeStamp = 0;
            NewMsg.Data = GetSendMsg(Id, Code, Value);
            return NewMsg;
         }
         private LecomProtocol.SendMessage MakeNewMsg(LecomProtocol.SendMessage Source, bool AddData)
         {
            LecomProtocol.SendMessage NewMsg = new LecomProtocol.SendMessage();
            NewMsg.Owner = Source.Owner;
            NewMsg.Function = Source.Function;
            NewMsg.UnitId = Source.UnitId;
            NewMsg.Code = Source.Code;
            NewMsg.TimeStamp = 0;
            if (AddData)
            {
               NewMsg.Data = Source.Data;
            }
            return NewMsg;
         }

         /// <summary>
         /// Layout: EOT, two address digits, STX, two code characters, the ASCII value, ETX and
         /// checksum, which is 8 bytes plus the value length. The checksum XORs indexes 4 through
         /// ETX, meaning everything after STX. Example: unit 11, code "10" and value "5" give EOT
         /// '1' '1' STX '1' '0' '5' ETX and the checksum 0x31 ^ 0x30 ^ 0x35 ^ 0x03 = 0x37 ('7').
         /// </summary>
         private byte[] GetSendMsg(LecomProtocol.UnitId Id, LecomProtocol.Code Code, string Value)
         {
            byte[] Result = new byte[8 + Value.Length];

            Result[0] = (byte)EOT;
            Result[1] = Id.GetBytes[0];
            Result[2] = Id.GetBytes[1];
            Result[3] = (byte)STX;
            Result[4] = Code.GetBytes[0];
            Result[5] = Code.GetBytes[1];

            byte[] buf = System.Text.Encoding.ASCII.GetBytes(Value);
            for (int i = 0; i < buf.Length; i++)
            {
               Result[6 + i] = buf[i];
            }
            Result[6 + Value.Length] = (byte)ETX;

            byte BCC = 0;
            for (int i = 4; i < Value.Length + 7; i++)
            {
               BCC ^= Result[i];
            }
            Result[7 + Value.Length] = BCC;

            return Result;
         }

         public int Execute(byte[] Source, uint TimeStamp)
         {
            if (_ParseData.IsEmpty)
            {
               _ParseData.TimeStamp = TimeStamp;
            }
            return Execute(Source);
         }
         /// <summary>
         /// Looks only at Source[0] and writes it to index 0, since ActPosition is never advanced
         /// here. An empty Source throws inside the try, and Execute returns cERROR_UNKOWN.
         /// </summary>
         public int Execute(byte[] Source)
         {
            int Result = (int)eErrorCode.cERROR_UNKOWN;
            try
            {
               // Get Data
               _ParseData.Data[_ParseData.ActPosition] = Source[0];
               Result = ParseByte(Source[0]);

               if (Result < 0)
               {
                  // Error
                  SetResultMsg(_ParseData, Result);
               }
               else
               {
                  if (Result == (int)eErrorCode.cNO_ERROR)
                  {
                     // no Error; all data are not received
                  }
                  else
                  {
                     // A result was received
                     SetResultMsg(_ParseData, Result);
                  }
               }
            }
            catch (Exception e)
            {
               string Error = e.Message;
            }
            return Result;
         }

         /// <summary>
         /// Stores the single reply byte three ways: ResultString as its decimal text (ACK gives
         /// "6", NAK gives "21"), ResultInt as its value and ResultArray as the one-byte frame.
         /// </summary>
         private void SetResultMsg(LecomProtocol.ParseData Source, int ErrorCode)
         {
            _ReceiveMessage.ResultCode = ErrorCode;
            _ReceiveMessage.TimeStamp = Source.TimeStamp;
            byte[] Data = new byte[Source.ActPosition + 1];
            for (int i = 0; i <= Source.ActPosition; i++)
            {
               Data[i] = Source.Data[i];
            }
            _ReceiveMessage.Data = Data;
            _ReceiveMessage.ResultString = ConvertToString(Data[0]);
            _ReceiveMessage.ResultInt = Data[0];
            _ReceiveMessage.ResultArray = Data;
         }

         private int ParseByte(byte ActByte)
         {
            int Result = (int)eErrorCode.cNO_ERROR;
            try
            {
               switch (ActByte)
               {
                  case ACK:  // ACK
                     Result = (int)eErrorCode.cSUCCSESSFUL;
                     break;
                  case NAK:
                     Result = (int)eErrorCode.cERROR_TRANSMIT_NAK;
                     break;
                  default:
                     Result = (int)eErrorCode.cERROR_TRANSMIT_UNKNOWN_CHAR;
                     break;
               }
            }
            catch (Exception e)
            {
               string Error = e.Message;
               Result = (int)eErrorCode.cERROR_UNKOWN;
            }
            return Result;
         }

         #region Converting
         /// <summary>
         /// Returns the first byte's value; the GetData behind it succeeds for any non-null,
         /// non-empty array.
         /// </summary>
         private int ConvertToInt(byte[] Paket)
         {
            int Value = 0;
            if (ConvertTo(Paket, out Value))
            {
               return Value;
            }
            return 0;
         }
         private bool ConvertTo(byte[] Paket, out int Value)
         {
            Value = int.MinValue;
            if (Paket == null)
            {
               return false;
            }
            return GetData(Paket, out Value);
         }
         private bool GetData(byte[] Paket, out int Value)
         {
            Value = Paket[0];
            return true;
         }

         private string ConvertToString(byte DataByte)
         {
            string Value = "";
            if (ConvertTo(DataByte, out Value))
            {
               return Value;
            }
            return "";
         }
         private bool ConvertTo(byte DataByte, out string Value)
         {
            Value = "";
            return GetData(DataByte, out Value);
         }
         private bool GetData(byte DataByte, out string Value)
         {
            Value = DataByte.ToString();
            return true;
         }

         /// <summary>
         /// Returns a one-byte array holding a copy of the first byte.
         /// </summary>
         private byte[] ConvertToBytes(byte[] Paket)
         {
            byte[] Value;
            if (ConvertTo(Paket, out Value))
            {
               return Value;
            }
            return null;
         }
         private bool ConvertTo(byte[] Paket, out byte[] Value)
         {
            Value = null;
            if (Paket == null)
            {
               return false;
            }
            return GetData(Paket, out Value);
         }
         private bool GetData(byte[] Paket, out byte[] Value)
         {
            Value = new byte[1];
            Value[0] = Paket[0];
            return true;
         }
         #endregion
      }
      #endregion
   }
}
