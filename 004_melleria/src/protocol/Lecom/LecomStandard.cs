/*
 * Implements a byte-level request/reply protocol around two-character ASCII parameter codes. The
 * nested Code type holds one such code and can step it forward or back or map an integer onto one.
 * Read, ReadBin, ReadLarge and ProtocolRead each build a six-byte request in their constructor;
 * Write builds a value-carrying telegram. Each then parses the reply fed to Execute into a
 * ParseData buffer one byte at a time at ActPos, judging each byte by its position, so one reply
 * may arrive over several Execute calls. Completed read frames go through Checking, which tests
 * length and an XOR block check, and GetResultData packages bytes, code and an eErrorCode value
 * into ResultData.
 */
using System;
using System.Text;


namespace melleria.protocol.Lecom
{

	/// <summary>
	/// Outer container: its own state is a name mirrored into mMyName, while the protocol logic
	/// lives in the nested types below.
	/// </summary>
	public class LecomStandard
	{
    #region Properties
    public string Name
    {
      get { return mName; }
      set
      {
        // A null name is ignored. Otherwise mMyName is refreshed after the assignment, because
        // SetMyAdress only echoes mName and would return the old name if called first.
        if (value != null)
        {
          mName = value;
          mMyName = SetMyAdress();
        }
      }
    }

    #endregion

    #region Objektvariablen
    /// <summary>
    /// Own name for the message
    /// </summary>
    protected string mMyName = string.Empty;
    protected string mSenderName = string.Empty;
    private string mName = "LecomStandard";
    #endregion

    #region ONE1 Konstruktor
    /// <summary>
    /// Constructor without any description.
    /// </summary>
    public LecomStandard()
    {
      mName = "LecomStandard";
      // mName is set first so that mMyName starts out as the same text.
      mMyName = SetMyAdress();
    }
    #endregion

    // --------------------------------------------------------------
		#region ONE2 Life Cicle Funktionen
		// --------------------------------------------------------------

		// --------------------------------------------------------------
		#endregion ONE2 Life Cicle Funktionen


		#region Standard Methoden
		
		private int StringToInt(string Data)
		{
			// Builds the number by subtracting 48 ('0') from each character and multiplying by 10
			// between digits, e.g. "123": 1 → 10 → 12 → 120 → 123. A leading '-' character is
			// skipped by starting the loop at index 1.
			int zahl = 0;

			// An empty string makes _cArray[0] throw, and a null one throws on Data.Length; both
			// are caught and 0 is returned.
			try
			{
				int	Length = Data.Length;
				char[] _cArray = Data.ToCharArray();
				if (_cArray[0] == '-')
				{
					for (int i = 1; i < Length; i++)
					{
						zahl += _cArray[i] - 48; 
						if (i < Length - 1)
						{
							zahl *= 10;
						}
					}
				}
				else
				{
					for (int i = 0; i < Length; i++)
					{
						zahl += _cArray[i] - 48; 
						if (i < Length - 1)
						{
							zahl *= 10;
						}
					}
				}
			}
			catch (Exception ex)
			{
				string	MethodNmae = ex.Message;
			}

			return zahl;
		}
		private bool IsNumeric(string Data)
		{
			// Decides by attempting a base-10 Convert.ToInt32 parse and discarding the value; any
			// exception, such as a format or overflow error, maps to false.
			try
			{
				System.Convert.ToInt32(Data, 10);
				return true;
			}
			catch (Exception ex)
			{
				string	MethodNmae = ex.Message;
				return false;
			}
		}
		#endregion Standard Methoden

		#region Member Methoden
		/// <summary>
		/// Returns mName unchanged; the constructor and the Name setter both call it after updating
		/// mName so that mMyName follows it.
		/// </summary>
		protected string SetMyAdress()
		{
			return mName;
		}

		#endregion

		/// <summary>
		/// Holds one two-character ASCII code in mValue. String inputs are validated by IsCode, and
		/// the class offers stepping to neighbouring codes and a mapping from integers to codes.
		/// </summary>
		public class Code : ICode
		{
			#region Properties

			[System.ComponentModel.Category("Code")]
			[System.ComponentModel.Description("Name of the Code.")]
			public string Name
			{
				get { return mName; }
			}
			[System.ComponentModel.Category("Code")]
			[System.ComponentModel.Description("Value of the code.")]
			public virtual string Value
			{
				get { return mValue; }
				set
				{
					// An invalid value is silently ignored and the previous code stays, e.g. "A"
					// (one character) or "0 " (a space is 0x20, below the low-character range).
					if (IsCode(value))
					{
						mValue = value;
					}
				}
			}
			public byte[] GetBytes
			{
				get
				{
					// The request builders read indexes 0 and 1 of this array, so they rely on
					// mValue being two characters long.
					return System.Text.Encoding.ASCII.GetBytes(mValue);
				}
			}
			[System.ComponentModel.Category("Code")]
			[System.ComponentModel.Description("First code.")]
			public string GetFirst
			{
				get { return cFirstCode; }
			}
			[System.ComponentModel.Category("Code")]
			[System.ComponentModel.Description("Last code.")]
			public string GetLast
			{
				get { return cLastCode; }
			}
			#endregion
			#region Constants
			/// <summary>
			/// Lowest and highest codes; GetPrevious saturates at "00" and GetNext saturates at
			/// "~~" (0x7E twice).
			/// </summary>
			private const string cFirstCode = "00";
			private const string cLastCode = "~~";
			#endregion
			#region Objektvariablen
			private string mName;
			private string mValue;
			#endregion

