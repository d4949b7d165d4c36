/*
 * Loads serial settings from an ini file. SerialConfig creates one OSIniSettingConfig and passes
 * it by reference to MyIniSettings. Only while OsICSerialService.SERVICE_ACTIV is false does
 * MyIniSettings bind an IniFileStream to OSIniSettingConfig.mINI_FILE_STRING, keep the object as
 * mData and call Open. SerialSettings and Data then return that same object.
 */
using System.IO;

using Valbevia.Toolbench.XMLSettingsManager;  
using Valbevia.Toolbench.XMLSettingsManager.Interfaces;

using melleria.protocol;
using melleria.PlugIn;

namespace melleria.Devices.Serial
{
    public class SerialConfig : Config4 
    {
        private OSIniSettingConfig mSettings ;
        private MyIniSettings mIniSettingsManagement ;

        public SerialConfig()
        {
            mSettings = new OSIniSettingConfig();
            mIniSettingsManagement = new MyIniSettings(ref mSettings);
        }

        public  OSIniSettingConfig SerialSettings
        {
            get {return mSettings;}
        }
    }

    public class MyIniSettings : IniSettigManagement4
    {
        public MyIniSettings(ref OSIniSettingConfig pData)
        {
            // With the service active, no file stream is set, mData is not assigned here and
            // nothing is opened.
            if (OsICSerialServiceLib.OsICSerialService.SERVICE_ACTIV == false)
            {
                FileStream = new IniFileStream();
                FileStream.SetFullName(OSIniSettingConfig.mINI_FILE_STRING);
                mData = pData;
                Open();
            }
        }

        public  new OSIniSettingConfig Data
        {
            get{return((OSIniSettingConfig)mData);}
        }
    }
}
