/*
 * Holds the serial-port parameters and unit id for a device link, and allows changes only while
 * the wrapped SerialSetting is not read-only. Both constructors go through Init. The parameterless
 * one builds a COM1, 9600 baud, 7Even1 setting named after the runtime type, and both start with
 * unit id 11. The SetValue overloads and SetDefault check IsReadOnly first; when it is set they
 * return false and change nothing, so false means the request was refused. The Lecom-coded
 * overload maps a protocol code onto the two-argument overload.
 */
using System;
using melleria.protocol.Lecom;
using melleria.Messaging;

namespace melleria.Devices.Serial
{
    public class CommunicationSettings
    {
        private UnitId mUnitId;
        private SerialSetting _SerialSetting;

        /// <summary>
        /// Writes are dropped without notice when the setting is read-only; the getter always reads
        /// through to the wrapped SerialSetting.
        /// </summary>
        public string Name
        {
            set
            {
                if (this._SerialSetting.IsReadOnly == false)
                {
                    this._SerialSetting.Name = value;
                }
            }

            get
            {
                return this._SerialSetting.Name;
            }
        }

        /// <summary>
        /// A null assignment is ignored, so the previous unit id stays in place and the field never
        /// becomes null through this setter.
        /// </summary>
        public UnitId UnitId
        {
            set
            {
                if (value != null)
                {
                    mUnitId = value;
                }
            }
            get
            {
                return this.mUnitId;
            }
        }

        /// <summary>
        /// As with UnitId, a null assignment is ignored and the previous setting is kept.
        /// </summary>
        public SerialSetting SerialSetting
        {
            set
            {
                if (value != null)
                {
                    this._SerialSetting = value;
                }
            }
            get
            {
                return this._SerialSetting;
            }
        }

        public CommunicationSettings()
        {
            // GetType() gives the runtime type, so a derived class gets its own class name here
            // rather than CommunicationSettings.
            string Name = GetType().Name;
            string Port_Name = "COM1";
            string Baudrate_Default = "9600";
            string Setting_Default = "7Even1";
            Boolean ReadOnly = false;
            SerialSetting Data = new SerialSetting(Name, Port_Name, Baudrate_Default, Setting_Default, ReadOnly);
            uint defaultUnit = 11;
            UnitId ID = new UnitId(defaultUnit);
            Init(Data, ID);
        }

        public CommunicationSettings(SerialSetting Data)
        {
            UnitId ID = new UnitId(11);
            Init(Data, ID);
        }

        private void Init(SerialSetting Data, UnitId Id)
        {
            this._SerialSetting = Data;
            this.mUnitId = Id;
        }

        /// <summary>
        /// Resets baud rate, line setting and unit id but leaves the port name as it was; only the
        /// serial setting's read-only flag decides whether anything happens.
        /// </summary>
        public Boolean SetDefault()
        {
            if (this._SerialSetting.IsReadOnly == true)
            {
                return false;
            }

            this._SerialSetting.BaudRate = "9600";
            this._SerialSetting.Setting = "7even1";
            this.mUnitId.Value = 11;
            return true;
        }

        public Boolean SetValue(string Baud, string Settings)
        {
            if (this._SerialSetting.IsReadOnly == true)
            {
                return false;
            }

            this._SerialSetting.BaudRate = Baud;
            this._SerialSetting.Setting = Settings;
            return true;
        }

        public Boolean SetValue(string Baud, string Settings, string PortName)
        {
            if (this._SerialSetting.IsReadOnly == true)
            {
                return false;
            }

            this._SerialSetting.BaudRate = Baud;
            this._SerialSetting.Setting = Settings;
            this._SerialSetting.PortName = PortName;
            return true;
        }

        /// <summary>
        /// Code "91" replaces only the baud rate and "92" only the line setting, each passing the
        /// current value of the other field through. For example, code "91" with Data "19200" gives
        /// BaudRate "19200" and leaves Setting unchanged. Any other code changes nothing and
        /// returns false, as does a read-only setting.
        /// </summary>
        public Boolean SetValue(LecomStandard.Code Code, string Data)
        {
            Boolean retVal = false;

            switch (Code.Value)
            {
                case "91":
                    retVal = this.SetValue(Data, this._SerialSetting.Setting);
                    break;

                case "92":
                    retVal = this.SetValue(this._SerialSetting.BaudRate, Data);
                    break;

                default:
                    break;
            }

            return retVal;
        }
    }
}
