/*
 * Loads, creates and writes back a serial-port configuration kept in an XML file in the
 * application's start-up folder. SerialConfig2 opens or creates the file when it is constructed.
 * It walks the fixed path Devices/Serial/Configs/SerialConfig under the root and hands the
 * ConfigLists and SerialSettings child elements to ConfigLists2 and SerialSettings for parsing.
 * Each parsed object keeps a reference to the XmlNode it read from, which links the in-memory
 * objects to the loaded XmlDocument. Save pushes the AutoConnect flag and the current setting back
 * into those nodes before writing. ConfigList2 turns a comma-separated Values attribute into an
 * array, and SerialSetting holds one named baud-rate and framing combination.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace melleria.Devices.Serial
{
    #region SerialConfig2
    /// <summary>
    /// Owns the single XmlDocument for the configuration. The constructor does all file I/O, so
    /// creating an instance can create Serial1.xml on disk, and it throws if an existing file
    /// cannot be read or parsed as XML.
    /// </summary>
    public class SerialConfig2
    {
        #region Declaration
        private SerialSettings _SerialSettings = new SerialSettings();
        private ConfigLists2 _ConfigLists = new ConfigLists2();
        private bool _IsAutoConnect = false;
        private string _Filename = "Serial1.xml";
        private string _FilePath = Application.StartupPath;
        /// <summary>
        /// The full path is built once from the start-up folder and a fixed name, separately from
        /// _Filename and _FilePath, so changing those two fields alone would not change which file
        /// is read or saved.
        /// </summary>
        private string _FullFilePath = Application.StartupPath + "\\" + "Serial1.xml";
        private XmlDocument _xmlDoc = new XmlDocument();
        /// <summary>
        /// Points at the SerialConfig element once loading or creation has run; UpdateXmlData
        /// writes AutoConnect into it, so Save relies on it being set.
        /// </summary>
        private XmlNode _SerialConfigXmlNode = null; 

        #endregion

        #region Constructor
        /// <summary>
        /// Loads the file, or creates and saves a default one first, then parses it into the
        /// settings and lists objects.
        /// </summary>
        public SerialConfig2()
        {
            InitXml();
        }
        #endregion

        #region  Properties
        public SerialSettings SerialSettings
        {
            get 
            {
                return _SerialSettings;
            }
        }
        /// <summary>
        /// Writes only when the file still exists at _FullFilePath; if it was removed after
        /// construction, the call does nothing. UpdateXmlData runs first so the in-memory
        /// AutoConnect flag and current setting reach the document before it is written.
        /// </summary>
        public void Save()
        {
            if (File.Exists(_FullFilePath))
            {
                UpdateXmlData();
                _xmlDoc.Save(_FullFilePath);
            }
        }
        public ConfigLists2 ConfigLists
        {
            get { return _ConfigLists; }
        }
        public bool IsAutoConnect
        {
            get
            {
                return _IsAutoConnect;
            }
            set
            {
                _IsAutoConnect = value;
            }
        }
        public string Filename
        {
            get
            {
                return _Filename;
            }
        }
        public string FullFilePath
        {
            get
            {
                return _FullFilePath;
            }
        }


        #endregion

        #region XML-Handling
        /// <summary>
        /// A missing file is built from defaults and saved before LoadxmlData runs, so in that case
        /// parsing works against a document with the expected element path. An existing file is
        /// loaded as it is.
        /// </summary>
        private void InitXml()
        {
            if(File.Exists(_FullFilePath))
            {
                //Datei vorhanden
                _xmlDoc.Load(_FullFilePath);
            }
            else
            { 
                //Datei nicht vorhanden => neue erzeugen
                ErzeugeNewXmlDoc();
                _xmlDoc.Save(_FullFilePath);

            }
            LoadxmlData();
        }
        /// <summary>
        /// Each step takes the first child with the given name, so only the first SerialConfig
        /// under Configs is read and kept for writing back.
        /// </summary>
        private void LoadxmlData()
        {

            XmlNode Root = _xmlDoc.DocumentElement;

            XmlNode Devices = GetChildNode(Root, "Devices");
            XmlNode SerialRoot = GetChildNode(Devices, "Serial");
            XmlNode Configs = GetChildNode(SerialRoot, "Configs");
            _SerialConfigXmlNode = GetChildNode(Configs, "SerialConfig");            
            
            string IsAutoConnect = GetAttributValue(_SerialConfigXmlNode, "AutoConnect");
            // Only a case-insensitive "true" turns auto-connect on. A missing attribute gives an
            // empty string from GetAttributValue and so false, as does any other text such as "1"
            // or "yes".
            switch (IsAutoConnect.ToUpper())
            {
                case "TRUE":
                    _IsAutoConnect = true;
                    break;
                default:
                    _IsAutoConnect = false;
                    break;

            }
            //Configlists
            foreach (XmlNode cnode in _SerialConfigXmlNode.ChildNodes)
            {
                // Children other than ConfigLists and SerialSettings are ignored. If either
                // appears twice, both are parsed in turn and the later one is the node kept for
                // writing back.
                switch (cnode.Name)
                {                    
                    case "ConfigLists":
                        _ConfigLists.ParseXml(cnode);
                        break;
                    case "SerialSettings":                    
                        _SerialSettings.ParseXmlSetting(cnode);
                        break;
                }
            }   
            
         }
        /// <summary>
        /// Builds the skeleton root/Devices/Serial/Configs/SerialConfig. The declaration is
        /// inserted before the root after the root is appended, so it ends up as the first node.
        /// _SerialConfigXmlNode is set here, and LoadxmlData assigns it again.
        /// </summary>
        private void ErzeugeNewXmlDoc()
        {
            //erzeugt die XML-Datei           
            XmlDeclaration xmldecl;
            xmldecl = _xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode Root = _xmlDoc.CreateElement("Os60");
            _xmlDoc.AppendChild(Root);
            _xmlDoc.InsertBefore(xmldecl, Root);
            XmlNode DevicesNode = Root.AppendChild(_xmlDoc.CreateElement("Devices"));
            XmlNode SerialNode = DevicesNode.AppendChild(_xmlDoc.CreateElement("Serial"));
            XmlNode SerialConfigsNode = SerialNode.AppendChild(_xmlDoc.CreateElement("Configs"));
            _SerialConfigXmlNode = SerialConfigsNode.AppendChild(_xmlDoc.CreateElement("SerialConfig"));
            ErzeugeNewSerialConfigNode(_SerialConfigXmlNode);
            
        }
        /// <summary>
        /// Clears the element's attributes and children first, so it can reset an existing node as
        /// well as fill a fresh one. No AutoConnect attribute is written, so a new file loads with
        /// auto-connect off until Save adds it.
        /// </summary>
        private void ErzeugeNewSerialConfigNode( XmlNode Root)
        {
            //SerialConfigXmlNode
            Root.Attributes.RemoveAll();
            Root.RemoveAll();
            Root.Attributes.Append(ErzeugeXmlAttribute("Name", "Os32"));

            //ConfigLists
            XmlNode ConfigLists = Root.AppendChild(_xmlDoc.CreateElement("ConfigLists"));
            // Values are stored as one comma-separated string that ConfigList2 splits later;
            // "9600,4800" becomes the two entries "9600" and "4800", kept in the written order.
            ConfigLists.AppendChild(ErzeugeNewConfigListNode("Baudrates", "9600,4800,2400,1200,600,19200,38400")); 
            ConfigLists.AppendChild(ErzeugeNewConfigListNode("Settings", "7Even1,7Even2,7Odd1,7Odd2,7None1,7None2,8Even1,8Odd1,8None1,8None2"));


            //Serial Settings
            XmlNode SerialSettings = Root.AppendChild(_xmlDoc.CreateElement("SerialSettings"));
            // PortName and UnitId sit on the SerialSettings element;
            // SerialSettings.ParseXmlSetting copies them into all three child settings on load.
            SerialSettings.Attributes.Append(ErzeugeXmlAttribute("PortName", "Com1"));
            SerialSettings.Attributes.Append(ErzeugeXmlAttribute("UnitId", "11"));
            
            // All three children share the element name SerialSetting. Their Name attribute is
            // what SerialSettings.GetName matches to route each one to the right object.
            SerialSettings.AppendChild(ErzeugeNewSerialSettingNode("ActuelSetting", "9600", "7Even1"));
            SerialSettings.AppendChild(ErzeugeNewSerialSettingNode("DefaultSetting", "9600", "7Even1"));
            SerialSettings.AppendChild(ErzeugeNewSerialSettingNode("InitialisationSetting", "9600", "8Even1"));

        }

        
        private XmlNode ErzeugeNewConfigListNode(string Name, string Values)
        {
            XmlNode newnode = _xmlDoc.CreateElement("ConfigList");
            newnode.Attributes.Append(ErzeugeXmlAttribute("Name", Name));
            newnode.Attributes.Append(ErzeugeXmlAttribute("Values", Values));
            return newnode;
        }
        private XmlNode ErzeugeNewSerialSettingNode(string Name, string Baudrate, string Setting)
        {
            XmlNode newnode = _xmlDoc.CreateElement("SerialSetting");
            newnode.Attributes.Append(ErzeugeXmlAttribute("Name", Name));
            newnode.Attributes.Append(ErzeugeXmlAttribute("Baudrate", Baudrate));
            newnode.Attributes.Append(ErzeugeXmlAttribute("Setting", Setting));
            return newnode;
        }

        /// <summary>
        /// Returns true only when an attribute with exactly this name has exactly this value; both
        /// comparisons are case-sensitive.
        /// </summary>
        private bool TestForAttribut(XmlNode Root, string AttributName, string Attributvalue)
        {
            foreach (XmlAttribute attrib in Root.Attributes)
            {
                if (attrib.Name == AttributName)
                {
                    if (attrib.Value == Attributvalue)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Searches only direct children and returns the first exact name match or null, which is
        /// why LoadxmlData walks the path one level at a time.
        /// </summary>
        private XmlNode GetChildNode(XmlNode Root, string ChildName)
        {
             foreach (XmlNode Node in Root.ChildNodes)
             {
                 if (Node.Name == ChildName)
                 {
                     return Node;
                 }
             }
             return null;
        }
        /// <summary>
        /// Attributes are created from _xmlDoc so they can be appended to nodes of the same
        /// document.
        /// </summary>
        private XmlAttribute ErzeugeXmlAttribute(string Name, string Value)
        {
            //Erzeugt ein Xml-Attribut mit Name und Wert
            XmlAttribute newatt = _xmlDoc.CreateAttribute(Name);
            newatt.InnerText = Value;
            return newatt;
        }
        /// <summary>
        /// Returns an empty string, not null, for a missing attribute, so callers such as
        /// LoadxmlData can call string methods on the result directly.
        /// </summary>
        private string GetAttributValue(XmlNode Root, string AttributName)
        {
            foreach (XmlAttribute attrib in Root.Attributes)
            {
                if (attrib.Name == AttributName)
                {
                    return attrib.Value;
                }
            }
            return string.Empty;
        }
       

        /// <summary>
        /// Only swaps the stored node reference; nothing is read from the new node.
        /// </summary>
        private void UpDataSerialConfig(XmlNode root)
        {
            _SerialConfigXmlNode = root;
        }
        /// <summary>
        /// Adds AutoConnect on the first save when it is absent, as in a freshly created file. It
        /// then writes bool.ToString, giving "True" or "False", which LoadxmlData reads back
        /// through ToUpper.
        /// </summary>
        private void UpdateXmlData()
        {
            XmlAttributeCollection atts = _SerialConfigXmlNode.Attributes;
            if (atts.GetNamedItem("AutoConnect") == null)
            {
                atts.Append(ErzeugeXmlAttribute("AutoConnect", ""));
            }
            atts["AutoConnect"].Value = _IsAutoConnect.ToString();

            // Port, unit id and the current setting are written into the SerialSettings element by
            // SerialSettings itself.
            _SerialSettings.UpdateXmlData();
        }
        #endregion

    }
    #endregion
    #region ConfigLists
    /// <summary>
    /// Collection of ConfigList2 keyed by list name. The read-only flag is fixed at construction
    /// and gates the Lists setter, the indexer setter and which lists Add accepts.
    /// </summary>
    public class ConfigLists2
    {
        #region Declaration
        private string _Name;
        private bool _IsReadOnly;
        private Dictionary<string, ConfigList2> _Liste = new Dictionary<string, ConfigList2>();
        private XmlNode _PNode = null;
        #endregion

        public ConfigLists2()
        {
            // The default name is the runtime type name, for example "ConfigLists2" for this
            // class.
            Init(GetType().Name, false);
        }
        public ConfigLists2(bool IsReadOnly)
        {
            Init(GetType().Name, IsReadOnly);
        }
        public ConfigLists2(string Name, bool IsReadOnly)
        {
            Init(Name, IsReadOnly);
        }

        #region Init
        private void Init(string Name,bool IsReadOnly)
        {
            _Name = Name;
            _IsReadOnly = IsReadOnly;
        }
        #endregion

        #region Properties

        public string Name
        {
            get { return _Name; }
        }
        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
        }
        /// <summary>
        /// The setter replaces the whole dictionary only when the collection is not read-only and
        /// the value is not null; otherwise the assignment is ignored without error.
        /// </summary>
        public Dictionary<string, ConfigList2> Lists
        {
            get { return _Liste; }
            set 
            { 
                if(!_IsReadOnly)
                {
                    if (value != null)
                    {
                        _Liste = value;
                    }

                }
            }

        }
        /// <summary>
        /// The getter returns null for an unknown key instead of throwing. The setter only replaces
        /// an existing entry, so assigning to a new key is ignored and new lists must go through
        /// Add.
        /// </summary>
        public ConfigList2 this[string key]
        {
            get 
            {
                if (Exist(key))
                {
                    return _Liste[key];
                }
                else
                {
                    return null;
                }
            }
            set 
            { 
                if(!_IsReadOnly)
                {
                    if (Exist(key))
                    {                        
                        _Liste[key] = value;
                    }
                    
                }
               
            }
        }
        public int Count
        {
            get { return _Liste.Count; }
        }

        /// <summary>
        /// Creates a list carrying this collection's read-only flag so it passes the flag check in
        /// Add; it does not add the list.
        /// </summary>
        public ConfigList2 GetNewEntry(string Name, object[] Values)
        {
            return new ConfigList2(_IsReadOnly, Name, Values);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns true only when the name is new and the list's read-only flag matches the
        /// collection's. Duplicates and mismatches return false and leave the collection unchanged.
        /// </summary>
        public bool Add(ConfigList2 List)
        {
            bool _ret = false;

            if (!Exist(List.Name))
            {
                if (List != null)
                {
                    if (List.IsReadOnly == _IsReadOnly)
                    {
                        _Liste.Add(List.Name, List);
                        _ret = true;
                    }
                } 
            }

            return _ret;
        }
        protected void Clear()
        {
            _Liste.Clear();
        }
        /// <summary>
        /// Probes the dictionary by indexing and treats the thrown exception as absence; a null key
        /// also gives false, because that exception is caught as well.
        /// </summary>
        public bool Exist(string key)
        {
            bool _ret = false;
            try
            {
                ConfigList2 item = _Liste[key];
                _ret = true;
            }
            catch (Exception e)      
            {         
                string hh = e.Message;               
            }
            return _ret;
        }
        #endregion

        #region  XML-Methods 
        public XmlNode PNode
        {
            get { return _PNode; }
        }

        /// <summary>
        /// Stores the node even when it is null, then returns false for null. Existing lists are
        /// cleared before reading, so parsing replaces the contents rather than merging.
        /// </summary>
        public bool ParseXml(XmlNode Node)
        {
            _PNode = Node;

            if (_PNode == null)
            {
                return false;
            }
            _Liste.Clear();
            foreach (XmlNode child in _PNode.ChildNodes)
            {
                switch (child.Name)
                {
                    case "ConfigList":
                        AddNewConfigList(child);
                        break;

                }
            }

            return true;
        }
        /// <summary>
        /// Only Baudrates and Settings are accepted; other names and repeats of an accepted name
        /// are dropped, so the first occurrence wins. Lists built here use the parameterless
        /// ConfigList2 constructor, so they are not read-only whatever this collection's flag is.
        /// </summary>
        private void AddNewConfigList(XmlNode Root)
        {
            string Name = GetAttributValue(Root, "Name");
            if (Name == "Baudrates" || Name ==  "Settings")
            {
                if (!_Liste.ContainsKey(Name))
                {
                    ConfigList2 cl = new ConfigList2();
                    cl.ParseXml(Root);
                    _Liste.Add(Name, cl);
                }
            }
        }

        private string GetAttributValue(XmlNode Root, string AttributName)
        {
            foreach (XmlAttribute attrib in Root.Attributes)
            {
                if (attrib.Name == AttributName)
                {
                    return attrib.Value;
                }
            }
            return string.Empty;
        }
       #endregion
    }
    #endregion

    #region ConfigList

    /// <summary>
    /// One named list whose values are held both as a comma-separated string and as an object
    /// array; setting either form regenerates the other.
    /// </summary>
    public class ConfigList2
    {
        #region Declaration
        private string _Name;
        private bool _IsReadOnly;

        private string _ValuesString = string.Empty;
        private object[] _Values = null;
        private XmlNode _PNode = null;
        #endregion

        #region Constructor
        public ConfigList2()
        {
            InitData(false,GetType().Name, null);            
        }
        public ConfigList2(bool IsReadOnly, string Name, object[] Values)
        {
            InitData(IsReadOnly,Name, Values);
        }
        #endregion

        #region Init
        private void InitData(bool IsReadOnly, string Name, object[] Values)
        {
            _IsReadOnly = IsReadOnly;
            _Name = Name;
            _Values = Values;
        }
        #endregion

        #region Properties
        public string Name
        {
            get { return _Name; }
        }
        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
        }
        /// <summary>
        /// The setter applies even on read-only lists, unlike Values, and re-splits the string
        /// immediately.
        /// </summary>
        public string ValuesString 
        {
            get { return _ValuesString; }
            set 
            { 
                _ValuesString = value;
                UpdateObject();
            }
        }
        /// <summary>
        /// The setter is ignored when the list is read-only or the value is null; otherwise
        /// ValuesString is rebuilt from the array.
        /// </summary>
        public object[] Values
        {
            get { return _Values; }
            set
            {
                if (!_IsReadOnly)
                {
                    if (value != null)
                    {
                        _Values = value;
                        UpdateValues();
                    }
                }
            }
        }
        #endregion

        #region Methodes
       
        /// <summary>
        /// StringSplitOptions.None keeps empty parts: "9600,,4800" gives three entries with an
        /// empty middle one, and an empty string gives one empty entry. A null string leaves
        /// _Values null.
        /// </summary>
        private void UpdateObject()
        {
            _Values = null;
            if (_ValuesString != null)
            {
                _Values = _ValuesString.Split(new string[] { "," }, StringSplitOptions.None);
            }

        }
        /// <summary>
        /// Joins each element's text with commas and no trailing comma; for example {9600,
        /// "7Even1"} becomes "9600,7Even1". A null array gives an empty string.
        /// </summary>
        private void UpdateValues()
        {
            _ValuesString = String.Empty;
            if (_Values != null)
            {
                for (int i = 0; i < _Values.Length; i++)
                {
                    if (_Values[i].GetType().Name == "string")
                    {
                        _ValuesString += (string)_Values[i];
                    }
                    else
                    {
                        _ValuesString += _Values[i].ToString();
                    }
                        
                    if (i < _Values.Length - 1)
                    {
                        _ValuesString += ",";
                    }
                }
            }
        }
        #endregion

        #region  XML-Methods 
        public XmlNode PNode
        {
            get { return _PNode; }
        }

        /// <summary>
        /// Name and Values attributes override the current fields and other attributes are ignored;
        /// without a Values attribute the previous values stay.
        /// </summary>
        public bool ParseXml(XmlNode Node)
        {
            _PNode = Node;

            if (_PNode == null)
            {
                return false;
            }

            foreach (XmlAttribute attrib in _PNode.Attributes)
            {
                switch (attrib.Name)
                {
                    case "Name":
                        _Name = attrib.Value;
                        break;
                    case "Values":

                        _ValuesString = attrib.Value;
                        UpdateObject();                        
                        break;
                }
            }

            return true;
        }
        #endregion

    }

    #endregion

    #region Serialsettings
    /// <summary>
    /// Holds port name, unit id and three SerialSetting objects. Port name and unit id are copied
    /// to all three both on set and on parse, so the children agree with the container after
    /// either. Only ActuelSetting is editable and replaceable.
    /// </summary>
    public class SerialSettings
    {
        #region Declaration

        private string _PortName = String.Empty;
        private string _UnitId = "11";
        private SerialSetting _ActuelSetting =  new SerialSetting("ActuelSetting","COM1","9600","7even1",false);
        private SerialSetting _DefaultSetting = new SerialSetting("DefaultSetting", "COM1", "9600", "7Even1", true);
        /// <summary>
        /// The default and initialisation settings are read-only, so their Name, BaudRate and
        /// Setting setters do nothing; only ParseXmlSetting and Update change them.
        /// </summary>
        private SerialSetting _InitialisationSetting = new SerialSetting("InitialisationSetting", "COM1", "9600", "8Even1", true);

        private XmlNode _PNode = null;

        #endregion

        #region Properties
        public string PortName
        {
            get
            {
                return _PortName;
            }
            set
            {
                _PortName = value;
                _ActuelSetting.PortName = value;
                _DefaultSetting.PortName = value;
                _InitialisationSetting.PortName = value;
            }
        }
        public string UnitId
        {
            get { return _UnitId; }
            set 
            { 
                _UnitId = value;
                _ActuelSetting.UnitId = value;
                _DefaultSetting.UnitId = value;
                _InitialisationSetting.UnitId = value;
            }
        }
        public SerialSetting ActuelSetting
        {
            get { return _ActuelSetting; }
            // A replacement object keeps its own port and unit id. If it has never parsed a node,
            // its PNode is null, and UpdateXmlData creates an element for it on save.
            set { _ActuelSetting = value; }
        }
        public SerialSetting DefaultSetting
        {
            get { return _DefaultSetting; }
        }
        public SerialSetting InitialisationSetting
        {
            get { return _InitialisationSetting; }
        }
        
        #endregion

        #region Xml-Methods
        public XmlNode PNode
        {
            get { return _PNode; }
        }

        /// <summary>
        /// Rebuilds the element from scratch: attributes are replaced by PortName alone and
        /// children by the three settings' nodes in a fixed order. Reading each PNode refreshes
        /// that setting's attributes first.
        /// </summary>
        private void UpdateXmlNode()
        {
            if (_PNode != null)
            {
                _PNode.Attributes.RemoveAll();
                _PNode.Attributes.Append(ErzeugeXmlAttribute("PortName", _PortName));

                _PNode.RemoveAll();
                _PNode.AppendChild(_ActuelSetting.PNode);
                _PNode.AppendChild(_DefaultSetting.PNode);
                _PNode.AppendChild(_InitialisationSetting.PNode);
            }

        }
        /// <summary>
        /// Attributes are handled before children; child parsing reads only Name, Baudrate and
        /// Setting, so the port and unit id copied here are not overwritten. Children are routed by
        /// their Name attribute, and unknown names are ignored.
        /// </summary>
        public bool ParseXmlSetting(XmlNode Node)
        {
            _PNode = Node;

            if (_PNode == null)
            {
                return false;
            }

            foreach (XmlAttribute attrib in _PNode.Attributes)
            {
                switch (attrib.Name)
                {
                    case "PortName":
                        _PortName = attrib.Value;
                        _ActuelSetting.PortName = attrib.Value;
                        _DefaultSetting.PortName = attrib.Value;
                        _InitialisationSetting.PortName = attrib.Value;
                        break;
                    case "UnitId":
                        _UnitId = attrib.Value;
                        _ActuelSetting.UnitId = attrib.Value;
                        _DefaultSetting.UnitId = attrib.Value;
                        _InitialisationSetting.UnitId = attrib.Value;
                        break;
                }
            }

            foreach (XmlNode child in _PNode.ChildNodes)
            {
                switch (GetName(child))
                {
                    case "ActuelSetting":
                        _ActuelSetting.ParseXmlSetting(child);
                        break;
                    case "DefaultSetting":
                        _DefaultSetting.ParseXmlSetting(child);
                        break;
                    case "InitialisationSetting":
                        _InitialisationSetting.ParseXmlSetting(child);
                        break;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the Name attribute's value, or an empty string when the element has none.
        /// </summary>
        private string GetName(XmlNode Node)
        {
            string Name = string.Empty;
            foreach (XmlAttribute attrib in Node.Attributes)
            {
                switch (attrib.Name)
                {

                    case "Name":
                        return attrib.Value;
                }
            }
            return Name;
        }
        /// <summary>
        /// Creates the attribute from the owner document of _PNode, so it returns null until a node
        /// has been parsed.
        /// </summary>
        private XmlAttribute ErzeugeXmlAttribute(string Name, string Value)
        {
            //Erzeugt ein Xml-Attribut mit Name und Wert
            if (_PNode != null)
            {
                XmlDocument doc = _PNode.OwnerDocument;
                XmlAttribute newatt = doc.CreateAttribute(Name);
                newatt.InnerText = Value;
                return newatt;
            }
            return null;
        }

        /// <summary>
        /// PortName and UnitId are assigned through the attribute indexer, so both attributes must
        /// already exist on the element, as they do in files created by SerialConfig2.
        /// </summary>
        public void UpdateXmlData()
        {
            _PNode.Attributes["PortName"].Value = _PortName;
            _PNode.Attributes["UnitId"].Value = _UnitId;
            if (_ActuelSetting.PNode == null)
            {
                // A setting assigned from outside has no node yet; build one in this document and
                // put it in place of the stored current setting.
                XmlNode oldNode = null;
                foreach (XmlNode child in _PNode.ChildNodes)
                {
                    if (GetName(child) == "ActuelSetting")
                    {
                        oldNode = child;
                        break;
                    }
                }
                // Parsing an empty element only sets _PNode and changes no field, since it has no
                // attributes; reading PNode afterwards fills in Name, Baudrate and Setting.
                _ActuelSetting.ParseXmlSetting(_PNode.OwnerDocument.CreateElement("SerialSetting"));
                if (oldNode != null)
                {
                    _PNode.ReplaceChild(_ActuelSetting.PNode, oldNode);
                }
                else
                {
                    // With no stored current setting, the new element goes first, matching the
                    // order used when the file is created.
                    _PNode.PrependChild(_ActuelSetting.PNode);
                }
            }
            else
            {
                // Reading PNode for this call rewrites Name, Baudrate and Setting on the existing
                // element from the current field values.
                _PNode.ReplaceChild(_ActuelSetting.PNode, _ActuelSetting.PNode);
            }
        }
        #endregion


    }
    #endregion


    #region SerialSetting

    /// <summary>
    /// One named baud-rate and framing combination plus port and unit id, optionally tied to the
    /// XML element it was parsed from. Read-only blocks the Name, BaudRate and Setting setters but
    /// not PortName or UnitId.
    /// </summary>
    public class SerialSetting : ISerialSetting
    {
        #region Declaration
        private string _PortName=string.Empty;
        private string _Name = string.Empty;
        private string _BaudRate = string.Empty;
        private string _Setting = string.Empty;
        private bool _IsReadOnly = false;

        private string _UnitId = "11";
        private XmlNode _PNode = null; 
        #endregion


        #region Constructors
        public SerialSetting()
        { }
        public SerialSetting(string Name)
        {
            _Name = Name;

        }
        public SerialSetting(string Name,string PortName, string BaudRate, string Setting, bool IsReadOnly)
        {
            _Name = Name;
            _PortName = PortName;
            _BaudRate = BaudRate;
            _Setting = Setting;
            _IsReadOnly = IsReadOnly;
        }
        /// <summary>
        /// Copies values but not the XML node, so the copy's PNode is null. A null source leaves
        /// empty fields and the unit id "11".
        /// </summary>
        public SerialSetting(SerialSetting Source)
        { 
            if(Source != null)
            {
                _Name = Source.Name;
                _PortName = Source.PortName;
                _BaudRate = Source.BaudRate;
                _Setting = Source.Setting;
                _IsReadOnly = Source.IsReadOnly;
                _UnitId = Source.UnitId;
            }
        }
        #endregion

        #region Properties
        public string PortName
        {
            get { return _PortName; }
            set { _PortName = value; }
        }
        public string Name
        {
            get { return _Name; }
            set 
            { 
                if(!_IsReadOnly)
                {
                    _Name = value;
                }
            }
        }
        public string BaudRate
        {
            get {return _BaudRate;}
            set 
            { 
                if(!_IsReadOnly)
                {
                    _BaudRate = value;
                }
            }
        }
        public string Setting
        {
            get { return _Setting; }
            set 
            { 
                if(!_IsReadOnly)
                {
                    _Setting = value;
                }
            }
        }
        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
        }
        public string UnitId
        {
            get { return _UnitId; }
            set { _UnitId = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Copies every field except Name and the node, including the read-only flag, and bypasses
        /// the read-only checks, so a setting can become read-only or editable through this call.
        /// </summary>
        public void Update(SerialSetting Source)
        {
            _PortName = Source.PortName;
            _BaudRate = Source.BaudRate;
            _Setting = Source.Setting;
            _IsReadOnly = Source.IsReadOnly;
            _UnitId = Source.UnitId;
        }
        #endregion

        #region Xml-Methods

        /// <summary>
        /// Every read rewrites the element's attributes from the current fields before returning
        /// it.
        /// </summary>
        public XmlNode PNode
        {
            get 
            {
                UpdateXmlNode();
                return _PNode; }
        }

        /// <summary>
        /// Writes only Name, Baudrate and Setting; PortName and UnitId belong to the parent
        /// SerialSettings element.
        /// </summary>
        private void UpdateXmlNode()
        {
            if (_PNode != null)
            {
                _PNode.Attributes.RemoveAll();
                _PNode.Attributes.Append(ErzeugeXmlAttribute("Name", _Name));
                _PNode.Attributes.Append(ErzeugeXmlAttribute("Baudrate", _BaudRate));
                _PNode.Attributes.Append(ErzeugeXmlAttribute("Setting", _Setting));
            }       
        }

        /// <summary>
        /// Fields whose attribute is absent keep their current values; PortName and UnitId are
        /// never read here.
        /// </summary>
        public bool ParseXmlSetting(XmlNode Node)
        {
            _PNode = Node;

            if (_PNode == null)
            {
                return false;
            }
            
            foreach (XmlAttribute attrib in _PNode.Attributes)
            {
                switch (attrib.Name)
                {
                    
                    case "Name":
                        _Name = attrib.Value;                        
                        break;
                    case "Baudrate":
                        _BaudRate = attrib.Value;                        
                        break;
                    case "Setting":
                        _Setting = attrib.Value;                        
                        break;

                }
            }
            return true;
        }

        private XmlAttribute ErzeugeXmlAttribute(string Name, string Value)
        {
            //Erzeugt ein Xml-Attribut mit Name und Wert
            if (_PNode != null)
            {
                XmlDocument doc = _PNode.OwnerDocument;
                XmlAttribute newatt = doc.CreateAttribute(Name);
                newatt.InnerText = Value;
                return newatt;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Gives, for example, "COM1: 9600,7Even1" for port COM1, baud rate 9600 and setting
        /// 7Even1.
        /// </summary>
        public override string ToString()
        {
            return _PortName + ": " + _BaudRate + "," + _Setting;
        }

    }

   #endregion
}