			// --------------------------------------------------------------
			#region ONE1 Constructor
			// --------------------------------------------------------------
			/// <summary>
			/// Constructor without any description.
			/// </summary>
			public Code()
			{
				InitData(cFirstCode);
			}
			public Code(string Value)
			{
				// A string that fails IsCode falls back to "00" instead of raising an error.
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
				// Only the other code's string value is taken, so later changes to either Code do
				// not affect the other.
				InitData(Code.Value);
			}
			#endregion
			#region ONE2 Life Cicle Functions
			// --------------------------------------------------------------
			#endregion
			#region STANDARD methods
			private void InitData(string Value)
			{
				// Every constructor passes through here, so Name is always this fixed text
				// whatever the value.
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
			/// Accepts exactly two characters: the first in '0'..'~' (0x30–0x7E) and the second in
			/// ')'..'~' (0x29–0x7E). For example, "15" and "A)" pass, while "0(" and "123" fail.
			/// Length is tested before any byte is read.
			/// </summary>
			public virtual bool IsCode(string Code)
			{
				bool	Result		= false;


				if (Code.Length == 2)
				{
					// Encoding.ASCII turns non-ASCII characters into '?' (0x3F), which lies inside
					// both accepted ranges.
					byte[]	ConvertedData	= System.Text.Encoding.ASCII.GetBytes(Code);
					byte cHigh				= ConvertedData[0];
					byte cLow				= ConvertedData[1];
					if (cHigh >= 0x30 && cHigh <= 0x7e &&
						cLow >= 0x29 && cLow <= 0x7e)
					{
						Result = true;
					}
				}
				return Result;
			}
			#endregion
			#region Member methods
			/// <summary>
			/// Resets to "00".
			/// </summary>
			public void Clean()
			{
				SetFirst();
			}

			#region PREVIOUS
			/// <summary>
			/// Computes the neighbour of the stored value without changing it; SetPreviousCode is
			/// the variant that stores the result.
			/// </summary>
			public string GetPrevious()
			{
				byte[]	ConvertedData	= System.Text.Encoding.ASCII.GetBytes(mValue);
				return GetPrevious(ConvertedData[0], ConvertedData[1]);
			}
			public string GetPrevious(string Code)
			{
				// A string that fails IsCode yields "00" instead of a step.
				string Result = cFirstCode;
				if (IsCode(Code))
				{
					byte[]	ConvertedData	= System.Text.Encoding.ASCII.GetBytes(Code);
					Result = GetPrevious(ConvertedData[0], ConvertedData[1]);
				}
				return Result;
			}
			public string GetPrevious(Code Code)
			{
				// No IsCode check here; the other Code's Value is used as it is.
				string	ParsedCode		= Code.Value;
				byte[]	ConvertedData	= System.Text.Encoding.ASCII.GetBytes(ParsedCode);
				return GetPrevious(ConvertedData[0], ConvertedData[1]);
			}
			private string GetPrevious(byte HighByte, byte LowByte)
			{
				#region check corner cases
				if (HighByte > 0x30)
				{
					#region normal
					if (LowByte > 0x30)
					{
						LowByte--;
					}
					else
					{
						// The borrow restarts the low character at '9', not at '~', which matches
						// the decimal carry in GetNextCode.
						LowByte = 0x39;
						HighByte--;
					}
					#endregion
				}
				else
				{
					#region first High byte.
					// The high character is '0' (or below) here, so no borrow is possible.
					if (LowByte > 0x30)
					{
						LowByte--;
					}
					else
					{
						// With both characters at or below '0', the result is "00", so the first
						// code saturates instead of wrapping.
						LowByte = 0x30;
					}
					#endregion
				}
				#endregion

				byte[] convertBuffer = {HighByte, LowByte};
				return System.Text.Encoding.ASCII.GetString(convertBuffer);
			}
			#endregion

			#region NEXT
			/// <summary>
			/// Like GetPrevious(), this returns the step and leaves mValue as it is.
			/// </summary>
			public string GetNext()
			{
				byte[]	ConvertedData	= System.Text.Encoding.ASCII.GetBytes(mValue);
				return GetNext(ConvertedData[0], ConvertedData[1]);
			}
			public string GetNext(string Code)
			{
				// A string that fails IsCode yields "00" instead of a step.
				string Result = cFirstCode;
				if (IsCode(Code))
				{
					byte[]	ConvertedData	= System.Text.Encoding.ASCII.GetBytes(Code);
					Result = GetNext(ConvertedData[0], ConvertedData[1]);
				}
				return Result;
			}
			public string GetNext(Code Code)
			{
				string	ParsedCode		= Code.Value;
				byte[]	ConvertedData	= System.Text.Encoding.ASCII.GetBytes(ParsedCode);
				return GetNext(ConvertedData[0], ConvertedData[1]);
			}
			/// <summary>
			/// Increments across the full printable range: the low character runs '0'..'~' and then
			/// wraps to '0' with a carry into the high character. For example, "0~" → "10" and "09"
			/// → "0:".
			/// </summary>
			private string GetNext(byte HighByte, byte LowByte)
			{
				#region corner cases first
				if (HighByte < 0x7E)
				{
					#region normal
					if (LowByte < 0x7E)
					{
						LowByte++;
					}
					else
					{
						LowByte = 0x30;
						HighByte++;
					}
					#endregion
				}
				else
				{
					#region last High byte
					if (LowByte < 0x7E)
					{
						LowByte++;
					}
					else
					{
						// At "~~" the code saturates instead of wrapping to "00".
						LowByte = 0x7E;
					}
					#endregion
				}
				#endregion

				byte[] convertBuffer = {HighByte, LowByte};
				return System.Text.Encoding.ASCII.GetString(convertBuffer);
			}
			#endregion

			#region NEXT CODE
			public string GetNextCode()
			{
				byte[]	ConvertedData	= System.Text.Encoding.ASCII.GetBytes(mValue);
				return GetNextCode(ConvertedData[0], ConvertedData[1]);
			}
			public string GetNextCode(string Code)
			{
				string Result = cFirstCode;
				if (IsCode(Code))
				{
					byte[]	ConvertedData	= System.Text.Encoding.ASCII.GetBytes(Code);
					Result = GetNextCode(ConvertedData[0], ConvertedData[1]);
				}
				return Result;
			}
			public string GetNextCode(Code Code)
			{
				string	ParsedCode		= Code.Value;
				byte[]	ConvertedData	= System.Text.Encoding.ASCII.GetBytes(ParsedCode);
				return GetNextCode(ConvertedData[0], ConvertedData[1]);
			}
			/// <summary>
			/// Like GetNext, but the low character counts only '0'..'9' before carrying, e.g. "09"
			/// → "10" and "15" → "16". A low character already past '9', such as ':' in "0:", also
			/// carries, giving "10". With the high character at '~', the low one climbs to '9' and
			/// then stops, so "~9" stays "~9".
			/// </summary>
			private string GetNextCode(byte HighByte, byte LowByte)
			{
				#region corner cases first
				if (HighByte < 0x7E)
				{
					#region normal
					if (LowByte < 0x39)
					{
						LowByte++;
					}
					else
					{
						LowByte = 0x30;
						HighByte++;
					}
					#endregion
				}
				else if (LowByte < 0x39)
				{
					LowByte++;
				}
				#endregion

				byte[] convertBuffer = {HighByte, LowByte};
				return System.Text.Encoding.ASCII.GetString(convertBuffer);
			}

			/// <summary>
			/// Advances the stored value in place and returns this so that calls can be chained;
			/// the step goes through the string overload and its IsCode check.
			/// </summary>
			public Code SetNextCode()
			{
				mValue = GetNextCode(mValue);
				return this;
			}
			/// <summary>
			/// An argument that fails IsCode leaves the stored value unchanged.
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
				// The other code's value is stepped without an IsCode check.
				mValue = GetNextCode(Code);
				return this;
			}

			/// <summary>
			/// Stepping back uses GetPrevious, since there is no separate previous-code routine;
			/// its borrow into '9' mirrors GetNextCode's decimal carry.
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
			public Code SetPreviousCode(Code Code)
			{
				mValue = GetPrevious(Code);
				return this;
			}
			#endregion
			#endregion
			#region Code calculation
			/// <summary>
			/// Maps an integer, independent of mValue, to two characters. The high character is '0'
			/// plus (value mod 790) div 10. The low character is '0' plus (value mod 790) mod 10,
			/// plus ten times (value div 790).
			/// </summary>
			public string GetStandardLecomCode(int value)
			{
				int iValue, iValue2;
				byte[] btValue = new byte[2];

				// check whether or not the value is betwen 0 and 6229
				if (value < 0) 
				{
					value = 0;
				}

				// Inputs are clamped to 0..6229 first, so negative values give "00".
				if (value > 6229) 
				{
					value = 6229;
				}


				// digit 2
				iValue = ((value % 790)/10) + 0x30;

				iValue2 = (value % 790) % 10;
				iValue2 += (value / 790) * 10 + 0x30;

				btValue[0] = (byte)iValue;
				btValue[1] = (byte)iValue2;
				return System.Text.Encoding.ASCII.GetString(btValue);
			}
			#endregion

			#region OVERRIDE methods
			/// <summary>
			/// Returns the fixed Name, not the two-character code; read Value for that.
			/// </summary>
			public override string ToString()
			{
				return mName;
			}

