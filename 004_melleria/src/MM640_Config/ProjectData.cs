/*
 * Moves serial-port settings between three representations (command-line data, configuration-file
 * settings and the serial library's setting object) and adds helpers that hold a unit's short text
 * value and compare it with a reference. SerialDataAdapter keeps one instance of each
 * representation. Compare first lets CmdLineCompare write non-empty command-line values into the
 * configuration object, then has DataConverter build a fresh serial setting from it. The two
 * Convert overloads translate one way or the other without touching the command-line data.
 * UnitInfo reads a value of at most eight characters through a file wrapper and hands equality to
 * an exchangeable comparer. The two comparer classes match firmware strings on their first eight
 * or seven characters and unit families on their first five, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace melleria.MM640_Config
{
    /// <summary>
    /// Daten bzw. Data-Adapter zwischen verschiedenen Datenformaten, --> Projekt CmdParser_DataModel
    /// </summary>

    #region class SerialDataAdapter

    /// <summary>
    /// SerialDataAdapter <=> convert verschiedene Formate ineinander
    /// </summary>
    public class SerialDataAdapter
    {
        #region Variables

        /// <summary>
        /// Hilfsklasse um _CmdLineData => _CF_Data bzw _CF_Data => _CmdLineData
        /// </summary>
        private CmdLineCompare _CmDCompare = new CmdLineCompare();
        /// <summary>
        /// Hilfsklasse um _CF_Data+_SerialSetting <=> _CF08SerialData
        /// </summary>
        private DataConverter _DataConverter = new DataConverter();
        /// <summary>
        /// CmdLineData: Rohdaten die mit der Windowsapplikation gestartet wurden
        /// </summary>
        private ICmdLine _CmdLineData;
        /// <summary>
        /// CF_SerialSettings: Rohdaten die aus der Konfigurationsdatei geladen wurden
        /// </summary>
        private melleria.MMConfigfile.ICF_SerialSettings _CF_SerialSettings;
        /// <summary>
        /// SerialSetting: Daten aus der Serial-Library zum Öffen des seriellen Port
        /// </summary>
        private melleria.Devices.Serial.ISerialSetting _SerialSetting;
        #endregion

        #region Getter & Setter

        /// <summary>
        /// Holds the command-line data last stored by SetData or by Compare; it stays null until
        /// one of them runs.
        /// </summary>
        public ICmdLine CmdLineData
        {
            get { return _CmdLineData; }
        }
        /// <summary>
        /// The three SetData overloads only store the given reference, so the other two
        /// representations keep their old content until Compare or Convert is called.
        /// </summary>
        public void SetData(ICmdLine Data)
        {
            _CmdLineData = Data;
        }
        /// <summary>
        /// Set by SetData, by Compare after the command-line values have been merged in, or
        /// replaced by a new object in Convert(ISerialSetting).
        /// </summary>
        public melleria.MMConfigfile.ICF_SerialSettings CF_SerialSettings
        {
            get { return _CF_SerialSettings; }
        }
        public void SetData(melleria.MMConfigfile.ICF_SerialSettings Data)
        {
            _CF_SerialSettings = Data;
        }
        /// <summary>
        /// Built by Compare or Convert(ICF_SerialSettings). Each such call replaces it with a new
        /// object created with "ActuelSetting" as target name.
        /// </summary>
        public melleria.Devices.Serial.ISerialSetting SerialSetting
        {
            get { return _SerialSetting; }
        }
        public void SetData(melleria.Devices.Serial.ISerialSetting Data)
        {
            _SerialSetting = Data;
        }

        #endregion

        /// <summary>
        /// Does nothing unless both arguments are non-null. The configuration object passed in is
        /// changed in place: CmdLineCompare writes the non-empty command-line port name, unit id
        /// and line settings into it. The adapter then keeps references to both objects and derives
        /// a new serial setting from the updated configuration.
        /// </summary>
        public void Compare(ICmdLine SourceData, melleria.MMConfigfile.ICF_SerialSettings TargetData)
        {
            if (SourceData != null && TargetData != null)
            {
                this._CmDCompare.Compare(SourceData, TargetData);

                // Read back from the helper; because both arguments were non-null, these are the
                // same references that were passed in.
                this._CmdLineData = this._CmDCompare.SourceData;
                this._CF_SerialSettings = this._CmDCompare.TargetData;

                // The conversion has to follow the merge so that the serial setting reflects the
                // command-line overrides and not the file values alone.
                this._SerialSetting = this._DataConverter.Convert(_CF_SerialSettings, "ActuelSetting");
            }
        }
        /// <summary>
        /// Rebuilds the serial setting from the given configuration without storing that
        /// configuration; a null source leaves the old serial setting in place.
        /// </summary>
        public void Convert(melleria.MMConfigfile.ICF_SerialSettings Source)
        {
            if (Source != null)
            {
                this._SerialSetting = this._DataConverter.Convert(Source, "ActuelSetting");
            }
        }
        /// <summary>
        /// Replaces the stored configuration settings with a new object built from the serial
        /// setting; a null source leaves them unchanged.
        /// </summary>
        public void Convert(melleria.Devices.Serial.ISerialSetting Source)
        {
            if (Source != null)
            {
                this._CF_SerialSettings = this._DataConverter.Convert(Source, "ActuelSetting");
            }
        }

        #region class CmdLineCompare

        /// <summary>
        /// class CmdLineCompare => vergleicht CmdLine-Daten mit CF-Daten 
        ///     nach den Datentyp _CmdLineData sowie auch _CF_Data
        /// </summary>
        internal class CmdLineCompare
        {
            /// <summary>
            /// Both fields persist between calls: a null argument to Compare or to the constructor
            /// keeps the previously stored object instead of clearing it.
            /// </summary>
            private ICmdLine _SourceData;
            private melleria.MMConfigfile.ICF_SerialSettings _TargetData;

            /// <summary>
            /// After Compare this is the object whose values were copied; it is not modified.
            /// </summary>
            public ICmdLine SourceData
            {
                get { return _SourceData;  }
            }
            /// <summary>
            /// After Compare this is the same object that was passed in, now carrying the merged
            /// values.
            /// </summary>
            public melleria.MMConfigfile.ICF_SerialSettings TargetData
            {
                get { return _TargetData; }
            }


            public CmdLineCompare()
            {
            }

            /// <summary>
            /// Stores the non-null arguments and merges them at once, exactly like Compare.
            /// </summary>
            public CmdLineCompare(ICmdLine SourceData, melleria.MMConfigfile.ICF_SerialSettings TargetData)
            {
                if (SourceData != null)
                {
                    this._SourceData = SourceData;
                }
                if (TargetData != null)
                {
                    this._TargetData = TargetData;
                }

                DataConversion();
            }

            /// <summary>
            /// Lets one helper instance be reused; the adapter only calls it with two non-null
            /// objects, so both stored references are always replaced there.
            /// </summary>
            public void Compare(ICmdLine SourceData, melleria.MMConfigfile.ICF_SerialSettings TargetData)
            {
                if (SourceData != null)
                {
                    this._SourceData = SourceData;
                }
                if (TargetData != null)
                {
                    this._TargetData = TargetData;
                }

                DataConversion();
            }

            /// <summary>
            /// Datenübernahme von _SourceData=>_TargetData,siehe #CmdLine.PortName#UnitId#CmdLine.SerialSetting => "1200;8N1"
            /// </summary>
            private void DataConversion()
            {
                // Only non-empty command-line values override the target; an empty port name, unit
                // id or serial setting leaves the configuration value as it was.
                if (_SourceData != null && _TargetData != null)
                {
                    if (!string.IsNullOrEmpty(_SourceData.PortName))
                    {
                        _TargetData.PortName = _SourceData.PortName;
                    }
                    if (!string.IsNullOrEmpty(_SourceData.UnitId))
                    {
                        _TargetData.UnitId = _SourceData.UnitId;
                    }
                    if (!string.IsNullOrEmpty(_SourceData.SerialSetting))
                    {
                        string CmdLineSerialSetting = _SourceData.SerialSetting;
                        // Without a semicolon the whole serial setting is ignored. Split yields at
                        // least two parts here, so index 1 always exists, and text after a second
                        // semicolon is ignored. Example: "1200;8EVEN1" gives baud rate "1200" and
                        // line part "8EVEN1".
                        if (CmdLineSerialSetting.Contains(";"))
                        {
                            string[] sSettings = CmdLineSerialSetting.Split(';');

                            if (!string.IsNullOrEmpty(sSettings[0]))
                            {
                                // The baud rate is copied as text without any numeric check.
                                _TargetData.IActuelSetting.Baudrate = sSettings[0];
                            }
                            // Data bits, parity and stop bits are extracted from the same line
                            // part independently, and only a recognized value replaces the stored
                            // one. Example: "9NONE1" updates parity to "NONE" and stop bits to "1"
                            // but keeps the old data bits, because "9" is not accepted.
                            if (!string.IsNullOrEmpty(sSettings[1]))
                            {
                                string sValue = GetParity(sSettings[1]);
                                if (!string.IsNullOrEmpty(sValue))
                                {
                                    _TargetData.IActuelSetting.Parity = sValue;
                                }
                                sValue = GetStopBits(sSettings[1]);
                                if (!string.IsNullOrEmpty(sValue))
                                {
                                    _TargetData.IActuelSetting.Stopbits = sValue;
                                }
                                sValue = GetDataBits(sSettings[1]);
                                if (!string.IsNullOrEmpty(sValue))
                                {
                                    _TargetData.IActuelSetting.Databits = sValue;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Strips the first and last character (the data-bit and stop-bit positions) and
            /// accepts the rest only if it is a full parity name in any case; the name is returned
            /// in its original casing. Example: "8even1" gives "even", while "8N1" leaves "N",
            /// which matches no case, so the result is empty. Strings shorter than three characters
            /// also return empty.
            /// </summary>
            private string GetParity(string Setting)
            {
                string sResult = "";

                if (Setting != null)
                {
                    if (Setting.Length > (3 - 1))
                    {
                        string sTemp = Setting;
                        sTemp = sTemp.Remove(0, 1);
                        sTemp = sTemp.Substring(0, sTemp.Length - 1);

                        switch (sTemp.ToUpper())
                        {
                            case "EVEN":
                            {
                                sResult = sTemp;
                            }
                            break;
                            case "ODD":
                            {
                                sResult = sTemp;
                            }
                            break;
                            case "NONE":
                            {
                                sResult = sTemp;
                            }
                            break;
                            case "MARK":
                            {
                                sResult = sTemp;
                            }
                            break;
                            case "SPACE":
                            {
                                sResult = sTemp;
                            }
                            break;
                        }
                    }
                }
                return sResult;
            }
            /// <summary>
            /// Takes the last character and accepts only "1" or "2"; "8NONE1" gives "1", anything
            /// else returns empty.
            /// </summary>
            private string GetStopBits(string Setting)
            {
                string sResult = "";

                if (Setting != null && Setting.Length > (3 - 1))
                {
                    string sTemp = Setting.Substring(Setting.Length - 1, 1);

                    switch (sTemp)
                    {
                        case "1":
                            {
                                sResult = sTemp;
                            }
                            break;
                        case "2":
                            {
                                sResult = sTemp;
                            }
                            break;
                    }
                }
                return sResult;
            }
            /// <summary>
            /// Takes the first character and accepts "5" to "8"; any other leading character
            /// returns empty.
            /// </summary>
            private string GetDataBits(string Setting)
            {
                string sResult = "";

                if (Setting != null && Setting.Length > (3 - 1))
                {
                    string sTemp = Setting.Substring(0, 1);

                    switch (sTemp)
                    {
                        case "5":
                            {
                                sResult = sTemp;
                            }
                            break;
                        case "6":
                            {
                                sResult = sTemp;
                            }
                            break;
                        case "7":
                            {
                                sResult = sTemp;
                            }
                            break;
                        case "8":
                            {
                                sResult = sTemp;
                            }
                            break;
                    }
                }
                return sResult;
            }
        }
        #endregion

        #region class DataConverter

        /// <summary>
        /// class DataConverter => konvertiert CF_ActuelSetting datentyp in den
        ///     datentyp _SerialSetting und andersherum.
        /// </summary>
        internal class DataConverter
        {
            public DataConverter()
            {
            }

            /// <summary>
            /// Konvertieren _Source=>_Target
            /// </summary>
            public melleria.Devices.Serial.ISerialSetting Convert(melleria.MMConfigfile.ICF_SerialSettings Source, string TargetName)
            {
                // Returns null only for a null source; otherwise a new SerialSetting whose fields
                // keep whatever the constructor set unless the configuration supplies non-empty
                // data.
                melleria.Devices.Serial.ISerialSetting oSerialSetting = null;

                if (Source != null)
                {
                    // "1200;8N1";
                    melleria.Devices.Serial.SerialSetting occSS = new melleria.Devices.Serial.SerialSetting(TargetName, "", "", "", false);

                    if (!string.IsNullOrEmpty(Source.PortName))
                    {
                        occSS.PortName = Source.PortName;
                    }
                    if (!string.IsNullOrEmpty(Source.UnitId))
                    {
                        occSS.UnitId = Source.UnitId;
                    }
                    melleria.MMConfigfile.ICF_SerialSetting oCF_ActuelSetting = Source.IActuelSetting;
                    if (oCF_ActuelSetting != null)
                    {
                        if (!string.IsNullOrEmpty(oCF_ActuelSetting.Baudrate))
                        {
                            occSS.BaudRate = oCF_ActuelSetting.Baudrate;
                        }
                        // The combined line string is written only when all three parts are
                        // present. For Databits "8", Parity "EVEN" and Stopbits "1" it becomes
                        // "8EVEN1", the same layout the Get helpers parse back.
                        if (!string.IsNullOrEmpty(oCF_ActuelSetting.Databits) &&
                            !string.IsNullOrEmpty(oCF_ActuelSetting.Parity) &&
                            !string.IsNullOrEmpty(oCF_ActuelSetting.Stopbits))
                        {
                            occSS.Setting = oCF_ActuelSetting.Databits + oCF_ActuelSetting.Parity + oCF_ActuelSetting.Stopbits;
                        }
                    }

                    oSerialSetting = occSS;
                }
                return oSerialSetting;
            }

            /// <summary>
            /// Konvertieren _Source=>_Target
            /// </summary>
            public melleria.MMConfigfile.ICF_SerialSettings Convert(melleria.Devices.Serial.ISerialSetting Source, string TargetName)
            {
                // Returns null only for a null source. The baud rate is copied only inside the
                // Setting check, so a serial setting with a baud rate but an empty line string
                // gives a result without a baud rate.
                melleria.MMConfigfile.ICF_SerialSettings oCF_SerialSettings = null;

                if (Source != null)
                {
                    melleria.MMConfigfile.CF_SerialSettings occSS = new melleria.MMConfigfile.CF_SerialSettings();

                    if (!string.IsNullOrEmpty(Source.PortName))
                    {
                        occSS.PortName = Source.PortName;
                    }
                    if (!string.IsNullOrEmpty(Source.UnitId))
                    {
                        occSS.UnitId = Source.UnitId;
                    }
                    if (!string.IsNullOrEmpty(Source.Setting))
                    {
                        if (!string.IsNullOrEmpty(Source.BaudRate))
                        {
                            occSS.ActuelSetting.Baudrate = Source.BaudRate;
                        }

                        // The three parts are parsed independently from Source.Setting. An
                        // unrecognized part leaves that configuration field at whatever the new
                        // object holds, while the recognized parts are still set.
                        string sData = "";
                        sData = GetParity(Source.Setting);
                        if (!string.IsNullOrEmpty(sData))
                        {
                            occSS.ActuelSetting.Parity = sData;
                        }
                        sData = GetStopBits(Source.Setting);
                        if (!string.IsNullOrEmpty(sData))
                        {
                            occSS.ActuelSetting.Stopbits = sData;
                        }
                        sData = GetDataBits(Source.Setting);
                        if (!string.IsNullOrEmpty(sData))
                        {
                            occSS.ActuelSetting.Databits = sData;
                        }
                    }
                    oCF_SerialSettings = occSS;
                }
                return oCF_SerialSettings;
            }


            /// <summary>
            /// Same parsing as in CmdLineCompare: the text between the first and last character
            /// must be a complete parity name, returned with its original casing.
            /// </summary>
            private string GetParity(string Setting)
            {
                string sResult = "";

                if (Setting != null)
                {
                    if (Setting.Length > (3 - 1))
                    {
                        string sTemp = Setting;
                        sTemp = sTemp.Remove(0, 1);
                        sTemp = sTemp.Substring(0, sTemp.Length - 1);

                        switch (sTemp.ToUpper())
                        {
                            case "EVEN":
                                {
                                    sResult = sTemp;
                                }
                                break;
                            case "ODD":
                                {
                                    sResult = sTemp;
                                }
                                break;
                            case "NONE":
                                {
                                    sResult = sTemp;
                                }
                                break;
                            case "MARK":
                                {
                                    sResult = sTemp;
                                }
                                break;
                            case "SPACE":
                                {
                                    sResult = sTemp;
                                }
                                break;
                        }
                    }
                }
                return sResult;
            }
            /// <summary>
            /// Accepts only "1" or "2" as the last character, otherwise returns empty.
            /// </summary>
            private string GetStopBits(string Setting)
            {
                string sResult = "";

                if (Setting != null && Setting.Length > (3 - 1))
                {
                    string sTemp = Setting.Substring(Setting.Length - 1, 1);

                    switch (sTemp)
                    {
                        case "1":
                            {
                                sResult = sTemp;
                            }
                            break;
                        case "2":
                            {
                                sResult = sTemp;
                            }
                            break;
                    }
                }
                return sResult;
            }
            /// <summary>
            /// Accepts "5" to "8" as the first character, otherwise returns empty.
            /// </summary>
            private string GetDataBits(string Setting)
            {
                string sResult = "";

                if (Setting != null && Setting.Length > (3 - 1))
                {
                    string sTemp = Setting.Substring(0, 1);

                    switch (sTemp)
                    {
                        case "5":
                            {
                                sResult = sTemp;
                            }
                            break;
                        case "6":
                            {
                                sResult = sTemp;
                            }
                            break;
                        case "7":
                            {
                                sResult = sTemp;
                            }
                            break;
                        case "8":
                            {
                                sResult = sTemp;
                            }
                            break;
                    }
                }
                return sResult;
            }
        }
        #endregion
    }
    #endregion

    #region class UnitInfo

    /// <summary>
    /// Holds a unit's named text value, read through a file wrapper by code, and compares it with
    /// other strings through an exchangeable comparer. Its IEquatable&lt;string&gt; compares the
    /// current value, not the name.
    /// </summary>
    public class UnitInfo : IEquatable<string>
    {
        private string mName;
        private string mText;
        private melleria.protocol.Lecom.LecomStandard.Code mCode;
        private string mValue;
        Os32FileWrapper mFileWrapper;

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        public string Text
        {
            get { return mText; }
            set { mText = value; }
        }
        public melleria.protocol.Lecom.LecomStandard.Code Code
        {
            get { return mCode; }
            set { mCode = value; }
        }
        public string Value
        {
            get { return mValue; }
        }

        /// <summary>
        /// True after construction, after Clear or a non-positive Read, and after an Update whose
        /// data was blank or whitespace.
        /// </summary>
        public bool IsEmpty
        {
            get { return mValue.Length == 0; }
        }

        public UnitInfo()
        {
            // The parameterless form uses the type name as name and has no comparer, so Equals
            // returns false until IsEquality is set.
            this.Init(this.GetType().Name, "UnKnown", new melleria.protocol.Lecom.LecomStandard.Code(), null);
        }
        public UnitInfo(string Name, string Text, string Code, IIsEquality<string> Equality)
        {
            this.Init(Name, Text, new melleria.protocol.Lecom.LecomStandard.Code(Code), Equality);
        }
        public UnitInfo(string Name, string Text, melleria.protocol.Lecom.LecomStandard.Code Code, IIsEquality<string> Equality)
        {
            this.Init(Name, Text, Code, Equality);
        }

        private void Init(string Name, string Text, melleria.protocol.Lecom.LecomStandard.Code Code, IIsEquality<string> Equality)
        {
            this.mName = Name;
            this.mText = Text;
            this.mCode = Code;
            // The value starts empty and no file wrapper is attached, so Read returns -1000 until
            // SetFileWrapper is called.
            this.mValue = "";
            this.mFileWrapper = null;
            this._IsEquality = Equality;
        }

        /// <summary>
        /// Keeps at most the first eight characters and trims only after cutting. Example: "
        /// 12345678" is cut to "  123456" and then trimmed to "123456".
        /// </summary>
        public void Update(string Data)
        {
            if (Data.Length > 8)
            {
                mValue = Data.Remove(8);
            }
            else
            {
                mValue = Data;
            }
            mValue = mValue.Trim();
        }
        public void Clear()
        {
            mValue = "";
        }
        /// <summary>
        /// Returns the wrapper's result code. A positive result stores the read text through
        /// Update, zero or negative clears the value, and without a wrapper -1000 is returned and
        /// the value is left unchanged.
        /// </summary>
        public int Read()
        {
            int result;

            if (mFileWrapper != null)
            {
                Os32FileWrapper.sResultString temp = mFileWrapper.ReadString(mCode);
                result = temp.Result;
                if (result > 0)
                {
                    this.Update(temp.Value);
                }
                else
                {
                    mValue = "";
                }
            }
            else
            {
                result = -1000;
            }
            return result;
        }
        /// <summary>
        /// Only the reference is stored; later Read calls go through this wrapper.
        /// </summary>
        public void SetFileWrapper(ref Os32FileWrapper Source)
        {
            mFileWrapper = Source;
        }



        private IIsEquality<string> _IsEquality = null;
        /// <summary>
        /// Can be replaced at any time; null makes Equals return false.
        /// </summary>
        public IIsEquality<string> IsEquality
        {
            get { return _IsEquality; }
            set { _IsEquality = value; }
        }
        /// <summary>
        /// Sets the comparer's Source to the current value before comparing, so every call changes
        /// the comparer object.
        /// </summary>
        public bool Equals(string other)
        {
            if (_IsEquality == null)
            {
                return false;
            }
            else
            {
                _IsEquality.Source = mValue;
                return _IsEquality.Equals(other);
            }
        }
    }
    #endregion

    #region IsEquality

    /// <summary>
    /// Compares firmware strings case-insensitively on a prefix whose length depends on whether the
    /// stored firmware string is numeric.
    /// </summary>
    public class IsEqualityFirmware : IIsEquality<string>, IEquatable<string>
    {
        private string _Source = "";

        public string Source {
            get
            {
                return _Source;
            }
            // A null value is ignored and the previous source is kept.
            set
            {
                if (value != null)
                    _Source = value;
            }
        }
        public bool Equals(string Other)
        {
            // Both strings need at least eight characters; shorter ones never match.
            if (string.IsNullOrEmpty(Other) || Other.Length < 8)
            {
                return false;
            }

            if (string.IsNullOrEmpty(_Source) || _Source.Length < 8)
            {
                return false;
            }


            string source = GetCompareFormat(_Source, 8); //melleria original firmware
            string other;
            int numeric = 0;
            // If the first eight characters of the source parse as an int, eight characters are
            // compared; otherwise only seven, so a difference in the eighth position is tolerated.
            // Example: "12345678" against "12345678X" matches on "12345678"; "AB12345C" against
            // "ab12345D" matches on "AB12345".
            if (int.TryParse(source, out numeric))
            {
                other = GetCompareFormat(Other, 8); //melleria original firmware
            }
            else
            {
                source = GetCompareFormat(_Source, 7);  // custom firmware, no comparison because version may differ
                other = GetCompareFormat(Other, 7);
            }
            return source.Equals(other);
        }

        /// <summary>
        /// Uppercases first and then cuts to the given length; shorter input is returned whole, but
        /// Equals has already ensured at least eight characters.
        /// </summary>
        private string GetCompareFormat(string Source, int Length)
        {
            string temp = Source.ToUpper();

            if (temp.Length > Length)
            {
                return temp.Remove(Length);
            }
            return temp;
        }
    }
    /// <summary>
    /// Matches unit family strings on their first five characters, ignoring case; both sides need
    /// at least five characters. Example: "ab123xyz" equals "AB123".
    /// </summary>
    public class IsEqualityUnitFamily : IIsEquality<string>, IEquatable<string>
    {
        private string _Source = "";

        public string Source
        {
            get
            {
                return _Source;
            }
            set
            {
                // A null value is ignored and the previous source is kept.
                if (value != null)
                    _Source = value;
            }
        }
        public bool Equals(string Other)
        {
            // only 5 bytes 
            if (string.IsNullOrEmpty(Other) || Other.Length < 5)
            {
                return false;
            }

            if (string.IsNullOrEmpty(_Source) || _Source.Length<5)
            {
                return false;
            }


            string source = GetCompareFormat(this._Source, 5);
            string other = GetCompareFormat(Other, 5);


            return source.Equals(other);
        }

        private string GetCompareFormat(string Source, int Length)
        {
            string temp = Source.ToUpper();

            if (temp.Length > Length)
            {
                return temp.Remove(Length);
            }
            return temp;
        }
    }

    #endregion
}
