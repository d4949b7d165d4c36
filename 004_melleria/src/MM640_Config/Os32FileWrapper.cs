/*
 * Turns parameter reads and writes on a device unit into blocking request/reply calls over a
 * MailBoxPipe. Every public Read and Write overload takes mLockObject, builds a Code and either
 * the default unit mOsFilename or a UnitId made from a Source string, and hands them to a private
 * worker. The worker wraps a Read, ReadLarge, ReadBin or Write protocol object in a low-priority
 * MessageBase. SendAndWaitForResonse posts that message to the pipe's internal mailbox and blocks
 * until a thread-pool callback sees a reply there. The worker casts the reply data to ResultData
 * and parses its Msg bytes with GetData, GetDataBin or GetLargeData. Dispose stops that polling
 * through _startdisposing before it frees the event and the pipe under the same lock.
 */
using melleria.protocol;
using melleria.protocol.Lecom;
using static melleria.protocol.Lecom.LecomStandard;
using melleria.PlugIn;
using melleria.Messaging;

using System;
using System.Threading;

namespace melleria.MM640_Config
{
    /// <summary>
    /// Sends parameter reads and writes through a shared mailbox pipe and blocks for each reply.
    /// All requests of a wrapper are serialised through its lock. Negative results mean failure: -1000004
    /// means no unit is set, and -1000003 means the send failed or an exception occurred in the
    /// byte read.
    /// </summary>
    public class Os32FileWrapper : IFile, IOs32File, IDisposable
    {

        #region Members

        #region public

        /// <summary>
        /// Every request holds this lock, so only one message is in the pipe at a time. Monitor
        /// locks are re-entrant on the same thread, which Write() needs because it calls ReadInt
        /// while it already holds the lock.
        /// </summary>
        private object mLockObject;
        /// <summary>
        /// Signature of UpdateNameEvent; the string argument is the new Name.
        /// </summary>
        public delegate void UpdateNameHandler(object sender, string e);
        /// <summary>
        /// The four result structs pair a status with a value so callers don't need out parameters.
        /// Result is the code the matching private Read worker returns, and Value is its out value.
        /// </summary>
        public struct sResultString
        {
            public int Result;
            public string Value;
        }
        public struct sResultInt
        {
            public int Result;
            public int Value;
        }
        public struct sResultIntArray
        {
            public int Result;
            public int[] Value;
        }
        public struct sResultByteArray
        {
            public int Result;
            public byte[] Value;
        }
        #endregion

        /// <summary>
        /// Created in Init with a ref to mOsFilename and exposed only through FileName.
        /// </summary>
        private Os32FileName _FileName;
        private IOsDevicePlugInBase mDevice;
        private bool mIsOpen;
        /// <summary>
        /// Only the two byte[] Read overloads without BufferLength set and clear this, inside the
        /// lock. IsInUse is true only while one of those requests is running.
        /// </summary>
        private bool mIsInUse;
        /// <summary>
        /// The default target unit for every overload without a Source. Init always creates it; the
        /// null checks return -1000004, or -1 in Write(string, int).
        /// </summary>
        private UnitId mOsFilename;
        /// <summary>
        /// Requests are written to and replies read from MailBoxIntern only; SendAndWaitForResonse
        /// clears the pipe before each send.
        /// </summary>
        private MailBoxPipe mMailPipe;
        private bool _disposed = false;
        /// <summary>
        /// Written by Dispose before it takes the lock, and read by WaitCallBack on a pool thread
        /// to end its polling loop.
        /// </summary>
        private bool _startdisposing = false;
        /// <summary>
        /// Auto-reset, so each WaitOne in SendAndWaitForResonse consumes exactly the one Set that
        /// WaitCallBack makes for that request.
        /// </summary>
        private AutoResetEvent mAutoEvents;

        #endregion

        #region Properties

        public IFileName FileName
        {
            get { return _FileName; }
        }
        public IOsDevicePlugInBase Device
        {
            get { return mDevice; }
            set { mDevice = value; }
        }

        /// <summary>
        /// The setter changes Id on the existing UnitId object rather than replacing it. Later
        /// requests that use mOsFilename therefore go to the new id, and subscribers are told only
        /// after the change is made.
        /// </summary>
        public string Name
        {
            get { return mOsFilename.Id; }
            set
            {
                mOsFilename.Id = value;
                if (UpdateNameEvent != null)
                {
                    UpdateNameEvent(this, value);
                }
            }
        }
        public event UpdateNameHandler UpdateNameEvent;
        public string[] NamesList
        {
            get { return mOsFilename.IdList; }
        }
        public string DefaultName
        {
            get { return mOsFilename.DefaultId; }
        }
        public bool IsOpen
        {
            get { return mIsOpen; }
        }
        /// <summary>
        /// Open and Close only flip mIsOpen and send nothing; none of the Read, Write or Ping
        /// methods here check it.
        /// </summary>
        public bool Open()
        {
            mIsOpen = true;
            return mIsOpen;
        }
        public void Close()
        {
            mIsOpen = false;
        }
        public bool IsInUse
        {
            get { return mIsInUse; }
        }
        public UnitId OsFilename
        {
            get { return mOsFilename; }
        }
        /// <summary>
        /// Returns the external end of the pipe; this class itself only touches MailBoxIntern.
        /// After Dispose, mMailPipe is null and this getter throws a NullReferenceException.
        /// </summary>
        public IMailBox MailBox
        {
            get
            {
                return mMailPipe.MailBoxExtern;
            }
        }

        #endregion

        #region Methoden

        #region Lecom

