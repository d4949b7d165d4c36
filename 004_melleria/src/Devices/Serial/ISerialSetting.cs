/*
 * Holds serial port parameters as text: SerialSetting carries a port name, a baud rate, a combined
 * setting string such as "7Even1" and a unit id, and SerialSettings pairs a changeable current
 * setting with a read-only default. Setting PortName or UnitId on SerialSettings writes the value
 * into both contained settings as well as into its own field. The read-only flag of SerialSetting
 * guards only Name, BaudRate and Setting; PortName and UnitId stay writable, which is what lets
 * SerialSettings push them into the read-only default.
 */
using System;

namespace melleria.Devices.Serial
{
    public class SerialSettings 
    {
        
        /// <summary>
        /// Writes to whichever SerialSetting objects are held at that moment; a setting assigned
        /// later through ActuelSetting does not receive values set earlier.
        /// </summary>
        public string PortName
        {
            set
            {
                _PortName = value;
                _ActuelSetting.PortName = value;
                _DefaultSetting.PortName = value;
            }
            get
            {
                return (_PortName);
            }
        }
        private string _PortName = string.Empty;

        public string UnitId
        {
            set
            {
                _UnitId = value;
                _ActuelSetting.UnitId = value;
                _DefaultSetting.UnitId = value;
            }
            get
            {
                return (_UnitId);
            }
        }
        private string _UnitId = "11";

        public SerialSetting ActuelSetting
        {
            set
            {
                _ActuelSetting = value;
            }
            get
            {
                return (_ActuelSetting);
            }
        }
        /// <summary>
        /// Both settings start as "COM1", 9600 baud, "7Even1"; the current one is writable and
        /// replaceable, the default is read-only and has no setter here.
        /// </summary>
        private SerialSetting _ActuelSetting = new SerialSetting("ActuelSetting", "COM1", "9600", "7Even1", false);

        public SerialSetting DefaultSetting
        {
            get
            {
                return (_DefaultSetting);
            }
        }
        private SerialSetting _DefaultSetting = new SerialSetting("DefaultSetting", "COM1", "9600", "7Even1", true);

    }
    
    /// <summary>
    /// Setting for Serial Port 
    /// </summary>
    public class SerialSetting  : ISerialSetting
    {
        /// <summary>
        /// Set only by the full constructor; the parameterless constructor leaves it false, so such
        /// an instance is fully writable.
        /// </summary>
        private bool _IsReadOnly;

        #region Interface - Member

        private string _PortName = string.Empty;
        public string PortName
        {
            set
            {
                _PortName = value;
            }
            get
            {
                return (_PortName);
            }
        }

        private string _Name = string.Empty;
        public string Name
        {
            set
            {
                if(!_IsReadOnly )
                    _Name = value;
            }
            get
            {
                return (_Name);
            }
        }
        
        private string  _BaudRate= string.Empty;
        /// <summary>
        /// Kept as text; the serial plug-in parses it with int.Parse when applying it to a port, so
        /// a non-numeric value fails there and not here.
        /// </summary>
        public string BaudRate
        {
            set
            {
                if (!_IsReadOnly)
                    _BaudRate = value;
            }
            get
            {
                return (_BaudRate);
            }
        }
        
        private string _Setting= string.Empty;
        /// <summary>
        /// Packs data bits, parity name and stop bits into one string, e.g. "8None2" means 8 data
        /// bits, no parity and 2 stop bits.
        /// </summary>
        public string Setting
        {
            set
            {
                if (!_IsReadOnly)
                    _Setting = value;
            }
            get
            {
                return (_Setting);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return (_IsReadOnly);
            }
        }



        private string _UnitId = "11";
        public string UnitId
        {
            set
            {
                _UnitId= value;
            }
            get
            {
                return (_UnitId);
            }
        }



        #endregion

        #region Konstruktoren

        public SerialSetting()
        {
        }

        public SerialSetting(string Name, string PortName, string BaudRate, string Setting, bool IsReadOnly)
        {
            _Name = Name;
            _PortName = PortName;
            _BaudRate = BaudRate;
            _Setting = Setting;
            _IsReadOnly = IsReadOnly;
        }

        /// <summary>
        /// Gives display text such as "COM1: 9600,7Even1" for the default setting.
        /// </summary>
        public override String ToString()
        {
            return (_PortName + ": " + _BaudRate + "," + _Setting);
        }

        #endregion

    }
}
