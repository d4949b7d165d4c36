/*
 * Holds the port name, serial settings and unit id taken from the command line, and exposes them
 * read-only through ICmdLine. Nothing can change them after construction.
 */
namespace melleria.MM640_Config
{
    public class CmdLineParserResult : ICmdLine
    {
        private string _Portname = "";
        private string _Settings = "";
        private string _UnitId = "";

        private bool _HasData;

        // Konstruktor
        public CmdLineParserResult(string Portname, string Settings, string UnitId)
        {
            _Portname = Portname;
            _Settings = Settings;
            _UnitId = UnitId;
            // HasData is decided once here: it is true when any of the three strings is non-empty.
            if (_Portname.Length > 0 || Settings.Length > 0 || UnitId.Length > 0)
            {
                _HasData = true;
            }
        }

        #region ICmdLine Members

        public string PortName
        {
            get { return _Portname; }
        }

        public string SerialSetting
        {
            get { return _Settings; }
        }

        public string UnitId
        {
            get { return _UnitId; }
        }

        public bool HasData
        {
            get { return _HasData; }
        }

        #endregion
    }// end: class CmdLineParserResult
}