			#endregion
		}
		/// <summary>
		/// Sends a six-byte request for one code and parses a reply of the form 0x02, the two code
		/// characters, payload, 0x03, block check. Because ActPos must stay below 20, the reply is
		/// at most 20 bytes.
		/// </summary>
		public class Read : ProtocolBase
		{
			#region Protocol Properties
			
			public override string Name
			{
				get { return mName; }
			}

			public override aMessageDataBase ResultData
			{
				get { return mResultData; }
			}
			/// <summary>
			/// Feed reply bytes here, possibly over several calls; mParseData keeps ActPos and the
			/// buffer between calls. A result of 0 means more bytes are needed and leaves
			/// ResultData untouched. A negative result records the partial frame with that error. A
			/// positive result means a frame ended, and Checking then decides the final code.
			/// </summary>
			public override int Execute(byte[] Source)
			{
				int ErrorCode = unchecked((int)0xFFFFD8F1);	// = -9999 base to do not detect a buffer overrun by accident

				try
				{
					ErrorCode = ParseBytes(Source);
					if (ErrorCode < 0)
					{
						mResultData = GetResultData(mParseData, ErrorCode);
					}
					else if (ErrorCode != 0)
					{
						ErrorCode = Checking(mParseData);
						mResultData = GetResultData(mParseData, ErrorCode);
					}
				}
				catch (Exception ex)
				{
					// An exception here leaves ErrorCode at its last assigned value and ResultData
					// at its previous value.
					string MethodNmae = ex.Message;
				}
				
				return ErrorCode;
			}
			#endregion
			#region Constants
			#endregion
			#region Objektvariablen
			private string mName = "Lecom_Standard_Read";
			/// <summary>
			/// Parse state for all Execute calls on this instance; nothing in this class rewinds
			/// ActPos.
			/// </summary>
			private ParseData mParseData;
			private ResultData mResultData;
			#endregion
			// --------------------------------------------------------------
			#region ONE1 Konstruktor
			// --------------------------------------------------------------
			/// <summary>
			/// Constructor without any description.
			/// </summary>
			public Read() : base()
			{
				// Defaults are a fresh UnitId and code "00"; the request is stored in the
				// inherited Msg property.
				UnitId idUnit = new UnitId();
				Code code = new Code();
				Msg = GetSendMsg(idUnit, code);
				mParseData = GetParseData(code, 20);	
			}
			// --------------------------------------------------------------
			public Read(
				// --------------------------------------------------------------
				UnitId Id,
				Code Code) : base()
			{
				UnitId	LocalId;
				// Null arguments are replaced with defaults so that GetSendMsg and ParseByte have
				// objects to read from.
				if (Id == null)
				{
					LocalId = new UnitId();
				}
				else
				{
					LocalId = Id;
				}

				Code	LocalCode;
				if (Code == null)
				{
					LocalCode = new Code();
				}
				else
				{
					LocalCode = Code;
				}

				Msg = GetSendMsg(LocalId, LocalCode);

				// The requested code is kept so that ParseByte can compare the code characters
				// echoed at reply positions 1 and 2.
				mParseData = GetParseData(LocalCode, 20);	
			}
			// --------------------------------------------------------------
			#endregion	
			#region ONE2 Life Cicle Functions
			// --------------------------------------------------------------
			#endregion
			#region STANDARD methods

			private byte[] GetSendMsg(
				// -----------------------------------------------------------
				UnitId Id,
				Code Code)
			{
				// Request telegram: 0x04, two unit-id bytes, two code bytes, 0x05. That is six
				// bytes, with no block check.
				byte[] Result =
					{
						0x04,
						Id.GetBytes[0],
						Id.GetBytes[1],
						Code.GetBytes[0],
						Code.GetBytes[1],
						0x05
					};
				
				return Result;	
			}
			private ParseData GetParseData(Code Code, int MaxLength)
			{
				// Assigning MaxLength allocates the receive buffer at that size, so it must happen
				// before any byte is parsed.
				ParseData Result = new ParseData();
				Result.Code = Code;
				Result.MaxLength = MaxLength;
				return Result;
			}
			/// <summary>
			/// ActPos is the index of the block check byte here, because ParseBytes does not
			/// advance past the byte that completed the frame.
			/// </summary>
			private int Checking(ParseData Source)
			{
				int		ErrorCode			= 0;
				int		MessageLength		= Source.ActPos;	// not the array length

				// Below 5 there is no room for code, payload and 0x03. For example, 02 '1' '5' 03
				// BCC completes at ActPos 4 and is rejected.
				if (MessageLength < 5)
				{
					ErrorCode = (int)eErrorCode.cERROR_INCORRECT_PACKET_LENGTH;
				}
				else
				{
					{
						// XOR of indexes 1 through ActPos-1, i.e. from the first code character up
						// to the 0x03. For 02 '1' '5' '4' '2' 03 BCC, ActPos is 6, and
						// 0x31^0x35^0x34^0x32^0x03 = 0x01 must equal Msg[6].
						byte BCC = 0;

                        // MessageLength = the position of sending the modue, not the real array length
                        for (int j = 1; j <= MessageLength-1; j++)
						{
							BCC ^= Source.Msg[j];
						}

                        if (Source.Msg[MessageLength] != BCC)
						{
							ErrorCode = (int)eErrorCode.cERROR_INCORRECT_BCC;
						}
						else
						{
							ErrorCode = (int)eErrorCode.cSUCCSESSFUL;
						}
					}
				}	
						
				return ErrorCode;
			}
	
			public ResultData GetResultData(ParseData Source, int ErrorCode)
			{
				ResultData	Result	= new ResultData();
				// Copies indexes 0 through ActPos, i.e. ActPos+1 bytes. On success that ends with
				// the block check; after an error, ActPos has already moved one past the rejected
				// byte.
				byte[]		Msg		= new byte[Source.ActPos + 1];
				for (int i = 0; i <= Source.ActPos; i++)
				{
					Msg[i] = Source.Msg[i];
				}
				Result.Msg			= Msg;
				Result.Code			= Source.Code;
				Result.ErrorCode	= ErrorCode;

				return Result;
			}
			/// <summary>
			/// Consumes bytes until ParseByte reports an error or completion, or until the buffer
			/// is full. Any bytes left in Source after that point are dropped. An empty array
			/// returns 0, meaning keep waiting.
			/// </summary>
			private int ParseBytes(byte[] Source)
			{
				int	Result = 0;

				try
				{
					if (Source.Length != 0)
					{
						for (int i = Source.GetLowerBound(0); i <= Source.GetUpperBound(0); i++)
						{
							if (mParseData.ActPos < mParseData.MaxLength)
							{
								mParseData.Msg[mParseData.ActPos] = Source[i];
								Result = ParseByte(Source[i]);
								if (Result < 0)
								{
									mParseData.ActPos += 1;
									// Setting i past the upper bound ends the loop. ActPos is
									// advanced first so that the rejected byte lies within the
									// range GetResultData copies.
									i = Source.GetUpperBound(0) + 1;
								}
								else if (Result == 0)
								{
									mParseData.ActPos += 1;
								}
								else
								{
									// ActPos is left on the completing byte, which Checking then
									// reads as the block check.
									Result = (int)eErrorCode.cSUCCSESSFUL;
									i = Source.GetUpperBound(0) + 1;
								}
							}
							else
							{
								i = Source.GetUpperBound(0) + 1;
								// A buffer filled without reaching a frame end yields
								// cERROR_UNKOWN.
								Result = (int)eErrorCode.cERROR_UNKOWN;
							}
						}
					}
					else
					{
						// do nothing.
					}
				}
				catch (Exception ex)
				{
					string MethodNmae = ex.Message;
					// A null Source also ends here, through the exception from Source.Length.
					Result	= (int)eErrorCode.cERROR_UNKOWN;
				}

				return Result;
			}
	
