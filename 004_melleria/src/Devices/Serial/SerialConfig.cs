/*
 * Builds the choices offered for a serial port: two read-only lists named "Baudrates" and
 * "Settings", plus a SerialSettings holding its defaults. Each setting string packs data bits,
 * parity and stop bits in the form the serial plug-in splits apart.
 */
using System;

namespace melleria.Devices.Serial
{
    public class SerialConfig
    {
        
        #region Properties

        public ConfigLists ConfigLists
        {
            get { return (_ConfigLists); }
        }

        public SerialSettings SerialSettings
        {
            get { return (_SerialSettings); }
        }

        #endregion

        #region private Daten

        private ConfigLists _ConfigLists = new ConfigLists();
        private SerialSettings _SerialSettings = new SerialSettings();

        #endregion

        #region Konstruktoren


        public SerialConfig()
        {
            Init();
        }

        private void Init()
        {
            string[] _Baudrates = { "9600", "4800", "2400", "1200", "600","19200","38400" };
            string[] _Setting = { 
                                    "7Even1","7Even2",
                                    "7Odd1","7Odd2",
                                    "7None1","7None2" ,
                                    "8Even1", "8Odd1", "8None1", "8None2"
                                };
            // The container is writable, so Add succeeds, but each list is read-only, so its
            // Values cannot be replaced; ConfigLists["Settings"].ValuesString reads
            // "7Even1,7Even2,7Odd1,...".
            _ConfigLists.Add(new ConfigList(true, "Baudrates", (Object[])_Baudrates));
            _ConfigLists.Add(new ConfigList(true, "Settings", (Object[])_Setting));
        }

        #endregion
   }
}
