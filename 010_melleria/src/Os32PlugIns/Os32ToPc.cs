/*
 * Converts numeric codes into display strings. Baud maps codes 0 to 6 onto baud-rate text, and
 * SerialSettings maps codes 0 to 9 onto serial-setting text such as 7Even1. Each method is the
 * inverse of the matching PcToOs32 method.
 */
using System;


namespace melleria.Os32PlugIns
{
    public class Os32ToPc
    {
        private string mName;

        public string Name
        {
            get { return mName; }
        }

        //constructor
        public Os32ToPc()
        {
            // The runtime type name is used, so a derived class reports its own name rather than
            // Os32ToPc.
            mName = GetType().Name;
        } 



        public string Baud(int Data) 
        {
            String v;

            // A code outside 0 to 6, including a negative one, matches no case and returns
            // String.Empty rather than throwing, so callers must treat an empty result as unknown.
            v = String.Empty;
            switch (Data)
            {
                // The codes are not in ascending rate order: 0 gives 9600 and the rates fall to
                // 600 at 4, then 5 and 6 give 19200 and 38400.
                case 0x00 :
                    v = "9600";
                    break;
                case 0x01 : 
                    v = "4800";
                    break;
                case 0x02 : 
                    v = "2400";
                    break;
                case 0x03 : 
                    v = "1200";
                    break;
                case 0x04 : 
                    v = "600";
                    break;
                case 0x05 : 
                    v = "19200";
                    break;
                case 0x06 : 
                    v = "38400";
                    break;
            }

            return (v);
        }

        public string SerialSettings(int Data)
        {
            String v;
            v = string.Empty;

            // Only codes 0 to 9 are valid. Anything else, for example 10, returns String.Empty,
            // while PcToOs32 signals the same miss with -1.
            switch (Data)
            {
                case 0x00:
                    v = "7Even1"; break;
                case 0x01:
                    v = "7Even2"; break;
                case 0x02:
                    v = "7Odd1"; break;
                case 0x03:
                    v = "7Odd2"; break;
                case 0x04:
                    v = "7None1"; break;
                case 0x05:
                    v = "7None2"; break;
                case 0x06:
                    v = "8Even1"; break;
                case 0x07:
                    v = "8Odd1"; break;
                case 0x08:
                    v = "8None1"; break;
                case 0x09:
                    v = "8None2"; break;
            }
            return (v);

        }
     }
}