        /// <summary>
        /// Probes the default unit with a default Code. It returns 1 only when the reply has a
        /// positive ErrorCode and its Msg parses as a decimal integer in GetData; the parsed number
        /// is not handed out. Every other outcome, including no unit, a failed send, a zero
        /// ErrorCode, a parse failure or an exception, returns -1.
        /// </summary>
        public int Read()
        {
            lock (mLockObject)
            {
                Code c = new Code();
                int nRet = -1;
                int n;

                try
                {
                    if (null == mOsFilename)
                    {
                        return nRet;
                    }
                    Read read = new Read(mOsFilename, c);
                    MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", read);
                    MessageBase result = new MessageBase();
                    if (SendAndWaitForResonse(send, out result) < 0)
                    {
                        return nRet;
                    }
                    ResultData res = (ResultData)result.Data;
                    if (res.ErrorCode > 0)
                    {
                        if (GetData(res.Msg, out n))
                        {
                            nRet = 1;
                        }
                    }
                }
                catch
                {
                    nRet = -1;
                }

                return nRet;
            }
        }
        /// <summary>
        /// Returns -1000004 with a null Value when no unit is set. mIsInUse brackets both branches,
        /// so IsInUse reads false again once the call returns.
        /// </summary>
        public int Read(string Code, out byte[] Value)
        {
            lock (mLockObject)
            {
                int Ret;
                mIsInUse = true;
                if (null == mOsFilename)
                {
                    Value = null;
                    Ret = -1000004;
                }
                else
                {
                    Code c = new Code(Code);
                    Ret = this.Read(mOsFilename, c, out Value);
                }
                mIsInUse = false;
                return Ret;
            }
        }
        /// <summary>
        /// The UnitId is built from Source, so mOsFilename is ignored and there is no -1000004
        /// case.
        /// </summary>
        public int Read(string Source, string Code, out byte[] Value)
        {
            lock (mLockObject)
            {
                mIsInUse = true;
                UnitId unitId = new UnitId(Source);
                Code c = new Code(Code);
                int Ret = this.Read(unitId, c, out Value);
                mIsInUse = false;
                return Ret;
            }
        }
        /// <summary>
        /// Value starts as a one-byte array holding 0, so a failed send or a zero ErrorCode hands
        /// back that array, not null. On success the method returns the positive code from
        /// SendAndWaitForResonse, not 1. A Msg outside 6 to 19 bytes returns -1000005, and any
        /// exception, including a failing cast of the reply data, returns -1000003.
        /// </summary>
        private int Read(UnitId Source, Code Code, out byte[] Value)
        {
            byte[] v = { 0 };
            int nRet = -1000003;
            Value = v;
            try
            {
                Read read = new Read(Source, Code);
                MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", read);
                MessageBase result = new MessageBase();
                // Assigning inside the test keeps the send result as the return value, so a
                // negative code from the pipe passes through unchanged.
                if ((nRet = SendAndWaitForResonse(send, out result)) < 0)
                {
                    return nRet;
                }
                ResultData res = (ResultData)result.Data;
                if (res.ErrorCode > 0)
                {
                    if (!GetData(res.Msg, out Value))
                    {
                        nRet = -1000005;
                    }
                }
            }
            catch
            {
                nRet = -1000003;
            }

            return nRet;
        }

        /// <summary>
        /// Returns -1000004 with a null Value when no unit is set; otherwise reads through
        /// ReadLarge with the caller's BufferLength.
        /// </summary>
        public int Read(string Code, out byte[] Value, int BufferLength)
        {
            lock (mLockObject)
            {
                if (null == mOsFilename)
                {
                    Value = null;
                    return -1000004;
                }
                Code c = new Code(Code);
                return this.Read(mOsFilename, c, out Value, BufferLength);
            }
        }
        public int Read(string Source, string Code, out byte[] Value, int BufferLength)
        {
            lock (mLockObject)
            {
                UnitId unitId = new UnitId(Source);
                Code c = new Code(Code);
                return this.Read(unitId, c, out Value, BufferLength);
            }
        }
        /// <summary>
        /// Returns 1 only after GetLargeData copies the payload. If ErrorCode is positive but Msg
        /// has 5 bytes or fewer, nRet keeps the positive send code and Value stays the one-byte
        /// {0}. A zero ErrorCode returns 0, and exceptions return -1.
        /// </summary>
        private int Read(UnitId Source, Code Code, out byte[] Value, int BufferLength)
        {
            byte[] v = { 0 };
            int nRet = -1;
            Value = v;
            try
            {
                ReadLarge read = new ReadLarge(Source, Code, BufferLength);
                MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", read);
                MessageBase result = new MessageBase();
                if ((nRet = SendAndWaitForResonse(send, out result)) < 0)
                {
                    return nRet;
                }
                ResultData res = (ResultData)result.Data;
                if (res.ErrorCode > 0)
                {
                    if (GetLargeData(res.Msg, out Value))
                    {
                        nRet = 1;
                    }
                }
            }
            catch
            {
                nRet = -1;
            }

            return nRet;
        }

