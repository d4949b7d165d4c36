/*
 * Loads one XML configuration file from a given directory and hands its sections to CompanyInfo,
 * UnitList, HelpInfo and Devices. Setting Path checks whether the file exists. ReadConfigFile sets
 * Path and then calls LoadConfigFile, which keeps the loaded XmlDocument and its root element.
 * SaveConfigFile works on that kept document only. It needs the file to still exist, a prior load,
 * a Tool child under the root and a successful Devices.UpdateXml, then saves the whole document
 * back to the same file. The file can override _Name and _FullName, while _FileName never changes.
 */
using System;
using System.IO;
using System.Xml;

namespace melleria.MMConfigfile
{
    public class MMConfig
    {
        /// <summary>
        /// Reflects the last Path assignment only, not whether loading later succeeded.
        /// </summary>
        private bool _ConfigFileFound;
        /// <summary>
        /// Null until LoadConfigFile reads a document with a root element, and SaveConfigFile
        /// returns false while it is null.
        /// </summary>
        private XmlNode RootNode;

        private string _Name = "MM640 Config";
        private string _FullName = "OS 6.0 MM640 Config tool";
        private string _FileName = "Os60_MM640_Config.xml";
        private string _Path = "";

        private CompanyInfo _CompanyInfo = new CompanyInfo();
        private UnitList _UnitList = new UnitList();
        private HelpInfo _HelpInfo = new HelpInfo();

        /// <summary>
        /// The same document is loaded into and saved from, and the nodes handed to the section
        /// readers belong to it.
        /// </summary>
        private XmlDocument _xmlDoc = new XmlDocument();
        private Devices _Devices = new Devices();

        // Konstruktor
        public MMConfig()
        {
            // nur zum Erzeugen den Defaultobjektes (Datenelemente werden mit Default-Werten aus der Deklaration initialisiert)
        }

        #region Properties ------------------------------------------------------------------------

        // liefert den Namen de Tools
        public string Name
        {
            get { return _Name; }
        }
        // liefert den Namen de Tools
        public string FullName
        {
            get { return _FullName; }
        }
        // liefert wenn TRUE die Konfigurationsdatei gefunden wurde
        public bool ConfigFileFound
        {
            get { return _ConfigFileFound; }
        }
        // liefert den Namen der Konfigurationsdatei
        public string FileName
        {
            get { return _FileName; }
        }
        // schreinbarer Zugriff auf den Pfad in dem die Datei(en) abgelegt sind.
        public string Path
        {
            get { return _Path; }
            set
            {
                _Path = value;
                // The directory and file name are joined with a backslash, so the default empty
                // path gives \Os60_MM640_Config.xml.
                FileInfo FiConfigFile = new FileInfo(_Path + "\\" + _FileName);
                if (FiConfigFile.Exists)
                {
                    _ConfigFileFound = true;
                }
                else
                {
                    _ConfigFileFound = false;
                }
            }

        }
        // liefert den CompanyInfo
        public CompanyInfo CompanyInfo
        {
            get { return _CompanyInfo; }
        }        
        // liefert das UnitList-Objekt aus der Konfigurationsdatei
        public UnitList UnitList
        {
            get { return _UnitList; }
        }
        // Prüft ob der überggebene Kenner aktznet wird.
        public bool CheckUnitFam(string UnitFam)
        {
            // False when the unit list or the given string is empty. Otherwise it is an exact,
            // case-sensitive match against the comma-separated names read from the file.
            return _UnitList.Contains(UnitFam);
        }
        public HelpInfo HelpInfo
        {
            get { return _HelpInfo; }
        }
        public Devices Devices
        {
            get { return _Devices; }
        }
        public CF_SerialSetting ActuelSetting
        {
            get { return this.Devices.SerialDevice.ActuelSetting; }
        }

        #endregion Properties

        #region Methoden ------------------------------------------------------------------

        public bool SaveConfigFile()
        {
            string FileName = _Path + "\\" + _FileName;

            // The file must still exist at save time; a file removed after loading is not
            // recreated.
            if (File.Exists(FileName))
            {
                if (RootNode != null)
                {
                    XmlNode mainNode = GetChildNode(RootNode, "Tool");
                    if (mainNode != null)
                    {
                        if (_Devices.UpdateXml())
                        {
                            mainNode.ReplaceChild(_Devices.PNode, _Devices.PNode);
                            // The whole kept document is written, not only the Devices section.
                            _xmlDoc.Save(FileName);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        public void ReadConfigFile(string Path)
        {
            this.Path = Path;
            // Without the file nothing is loaded, and every section keeps its defaults.
            if (this._ConfigFileFound == true)
            {
                this.LoadConfigFile();
            }
        }
        // lädt die Konfigurationsdatei.
        public bool LoadConfigFile()
        {
            string FileName = _Path + "\\" + _FileName;

            if (File.Exists(FileName))
            {
                // A malformed file makes Load throw, and the exception is not caught here.
                _xmlDoc.Load(FileName);
                RootNode = _xmlDoc.DocumentElement;
                if (RootNode != null)
                {
                    ParseOs60(RootNode);
                }
                return true;
            }
            return false;
        }

        private void ParseOs60(XmlNode PNode)
        {
            // Only direct children of the root are examined; elements other than Company and Tool
            // are ignored.
            foreach (XmlNode TNode in PNode.ChildNodes)
            {
                switch (TNode.Name)
                {
                    case "Company":
                        _CompanyInfo.ReadXml(TNode);
                        break;
                    case "Tool":
                        ParseTool(TNode);
                        break;
                }
            }
        }

        private void ParseTool(XmlNode PNode)
        {
            // Only the Name and FullName attributes of Tool are used; the others are skipped.
            foreach (XmlAttribute Attribut in PNode.Attributes)
            {
                switch (Attribut.Name)
                {
                    case "Name":
                        _Name = Attribut.Value;
                        break;
                    case "FullName":
                        _FullName = Attribut.Value;
                        break;
                }
            }

            foreach (XmlNode TNode in PNode.ChildNodes)
            {
                switch (TNode.Name)
                {
                    case "UnitList":
                        _UnitList.ReadXml(TNode);
                        break;
                    case "HelpInfo":
                        _HelpInfo.ReadXml(TNode);
                        break;
                    case "Devices":
                        _Devices.ReadXml(TNode);
                        break;
                }
            }
        }

        #endregion

        // Hilfsmethode, Parameter des XML-Config-Files in ein Node zu lesen
        private XmlNode GetChildNode(XmlNode Root, string ChildName)
        {
            // Returns the first direct child with exactly this name, or null; deeper levels are
            // not searched.
            foreach (XmlNode Node in Root.ChildNodes)
            {
                if (Node.Name == ChildName)
                {
                    return Node;
                }
            }

            return null;
        }

    }//end: class MMConfig
}
