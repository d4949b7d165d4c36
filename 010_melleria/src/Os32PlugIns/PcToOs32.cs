/*
 * Converts display strings back into numeric codes, the inverse of Os32ToPc. Baud accepts the
 * seven baud-rate strings and SerialSettings the ten serial-setting strings, and both return -1
 * for anything else. Every listed value round-trips, for example Baud("19200") gives 5 and
 * Os32ToPc.Baud(5) gives "19200".
 */
using System;


namespace melleria.Os32PlugIns
{
    public class PcToOs32
	{
		private string mName;
		
		public string Name 
		{
			get { return mName; }
		}

        //constructor
        public PcToOs32()
		{
			mName  = GetType().Name;
		} 


        public int Baud(String Data)
        {
            int result;
            int i;

            // Matching is exact and case-sensitive with no trimming, so " 9600" or "9600 " falls
            // to default. A null string also reaches default and yields -1 without an exception.
            switch (Data)
            {
                case "9600":
                    i = 0;
                    break;
                case "4800":
                    i = 1;
                    break;
                case "2400":
                    i = 2;
                    break;
                case "1200":
                    i = 3;
                    break;
                case "600":
                    i = 4;
                    break;
                case "19200":
                    i = 5;
                    break;
                case "38400":
                    i = 6;
                    break;
                // -1 is the only failure marker, so callers must check for it before using the
                // value as a code.
                default:
                    i = -1;
                    break;

            }
            result = i;

            return result;

        }

        public int SerialSettings(String Data) 
        {
            int result;

            int i;

            // Case matters here too: "7even1" is not recognised and returns -1.
            switch (Data)
            {
                case "7Even1":
                    i = 0x00; break;
                case "7Even2":
                    i = 0x01; break;
                case "7Odd1":
                    i = 0x02; break;
                case "7Odd2":
                    i = 0x03; break;
                case "7None1":
                    i = 0x04; break;
                case "7None2":
                    i = 0x05; break;
                case "8Even1":
                    i = 0x06; break;
                case "8Odd1":
                    i = 0x07; break;
                case "8None1":
                    i = 0x08; break;
                case "8None2":
                    i = 0x09; break;
                default:
                    i = -1; break;
            }
            result = i;

            return result;

        }
	}
}