			/// <summary>
			/// Judges the byte at ActPos by its position. Position 0 must be 0x02, positions 1 and
			/// 2 must equal the requested code characters, and a 0x04 at position 3 is reported as
			/// cERROR_UNKNOWN_CODE. From position 4 on, the frame is complete once the previous
			/// byte is 0x03, which makes the current byte the block check.
			/// </summary>
			private int ParseByte(byte ActByte)
			{
				int		Result	= (int)eErrorCode.cNO_ERROR;
				try
				{
					byte	cSTX = 0x04;
					byte	cETX = 0x03;
					byte	cSTXL = 0x02;
					switch (mParseData.ActPos)
					{
					case 0:
						if (ActByte != cSTXL)
						{
							Result = (int)eErrorCode.cERROR_NO_STX;
						}
						break;
					case 1:
						if (ActByte != mParseData.Code.GetBytes[0])
						{
							Result = (int)eErrorCode.cERROR_NO_CODE_HIGH_NIBBLE;
						}
						break;
					case 2:
						if (ActByte != mParseData.Code.GetBytes[1])
						{
							Result = (int)eErrorCode.cERROR_NO_CODE_LOW_NIBBLE;
						}
						break;
					case 3:
						if (ActByte == cSTX)
						{
							Result = (int)eErrorCode.cERROR_UNKNOWN_CODE;
						}
						break;
					default:
						// ActPos is at least 4 in this branch, so ActPos-1 stays inside the
						// buffer. A 0x03 anywhere from index 3 on ends the frame one byte later.
						if (mParseData.Msg[mParseData.ActPos -1] == cETX)
						{
							Result = (int)eErrorCode.cSUCCSESSFUL;
						}
						else
						{
							// do nothing
						}
						break;
					}
				}
				catch (Exception ex)
				{
					string MethodNmae = ex.Message;
					// Same value as cERROR_UNKOWN.
					Result	= -9999;
				}
				return Result;
			}
			#endregion
			#region Member methods
			#endregion
			#region OVERRIDE methods
			#endregion
		}
		/// <summary>
		/// Uses the same request and framing as Read, except that the reply's fourth byte must be
		/// 0x48 and the whole frame must be 8 or 10 bytes long.
		/// </summary>
		public class ReadBin : ProtocolBase
		{
			#region Protocol Properties
			
			public override string Name
			{
				get { return mName; }
			}

			public override aMessageDataBase ResultData
			{
				get { return mResultData; }
			}
			/// <summary>
			/// Same three-way flow as Read.Execute: 0 waits, a negative value records the partial
			/// frame, and a positive value goes to Checking.
			/// </summary>
			public override int Execute(byte[] Source)
			{
				int ErrorCode = unchecked((int)0xFFFFD8F1);	// = -9999 base to do not detect a buffer overrun by accident

				try
				{
					ErrorCode = ParseBytes(Source);
					if (ErrorCode < 0)
					{
						mResultData = GetResultData(mParseData, ErrorCode);
					}
					else if (ErrorCode != 0)
					{
						ErrorCode = Checking(mParseData);
						mResultData = GetResultData(mParseData, ErrorCode);
					}
				}
				catch (Exception ex)
				{
					string MethodNmae = ex.Message;
				}
				
				return ErrorCode;
			}
			#endregion
			#region Constants
			#endregion
			#region Objektvariablen
			private string mName = "Lecom_Standard_ReadBin";
			private ParseData mParseData;
			private ResultData mResultData;
			#endregion
			// --------------------------------------------------------------
			#region ONE1 Konstruktor
			// --------------------------------------------------------------
			/// <summary>
			/// Constructor without any description.
			/// </summary>
			public ReadBin() : base()
			{
				UnitId idUnit = new UnitId();
				Code code = new Code();
				Msg = GetSendMsg(idUnit, code);
				// Reply buffer of 20 bytes, as in Read.
				mParseData = GetParseData(code, 20);	
			}
			// --------------------------------------------------------------
			public ReadBin(
				// --------------------------------------------------------------
				UnitId Id,
				Code Code) : base()
			{
				UnitId	LocalId;
				if (Id == null)
				{
					LocalId = new UnitId();
				}
				else
				{
					LocalId = Id;
				}

				Code	LocalCode;
				if (Code == null)
				{
					LocalCode = new Code();
				}
				else
				{
					LocalCode = Code;
				}

				Msg = GetSendMsg(LocalId, LocalCode);

				mParseData = GetParseData(LocalCode, 20);	
			}
			// --------------------------------------------------------------
			#endregion	
			#region ONE2 Life Cicle Functions
			// --------------------------------------------------------------
			#endregion
			#region STANDARD methods

			private byte[] GetSendMsg(
				// -----------------------------------------------------------
				UnitId Id,
				Code Code)
			{
				byte[] Result =
					{
						0x04,
						Id.GetBytes[0],
						Id.GetBytes[1],
						Code.GetBytes[0],
						Code.GetBytes[1],
						0x05
					};
				
				return Result;	
			}
			private ParseData GetParseData(Code Code, int MaxLength)
			{
				ParseData Result = new ParseData();
				Result.Code = Code;
				Result.MaxLength = MaxLength;
				return Result;
			}
			/// <summary>
			/// Because ActPos is the block-check index, the accepted values 7 and 9 correspond to
			/// 8- and 10-byte frames. Any other length returns cERROR_NUMBER_OF_CHAR before the XOR
			/// is computed.
			/// </summary>
			private int Checking(ParseData Source)
			{
				int		ErrorCode			= 0;
				int		MessageLength		= Source.ActPos;	// not the array length

				if (MessageLength == (8-1) || MessageLength == (10-1))
				{
					// Same XOR as in Read: indexes 1 through ActPos-1, compared with Msg[ActPos].
					byte BCC = 0;

					// MessageLength = the position of sending the modue, not the real array length
					for (int j = 1; j <= MessageLength-1; j++)
					{
						BCC ^= Source.Msg[j];
					}

					if (Source.Msg[MessageLength] != BCC)
					{
						ErrorCode = (int)eErrorCode.cERROR_INCORRECT_BCC;
					}
					else
					{
						ErrorCode = (int)eErrorCode.cSUCCSESSFUL;
					}
				}
				else
				{
					ErrorCode = (int)eErrorCode.cERROR_NUMBER_OF_CHAR;
				}
						
				return ErrorCode;
			}
	