        /// <summary>
        /// Text (non-binary) integer read on the default unit; a missing unit gives -1000004 with
        /// Value 0.
        /// </summary>
        public int Read(string Code, out int Value)
        {
            lock (mLockObject)
            {
                if (null == mOsFilename)
                {
                    Value = 0;
                    return -1000004;
                }
                Code c = new Code(Code);
                return this.Read(mOsFilename, c, out Value);
            }
        }
        /// <summary>
        /// Same as the overload above, but for the unit named by Source.
        /// </summary>
        public int Read(string Source, string Code, out int Value)
        {
            lock (mLockObject)
            {
                UnitId unitId = new UnitId(Source);
                Code c = new Code(Code);
                return this.Read(unitId, c, out Value);
            }
        }
        /// <summary>
        /// Value stays int.MinValue when the reply is not parsed. A positive non-parsed reply
        /// returns -1000005.
        /// </summary>
        private int Read(UnitId Source, Code Code, out int Value)
        {
            // Ret becomes the send result. A zero ErrorCode skips parsing and returns 0, and any
            // exception returns -1.
            int Ret = 0;
            int ReturnValue = int.MinValue;

            Value = ReturnValue;
            try
            {
                Read read = new Read(Source, Code);
                MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", read);
                MessageBase result = new MessageBase();
                if ((Ret = SendAndWaitForResonse(send, out result)) < 0)
                {
                    return Ret;
                }
                ResultData res = (ResultData)result.Data;
                if (res.ErrorCode > 0)
                {
                    Ret = -1000005;
                    if (GetData(res.Msg, out Value))
                    {
                        Ret = 1;
                    }
                }
            }
            catch
            {
                Ret = -1;
            }
            return Ret;
        }

        /// <summary>
        /// When IsBinare is false the call routes to the three-argument worker. Otherwise it goes
        /// to the binary worker, which at that point always receives true.
        /// </summary>
        public int Read(string Code, out int Value, bool IsBinare)
        {
            lock (mLockObject)
            {
                if (null == mOsFilename)
                {
                    Value = 0;
                    return -1000004;
                }
                Code c = new Code(Code);
                if (!IsBinare)
                {
                    return this.Read(mOsFilename, c, out Value);
                }
                return this.Read(mOsFilename, c, out Value, IsBinare);
            }
        }


        /// <summary>
        /// Same routing as above, on the unit named by Source.
        /// </summary>
        public int Read(string Source, string Code, out int Value, bool IsBinare)
        {
            lock (mLockObject)
            {

                UnitId unitId = new UnitId(Source);
                Code c = new Code(Code);
                if (!IsBinare)
                {
                    return this.Read(unitId, c, out Value);
                }
                return this.Read(unitId, c, out Value, IsBinare);
            }
        }
        /// <summary>
        /// Chooses ReadBin and GetDataBin when IsBinare is true, and Read and GetData otherwise.
        /// Value starts at 0 here, but the text path's GetData resets it to int.MinValue. A bad hex
        /// digit in GetDataBin leaves the partial sum in Value and returns -1000005.
        /// </summary>
        private int Read(UnitId Source, Code Code, out int Value, bool IsBinare)
        {
            int ReturnValue = 0;
            int Ret = -1;

            Value = ReturnValue;
            try
            {
                ProtocolBase read;
                if (!IsBinare)
                {
                    read = new Read(Source, Code);
                }
                else
                {
                    read = new ReadBin(Source, Code);
                }
                MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", read);
                MessageBase result = new MessageBase();
                if ((Ret = SendAndWaitForResonse(send, out result)) < 0)
                {
                    return Ret;
                }
                ResultData res = (ResultData)result.Data;
                if (res.ErrorCode > 0)
                {
                    Ret = -1000005;
                    if (!IsBinare)
                    {
                        if (GetData(res.Msg, out Value))
                        {
                            Ret = 1;
                        }
                    }
                    else
                    {
                        if (GetDataBin(res.Msg, out Value))
                        {
                            Ret = 1;
                        }
                    }
                }
            }
            catch
            {
                Ret = -1;
            }
            return Ret;
        }


        /// <summary>
        /// Returns -1000004 with a null Value when no unit is set.
        /// </summary>
        public int Read(string Code, out int[] Value, int BufferLength)
        {
            lock (mLockObject)
            {
                if (null == mOsFilename)
                {
                    Value = null;
                    return -1000004;
                }
                Code c = new Code(Code);
                return this.Read(mOsFilename, c, out Value, BufferLength);
            }
        }
        public int Read(string Source, string Code, out int[] Value, int BufferLength)
        {
            lock (mLockObject)
            {
                UnitId unitId = new UnitId(Source);
                Code c = new Code(Code);
                return this.Read(unitId, c, out Value, BufferLength);
            }
        }
        /// <summary>
        /// Reads the payload with ReadLarge and GetLargeData, then packs each group of 4 bytes into
        /// one int, most significant byte first. If the byte count is not a multiple of 4, Value
        /// stays null and Ret keeps the positive send code rather than 1.
        /// </summary>
        private int Read(UnitId Source, Code Code, out int[] Value, int BufferLength)
        {
            byte[] v;
            int Ret = -1;
            int i;
            Value = null;
            try
            {
                ReadLarge read = new ReadLarge(Source, Code, BufferLength);
                MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", read);
                MessageBase result = new MessageBase();
                if ((Ret = SendAndWaitForResonse(send, out result)) < 0)
                {
                    return Ret;
                }
                ResultData res = (ResultData)result.Data;
                if (res.ErrorCode > 0)
                {
                    if (GetLargeData(res.Msg, out v))
                    {
                        // Example: bytes 00 00 01 02 00 00 00 07 have length 8, which gives two
                        // ints: 258 and 7.
                        if ((v.Length % 4) == 0)
                        {
                            int length = (v.Length / 4);
                            Value = new int[length];
                            for (i = 0; i < length; i++)
                            {
                                int index = 4 * i;
                                Value[i] = BytesToInt(v[index], v[index + 1], v[index + 2], v[index + 3]);
                            }
                            Ret = 1;
                        }
                    }
                }
            }
            catch
            {
                Ret = -1;
            }

            return Ret;
        }


