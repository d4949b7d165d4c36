/*
 * Holds a Lecom device address as a number from 0 to 99 and converts it between a uint, a
 * two-character ASCII digit string and byte forms. The Id and Value setters both validate their
 * input, silently ignore invalid values, and recompute the address type. Because of that,
 * mUnitIdType only matches mUnitId after one of those setters has run. The parameterless
 * constructor keeps the default 11 but leaves the type at its default enum value.
 */
using System;
using System.Text;

namespace melleria.protocol.Lecom {
    /// <summary>
    /// Class containing the address for a Lecom device connection.
    /// </summary>
    public class UnitId : IUnitId {
        public const uint DEFAULTID = 11;
        public const uint MINID = 0;
        public const uint MAXID = 99;
        private eUnitIdType mUnitIdType;
        /// <summary>
        /// Lists the two-digit IDs from 01 to 99, leaving out those that end in 0. It includes 01
        /// to 09, which GetIdType classes as BROADCAST, so the list is not the set of SINGLE
        /// addresses.
        /// </summary>
        private string[] mIdList = new string[] { "01", "02", "03", "04", "05", "06", "07", "08", "09", "11",
                                                        "12", "13", "14", "15", "16", "17", "18", "19", "21", "22",
                                                        "23", "24", "25", "26", "27", "28", "29", "31", "32", "33",
                                                        "34", "35", "36", "37", "38", "39", "41", "42", "43", "44",
                                                        "45", "46", "47", "48", "49", "51", "52", "53", "54", "55",
                                                        "56", "57", "58", "59", "61", "62", "63", "64", "65", "66",
                                                        "67", "68", "69", "71", "72", "73", "74", "75", "76", "77",
                                                        "78", "79", "81", "82", "83", "84", "85", "86", "87", "88",
                                                        "89", "91", "92", "93", "94", "95", "96", "97", "98", "99" };
        private uint mUnitId = DEFAULTID;
        // Properties ///////////////////////////////////////////////////
        public string Name {
            get {
                // This calls object.ToString, which by default gives the type's full name rather
                // than the address.
                return base.ToString();
            }
        }
        public eUnitIdType UnitIdType {
            get { return mUnitIdType; }
        }
        public string Id {
            get {
                // Pads the number to two characters, so 7 gives "07" and 42 gives "42".
                if(mUnitId < 10) {
                    return "0" + mUnitId.ToString();
                } else {
                    return mUnitId.ToString();
                }
            }
            set {
                // An invalid string such as "5" or "4a" is ignored, and the previous address and
                // type are kept.
                if(IsUnitId(value)) {
                    mUnitId = (uint)Convert(value);
                    mUnitIdType = GetIdType(mUnitId);
                }
            }
        }
        public string DefaultId {
            get { return DEFAULTID.ToString(); }
        }
        public uint Value {
            get { return mUnitId; }
            set {
                // Values above 99 are rejected and leave the address unchanged. MINID is 0, so
                // every uint passes the lower bound.
                if(IsUnitId(value)) {
                    mUnitId = value;
                    mUnitIdType = GetIdType(value);
                }
            }
        }
        /// <summary>
        /// Gives the raw number, not ASCII, so 42 becomes byte 42.
        /// </summary>
        public byte GetByte { get { return (byte)mUnitId; } }
        public byte[] GetBytes {
            get {
                byte[] ret = new byte[2];
                // Adding 48 turns each decimal digit into its ASCII code, so 37 gives bytes 51 and
                // 55 ('3' and '7'). The limit of 99 keeps the tens digit to a single character.
                uint ten = (mUnitId / 10) + 48;
                uint one = (mUnitId % 10) + 48;
                ret[0] = (byte)ten;
                ret[1] = (byte)one;
                return ret;
            }
        }
        /// <summary>
        /// Gets an array of all available IDs.
        /// </summary>
        public string[] IdList {
            get { return mIdList; }
        }
        // Constructors ///////////////////////////////////////////////////
        public UnitId() { }
        public UnitId(string UnitId) {
            Id = UnitId;
        }
        public UnitId(uint UnitId) {
            Value = UnitId;
        }
        private eUnitIdType GetIdType(uint UnitId) {
            eUnitIdType ret;
            // Numbers below 10 and multiples of 10 are BROADCAST, for example 7, 20 and 0. All
            // others, such as 23, are SINGLE.
            if(UnitId < 10) {
                ret = eUnitIdType.BROADCAST;
            } else if((UnitId % 10) == 0) {
                ret = eUnitIdType.BROADCAST;
            } else {
                ret = eUnitIdType.SINGLE;
            }
            return ret;
        }
        public bool IsUnitId(string UnitId) {
            bool ret = false;
            if(UnitId.Length == 2) {
                byte[] tId = Encoding.ASCII.GetBytes(UnitId);
                // Both characters must be ASCII digits '0' to '9'. The non-short-circuit &
                // evaluates both checks in every case.
                ret = CheckByte(tId[0]) & CheckByte(tId[1]);
            }
            return ret;
        }
        public bool IsUnitId(uint UnitId) {
            if(UnitId >= MINID && UnitId <= MAXID) {
                return true;
            } else {
                return false;
            }
        }
        private int Convert(string UnitId) {
            // The -1 result for a wrong length is never reached from the Id setter, because it
            // validates first.
            int ret = -1;
            if(UnitId.Length == 2) {
                byte[] tId = Encoding.ASCII.GetBytes(UnitId);
                // Subtracting 48 turns each ASCII digit into its value, so "42" gives (52-48)*10 +
                // (50-48) = 42.
                ret = ((tId[0] - 48) * 10) + (tId[1] - 48);
            }
            return ret;
        }
        private string Convert(uint UnitId) {
            if(UnitId < 10) {
                return "0" + UnitId.ToString();
            } else {
                return UnitId.ToString();
            }
        }
        private bool CheckByte(byte Value) {
            if(Value >= 48 && Value <= 57) {
                return true;
            } else {
                return false;
            }
        }
        public override string ToString() {
            return "Name = " + base.ToString()
                + "; Value = " + mUnitId.ToString()
                + "; Id = " + Id
                + "; Type = " + mUnitIdType;
        }
    }
}