			public ResultData GetResultData(ParseData Source, int ErrorCode)
			{
				ResultData	Result	= new ResultData();
				// Copies indexes 0 through ActPos, so a valid reply comes back as 8 or 10 bytes.
				byte[]		Msg		= new byte[Source.ActPos + 1];
				for (int i = 0; i <= Source.ActPos; i++)
				{
					Msg[i] = Source.Msg[i];
				}
				Result.Msg			= Msg;
				Result.Code			= Source.Code;
				Result.ErrorCode	= ErrorCode;

				return Result;
			}
			private int ParseBytes(byte[] Source)
			{
				int	Result = 0;

				try
				{
					if (Source.Length != 0)
					{
						for (int i = Source.GetLowerBound(0); i <= Source.GetUpperBound(0); i++)
						{
							// Stops with cERROR_UNKOWN once 20 bytes have been stored without a
							// frame end.
							if (mParseData.ActPos < mParseData.MaxLength)
							{
								mParseData.Msg[mParseData.ActPos] = Source[i];
								Result = ParseByte(Source[i]);
								if (Result < 0)
								{
									mParseData.ActPos += 1;
									i = Source.GetUpperBound(0) + 1;
								}
								else if (Result == 0)
								{
									mParseData.ActPos += 1;
								}
								else
								{
									Result = (int)eErrorCode.cSUCCSESSFUL;
									i = Source.GetUpperBound(0) + 1;
								}
							}
							else
							{
								i = Source.GetUpperBound(0) + 1;
								Result = (int)eErrorCode.cERROR_UNKOWN;
							}
						}
					}
					else
					{
						// do nothing.
					}
				}
				catch (Exception ex)
				{
					string MethodNmae = ex.Message;
					Result	= (int)eErrorCode.cERROR_UNKOWN;
				}

				return Result;
			}
	
			private int ParseByte(byte ActByte)
			{
				int		Result	= (int)eErrorCode.cNO_ERROR;
				try
				{
					byte	cSTX = 0x04;
					byte	cETX = 0x03;
					byte	cSTXL = 0x02;
					byte	cB = 0x48;
					switch (mParseData.ActPos)
					{
					case 0:
						if (ActByte != cSTXL)
						{
							Result = (int)eErrorCode.cERROR_NO_STX;
						}
						break;
					case 1:
						if (ActByte != mParseData.Code.GetBytes[0])
						{
							Result = (int)eErrorCode.cERROR_NO_CODE_HIGH_NIBBLE;
						}
						break;
					case 2:
						if (ActByte != mParseData.Code.GetBytes[1])
						{
							Result = (int)eErrorCode.cERROR_NO_CODE_LOW_NIBBLE;
						}
						break;
					case 3:
						// A 0x04 first sets cERROR_UNKNOWN_CODE, but 0x04 is not 0x48, so the next
						// test overwrites it. Any byte other than 0x48 therefore ends as
						// cERROR_READ_STATUS.
						if (ActByte == cSTX)
						{
							Result = (int)eErrorCode.cERROR_UNKNOWN_CODE;
						}
						if (ActByte != cB)
						{
							Result = (int)eErrorCode.cERROR_READ_STATUS;
						}
						break;
					default:
						// From index 4 on, completion works as in Read: the byte after a 0x03 is
						// taken as the block check.
						if (mParseData.Msg[mParseData.ActPos -1] == cETX)
						{
							Result = (int)eErrorCode.cSUCCSESSFUL;
						}
						else
						{
							// do nothing
						}
						break;
					}
				}
				catch (Exception ex)
				{
					string MethodNmae = ex.Message;
					Result	= -9999;
				}
				return Result;
			}
			#endregion
			#region Member methods
			#endregion
			#region OVERRIDE methods
			#endregion
		}
		/// <summary>
		/// Reads a length-prefixed reply: 0x02, the two code characters, a two-byte big-endian data
		/// length, the data, 0x03, and the block check. The receive buffer defaults to 0x2800
		/// (10240) bytes.
		/// </summary>
		public class ReadLarge : ProtocolBase
		{
			#region Protocol Properties
			
			public override string Name
			{
				get { return mName; }
			}
			public override aMessageDataBase ResultData
			{
				get { return mResultData; }
			}
			/// <summary>
			/// Unlike Read, an error from ParseBytes is returned without building ResultData, so
			/// ResultData keeps its previous value, which is null before the first completed frame.
			/// </summary>
			public override int Execute(byte[] Source)
			{
				int ErrorCode = unchecked((int)0xFFFFD8F1);	// = -9999 base to do not detect a buffer overrun by accident

				try
				{
					ErrorCode = ParseBytes(Source);
					if (ErrorCode >= 0 && ErrorCode != 0)
					{
						ErrorCode = Checking(mParseData);
						mResultData = GetResultData(mParseData, ErrorCode);
					}
				}
				catch (Exception ex)
				{
					string MethodNmae = ex.Message;
				}
				
				return ErrorCode;
			}
			#endregion
			#region Constants
			#endregion
			#region Objektvariablen
			private string mName = "LecomStandardReadLarge";
			private ParseData mParseData;
			private ResultData mResultData;
			#endregion
			#region ONE1 Konstruktor
			public ReadLarge() : base()
			{
				UnitId idUnit = new UnitId();
				Code code = new Code();
				Msg = GetSendMsg(idUnit, code);
				mParseData = GetParseData(code, 0x2800);
			}
			public ReadLarge(UnitId Id, Code Code) : base()
			{
				UnitId	LocalId;
				if (Id == null)
				{
					LocalId = new UnitId();
				}
				else
				{
					LocalId = Id;
				}

				Code	LocalCode;
				if (Code == null)
				{
					LocalCode = new Code();
				}
				else
				{
					LocalCode = Code;
				}

				Msg = GetSendMsg(LocalId, LocalCode);

				mParseData = GetParseData(LocalCode, 0x2800);
			}
			public ReadLarge(UnitId Id, Code Code, int BufferLength) : base()
			{
				UnitId	LocalId;
				if (Id == null)
				{
					LocalId = new UnitId();
				}
				else
				{
					LocalId = Id;
				}

				Code	LocalCode;
				if (Code == null)
				{
					LocalCode = new Code();
				}
				else
				{
					LocalCode = Code;
				}

				Msg = GetSendMsg(LocalId, LocalCode);

				// A zero or negative BufferLength falls back to 0x2800. A reply longer than the
				// buffer ends with cERROR_UNKOWN from ParseBytes.
				if (BufferLength > 0)
				{
					mParseData = GetParseData(LocalCode, BufferLength);
				}
				else
				{
					mParseData = GetParseData(LocalCode, 0x2800);
				}
			}
			#endregion	
			#region ONE2 Life Cicle Functions
			#endregion
			#region STANDARD methods