        /// <summary>
        /// Reads the default unit using the fixed code "00".
        /// </summary>
        public int Read(out string Value)
        {
            lock (mLockObject)
            {
                if (null == mOsFilename)
                {
                    Value = string.Empty;
                    return -1000004;
                }
                Code c = new Code("00");
                return this.Read(mOsFilename, c, out Value);
            }
        }
        public int Read(string Code, out string Value)
        {
            lock (mLockObject)
            {
                if (null == mOsFilename)
                {
                    Value = string.Empty;
                    return -1000004;
                }
                Code c = new Code(Code);
                return this.Read(mOsFilename, c, out Value);
            }
        }
        public int Read(string Source, string Code, out string Value)
        {
            lock (mLockObject)
            {
                UnitId unitId = new UnitId(Source);
                Code c = new Code(Code);
                return this.Read(unitId, c, out Value);
            }
        }
        /// <summary>
        /// Here Ret takes res.ErrorCode itself. A positive code whose Msg is outside 6 to 19 bytes
        /// is returned as is with Value "", and only a successful GetData turns it into 1.
        /// </summary>
        private int Read(UnitId Source, Code Code, out string Value)
        {
            int Ret = 0;
            Value = "";
            try
            {
                Read read = new Read(Source, Code);
                MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", read);
                MessageBase result = new MessageBase();
                if ((Ret = SendAndWaitForResonse(send, out result)) < 0)
                {
                    return Ret;
                }
                ResultData res = (ResultData)result.Data;
                Ret = res.ErrorCode;
                if (Ret > 0)
                {
                    if (GetData(res.Msg, out Value))
                    {
                        Ret = 1;
                    }
                }
            }
            catch
            {
                Ret = -1;
            }
            return Ret;
        }
        public int Read(string Code, out string Value, int BufferLength)
        {
            lock (mLockObject)
            {
                if (null == mOsFilename)
                {
                    Value = string.Empty;
                    return -1000004;
                }
                Code c = new Code(Code);
                return this.Read(mOsFilename, c, out Value, BufferLength);
            }
        }
        public int Read(string Source, string Code, out string Value, int BufferLength)
        {
            lock (mLockObject)
            {
                UnitId unitId = new UnitId(Source);
                Code c = new Code(Code);
                return this.Read(unitId, c, out Value, BufferLength);
            }
        }
        /// <summary>
        /// Reads a string with ReadLarge, collecting characters from index 5 up to the first 0x03.
        /// It returns 1 on success, keeps the positive send code if Msg has 5 bytes or fewer, and
        /// returns -1 on an exception.
        /// </summary>
        private int Read(UnitId Source, Code Code, out string Value, int BufferLength)
        {
            int Ret = -1;
            Value = "";
            try
            {
                ReadLarge read = new ReadLarge(Source, Code, BufferLength);
                MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", read);
                MessageBase result = new MessageBase();
                if ((Ret = SendAndWaitForResonse(send, out result)) < 0)
                {
                    return Ret;
                }
                ResultData res = (ResultData)result.Data;
                if (res.ErrorCode > 0)
                {
                    if (GetLargeData(res.Msg, out Value))
                    {
                        Ret = 1;
                    }
                }

            }
            catch
            {
                Ret = -1;
            }
            return Ret;
        }

        /// <summary>
        /// The struct field is passed as the out argument, so Result and Value both come from a
        /// single worker call. The UnitId overloads of these wrappers skip the null-unit check.
        /// </summary>
        public sResultByteArray ReadByteArray(Code Code, int BufferLength)
        {
            lock (mLockObject)
            {
                sResultByteArray r = new sResultByteArray();
                if (null == mOsFilename)
                {
                    r.Result = -1000004;
                    r.Value = null;
                    return r;
                }
                r.Result = this.Read(mOsFilename, Code, out r.Value, BufferLength);
                return r;
            }
        }
        public sResultByteArray ReadByteArray(UnitId Source, Code Code, int BufferLength)
        {
            lock (mLockObject)
            {
                sResultByteArray r = new sResultByteArray();
                r.Result = this.Read(Source, Code, out r.Value, BufferLength);
                return r;
            }
        }

        /// <summary>
        /// Text integer read; a missing unit gives Result -1000004 and Value 0.
        /// </summary>
        public sResultInt ReadInt(Code Code)
        {
            lock (mLockObject)
            {
                sResultInt r = new sResultInt();
                if (null == mOsFilename)
                {
                    r.Result = -1000004;
                    r.Value = 0;
                    return r;
                }
                r.Result = this.Read(mOsFilename, Code, out r.Value);
                return r;
            }
        }
        public sResultInt ReadInt(UnitId Source, Code Code)
        {
            lock (mLockObject)
            {
                sResultInt r = new sResultInt();
                r.Result = this.Read(Source, Code, out r.Value);
                return r;
            }
        }
        /// <summary>
        /// Passes IsBinare straight to the four-argument worker, which handles both the text and
        /// the binary case itself.
        /// </summary>
        public sResultInt ReadInt(Code Code, bool IsBinare)
        {
            lock (mLockObject)
            {
                sResultInt r = new sResultInt();
                if (null == mOsFilename)
                {
                    r.Result = -1000004;
                    r.Value = 0;
                    return r;
                }
                r.Result = this.Read(mOsFilename, Code, out r.Value, IsBinare);
                return r;
            }
        }
        public sResultInt ReadInt(UnitId Source, Code Code, bool IsBinare)
        {
            lock (mLockObject)
            {
                sResultInt r = new sResultInt();
                r.Result = this.Read(Source, Code, out r.Value, IsBinare);
                return r;
            }
        }

