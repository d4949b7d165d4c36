/*
 * Loads an XML settings file into an object tree and writes the serial-port part of it back to the
 * same file. StandardAdjust owns one XmlDocument. LoadConfigFile parses the root's Company and
 * Tool children, and ParseTool hands the UnitList, Devices and CodeListen sections to the ReadXml
 * methods of their objects. The device classes keep a reference to the node they were read from.
 * UpdateXml then runs down the chain Devices, SerialDevice, SerialSettings, SerialSetting and
 * rewrites attributes on nodes of that same document before SaveConfigFile saves it. The code-list
 * classes form a lookup of named dictionaries that is read but never written back, and
 * SerialDevice also lists the machine's serial ports in numeric COM order.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

namespace melleria.StandardAdjust
{
    #region  classes of CodeListen
    /// <summary>
    /// Top level of the code-list lookup: a dictionary of CodeListe objects keyed by their Name
    /// attribute, filled from the children of one XML node.
    /// </summary>
    public class CodeListen
    {
        #region attributes
        private string _Name = "CodeListen";
        /// <summary>
        /// Keys are the Name values of the child nodes; later duplicates of a name are dropped.
        /// </summary>
        private Dictionary<string, CodeListe> _CodeListen = new Dictionary<string, CodeListe>();
        #endregion attributes

        #region public methods
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// Returns the stored list for a known name. For an unknown or empty name it returns a new,
        /// unstored CodeListe, so edits made to that fallback are lost. Name must not be null
        /// because its Length is read first.
        /// </summary>
        public CodeListe this[string Name]
        {
            get
            {
                if ((Name.Length > 0)
                &&  (_CodeListen.ContainsKey(Name)))
                {
                    return _CodeListen[Name];
                }
                else
                    return new CodeListe();
            }
        }

        /// <summary>
        /// Exposes the live dictionary, so callers can add or remove lists directly.
        /// </summary>
        public Dictionary<string, CodeListe> Entries
        {
            get
            {
                return _CodeListen;
            }
        }
        #endregion public methods

        #region constructor
        public CodeListen()
        {
        }
        #endregion constructor

        #region methods
        /// <summary>
        /// Builds and fills the lookup in one step; see ReadXml.
        /// </summary>
        public CodeListen(XmlNode PNode)
        {
            ReadXml(PNode);
        }

        /// <summary>
        /// Replaces the whole content: the dictionary is cleared, then one CodeListe is built for
        /// each child node. This level reads no attribute of its own node, so Name keeps its
        /// current value. Two children without a Name attribute both get the default key
        /// "CodeListe", so only the first of them is kept.
        /// </summary>
        public void ReadXml(XmlNode PNode)
        {
            _CodeListen.Clear();
            foreach (XmlNode xmlNode in PNode.ChildNodes)
            {
                CodeListe Cl = new CodeListe(xmlNode);
                if (!_CodeListen.ContainsKey(Cl.Name))
                {
                    _CodeListen.Add(Cl.Name, Cl);
                }
            }
        }

        /// <summary>
        /// Never returns an empty array: with no lists it returns one placeholder named "Dummy",
        /// which a caller can tell apart only by that name. Otherwise the order follows Dictionary
        /// enumeration, which is not a sort by name.
        /// </summary>
        public CodeListe[] ToArray()
        {
            CodeListe[] Cls = null;
            if (_CodeListen.Count == 0)
            {
                Cls = new CodeListe[1];
                Cls[0] = new CodeListe();
                Cls[0].Name = "Dummy";
            }
            else
            {
                Cls = new CodeListe[_CodeListen.Count];
                _CodeListen.Values.CopyTo(Cls, 0);
            }
            return Cls;
        }
        #endregion methods
    }
    #endregion  classes of CodeListen

     #region  classes of CodeListe
    /// <summary>
    /// Middle level: one named list holding CodeEntries groups keyed by name, with shortcuts for
    /// three fixed group names.
    /// </summary>
    public class CodeListe
    {
        #region attributes
        private string _Name = "CodeListe";
        private Dictionary<string, CodeEntries> _CodeEntries = new Dictionary<string, CodeEntries>();
        /// <summary>
        /// Starts true, so a default-constructed instance such as the indexer fallback of
        /// CodeListen reports empty until ReadXml finds entries.
        /// </summary>
        private bool _IsEmpty = true;
        #endregion attributes

        #region public methods
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// Same lookup rule as the CodeListen indexer: a missing or empty key yields a new,
        /// unstored CodeEntries named "CodeEntries", and a null key throws.
        /// </summary>
        public CodeEntries this[string Name]
        {
            get
            {
                if ((Name.Length > 0)
                &&  (_CodeEntries.ContainsKey(Name)))
                {
                    return _CodeEntries[Name];
                }
                else
                    return new CodeEntries();
            }
        }

        public Dictionary<string, CodeEntries> CodeEntries
        {
            get
            {
                return _CodeEntries;
            }
        }

        /// <summary>
        /// These three shortcuts look up the fixed keys "Search", "Configuration" and
        /// "CycleReading" and so never return null; a file without such a group gives an empty
        /// fallback.
        /// </summary>
        public CodeEntries Search
        {
            get
            {
                return this["Search"];
            }
        }

        public CodeEntries Configuration
        {
            get
            {
                return this["Configuration"];
            }
        }

        public CodeEntries CycleReading
        {
            get
            {
                return this["CycleReading"];
            }
        }

        public bool IsEmpty
        {
            get
            {
                return _IsEmpty;
            }
        }
        #endregion public methods

        #region constructor
        public CodeListe()
        {        
        }
        #endregion constructor

        #region methods
        public CodeListe(XmlNode PNode)
        {
            ReadXml(PNode);
        }
        
        /// <summary>
        /// The Name attribute is read first; if it is absent, the previous name stays. The group
        /// dictionary is then cleared and rebuilt from the child nodes, keeping the first group for
        /// each name.
        /// </summary>
        public void ReadXml(XmlNode PNode)
        {
            foreach (XmlAttribute Attr in PNode.Attributes)
            {
                switch (Attr.Name)
                {
                    case "Name":
                        _Name = Attr.Value;
                        break;
                }
            }
            _CodeEntries.Clear();
            foreach (XmlNode xmlNode in PNode.ChildNodes)
            {
                CodeEntries Cl = new CodeEntries(xmlNode);
                if (!_CodeEntries.ContainsKey(Cl.Name))
                {
                    _CodeEntries.Add(Cl.Name, Cl);
                }
            }
            // IsEmpty reflects whether any entries were read.
            _IsEmpty = (_CodeEntries.Count == 0);
        }

        /// <summary>
        /// Mirrors CodeListen.ToArray: one "Dummy" group when empty, otherwise the groups in
        /// dictionary order.
        /// </summary>
        public CodeEntries[] ToArray()
        {
            CodeEntries[] CEs = null;
            if (_CodeEntries.Count == 0)
            {
                CEs = new CodeEntries[1];
                CEs[0] = new CodeEntries();
                CEs[0].Name = "Dummy";
            }
            else
            {
                CEs = new CodeEntries[_CodeEntries.Count];
                _CodeEntries.Values.CopyTo(CEs, 0);
            }
            return CEs;
        }
        #endregion methods
    }
    #endregion  classes of CodeListe

    #region  classes of CodeEntries
    /// <summary>
    /// Innermost container level: the named entries of one group, looked up by entry name.
    /// </summary>
    public class CodeEntries
    {
        #region attributes
        private string _Name = "CodeEntries";
        private Dictionary<string, CodeEntry> _Entries = new Dictionary<string, CodeEntry>();
        #endregion attributes

        #region public methods
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// An unknown or empty name returns a new CodeEntry with Name "CodeEntry" and Value "00",
        /// not null.
        /// </summary>
        public CodeEntry this[string Name]
        {
            get
            {
                if ((Name.Length > 0)
                &&  (_Entries.ContainsKey(Name)))
                {
                    return _Entries[Name];
                }
                else
                    return new CodeEntry();
            }
        }

        public Dictionary<string, CodeEntry> Entries
        {
            get
            {
                return _Entries;
            }
        }
        #endregion public methods

        #region constructor
        public CodeEntries()
        {
        }
        #endregion constructor

        #region methods
        public CodeEntries(XmlNode PNode)
        {
            ReadXml(PNode);
        }

        /// <summary>
        /// Reads this group's Name, then clears and refills the entries from the child nodes; a
        /// repeated entry name keeps the first node's values.
        /// </summary>
        public void ReadXml(XmlNode PNode)
        {
            foreach (XmlAttribute Attr in PNode.Attributes)
            {
                switch (Attr.Name)
                {
                    case "Name":
                        _Name = Attr.Value;
                        break;
                }
            }
            _Entries.Clear();
            foreach (XmlNode xmlNode in PNode.ChildNodes)
            {
                CodeEntry Cl = new CodeEntry(xmlNode);
                if (!_Entries.ContainsKey(Cl.Name))
                {
                    _Entries.Add(Cl.Name, Cl);
                }
            }
        }

        /// <summary>
        /// Returns one "Dummy" entry when the group is empty, so the result always has at least one
        /// item.
        /// </summary>
        public CodeEntry[] ToArray()
        {
            CodeEntry[] CEs = null;
            if (_Entries.Count == 0)
            {
                CEs = new CodeEntry[1];
                CEs[0] = new CodeEntry();
                CEs[0].Name = "Dummy";
            }
            else
            {
                CEs = new CodeEntry[_Entries.Count];
                _Entries.Values.CopyTo(CEs, 0);
            }
            return CEs;
        }
        #endregion methods
    }
    #endregion  classes of CodeEntries

    #region  classes of CodeEntry
    /// <summary>
    /// Leaf of the code-list tree: a name, a value string and a display text, each filled from the
    /// attribute of the same name.
    /// </summary>
    public class CodeEntry
    {
        #region attributes
        private string _Name = "CodeEntry";
        /// <summary>
        /// The value stays "00" when the node has no Value attribute; Visualisation stays empty in
        /// the same way.
        /// </summary>
        private string _Value = "00";
        private string _Visualisation = "";
        #endregion attributes

        #region public methods
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }

        public string Visualisation
        {
            get
            {
                return _Visualisation;
            }
            set
            {
                _Visualisation = value;
            }
        }
        #endregion public methods

        #region constructor
        public CodeEntry()
        {
        }
        #endregion constructor

        #region methods
        public CodeEntry(XmlNode PNode)
        {
            ReadXml(PNode);
        }

        /// <summary>
        /// Only the Name, Value and Visualisation attributes are read; other attributes are ignored
        /// and child nodes are not visited. Fields not named in the node keep their earlier values.
        /// </summary>
        public void ReadXml(XmlNode PNode)
        {
            foreach (XmlAttribute Attr in PNode.Attributes)
            {
                switch (Attr.Name)
                {
                    case "Name":
                        _Name = Attr.Value;
                        break;
                    case "Value":
                        _Value = Attr.Value;
                        break;
                    case "Visualisation":
                        _Visualisation = Attr.Value;
                        break;
                }
            }
        }
        #endregion methods
    }
    #endregion  classes of CodeEntry

    #region class for the xml-section of Company
    /// <summary>
    /// Holds the attributes of the Company node, both as four named properties and as a generic
    /// list of every attribute in file order.
    /// </summary>
    public class CompanyInfo
    {
        #region attributes
        private List<InfoEntry> _InfoEntries = new List<InfoEntry>();
        private string _Name = "";
        private string _Address = "h";
        private string _WebPage = "www.melleria.com";
        private string _Icon = "";
        /// <summary>
        /// The node last passed to ReadXml, kept for callers; this class writes nothing back.
        /// </summary>
        private XmlNode _PNode = null;
        #endregion attributes

        #region public methods
        /// <summary>
        /// Returns a copy of the collected attributes. When none were read it returns one
        /// placeholder entry named "Dummy" with an empty value.
        /// </summary>
        public InfoEntry[] Infos
        {
            get
            {
                if (_InfoEntries.Count > 0)
                {
                    return _InfoEntries.ToArray();
                }
                else
                {
                    InfoEntry[] Infos = new InfoEntry[1];
                    Infos[0] = new InfoEntry();
                    Infos[0].Name = "Dummy";
                    return Infos;
                }
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        public string Address
        {
            get
            {
                return _Address;
            }
            set
            {
                _Address = value;
            }
        }

        public string WebPage
        {
            get
            {
                return _WebPage;
            }
            set
            {
                _WebPage = value;
            }
        }

        public string Icon
        {
            get
            {
                return _Icon;
            }
            set
            {
                _Icon = value;
            }
        }
        #endregion public methods

        #region constructor
        public CompanyInfo()
        {
        }
        #endregion constructor

        #region methods
        public XmlNode PNode
        {
            get
            {
                return _PNode;
            }
        }

        /// <summary>
        /// Every attribute is added to the list, including the four that also set a property. A
        /// node with Name and Icon therefore yields two InfoEntry items and updates those two
        /// fields. The list is cleared first, but properties missing from the node keep their prior
        /// values.
        /// </summary>
        public void ReadXml(XmlNode PNode)
        {
            _PNode = PNode;
            _InfoEntries.Clear();
            foreach (XmlAttribute Attr in PNode.Attributes)
            {
                _InfoEntries.Add(new InfoEntry(Attr.Name, Attr.Value));
                switch (Attr.Name)
                {
                    case "Name":
                        _Name = Attr.Value;
                        break;
                    case "Address":
                        _Address = Attr.Value;
                        break;
                    case "WebPage":
                        _WebPage = Attr.Value;
                        break;
                    case "Icon":
                        _Icon = Attr.Value;
                        break;
                }
            }
        }
        #endregion methods
    }
    #endregion class for the xml-section of Company

    #region  classes of CompanyInfo.InfoEntrys
    /// <summary>
    /// A plain name and value pair used for the Company attributes.
    /// </summary>
    public class InfoEntry
    {
        #region attributes
        private string _Name = "InfoEntry";
        private string _Value = "";
        #endregion attributes

        #region public methods
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }
        #endregion public methods

        #region constructor
        public InfoEntry()
        {
        }
        
        public InfoEntry(string Name, string Value)
        {
            _Name = Name;
            _Value = Value;
        }
        #endregion constructor
    }
    #endregion  classes of CompanyInfo.InfoEntrys


    #region  classes of the xml-section Devices
    /// <summary>
    /// Wraps the Devices node; only its SerialConfig children are read, into a single SerialDevice.
    /// </summary>
    public class Devices
    {
        #region attributes
        /// <summary>
        /// Created up front, so SerialDevice and the settings below it are usable with their
        /// defaults even when no file is loaded.
        /// </summary>
        private SerialDevice _SerialDevice = new SerialDevice();
        private XmlNode _PNode = null;
        #endregion attributes

        #region public methods
        public SerialDevice SerialDevice
        {
            get
            {
                return _SerialDevice;
            }
            set
            {
                _SerialDevice = value;
            }
        }
        #endregion public methods

        #region constructor
        public Devices()
        {
        }
        #endregion constructor

        #region methods
        public XmlNode PNode
        {
            get
            {
                return _PNode;
            }
        }

        /// <summary>
        /// Remembers the node for UpdateXml, then passes each child named SerialConfig to the same
        /// SerialDevice. If there are several, they are read in turn and the last one's node is the
        /// one kept.
        /// </summary>
        public void ReadXml(XmlNode PNode)
        {
            _PNode = PNode;
            foreach (XmlNode xmlNode in PNode.ChildNodes)
            {
                switch (xmlNode.Name)
                {
                    case "SerialConfig":
                        _SerialDevice.ReadXml(xmlNode);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns false if ReadXml never ran or if any level below has no node. The inner
        /// UpdateXml calls change attributes in place on nodes of the loaded document, so those
        /// changes are in the document as soon as they return.
        /// </summary>
        public bool UpdateXml()
        {
            if (_PNode != null)
            {
                if (_SerialDevice.UpdateXml() == true)
                {
                    _PNode.ReplaceChild(_SerialDevice.PNode, _SerialDevice.PNode);
                    return true;
                }
            }
            return false;
        }
        #endregion methods
    }
    #endregion  classes of the xml-section Devices

    #region  classes of the xml-section SerialDevice
    /// <summary>
    /// Represents the SerialConfig node: forwards port name, unit id and the current and default
    /// settings to one SerialSettings object, and lists local serial ports.
    /// </summary>
    public class SerialDevice
    {
        #region attributes
        private SerialSettings _SerialSettings = new SerialSettings();
        private XmlNode _PNode = null;
        #endregion attributes

        #region public methods
        public SerialSettings SerialSettings
        {
            get
            {
                return _SerialSettings;
            }
        }

        /// <summary>
        /// Replacing the setting swaps the object inside SerialSettings. A replacement reaches the
        /// file only if it carries a node from ReadXml, since SerialSetting.UpdateXml returns false
        /// without one.
        /// </summary>
        public SerialSetting ActuelSetting
        {
            get
            {
                return _SerialSettings.ActuelSetting;
            }
            set
            {
                _SerialSettings.ActuelSetting = value;
            }
        }

        public SerialSetting DefaultSetting
        {
            get
            {
                return _SerialSettings.DefaultSetting;
            }
        }

        public string UnitId
        {
            get
            {
                return _SerialSettings.UnitId;
            }
            set
            {
                _SerialSettings.UnitId = value;
            }
        }

        public string PortName
        {
            get
            {
                return _SerialSettings.PortName;
            }
            set
            {
                _SerialSettings.PortName = value;
            }
        }
        #endregion public methods

        #region constructor
        public SerialDevice()
		{
		}
		#endregion constructor

        #region methods
        /// <summary>
        /// Returns the port names sorted by ComComparer with duplicates removed, or null when there
        /// are no ports or the query throws. For the names COM10, COM2, USB0 and COM2 the result is
        /// USB0, COM2, COM10: COM numbers compare numerically and other names come first.
        /// </summary>
        public string[] GetPortNames()
        {
            string[] portNames = null;
            try
            {
                portNames = System.IO.Ports.SerialPort.GetPortNames();

                if (portNames.Length == 0)
                {
                    return null;  // we may not have installed serial
                }

                // Use SortedList to aoivd duplicated items and sort
                // it in a way we need as GetPortNames() does not guarantee a special order.
                SortedList<string, string> sortedComPorts = new SortedList<string, string>(new ComComparer());
                string[] bufferPortNames = portNames;
                foreach (string comPortName in bufferPortNames)
                {
                    if (!sortedComPorts.ContainsKey(comPortName))
                    {
                        sortedComPorts.Add(comPortName, comPortName);
                    }
                }
                // Move values from SorteList back into String array manually
                // because ToArray() is not available due to .Net 3.0 version.
                portNames = new string[sortedComPorts.Count];
                int i = 0;    // will use as index
                foreach (string comPortName in sortedComPorts.Values)
                {
                    portNames[i] = comPortName;
                    i++;
                }
                sortedComPorts.Clear();
                return portNames;

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Only tells whether any port exists; an exception from the query is swallowed and
        /// reported as false.
        /// </summary>
        public bool HasComPorts()
        {
            bool hasComPort = false;
            try
            {
                string[] portNames = System.IO.Ports.SerialPort.GetPortNames();
                if (portNames.Length != 0)
                {
                    hasComPort = true;
                }
            }
            catch (Exception)
            {
            }
            return hasComPort;
        }

        /// <summary>
        /// Resets both the current and the default line settings to 9600, Even, 1 and 7; port name
        /// and unit id are not touched.
        /// </summary>
        public void SetDefault()
        {
            _SerialSettings.SetDefault();
        }

        public XmlNode PNode
        {
            get
            {
                return _PNode;
            }
        }

        /// <summary>
        /// Keeps the node and reads only children named SerialSettings into the one SerialSettings
        /// object.
        /// </summary>
        public void ReadXml(XmlNode PNode)
        {
            _PNode = PNode;
            foreach (XmlNode xmlNode in PNode.ChildNodes)
            {
                switch (xmlNode.Name)
                {
                    case "SerialSettings":
                        _SerialSettings.ReadXml(xmlNode);
                        break;
                }
            }
        }

        /// <summary>
        /// Same contract as Devices.UpdateXml: false unless this node and the SerialSettings below
        /// it were read from the document.
        /// </summary>
        public bool UpdateXml()
        {
            if (_PNode != null)
            {
                if (_SerialSettings.UpdateXml() == true)
                {
                    _PNode.ReplaceChild(_SerialSettings.PNode, _SerialSettings.PNode);
                    return true;
                }
            }
            return false;
        }
        #endregion methods

        #region COMparer
        /// <summary>
        /// Orders port names for the SortedList in GetPortNames. Null or empty names sort first,
        /// other non-COM names next in ordinary string order, then COM names by number. This puts
        /// COM2 before COM10, where a plain text sort would put COM10 first.
        /// </summary>
        internal class ComComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                int x_num, y_num;

                if (String.IsNullOrEmpty(x) && String.IsNullOrEmpty(y))
                    return 0;
                if (String.IsNullOrEmpty(x))
                    return -1;
                if (String.IsNullOrEmpty(y))
                    return 1;

                // A value of zero or below means the name is not a classic COM name, so COM0 is
                // sorted among the non-COM names.
                x_num = IsClassicComName(x);
                y_num = IsClassicComName(y);

                if (x_num > 0 && y_num > 0)
                    return x_num.CompareTo(y_num);
                // Returning 1 when only x is a COM name places every COM name after every non-COM
                // name.
                if (x_num > 0)
                    return 1;
                if (y_num > 0)
                    return -1;
                return x.CompareTo(y);
            }

            /// <summary>
            /// Returns a positive port number if the given string is called "Comx",
            /// otherwise -1.
            /// </summary>
            private int IsClassicComName(string ComName)
            {
                // The name is upper-cased, so com3 is read as 3. The part after "COM" must parse
                // as an Int32, which allows surrounding spaces and a sign: "COM 3" gives 3, while
                // "COM-1" gives -1 and counts as not classic.
                int portnum = -1;
                string strippedName = ComName.ToUpper();
                if (!strippedName.StartsWith("COM"))
                    return -1;
                // A bare "COM" has no digits and is rejected here before parsing.
                if (strippedName.Length < 4)
                    return -1;
                string numbers = strippedName.Substring(3);
                if (!Int32.TryParse(numbers, out portnum))
                    return -1;
                return portnum;
            }
        }
        #endregion COMparer
    }
    #endregion  classes of the xml-section SerialDevice

    #region  classes of the xml-section SerialSettings
    /// <summary>
    /// Mirrors the SerialSettings node: port name and unit id as attributes, plus a current and a
    /// default SerialSetting found among its children.
    /// </summary>
    public class SerialSettings
    {
        #region attributes
        private string _PortName = "COM1";
        private string _UnitId = "11";
        /// <summary>
        /// The current setting gets the name "ActuelSetting"; the default one keeps the
        /// SerialSetting default name "DefaultSetting".
        /// </summary>
        private SerialSetting _ActuelSetting = new SerialSetting("ActuelSetting");
        private SerialSetting _DefaultSetting = new SerialSetting();
        private XmlNode _PNode = null;
        #endregion attributes

        #region public methods
        public string PortName
        {
            get
            {
                return _PortName;
            }
            set
            {
                _PortName = value;
            }
        }

        public string UnitId
        {
            get
            {
                return _UnitId;
            }
            set
            {
                _UnitId = value;
            }
        }

        public SerialSetting ActuelSetting
        {
            get
            {
                return _ActuelSetting;
            }
            set
            {
                _ActuelSetting = value;
            }
        }

        public SerialSetting DefaultSetting
        {
            get
            {
                return _DefaultSetting;
            }
        }
        #endregion public methods

        #region constructor
        public SerialSettings()
		{
		}
		#endregion constructor

        #region methods
        public void SetDefault()
        {
            _ActuelSetting.SetDefault();
            _DefaultSetting.SetDefault();
        }

        public XmlNode PNode
        {
            get
            {
                return _PNode;
            }
        }

        /// <summary>
        /// PortName and UnitId are read first. Then each SerialSetting child is dispatched by
        /// attribute value, not attribute name: any attribute whose value is "ActuelSetting" or
        /// "DefaultSetting" selects the target. A child with Name="ActuelSetting" is therefore read
        /// into the current setting, and that object also takes its Name from the node.
        /// </summary>
        public void ReadXml(XmlNode PNode)
        {
            _PNode = PNode;
            foreach (XmlAttribute Attr in PNode.Attributes)
            {
                switch (Attr.Name)
                {
                    case "PortName":
                        _PortName = Attr.Value;
                        break;
                    case "UnitId":
                        _UnitId = Attr.Value;
                        break;
                }
            }

            foreach (XmlNode xmlNode in PNode.ChildNodes)
            {
                switch (xmlNode.Name)
                {
                    case "SerialSetting":
                        foreach (XmlAttribute Attr in xmlNode.Attributes)
                        {
                            switch (Attr.Value)
                            {
                                case "ActuelSetting":
                                    _ActuelSetting.ReadXml(xmlNode);
                                    break;
                                case "DefaultSetting":
                                    _DefaultSetting.ReadXml(xmlNode);
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Drops all attributes of the node and writes back only PortName and UnitId, so any other
        /// attribute in the file is lost. Only the current setting is written; the default setting
        /// is never written back. The result is false when the current setting was never read, even
        /// though the two attributes have already been rewritten by then.
        /// </summary>
        public bool UpdateXml()
        {
            if (_PNode != null)
            {
                _PNode.Attributes.RemoveAll();
                _PNode.Attributes.Append(ErzeugeXmlAttribute("PortName", _PortName));
                _PNode.Attributes.Append(ErzeugeXmlAttribute("UnitId", _UnitId));
                if (_ActuelSetting.UpdateXml() == true)
                {
                    _PNode.ReplaceChild(_ActuelSetting.PNode, _ActuelSetting.PNode);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates the attribute in the node's own document, which Append requires. It returns null
        /// only when no node was read, and UpdateXml checks that before calling it.
        /// </summary>
        private XmlAttribute ErzeugeXmlAttribute(string Name, string Value)
        {
            if (_PNode != null)
            {
		        XmlDocument xmlDoc = (XmlDocument)_PNode.OwnerDocument;
                XmlAttribute xmlAttribute = xmlDoc.CreateAttribute(Name);
                xmlAttribute.InnerText = Value;
                return xmlAttribute;
            }
	        else
	        {
		        return null;
	        }
        }
        #endregion methods
    }
    #endregion  classes of the xml-section SerialSettings

    #region  classes of the xml-section SerialSetting
    /// <summary>
    /// One set of line parameters (baud rate, parity, stop bits, data bits) kept as strings exactly
    /// as they appear in the XML, plus the node they came from.
    /// </summary>
    public class SerialSetting
    {
        #region attributes
        private string _Name = "DefaultSetting";
        private string _Baudrate = "9600";
        private string _Parity = "Even";
        private string _Stopbits = "1";
        private string _Databits = "7";
        private XmlNode _PNode = null;
        #endregion attributes

        #region public methods
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        public string Baudrate
        {
            get
            {
                return _Baudrate;
            }
            set
            {
                _Baudrate = value;
            }
        }

        public string Parity
        {
            get
            {
                return _Parity;
            }
            set
            {
                _Parity = value;
            }
        }

        public string Stopbits
        {
            get
            {
                return _Stopbits;
            }
            set
            {
                _Stopbits = value;
            }
        }

        public string Databits
        {
            get
            {
                return _Databits;
            }
            set
            {
                _Databits = value;
            }
        }
        #endregion public methods

        #region constructor
        public SerialSetting()
		{
		}

        /// <summary>
        /// A null name leaves the default "DefaultSetting" in place.
        /// </summary>
        public SerialSetting(string Name)
        {
            if (Name != null)
            {
                _Name = Name;
            }
        }

		#endregion constructor

        #region methods
        /// <summary>
        /// Restores the line parameters to the same values as the field initializers; Name and the
        /// stored node are kept.
        /// </summary>
        public void SetDefault()
        {
            _Baudrate = "9600";
            _Parity = "Even";
            _Stopbits = "1";
            _Databits = "7";
        }

        public XmlNode PNode
        {
            get
            {
                return _PNode;
            }
        }

        /// <summary>
        /// Remembers the node for UpdateXml and copies the five known attributes. No value is
        /// checked or converted, so a Baudrate of "abc" is kept as read.
        /// </summary>
        public void ReadXml(XmlNode PNode)
        {
            _PNode = PNode;
            foreach (XmlAttribute Attr in PNode.Attributes)
            {
                switch (Attr.Name)
                {
                    case "Name":
                        _Name = Attr.Value;
                        break;
                    case "Baudrate":
                        _Baudrate = Attr.Value;
                        break;
                    case "Parity":
                        _Parity = Attr.Value;
                        break;
                    case "Stopbits":
                        _Stopbits = Attr.Value;
                        break;
                    case "Databits":
                        _Databits = Attr.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Rewrites the node's attributes from scratch in the order Name, Baudrate, Parity,
        /// Stopbits, Databits, and any other attribute on the node is removed. Returns false and
        /// changes nothing when ReadXml was never called.
        /// </summary>
        public bool UpdateXml()
        {
            if (_PNode != null)
            {
                _PNode.Attributes.RemoveAll();
                _PNode.Attributes.Append(ErzeugeXmlAttribute("Name", _Name));

                _PNode.Attributes.Append(ErzeugeXmlAttribute("Baudrate", _Baudrate));
                _PNode.Attributes.Append(ErzeugeXmlAttribute("Parity", _Parity));
                _PNode.Attributes.Append(ErzeugeXmlAttribute("Stopbits", _Stopbits));
                _PNode.Attributes.Append(ErzeugeXmlAttribute("Databits", _Databits));
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Same helper as in SerialSettings: the attribute must come from the node's OwnerDocument
        /// to be appended to it.
        /// </summary>
        private XmlAttribute ErzeugeXmlAttribute(string Name, string Value)
        {
            if (_PNode != null)
            {
                XmlDocument xmlDoc = (XmlDocument)_PNode.OwnerDocument;
                XmlAttribute xmlAttribute = xmlDoc.CreateAttribute(Name);
                xmlAttribute.InnerText = Value;
                return xmlAttribute;
            }
            else
            {
                return null;
            }
        }
        #endregion methods
    }
    #endregion  classes of the xml-section SerialSetting

    #region  classes of the complete xml-document
    /// <summary>
    /// Entry point for the whole settings file: locates it, loads it into the section objects and
    /// saves the serial settings back.
    /// </summary>
    public class StandardAdjust
    {
        #region attributes
        private string _Name = "Standard Adjust";
        private string _FullName = "Os 6.0 Standard Adjust tool";
        private bool _ConfigFileFound = false;
        /// <summary>
        /// The file is always looked up under this fixed name inside Path.
        /// </summary>
        private string _FileName = "Os60_Adjust.xml";
        private string _Path = "";
        private CompanyInfo _CompanyInfo = new CompanyInfo();
        private UnitList _UnitList = new UnitList();
        private CodeListen _CodeListen = new CodeListen();
        private Devices _Devices = new Devices();
        private XmlDocument _xmlDoc = new XmlDocument();
        /// <summary>
        /// Document element of the last loaded file. SaveConfigFile needs it set, so saving works
        /// only after LoadConfigFile has found a root.
        /// </summary>
        private XmlNode RootNode = null;
        #endregion attributes

        #region public methods
        public string Name
        {
            get
            {
                return _Name;
            }
        }

        public string FullName
        {
            get
            {
                return _FullName;
            }
        }

        public bool ConfigFileFound
        {
            get
            {
                return _ConfigFileFound;
            }
        }

        public string FileName
        {
            get
            {
                return _FileName;
            }
        }

        /// <summary>
        /// Setting the path also checks whether the settings file exists there, joining with a
        /// backslash: a path of C:\cfg gives C:\cfg\Os60_Adjust.xml. The check runs only at this
        /// moment, so ConfigFileFound does not follow later creation or removal of the file.
        /// </summary>
        public string Path
        {
            get
            {
                return _Path;
            }
            set
            {
                _Path = value;
                string FullName = _Path + "\\" + _FileName;
                FileInfo fInfo = new FileInfo(FullName);
                if (fInfo.Exists)
                {
                    _ConfigFileFound = true;
                }
                else
                {
                    _ConfigFileFound = false;
                }
            }
        }

        public CompanyInfo CompanyInfo
        {
            get
            {
                return _CompanyInfo;
            }
        }

        public UnitList UnitList
        {
            get
            {
                return _UnitList;
            }
        }

        /// <summary>
        /// Delegates to UnitList.Exist with the given name.
        /// </summary>
        public bool CheckUnitFam(string UnitFam)
        {
            return _UnitList.Exist(UnitFam);
        }

        public CodeListen CodeListen
        {
            get
            {
                return _CodeListen;
            }
        }

        public Devices Devices
        {
            get
            {
                return _Devices;
            }
        }

        /// <summary>
        /// Shortcut to the device held by Devices; the same object as Devices.SerialDevice.
        /// </summary>
        public SerialDevice SerialDevice
        {
            get
            {
                return _Devices.SerialDevice;
            }
        }
        #endregion public methods

        #region constructor
        public StandardAdjust()
        {
        }
		#endregion constructor

        #region methods
        /// <summary>
        /// Reaches through Devices and SerialDevice to SerialSettings; see
        /// SerialDevice.ActuelSetting for when a replacement gets saved.
        /// </summary>
        public SerialSetting ActuelSetting
        {
            get
            {
                return this.Devices.SerialDevice.ActuelSetting;
            }
            set
            {
                this.Devices.SerialDevice.ActuelSetting = value;
            }
        }

        /// <summary>
        /// Saves only when the file still exists on disk, a file has been loaded, the root has a
        /// Tool child, and the whole chain down to the current serial setting has nodes. The
        /// attributes are edited in place in the loaded document, which is then written over the
        /// same file. Exceptions from Save are not caught.
        /// </summary>
        public bool SaveConfigFile()
        {
            string FullName = _Path + "\\" + _FileName;           
            if (System.IO.File.Exists(FullName))
            {
                if (RootNode != null)
                {
                    XmlNode PNode = GetChildNode(RootNode, "Tool");
                    if (PNode != null)
                    {
                        if (_Devices.UpdateXml() == true)
                        {
                            PNode.ReplaceChild(_Devices.PNode, _Devices.PNode);
                            _xmlDoc.Save(FullName);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sets Path first because the setter computes ConfigFileFound. The file is loaded only
        /// when it was found, and the caller gets no result either way.
        /// </summary>
        public void ReadConfigFile(string Path)
        {
            this.Path = Path;
            if (_ConfigFileFound)
            {
                LoadConfigFile();
            }
        }
        
        /// <summary>
        /// Returns true whenever the file exists, even if it has no root element; load errors such
        /// as malformed XML propagate as exceptions. Loading again reuses the same XmlDocument and
        /// section objects, so a section or attribute missing from the new file can keep what an
        /// earlier load set.
        /// </summary>
        public bool LoadConfigFile()
        {
            string FullName = _Path + "\\" + _FileName;           
            if (System.IO.File.Exists(FullName))
            {
                // With no resolver, external resources such as a referenced DTD are not fetched
                // during Load.
                _xmlDoc.XmlResolver = null;
                _xmlDoc.Load(FullName);
                RootNode = (XmlNode)_xmlDoc.DocumentElement;
                if (RootNode != null)
                {
                    // Parsing is skipped for a document without a root, but RootNode is then null
                    // and SaveConfigFile will not save.
                    ParseOs60(RootNode);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The root element's own name is not checked; only its direct children named Company and
        /// Tool are read, and others are ignored.
        /// </summary>
        private void ParseOs60(XmlNode PNode)
        {
            foreach (XmlNode xmlNode in PNode.ChildNodes)
            {
                switch (xmlNode.Name)
                {
                    case "Company":
                        _CompanyInfo.ReadXml(xmlNode);
                        break;
                    case "Tool":
                        ParseTool(xmlNode);
                        break;
                }
            }
        }
        
        /// <summary>
        /// The Name and FullName attributes of Tool replace the built-in defaults. Each known child
        /// section is then handed to its object, and a repeated section is read again by the same
        /// object.
        /// </summary>
        private void ParseTool(XmlNode PNode)
        {
            foreach (XmlAttribute Attr in PNode.Attributes)
            {
                switch (Attr.Name)
                {
                    case "Name":
                        _Name = Attr.Value;
                        break;
                    case "FullName":
                        _FullName = Attr.Value;
                        break;
                }
            }
            foreach (XmlNode xmlNode in PNode.ChildNodes)
            {
                switch (xmlNode.Name)
                {
                    case "UnitList":
                        _UnitList.ReadXml(xmlNode);
                        break;
                    case "Devices":
                        _Devices.ReadXml(xmlNode);
                        break;
                    case "CodeListen":
                        _CodeListen.ReadXml(xmlNode);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the first direct child with exactly this name, or null; grandchildren are not
        /// searched.
        /// </summary>
        private XmlNode GetChildNode(XmlNode Root, string ChildName)
        {
            foreach (XmlNode xmlNode in Root.ChildNodes) 
            {
                if (xmlNode.Name == ChildName)
                {
                    return xmlNode;
                }
            }
            return null;
        }
        #endregion methods
    }
    #endregion  classes of the complete xml-document
}