			private byte[] GetSendMsg(UnitId Id, Code Code)
			{
				byte[] Result =
					{
						0x04,
						Id.GetBytes[0],
						Id.GetBytes[1],
						Code.GetBytes[0],
						Code.GetBytes[1],
						0x05
					};
				
				return Result;	
			}
			private ParseData GetParseData(Code Code, int MaxLength)
			{
				ParseData Result = new ParseData();
				Result.Code = Code;
				Result.MaxLength = MaxLength;
				return Result;
			}
			/// <summary>
			/// Checks that ActPos is at least 5 and that the byte before the block check is 0x03.
			/// It then XORs indexes 1 through ActPos-1, which here includes both length bytes and
			/// all data.
			/// </summary>
			private int Checking(ParseData Source)
			{
				int		ErrorCode	= 0;
				byte	cETX = 0x03;
				int		MessageLength = Source.ActPos;	// not the real array length

				if (MessageLength < 5)
				{
					ErrorCode = (int)eErrorCode.cERROR_INCORRECT_PACKET_LENGTH;
				}
				else
				{
					// check the last byte because of long ETX for read_large
					if (Source.Msg[Source.ActPos-1] != cETX)
					{
						ErrorCode = (int)eErrorCode.cERROR_NO_ETX;
					}
					else
					{
						byte BCC = 0;

						// MessageLength = the position of sending the BCC, not the real array length
						for (int j = 1; j <= MessageLength-1; j++)
						{
							BCC ^= Source.Msg[j];
						}

						if (Source.Msg[MessageLength] != BCC)
						{
							ErrorCode = (int)eErrorCode.cERROR_INCORRECT_BCC;
						}
						else
						{
							ErrorCode = (int)eErrorCode.cSUCCSESSFUL;
						}
					}
				}	
				return ErrorCode;
			}
			public ResultData GetResultData(ParseData Source, int ErrorCode)
			{
				ResultData	Result		= new ResultData();
				// Copies indexes 0 through ActPos, so a complete frame is DataLength + 7 bytes.
				byte[]		RealResult	= new byte[Source.ActPos + 1];
				for (int i = 0; i <= Source.ActPos; i++)
				{
					RealResult[i] = Source.Msg[i];
				}
				Result.Msg			= RealResult;
				Result.Code			= Source.Code;
				Result.ErrorCode	= ErrorCode;
				return Result;
			}
			private int ParseBytes(byte[] Source)
			{
				int	Result = 0;

				try
				{
					if (Source.Length != 0)
					{
						for (int i = Source.GetLowerBound(0); i <= Source.GetUpperBound(0); i++)
						{
							// MaxLength bounds the whole frame, so the announced data length must
							// fit within MaxLength minus 7 bytes.
							if (mParseData.ActPos < mParseData.MaxLength)
							{
								mParseData.Msg[mParseData.ActPos] = Source[i];
								Result = ParseByte(Source[i]);
								if (Result < 0)
								{
									mParseData.ActPos += 1;
									i = Source.GetUpperBound(0) + 1;
								}
								else if (Result == 0)
								{
									mParseData.ActPos += 1;
								}
								else
								{
									Result = (int)eErrorCode.cSUCCSESSFUL;
									i = Source.GetUpperBound(0) + 1;
								}
							}
							else
							{
								i = Source.GetUpperBound(0) + 1;
								Result = (int)eErrorCode.cERROR_UNKOWN;
							}
						}
					}
					else
					{
						// do nothing.
					}
				}
				catch (Exception ex)
				{
					string MethodNmae = ex.Message;
					Result	= (int)eErrorCode.cERROR_UNKOWN;
				}

				return Result;
			}

			private int ParseByte(byte ActByte)
			{
				int		Result	= (int)eErrorCode.cNO_ERROR;
				try
				{
					byte	cETX = 0x03;
					byte	cSTXL = 0x02;
					switch (mParseData.ActPos)
					{
					case 0:
						if (ActByte != cSTXL)
						{
							Result = (int)eErrorCode.cERROR_NO_STX;
						}
						break;
					case 1:
						if (ActByte != mParseData.Code.GetBytes[0])
						{
							Result = (int)eErrorCode.cERROR_NO_CODE_HIGH_NIBBLE;
						}
						break;
					case 2:
						if (ActByte != mParseData.Code.GetBytes[1])
						{
							Result = (int)eErrorCode.cERROR_NO_CODE_LOW_NIBBLE;
						}
						break;
					case 3:
						// High length byte. A zero here leaves DataLength at its earlier value,
						// because the setter ignores values below 1; on a fresh ParseData that
						// value is 0.
						mParseData.DataLength = 256 * ActByte;
						break;
					case 4:
						// Adds the low byte, e.g. 0x01 0x02 gives 256 + 2 = 258 data bytes.
						mParseData.DataLength += ActByte;
						break;
					default:
						// With DataLength n, data occupy indexes 5 through n+4, index n+5 must be
						// 0x03, and index n+6 is the block check that completes the frame. Unlike
						// Read, a 0x03 inside the data does not end the frame early.
						if ((mParseData.DataLength + 5) == mParseData.ActPos)
						{
							if (ActByte != cETX)
							{
								Result = (int)eErrorCode.cERROR_NO_ETX;
							}
						}
						else if ((mParseData.DataLength + 6) == mParseData.ActPos)
						{
							Result = (int)eErrorCode.cSUCCSESSFUL;
						}
						break;
					}
				}
				catch (Exception ex)
				{
					string MethodNmae = ex.Message;
					Result	= -9999;
				}
				return Result;
			}
			#endregion
			#region Member methods
			#endregion
			#region OVERRIDE methods
			#endregion
		}
		/// <summary>
		/// Class Write
		/// </summary>
		public class Write : ProtocolBase
		{
			#region Protocol Properties
			
			public override string Name
			{
				get { return mName; }
			}
			public override aMessageDataBase ResultData
			{
				get { return mResultData; }
			}
			/// <summary>
			/// Only Source[0] is examined, because the reply is a single acknowledgement byte
			/// stored at ActPos, which nothing here advances. ParseByte never returns 0, so every
			/// call that receives a byte stores a ResultData. An empty Source throws, is caught,
			/// and returns the starting -9999.
			/// </summary>
			public override int Execute(byte[] Source)
			{
				int ErrorCode = unchecked((int)0xFFFFD8F1);	// = -9999 base to do not detect a buffer overrun by accident

				try
				{
					mParseData.Msg[mParseData.ActPos] = Source[0];
					ErrorCode = ParseByte(Source[0]);
					if (ErrorCode < 0)
					{
						mResultData = GetResultData(mParseData, ErrorCode);
					}
					else if (ErrorCode != 0)
					{
						mResultData = GetResultData(mParseData, ErrorCode);
					}
				}
				catch (Exception ex)
				{
					string MethodNmae = ex.Message;
				}
				
				return ErrorCode;
			}
			#endregion
			#region Constants
			#endregion
			#region Objektvariablen
			private string mName = "Lecom_Standard_Write";
			private ParseData mParseData;
			private ResultData mResultData;
			#endregion
			#region ONE1 Konstruktor
			public Write()
			{
				UnitId idUnit	= new UnitId();
				Code code		= new Code();
				// The parameterless form sends the value "0" with a one-byte reply buffer; the
				// other constructors use two bytes.
				Msg				= GetSendMsg(idUnit, code, "0");
				mParseData		= GetParseData(code, 1);
			}
			/// <summary>
			/// Without a value, this sends a write telegram with no value bytes and expects a
			/// one-byte ACK/NAK reply.
			/// </summary>
			public Write(UnitId Id, Code Code) : base()
			{
				UnitId	LocalId;
				if (Id == null)
				{
					LocalId = new UnitId();
				}
				else
				{
					LocalId = Id;
				}

				Code	LocalCode;
				if (Code == null)
				{
					LocalCode = new Code();
				}
				else
				{
					LocalCode = Code;
				}

				// An empty value gives the 8-byte telegram built by the three-argument GetSendMsg.
				Msg = GetSendMsg(LocalId, LocalCode, "");

				mParseData = GetParseData(LocalCode, 2);	
			}
			public Write(UnitId Id, Code Code, string Value) : base()
			{
				UnitId	LocalId;
				if (Id == null)
				{
					LocalId = new UnitId();
				}
				else
				{
					LocalId = Id;
				}

				Code	LocalCode;
				if (Code == null)
				{
					LocalCode = new Code();
				}
				else
				{
					LocalCode = Code;
				}

				Msg = GetSendMsg(LocalId, LocalCode, Value);

				mParseData = GetParseData(LocalCode, 2);
			}
			public Write(UnitId Id, Code Code, int Value) : base()
			{
				UnitId	LocalId;
				if (Id == null)
				{
					LocalId = new UnitId();
				}
				else
				{
					LocalId = Id;
				}

				Code	LocalCode;
				if (Code == null)
				{
					LocalCode = new Code();
				}
				else
				{
					LocalCode = Code;
				}

				// Convert.ToString gives decimal text, e.g. 42 → "42", which GetSendMsg then sends
				// as ASCII bytes.
				string	LocalValue = System.Convert.ToString(Value);
				Msg = GetSendMsg(LocalId, LocalCode, LocalValue);

				mParseData = GetParseData(LocalCode, 2);	
			}
			#endregion	
			#region ONE2 Life Cicle Functions
			#endregion
			#region STANDARD methods
			private byte[] GetSendMsg(UnitId Id, Code Code)
			{
				byte[] Result =
					{
						0x04,
						Id.GetBytes[0],
						Id.GetBytes[1],
						Code.GetBytes[0],
						Code.GetBytes[1],
						0x05
					};
				
				return Result;	
			}
			/// <summary>
			/// Layout for a value of length n: 0x04, unit id (2 bytes), 0x02, code (2 bytes), n
			/// value bytes, 0x03, block check. That is 8 + n bytes in total.
			/// </summary>
			private byte[] GetSendMsg(UnitId Id, Code Code, string Value)
			{
				byte[]	Result =
					new byte[(8 + (Value.Length))];
				Result[0] = 0x04;
				Result[1] = Id.GetBytes[0];
				Result[2] = Id.GetBytes[1];
				Result[3] = 0x02;
				Result[4] = Code.GetBytes[0];
				Result[5] = Code.GetBytes[1];

				byte[] convertValue = System.Text.Encoding.ASCII.GetBytes(Value);
				for (int i = 0; i < convertValue.Length; i+=1)
				{
					Result[6+i] = convertValue[i];
				}
				// The ETX position comes from Value.Length, while the copy loop above uses the
				// encoded length.
				Result[6+Value.Length] = 0x03;
				// The block check XORs indexes 4 through 6+n, i.e. code, value and 0x03, but not
				// the leading 0x04, unit id or 0x02. For example, code "15" with value "0" gives
				// 0x31^0x35^0x30^0x03 = 0x37, stored at index 8 of a 9-byte telegram.
				byte BCC = 0;
				for (int j = 4; j < (Value.Length + 7); j++)
				{
					BCC ^= Result[j];
				}
				Result[7+Value.Length] = BCC;
				
				return Result;	
			}
			private ParseData GetParseData(Code Code, int MaxLength)
			{
				ParseData Result = new ParseData();
				Result.Code = Code;
				Result.MaxLength = MaxLength;
				return Result;
			}
			public ResultData GetResultData(ParseData Source, int ErrorCode)
			{
				ResultData	Result	= new ResultData();
				// ActPos is 0 here, so the result holds just the acknowledgement byte.
				byte[]		Msg		= new byte[Source.ActPos + 1];
				for (int i = 0; i <= Source.ActPos; i++)
				{
					Msg[i] = Source.Msg[i];
				}
				Result.Msg			= Msg;
				Result.Code			= Source.Code;
				Result.ErrorCode	= ErrorCode;
				return Result;
			}