        /// <summary>
        /// Same as ReadByteArray, but the payload is unpacked into ints 4 bytes at a time.
        /// </summary>
        public sResultIntArray ReadIntArray(Code Code, int BufferLength)
        {
            lock (mLockObject)
            {
                sResultIntArray r = new sResultIntArray();
                if (null == mOsFilename)
                {
                    r.Result = -1000004;
                    r.Value = null;
                    return r;
                }
                r.Result = this.Read(mOsFilename, Code, out r.Value, BufferLength);
                return r;
            }
        }
        public sResultIntArray ReadIntArray(UnitId Source, Code Code, int BufferLength)
        {
            lock (mLockObject)
            {
                sResultIntArray r = new sResultIntArray();
                r.Result = this.Read(Source, Code, out r.Value, BufferLength);
                return r;
            }
        }

        /// <summary>
        /// A missing unit gives Result -1000004 and an empty string.
        /// </summary>
        public sResultString ReadString(Code Code)
        {
            lock (mLockObject)
            {
                sResultString r = new sResultString();
                if (null == mOsFilename)
                {
                    r.Result = -1000004;
                    r.Value = string.Empty;
                    return r;
                }
                r.Result = this.Read(mOsFilename, Code, out r.Value);
                return r;
            }
        }
        public sResultString ReadString(UnitId Source, Code Code)
        {
            lock (mLockObject)
            {
                sResultString r = new sResultString();
                r.Result = this.Read(Source, Code, out r.Value);
                return r;
            }
        }
        public sResultString ReadString(Code Code, int BufferLength)
        {
            lock (mLockObject)
            {
                sResultString r = new sResultString();
                if (null == mOsFilename)
                {
                    r.Result = -1000004;
                    r.Value = string.Empty;
                    return r;
                }
                r.Result = this.Read(mOsFilename, Code, out r.Value, BufferLength);
                return r;
            }
        }
        public sResultString ReadString(UnitId Source, Code Code, int BufferLength)
        {
            lock (mLockObject)
            {
                sResultString r = new sResultString();
                r.Result = this.Read(Source, Code, out r.Value, BufferLength);
                return r;
            }
        }

        /// <summary>
        /// Reads the default Code through ReadInt, re-entering the lock, and writes the same value
        /// back. Only a negative read result stops it. A zero ErrorCode yields Result 0 with Value
        /// int.MinValue, and that value is then written.
        /// </summary>
        public int Write()
        {
            lock (mLockObject)
            {
                if (null == mOsFilename)
                {
                    return -1000004;
                }
                Code c = new Code();
                sResultInt r = ReadInt(c);
                if (r.Result < 0)
                {
                    return r.Result;
                }
                return this.Write(mOsFilename, c, r.Value);
            }
        }

        /// <summary>
        /// Sends a write with a Code but no value, and returns the device's ErrorCode.
        /// </summary>
        public int Write(string Code)
        {
            lock (mLockObject)
            {
                if (null == mOsFilename)
                {
                    return -1000004;
                }
                Code c = new Code(Code);
                return this.Write(mOsFilename, c);
            }
        }
        /// <summary>
        /// Returns res.ErrorCode directly, so callers see the device's code rather than 1. Negative
        /// send results pass through, and exceptions give -1.
        /// </summary>
        private int Write(UnitId Source, Code Code)
        {
            int nRet = 0;

            try
            {
                Write write = new Write(Source, Code);
                MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", write);
                MessageBase result = new MessageBase();
                if ((nRet = SendAndWaitForResonse(send, out result)) < 0)
                {
                    return nRet;
                }
                ResultData res = (ResultData)result.Data;
                nRet = res.ErrorCode;

            }
            catch
            {
                nRet = -1;
            }
            return nRet;
        }

        /// <summary>
        /// Returns -1000004 when no unit is set; otherwise sends the string value to the default
        /// unit.
        /// </summary>
        public int Write(string Code, string Value)
        {
            lock (mLockObject)
            {
                if (null == mOsFilename)
                {
                    return -1000004;
                }
                Code c = new Code(Code);
                return this.Write(mOsFilename, c, Value);
            }
        }
        public int Write(Code Code, string Value)
        {
            lock (mLockObject)
            {
                if (null == mOsFilename)
                {
                    return -1000004;
                }
                return this.Write(mOsFilename, Code, Value);
            }
        }
        public int Write(string Source, string Code, string Value)
        {
            lock (mLockObject)
            {
                UnitId unitId = new UnitId(Source);
                Code c = new Code(Code);
                return this.Write(unitId, c, Value);
            }
        }
        /// <summary>
        /// Same flow as the value-less write, with the string value carried in the Write object;
        /// the result is the device's raw ErrorCode.
        /// </summary>
        private int Write(UnitId Source, Code Code, string Value)
        {
            int nRet = 0;
            try
            {
                Write write = new Write(Source, Code, Value);
                MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", write);
                MessageBase result = new MessageBase();
                if ((nRet = SendAndWaitForResonse(send, out result)) < 0)
                {
                    return nRet;
                }
                ResultData res = (ResultData)result.Data;
                nRet = res.ErrorCode;
            }
            catch
            {
                nRet = -1;
            }
            return nRet;
        }
        /// <summary>
        /// When no unit is set this overload returns -1, not the -1000004 the other overloads use.
        /// </summary>
        public int Write(string Code, int Value)
        {
            lock (mLockObject)
            {
                if (null == mOsFilename)
                {
                    return -1;
                }
                Code c = new Code(Code);
                return this.Write(mOsFilename, c, Value);
            }
        }
        public int Write(string Source, string Code, int Value)
        {
            lock (mLockObject)
            {
                UnitId unitId = new UnitId(Source);
                Code c = new Code(Code);
                return this.Write(unitId, c, Value);
            }
        }
        /// <summary>
        /// Integer write; it returns the device's ErrorCode, a negative send code, or -1 on an
        /// exception.
        /// </summary>
        private int Write(UnitId Source, Code Code, int Value)
        {
            int nRet = 0;
            try
            {
                Write write = new Write(Source, Code, Value);
                MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", write);
                MessageBase result = new MessageBase();
                if ((nRet = SendAndWaitForResonse(send, out result)) < 0)
                {
                    return nRet;
                }
                ResultData res = (ResultData)result.Data;
                nRet = res.ErrorCode;
            }
            catch
            {
                nRet = -1;
            }
            return nRet;
        }

        /// <summary>
        /// The null check runs before Ping(UnitId) takes the lock. The catch turns any exception
        /// into false.
        /// </summary>
        public bool Ping()
        {
            try
            {
                if (null != mOsFilename)
                {
                    return Ping(mOsFilename);
                }
                return false;
            }
            catch (Exception ex)
            {
                string _exMessage = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Builds a UnitId from Source and pings it.
        /// </summary>
        public bool Ping(string Source)
        {
            UnitId unitId = new UnitId(Source);
            return Ping(unitId);
        }
        /// <summary>
        /// Sends a read with the default Code. It returns true only when the reply's ErrorCode is
        /// positive and its Msg parses as a decimal integer, so a reply of the wrong size counts as
        /// no answer.
        /// </summary>
        public bool Ping(UnitId Source)
        {
            lock (mLockObject)
            {
                Code c = new Code();
                int nRet;
                int nN;
                bool bRetValue = false;

                try
                {
                    Read read = new Read(Source, c);
                    MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", read);
                    MessageBase result = new MessageBase();
                    if ((nRet = SendAndWaitForResonse(send, out result)) < 0)
                    {
                        return false;
                    }
                    ResultData res = (ResultData)result.Data;
                    if (res.ErrorCode > 0)
                    {
                        if (GetData(res.Msg, out nN))
                        {
                            bRetValue = true;
                        }
                    }
                }
                catch
                {
                    bRetValue = false;
                }

                return bRetValue;
            }
        }
        #endregion

        /// <summary>
        /// Checks the unit outside the lock; the locking happens in the UnitId overload.
        /// </summary>
        public int Set_8_Bit_on()
        {
            if (null == mOsFilename)
            {
                return -1000004;
            }
            return Set_8_Bit_on(mOsFilename);
        }
        public int Set_8_Bit_on(string Source)
        {
            UnitId unitId = new UnitId(Source);
            return Set_8_Bit_on(unitId);
        }
        /// <summary>
        /// Writes the fixed code "9&gt;" with no value. After a reply arrives it sleeps 200 ms
        /// while still holding the lock, so other requests on this wrapper wait at least that long;
        /// a failed send returns at once, without sleeping.
        /// </summary>
        public int Set_8_Bit_on(UnitId Source)
        {
            lock (mLockObject)
            {
                Code c = new Code("9>");
                int nRet = 0;

                try
                {
                    Write write = new Write(Source, c);
                    MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", write);
                    MessageBase result = new MessageBase();
                    if ((nRet = SendAndWaitForResonse(send, out result)) < 0)
                    {
                        return nRet;
                    }
                    ResultData res = (ResultData)result.Data;
                    nRet = res.ErrorCode;
                    Thread.Sleep(200);
                }
                catch
                {
                    nRet = -1;
                }
                return nRet;
            }
        }

        /// <summary>
        /// Same unit check as Set_8_Bit_on, and it also runs outside the lock.
        /// </summary>
        public int Set_8_Bit_off()
        {
            if (null == mOsFilename)
            {
                return -1000004;
            }
            return Set_8_Bit_off(mOsFilename);
        }
        public int Set_8_Bit_off(string Source)
        {
            UnitId unitId = new UnitId(Source);
            return Set_8_Bit_off(unitId);
        }
        /// <summary>
        /// Mirrors Set_8_Bit_on with the fixed code "9?", including the 200 ms sleep under the lock
        /// once a reply has arrived.
        /// </summary>
        public int Set_8_Bit_off(UnitId Source)
        {
            lock (mLockObject)
            {
                Code c = new Code("9?");
                int nRet = 0;

                try
                {
                    Write write = new Write(Source, c);
                    MessageBase send = new MessageBase(eMessagePriority.cPRIORITY_LOW, "serial", "", write);
                    MessageBase result = new MessageBase();
                    if ((nRet = SendAndWaitForResonse(send, out result)) < 0)
                    {
                        return nRet;
                    }
                    ResultData res = (ResultData)result.Data;
                    nRet = res.ErrorCode;
                    Thread.Sleep(200);
                }
                catch
                {
                    nRet = -1;
                }
                return nRet;
            }
        }

        #region private Methoden
        public Os32FileWrapper()
        {
            Init();
        }
        /// <summary>
        /// The lock object is created first, and mOsFilename must exist before Os32FileName
        /// receives a ref to it.
        /// </summary>
        private void Init()
        {
            mLockObject = new object();
            mIsOpen = false;
            mIsInUse = false;
            mDevice = null;
            // Every new wrapper targets this unit until Name changes its Id.
            mOsFilename = new UnitId(11u);
            _FileName = new Os32FileName(ref mOsFilename);
            mMailPipe = new MailBoxPipe();
            mAutoEvents = new AutoResetEvent(false);
        }
        public void Dispose()
        {
            // Setting _startdisposing first ends WaitCallBack's loop, so a pending wait can finish;
            // the lock holds the event and pipe until that request has returned.
            _startdisposing = true;
            lock (mLockObject)
            {
                Dispose(true);
            }
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// _disposed makes repeat calls no-ops, and both fields are nulled even when disposing is
        /// false. Any later request then throws a NullReferenceException at mMailPipe.Clear(),
        /// which the caller's catch turns into its usual failure code.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (mAutoEvents != null)
                    {
                        mAutoEvents.Dispose();
                    }
                    if (mMailPipe != null)
                    {
                        mMailPipe.Dispose();
                    }
                }
                mAutoEvents = null;
                mMailPipe = null;
                _disposed = true;
            }
        }
        /// <summary>
        /// Returns -1000003 if the mailbox refuses the message. Otherwise it blocks the calling
        /// thread until WaitCallBack signals, then reads one message and returns the ErrorCode of
        /// its data. Callers treat a negative value as failure.
        /// </summary>
        private int SendAndWaitForResonse(MessageBase SendMsg, out MessageBase ReceiveMsg)
        {
            ReceiveMsg = new MessageBase();
            // Dropping any leftover message keeps the wait below from finishing on a stale reply.
            mMailPipe.Clear();
            if (!mMailPipe.MailBoxIntern.Write(SendMsg))
            {
                return -1000003;
            }
            // The pool thread does the polling while this thread sleeps in WaitOne on the
            // auto-reset event.
            ThreadPool.QueueUserWorkItem(new WaitCallback(WaitCallBack), mAutoEvents);
            mAutoEvents.WaitOne();
            ReceiveMsg = (MessageBase)mMailPipe.MailBoxIntern.Read();
            int nRet;
            // The branch compares the exact runtime type name. Data of any other type is cast to
            // ResultData, and if that cast throws, the exception reaches the caller's catch block.
            string Func = ReceiveMsg.Data.GetType().Name;
            if (Func == "ErrorDataBase")
            {
                nRet = ((ErrorDataBase)ReceiveMsg.Data).ErrorCode;
            }
            else
            {
                nRet = ((ResultData)ReceiveMsg.Data).ErrorCode;
            }
            return nRet;
        }