			/// <summary>
			/// Maps 0x06 to success, 0x15 to cERROR_TRANSMIT_NAK, and any other byte to
			/// cERROR_TRANSMIT_UNKNOWN_CHAR.
			/// </summary>
			private int ParseByte(byte ActByte)
			{
				int	Result	= (int)eErrorCode.cERROR_UNKOWN;
				try
				{
					switch (ActByte)
					{
					case 0x06:
						Result = (int)eErrorCode.cSUCCSESSFUL;
						break;
					case 0x15:
						Result = (int)eErrorCode.cERROR_TRANSMIT_NAK;
						break;
					default:
						Result = (int)eErrorCode.cERROR_TRANSMIT_UNKNOWN_CHAR;
						break;
					}
				}
				catch (Exception ex)
				{
					string MethodNmae = ex.Message;
					Result	= -9999;
				}

				return Result;
			}
			#endregion
			#region Member methods
			#endregion
			#region OVERRIDE methods
			#endregion
		}
		/// <summary>
		/// Per-reply parse state: the receive buffer, the write position, the requested code and,
		/// for ReadLarge, the announced data length.
		/// </summary>
		public class ParseData : ParseDataBase
		{
			#region Properties
			public override string Name
			{
				get { return mName; }
			}
			public override byte[] Msg
			{
				get { return mMsg; }
				set { mMsg = value; }
			}
			public override int MaxLength
			{
				get { return mMaxLength; }
				// Every assignment reallocates Msg at the new size and discards bytes already
				// received. Zero or negative sizes become 1.
				set
				{
					if (value > 0)
					{
						mMaxLength	= value;
						mMsg		= null;
						mMsg = new byte[mMaxLength];
					}
					else
					{
						mMaxLength	= 1;
						mMsg		= null;
						mMsg = new byte[1];
					}
				}
			}
			public override int ActPos
			{
				get { return mActPos; }
				set
				{
					// Negative positions are ignored and the old value stays.
					if (value >= 0)
					{
						mActPos	= value;
					}
				}
			}
			public int Count
			{
				get { return mCount; }
				set { mCount = value; }
			}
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
					// Values below 1 are ignored, so assigning 0 cannot clear a previous length.
					if (value > 0)
					{
						mDataLength = value;
					}
				}
			}
			#endregion
			#region Constants
			private string mName = "ParseData";
			#endregion
			#region Objektvariablen
			private int					mMaxLength		= 0;
			private int					mActPos			= 0;
			private int					mCount			= 0;
			private ICode				mCode			= null;
			private int					mDataLength		= 0;
			/// <summary>
			/// Empty until MaxLength is assigned; writing Msg before then indexes an empty array.
			/// </summary>
			private byte[]				mMsg			= new byte[0];
			#endregion
		}
		/// <summary>
		/// Uses the same request, framing and checks as Read. It differs in GetResultData, which
		/// hands out the parse buffer itself instead of a copy.
		/// </summary>
		public class ProtocolRead : ProtocolBase
		{
			#region Protocol Properties
			
			public override string Name
			{
				get { return mName; }
			}

			public override aMessageDataBase ResultData
			{
				get { return mResultData; }
			}
			public override int Execute(byte[] Source)
			{
				int ErrorCode = unchecked((int)0xFFFFD8F1);	// = -9999 base to do not detect a buffer overrun by accident

				try
				{
					// As in Read, 0 waits for more bytes, and a positive value sends the frame
					// through Checking.
					ErrorCode = ParseBytes(Source);
					if (ErrorCode < 0)
					{
						mResultData = GetResultData(mParseData, ErrorCode);
					}
					else if (ErrorCode != 0)
					{
						ErrorCode = Checking(mParseData);
						mResultData = GetResultData(mParseData, ErrorCode);
					}
				}
				catch (Exception ex)
				{
					string MethodNmae = ex.Message;
				}
				
				return ErrorCode;
			}
			#endregion
			#region Constants
			#endregion
			#region Objektvariablen
			private string mName = "Lecom_Standard_Read";
			private ParseData mParseData;
			private ResultData mResultData;
			#endregion
			// --------------------------------------------------------------
			#region ONE1 Konstruktor
			// --------------------------------------------------------------
			/// <summary>
			/// Constructor without any description.
			/// </summary>
			public ProtocolRead() : base()
			{
				UnitId idUnit = new UnitId();
				Code code = new Code();
				Msg = GetSendMsg(idUnit, code);
				mParseData = GetParseData(code, 20);	
			}
			// --------------------------------------------------------------
			public ProtocolRead(
				// --------------------------------------------------------------
				UnitId Id,
				Code Code) : base()
			{
				UnitId	LocalId;
				if (Id == null)
				{
					LocalId = new UnitId();
				}
				else
				{
					LocalId = Id;
				}

				Code	LocalCode;
				if (Code == null)
				{
					LocalCode = new Code();
				}
				else
				{
					LocalCode = Code;
				}

				Msg = GetSendMsg(LocalId, LocalCode);

				mParseData = GetParseData(LocalCode, 20);	
			}
			// --------------------------------------------------------------
			#endregion	
			#region ONE2 Life Cicle Functions
			// --------------------------------------------------------------
			#endregion
			#region STANDARD methods

			private byte[] GetSendMsg(
				// -----------------------------------------------------------
				UnitId Id,
				Code Code)
			{
				byte[] Result =
					{
						0x04,
						Id.GetBytes[0],
						Id.GetBytes[1],
						Code.GetBytes[0],
						Code.GetBytes[1],
						0x05
					};
				
				return Result;	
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
				int		ErrorCode			= 0;
				int		MessageLength		= Source.ActPos;	// not the array length

				// Same rule as Read: ActPos, the block-check index, must be at least 5.
				if (MessageLength < 5)
				{
					ErrorCode = (int)eErrorCode.cERROR_INCORRECT_PACKET_LENGTH;
				}
				else
				{
					{
						// XOR of indexes 1 through ActPos-1, compared with the byte at ActPos.
						byte BCC = 0;

                        // MessageLength = the position of sending the modue, not the real array length
                        for (int j = 1; j <= MessageLength-1; j++)
						{
							BCC ^= Source.Msg[j];
						}

                        if (Source.Msg[MessageLength] != BCC)
						{
							ErrorCode = (int)eErrorCode.cERROR_INCORRECT_BCC;
						}
						else
						{
							ErrorCode = (int)eErrorCode.cSUCCSESSFUL;
						}
					}
				}	
						
				return ErrorCode;
			}
	
			public ResultData GetResultData(ParseData Source, int ErrorCode)
			{
				// Msg is the live parse buffer of MaxLength bytes, not a trimmed copy. Bytes
				// beyond ActPos are included, and later Execute calls write into the same array
				// that the result exposes.
				return new ResultData()
					{
						Msg = Source.Msg,
						Code = Source.Code,
						ErrorCode = ErrorCode
					};
			}
			private int ParseBytes(byte[] Source)
			{
				int	Result = 0;

				try
				{
					if (Source.Length != 0)
					{
						for (int i = Source.GetLowerBound(0); i <= Source.GetUpperBound(0); i++)
						{
							// Stops with cERROR_UNKOWN once 20 bytes have been stored without a
							// frame end.
							if (mParseData.ActPos < mParseData.MaxLength)
							{
								mParseData.Msg[mParseData.ActPos] = Source[i];
								Result = ParseByte(Source[i]);
								if (Result < 0)
								{
									mParseData.ActPos += 1;
									i = Source.GetUpperBound(0) + 1;
								}
								else if (Result == 0)
								{
									mParseData.ActPos += 1;
								}
								else
								{
									Result = (int)eErrorCode.cSUCCSESSFUL;
									i = Source.GetUpperBound(0) + 1;
								}
							}
							else
							{
								i = Source.GetUpperBound(0) + 1;
								Result = (int)eErrorCode.cERROR_UNKOWN;
							}
						}
					}
					else
					{
						// do nothing.
					}
				}
				catch (Exception ex)
				{
					string	MethodNmae = ex.Message;
					Result	= (int)eErrorCode.cERROR_UNKOWN;
				}
				return Result;
			}
	
			private int ParseByte(byte ActByte)
			{
				int		Result	= (int)eErrorCode.cNO_ERROR;
				try
				{
					byte	cSTX = 0x04;
					byte	cETX = 0x03;
					byte	cSTXL = 0x02;
					switch (mParseData.ActPos)
					{
					case 0:
						if (ActByte != cSTXL)
						{
							Result = (int)eErrorCode.cERROR_NO_STX;
						}
						break;
					case 1:
						if (ActByte != mParseData.Code.GetBytes[0])
						{
							Result = (int)eErrorCode.cERROR_NO_CODE_HIGH_NIBBLE;
						}
						break;
					case 2:
						if (ActByte != mParseData.Code.GetBytes[1])
						{
							Result = (int)eErrorCode.cERROR_NO_CODE_LOW_NIBBLE;
						}
						break;
					case 3:
						if (ActByte == cSTX)
						{
							Result = (int)eErrorCode.cERROR_UNKNOWN_CODE;
						}
						break;
					default:
						// From index 4 on, the byte after a 0x03 completes the frame as the block
						// check.
						if (mParseData.Msg[mParseData.ActPos -1] == cETX)
						{
							Result = (int)eErrorCode.cSUCCSESSFUL;
						}
						else
						{
							// do nothing
						}
						break;
					}
				}
				catch (Exception ex)
				{
					string MethodNmae = ex.Message;
					// Same -9999 value that the other parsers' ParseByte catch blocks assign as a
					// literal.
					Result	= (int)eErrorCode.cERROR_UNKOWN;
				}
				return Result;
			}
			#endregion
			#region Member methods
			#endregion
			#region OVERRIDE methods
			#endregion
		}
		/// <summary>
		/// Outcome of one parse: the received bytes, the code that was requested, and an eErrorCode
		/// value.
		/// </summary>
		public class ResultData : ResultDataBase
		{
			#region Properties
			public override string Name
			{
				get { return mName; }
			}
			public override byte[] Msg
			{
				get { return mMsg; }
				set { mMsg = value; }
			}
			public ICode Code
			{
				get { return mCode; }
				set { mCode = value; }
			}
			public int ErrorCode
			{
				get { return mErrorCode; }
				set { mErrorCode = value; }
			}
			#endregion
			#region Constants
			private string mName = "ResultData";
			#endregion
			#region Objektvariablen
			private byte[] mMsg;
			private ICode mCode;
			private int mErrorCode;
			#endregion
		}
		/// <summary>
		/// The sign carries the meaning: 1 is a completed, valid reply, 0 means keep feeding bytes,
		/// and each negative value stops parsing for that reply.
		/// </summary>
		public enum eErrorCode : int
		{
			cSUCCSESSFUL						= 1,

			cNO_ERROR							= 0,

			cERROR_TIMEOUT						= -1,

			cERROR_UNKNOWN_CODE					= -3,

			cERROR_NO_STX						= -10,

			cERROR_NO_CODE_HIGH_NIBBLE			= -11,

			cERROR_NO_CODE_LOW_NIBBLE			= -12,

			cERROR_INCORRECT_PACKET_LENGTH		= -13,

			cERROR_NO_ETX						= -14,

			cERROR_INCORRECT_BCC				= -15,

			cERROR_PACKET_LENGTH				= -16,

			cERROR_READ_STATUS					= -17,

			cERROR_NUMBER_OF_CHAR				= -18,

			cERROR_READSTATUS					= -19,

			/// <summary>
			/// -100 and -101 come from Write's one-byte acknowledgement.
			/// </summary>
			cERROR_TRANSMIT_NAK					= -100,

			cERROR_TRANSMIT_UNKNOWN_CHAR		= -101,

			/// <summary>
			/// Same -9999 that every Execute starts from before parsing.
			/// </summary>
			cERROR_UNKOWN						= unchecked((int)0xFFFFD8F1),
		}
	}
}