        /// <summary>
        /// Checks the internal mailbox every 2 ms and sets the event once it is not empty or
        /// disposal has begun. There is no timeout, so without a reply only _startdisposing ends
        /// the loop.
        /// </summary>
        private void WaitCallBack(Object state)
        {
            AutoResetEvent are = (AutoResetEvent)state;
            while (mMailPipe.MailBoxIntern.IsEmpty && !_startdisposing)
            {
                Thread.Sleep(2);

            }
            if (are != null)
            {
                are.Set();
            }
        }
        /// <summary>
        /// Parses decimal text by hand, with an optional leading '-'. For example, "-12" gives 1,
        /// then 10, then 12, and finally -12. Characters are not checked, so any non-digit just
        /// adds its distance from '0'. An empty string throws at ca[0], which is caught, and 0 is
        /// returned.
        /// </summary>
        private int StringToInt(string Data)
        {
            int nInt = 0;
            try
            {
                int nLaenge = Data.Length;
                char[] ca = Data.ToCharArray();
                if (ca[0] == '-')
                {
                    for (int i = 1; i < nLaenge; i++)
                    {
                        nInt += ca[i] - '0';
                        if (i < (nLaenge - 1))
                        {
                            nInt = nInt * 10;
                        }
                    }
                    nInt = -nInt;
                }
                else
                {
                    for (int i = 0; i < nLaenge; i++)
                    {
                        nInt += ca[i] - '0';
                        if (i < (nLaenge - 1))
                        {
                            nInt = nInt * 10;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string _exMessage = ex.Message;
            }
            return nInt;
        }
        /// <summary>
        /// True when Convert.ToInt32 parses Data in base 10; format or overflow exceptions give
        /// false.
        /// </summary>
        private bool IsNumeric(string Data)
        {
            try
            {
                Convert.ToInt32(Data, 10);
                return true;
            }
            catch (Exception ex)
            {
                string _exMessage = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Byte3 is the most significant byte: 01 00 00 02 gives 16777216 + 2 = 16777218. When
        /// Byte3 is 0x80 or more, the last product exceeds int.MaxValue; in an unchecked context it
        /// wraps to the two's-complement negative value.
        /// </summary>
        private int BytesToInt(byte Byte3, byte Byte2, byte Byte1, byte Byte0)
        {
            int nRet = Convert.ToInt32(Byte0);
            nRet += 256 * Convert.ToInt32(Byte1);
            nRet += 65536 * Convert.ToInt32(Byte2);
            nRet += 16777216 * Convert.ToInt32(Byte3);
            return nRet;
        }
        /// <summary>
        /// Accepts only packets of 6 to 19 bytes; anything else returns false with Value at
        /// int.MinValue. Digits start at index 3 after an optional '-' or '+' and end at the byte
        /// 0x03.
        /// </summary>
        private bool GetData(byte[] Paket, out int Value)
        {
            bool Ret = false;
            int sigin;
            int value = 0;
            int index = 3;
            Value = int.MinValue;
            if (Paket.Length > 5 && Paket.Length < 20)
            {
                if(Paket[index] == '-')
                {
                    sigin = -1;
                    
                }
                else
                {
                    sigin = 1;
                }

                if(Paket[index] == '-')
                {
                    index++;
                }
                if (Paket[index] == '+')
                {
                    index++;
                }
                // If no 0x03 byte appears, index runs past the end and an IndexOutOfRangeException
                // goes up to the calling Read's catch.
                while (Paket[index] != 0x03)
                {
                    value += Paket[index] - '0';
                    // The multiply depends on position, not on how many digits remain, so the
                    // parse expects 0x03 at Length-2. For example, the 7 bytes x x x '4' '2' 03 y
                    // give 4, then 40, then 42. In the 8 bytes x x x '-' '4' '2' 03 y the same
                    // steps give 42, which the sign turns into -42.
                    if (index < (Paket.Length - 3))
                    {
                        value = value * 10;
                    }
                    index++;
                }
                Value = sigin * value;
                Ret = true;
            }
            return Ret;
        }
        /// <summary>
        /// Takes packets of 6 to 19 bytes and copies characters from index 3 up to the first 0x03.
        /// For example, x x x 'A' 'B' 03 y gives "AB". A packet without 0x03 throws once the index
        /// passes the end.
        /// </summary>
        private bool GetData(byte[] Paket, out string Value)
        {
            bool Ret = false;
            int index = 3;
            Value = "";
            if (Paket.Length > 5 && Paket.Length < 20)
            {
                while (Paket[index] != 0x03)
                {
                    Value += ((char)Paket[index]).ToString();
                    index++;
                }

                Ret = true;
            }
            return Ret;
        }
        /// <summary>
        /// Copies all but the first three and the last two bytes. An 8-byte packet gives its bytes
        /// 3, 4 and 5, and packets outside 6 to 19 bytes return false with a null Value.
        /// </summary>
        private bool GetData(byte[] Paket, out byte[] Value)
        {
            bool Ret = false;
            int length = 0;
            Value = null;
            if (Paket.Length > 5 && Paket.Length < 20)
            {
                length = Paket.Length - 5;
                Value = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    Value[i] = Paket[i + 3];
                }
                Ret = true;
            }
            return Ret;
        }
        /// <summary>
        /// Reads Length-6 uppercase hex digits backwards from index Length-3, with weights 1, 16,
        /// 256 and so on. A 10-byte packet uses indices 7 down to 4, so "FFFE" gives 65534, which
        /// is above 32767 and becomes -2. A byte outside 0-9 and A-F returns false and leaves the
        /// partial sum in Value.
        /// </summary>
        private bool GetDataBin(byte[] Paket, out int Value)
        {
            int nLength = Paket.Length - 1;
            int nBasis = 1;
            Value = 0;
            for (int i = 0; i <= (nLength - 6); i++)
            {
                byte nB = Paket[nLength - 2 - i];
                if ((nB >= '0') && (nB <= '9'))
                {
                    Value += (int)(nB - '0') * nBasis;
                }
                else if ((nB >= 'A') && (nB <= 'F'))
                {
                    Value += (int)(nB - 'A' + 10) * nBasis;
                }
                else
                {
                    return false;
                }
                nBasis *= 16;
            }
            if (Value > 32767)
            {
                Value = Value - 65536;
            }
            return true;
        }
        /// <summary>
        /// The loop bound is exclusive, so this version reads Length-7 digits ending at index
        /// Length-3, and it makes no sign adjustment. A 10-byte packet uses indices 7, 6 and 5.
        /// </summary>
        private bool GetDataBin(byte[] Paket, out long Value)
        {
            int nLength = Paket.Length - 1;
            long nBasis = 1;
            Value = 0;
            for (int i = 0; i < (nLength - 6); i++)
            {
                byte nB = Paket[nLength - 2 - i];
                if ((nB >= '0') && (nB <= '9'))
                {
                    Value += (long)(nB - '0') * nBasis;
                }
                else if ((nB >= 'A') && (nB <= 'F'))
                {
                    Value += (long)(nB - 'A' + 10) * nBasis;
                }
                else
                {
                    return false;
                }
                nBasis *= 16;
            }
            return true;
        }
        /// <summary>
        /// Walks Length-7 bytes forward from index 4. Adding a byte to a string appends its decimal
        /// number, so 'A' (65) adds "65", and any byte outside 0-9 and A-F adds "?". It always
        /// returns true.
        /// </summary>
        private bool GetDataBin(byte[] Paket, out string Value)
        {
            int nLength = Paket.Length - 1;
            Value = "";
            for (int i = 0; i < (nLength - 6); i++)
            {
                byte nB = Paket[4 + i];
                if ((nB >= '0') && (nB <= '9'))
                {
                    Value += nB;
                }
                else if ((nB >= 'A') && (nB <= 'F'))
                {
                    Value += nB;
                }
                else
                {
                    Value += "?";
                }
            }
            return true;
        }
        /// <summary>
        /// An 8-byte packet gets a 2-byte array and any other packet a 4-byte array, and Length-7
        /// bytes from index 4 are copied in. An 8-byte packet therefore fills only the first
        /// element, and a packet longer than 11 bytes overruns the 4-byte array and throws.
        /// </summary>
        private bool GetDataBin(byte[] Paket, out byte[] Value)
        {
            int nLength = Paket.Length - 1;
            if (nLength == 7)
            {
                Value = new byte[2];
            }
            else
            {
                Value = new byte[4];
            }
            for (int i = 0; i < (nLength - 6); i++)
            {
                Value[i] = Paket[4 + i];
            }
            return true;
        }
        /// <summary>
        /// Unlike GetData there is no upper size limit. Characters are copied from index 5 up to
        /// the first 0x03; a packet of 5 bytes or fewer returns false with an empty string.
        /// </summary>
        private bool GetLargeData(byte[] Paket, out string Value)
        {
            bool Ret = false;
            int index = 5;
            Value = "";
            if (Paket.Length > 5)
            {
                while (Paket[index] != 0x03)
                {
                    Value += ((char)Paket[index]).ToString();
                    index++;
                }

                Ret = true;
            }
            return Ret;
        }
        /// <summary>
        /// Copies Length-7 bytes starting at index 5, dropping five leading and two trailing bytes.
        /// A 6-byte packet gives a size of -1, so the array allocation throws an OverflowException,
        /// which the calling Read catches.
        /// </summary>
        private bool GetLargeData(byte[] Paket, out byte[] Value)
        {
            bool Ret = false;
            int length = 0;
            Value = null;
            if (Paket.Length > 5)
            {
                length = Paket.Length - 7;
                Value = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    Value[i] = Paket[i + 5];
                }
                Ret = true;
            }
            return Ret;
        }
        #endregion
        #endregion
    }
}
