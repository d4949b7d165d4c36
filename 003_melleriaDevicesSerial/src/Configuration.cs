/*
 * Holds serial port configuration as a tree of nested collections and moves it to and from XML.
 * Groups holds Group objects keyed by group name. Each Group holds SerialConfigs keyed by
 * configuration name. Each SerialConfig owns one ConfigLists of allowed baud rates and line
 * settings, plus one SerialSettings2 with the fixed entries ActuelSetting, DefaultSetting and
 * InitialisationSetting. The collections seed their defaults in their constructors, so an Os32
 * group with a Default configuration exists before any XML is read, and reading only updates or
 * adds to them. Reading takes a flat node of configuration elements plus a family-list node and
 * routes each element by its Group and Name attributes; each WriteXml builds an element in the
 * owner document of the node it gets, and the caller appends it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace melleria.Devices.Serial
{
    /// <summary>
    /// Named list of allowed values kept in two forms at once: an object array and a comma-joined
    /// string. Each constructor and ReadXml fills one form and derives the other, so the two stay
    /// in step; there are no setters to change them separately.
    /// </summary>
    public class ConfigList
    {
        /// <summary>
        /// Element name that ReadXml demands; it matches the element name WriteXml creates, so a
        /// written node reads back.
        /// </summary>
        private string _ClassName = "ConfigList";

        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }
        string _Name;

        /// <summary>
        /// ValueString. 
        /// </summary>
        public string ValuesString
        {
            get { return _ValuesString; }
        }
        string _ValuesString = String.Empty;

        /// <summary>
        /// Values. 
        /// </summary>
        public object[] Values
        {
            get { return _Values; }
        }
        object[] _Values = null;

        XmlFunction _XmlFunction = new XmlFunction();


        /// <summary>
        /// Constructor. 
        /// </summary>
        public ConfigList()
        {
            // Uses the runtime type name, which is ConfigList for this class itself, as the list
            // name; with no values, UpdateValues leaves ValuesString empty.
            _Name = GetType().Name;
            _Values = null;
            UpdateValues();
        }
        /// <summary>
        /// Constructor. 
        /// </summary>
        public ConfigList(string Name, object[] Values)
        {
            _Name = Name;
            _Values = Values;
            UpdateValues();
        }
        /// <summary>
        /// Constructor. 
        /// </summary>
        public ConfigList(string Name, string Values)
        {
            // The string form is the source here, and UpdateObject splits it into Values, so each
            // element is a string rather than a number, even for baud rates.
            _Name = Name;
            _ValuesString = Values;
            UpdateObject();
        }
        /// <summary>
        /// Rebuilds Values by splitting ValuesString on commas with empty parts kept. Example:
        /// "9600,4800" gives {"9600","4800"}, "9600,,4800" gives three items with an empty middle
        /// one, and an empty string gives one empty item. A null string leaves Values null.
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
        /// Rebuilds ValuesString by joining each element's text with commas, with no trailing
        /// comma. Example: {9600, 4800} gives "9600,4800". A null array yields an empty string.
        /// Every element must be non-null, because GetType and ToString are called on it.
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
                        _ValuesString += ((string)_Values[i]);
                    }
                    else
                    {
                        _ValuesString += (_Values[i].ToString());
                    }
                    if (i < _Values.Length - 1)
                    {
                        _ValuesString += ",";
                    }
                }
            }
        }

        /// <summary>
        /// Reads the file xml.
        /// </summary>
        public bool ReadXml(XmlNode Node)
        {
            // A node of another kind returns false before any field is touched, so it leaves this
            // list unchanged.
            if (!Node.Name.Equals(_ClassName))
            {
                return false;
            }

            // Attributes other than Name and Values are ignored. A Values attribute replaces both
            // forms of the list; if it is missing, the current values stay.
            foreach (XmlAttribute attr in Node.Attributes)
            {
                switch (attr.Name)
                {
                    case "Name":
                        _Name = attr.Value;
                        break;

                    case "Values":
                        _ValuesString = attr.Value;
                        UpdateObject();
                        break;
                }
            }

            return true;
        }
        /// <summary>
        /// Schreibt Dateneinträge
        /// </summary>
        public XmlNode WriteXml(XmlNode Root)
        {
            // The element is created in Root's owner document but not appended; the caller must
            // append the returned node.
            if (Root == null) { return null; }
            XmlDocument xmlDoc = Root.OwnerDocument;
            XmlNode Node = xmlDoc.CreateElement("ConfigList");

            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Node, "Name", _Name));
            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Node, "Values", _ValuesString));

            return Node;
        }
    }

    /// <summary>
    /// Collection of ConfigList entries keyed by list name, pre-filled with the Baudrates and
    /// Settings lists. Reading only updates lists that already exist, so XML cannot add new list
    /// names; the private Add rejects null and duplicate names.
    /// </summary>
    public class ConfigLists
    {
        /// <summary>
        /// Name der Konfiguration.
        /// </summary>
        public string Name { get { return _Name; } }
        private string _Name = "Allowed Configurations";

        /// <summary>
        /// Keys are the lists' Name values as they were when added; a later ReadXml that changes a
        /// list's Name does not re-key it.
        /// </summary>
        private Dictionary<string, ConfigList> _Entries = new Dictionary<string, ConfigList>();

        XmlFunction _XmlFunction = new XmlFunction();

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public ConfigLists()
        {
            Init();
        }

        private void Init()
        {
            // Seeds the two lists every configuration starts with; a later ReadXml can replace
            // their values but not remove them.
            Add(new ConfigList("Baudrates", "9600,4800,2400,1200,600,19200,38400"));
            Add(new ConfigList("Settings", "7Even1,7Even2,7Odd1,7Odd2,7None1,7None2,8Even1,8Odd1,8None1,8None2"));
        }

        /// <summary>
        /// Gibt das Dictionary für die Einträge zurück.
        /// </summary>
        public Dictionary<string, ConfigList> Entries
        {
            get { return this._Entries; }
        }

        /// <summary>
        /// Indexer für den Zugriff auf das Dictionary mit den Einträgen.
        /// </summary>
        /// <param name="key">The key.</param>
        public ConfigList this[string key]
        {
            get
            {
                // Returns null instead of throwing for a missing, null or empty key, since Exist
                // screens those first.
                if (Exist(key))
                    return this._Entries[key];
                return null;
            }
        }

        /// <summary>
        /// Gibt die Anzahl der Einträge im Dictionary zurück.
        /// </summary>
        public int Count
        {
            get { return this._Entries.Count; }
        }

        private bool Add(ConfigList Entry)
        {
            if (Entry == null) { return false; }
            // A duplicate name is rejected with false, so the first list under a name is kept.
            if (Exist(Entry.Name)) { return false; }

            _Entries.Add(Entry.Name, Entry);
            return true;
        }

        /// <summary>
        /// Prüft ob der übergebene Wert im Dictionary schon vorhanden ist.
        /// </summary>
        /// <param name="Key">The key.</param>
        public bool Exist(string Key)
        {
            // Null and empty keys are answered with false here, because ContainsKey would throw on
            // a null key.
            if (String.IsNullOrEmpty(Key)) { return false; }
            return _Entries.ContainsKey(Key);
        }

        /// <summary>
        /// Lies die Dateneinträge aus der Datei.
        /// </summary>
        public bool ReadXml(XmlNode Node)
        {
            // Full read: takes the Name attribute when it is non-empty, then hands each ConfigList
            // child to ReadConfigListEntry. Other child elements are skipped. The first child that
            // fails to read stops the loop with false, and earlier children stay applied.
            if (Node == null) { return false; }

            string tmp = _XmlFunction.GetAttributeValue(Node, "Name");
            if (tmp.Length > 0)
            {
                _Name = tmp;
            }

            foreach (XmlNode xmlNode in Node.ChildNodes)
            {
                switch (xmlNode.Name)
                {
                    case "ConfigList":
                        if (!ReadConfigListEntry(xmlNode))
                        {
                            return false;
                        }
                        break;
                }
            }
            return true;
        }
        /// <summary>
        /// Lies die benötigten Daten der ausgewählten Systemkonfiguration ein.
        /// </summary>
        public bool ReadXml(XmlNode Node, bool IsDefaultEntry)
        {
            if (Node == null) { return false; }

            if (!IsDefaultEntry)
            {
                return ReadXml(Node);
            }

            string tmp = _XmlFunction.GetAttributeValue(Node, "Name");
            if (tmp.Length > 0)
            {
                _Name = tmp;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks up the list by the node's Name attribute. A name that is not among the existing
        /// lists is ignored and counts as success. Example: a child named Baudrates updates that
        /// list, while one named Parity is skipped.
        /// </summary>
        private bool ReadConfigListEntry(XmlNode Root)
        {
            string Key = _XmlFunction.GetAttributeValue(Root, "Name");

            if (_Entries.ContainsKey(Key))
            {
                ConfigList Entry = _Entries[Key];
                return Entry.ReadXml(Root);
            }

            return true;
        }


        /// <summary>
        /// Schreibt Dateneinträge
        /// </summary>
        public XmlNode WriteXml(XmlNode Root)
        {
            if (Root == null) { return null; }
            XmlDocument xmlDoc = Root.OwnerDocument;
            XmlNode Node = xmlDoc.CreateElement("ConfigLists");

            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Root, "Name", _Name));

            // Entries are written in the dictionary's enumeration order. Each ConfigList element
            // is created against Root's document and appended under the new ConfigLists element.
            foreach (ConfigList Entry in _Entries.Values)
            {
                XmlNode EntryNode = Entry.WriteXml(Root);
                if (EntryNode != null)
                {
                    Node.AppendChild(EntryNode);
                }
            }
            return Node;
        }
    }

    /// <summary>
    /// One named serial port setting holding port, baud rate and line setting as strings. When the
    /// entry is constructed read-only, the Name, BaudRate and Setting setters silently ignore
    /// writes, while PortName, UnitId, Update and ReadXml still change their fields.
    /// </summary>
    public class SerialSetting2
    {
        /// <summary>
        /// Element name used by WriteXml; ReadXml does not check the element name of the node it
        /// gets.
        /// </summary>
        private string _ClassName = "SerialSetting";

        /// <summary>
        /// PortName.
        /// </summary>
        public string PortName
        {
            get { return _PortName; }
            set { _PortName = value; }
        }
        private string _PortName = String.Empty;


        /// <summary>
        /// Name der Konfiguration.
        /// </summary>
        public string Name
        {
            get { return this._Name; }
            set
            {
                if (_IsReadOnly == true) return;
                this._Name = value;
            }
        }
        private string _Name = String.Empty;

        /// <summary>
        /// Baudrate.
        /// </summary>
        public string BaudRate
        {
            get { return this._BaudRate; }
            set
            {
                if (_IsReadOnly == true) return;
                this._BaudRate = value;
            }
        }
        private string _BaudRate = String.Empty;

        /// <summary>
        /// Einstellung.
        /// </summary>
        public string Setting
        {
            get { return this._Setting; }
            set
            {
                if (_IsReadOnly == true) return;
                this._Setting = value;
            }
        }
        private string _Setting = String.Empty;

        /// <summary>
        /// Gibt dar ob die Einträge nur lesbar sind.
        /// </summary>
        public bool IsReadOnly
        {
            get { return this._IsReadOnly; }
        }
        private bool _IsReadOnly = false;

        /// <summary>
        /// UnitId.
        /// </summary>
        public string UnitId
        {
            get { return this._UnitId; }
            set { this._UnitId = value; }
        }
        /// <summary>
        /// Neither ReadXml nor WriteXml of this class touches UnitId or PortName; the owning
        /// SerialSettings2 writes them once for all its entries and pushes them down on read.
        /// </summary>
        private string _UnitId = "11";

        XmlFunction _XmlFunction = new XmlFunction();

        /// <summary>
        /// Lies die Dateneinträge aus der Datei.
        /// </summary>
        public bool ReadXml(XmlNode Root)
        {
            if (Root == null) { return false; }

            // Writes the fields directly, so the read-only flag does not stop a file from
            // overwriting an entry. The attribute Baudrate, with a lower-case r, fills BaudRate.
            // Other attributes are ignored, and missing ones keep the current values.
            foreach (XmlAttribute attr in Root.Attributes)
            {
                switch (attr.Name)
                {
                    case "Name":
                        _Name = attr.Value;
                        break;

                    case "Baudrate":
                        _BaudRate = attr.Value;
                        break;

                    case "Setting":
                        _Setting = attr.Value;
                        break;
                }
            }
            return true;
        }


        /// <summary>
        /// Schreibt Dateneinträge
        /// </summary>
        public XmlNode WriteXml(XmlNode Root)
        {
            if (Root == null) { return null; }
            XmlDocument xmlDoc = Root.OwnerDocument;
            XmlNode Entry = xmlDoc.CreateElement(_ClassName);

            // Only Name, Baudrate and Setting are written, matching what ReadXml reads back.
            Entry.Attributes.Append(_XmlFunction.ErzeugeAttribute(Entry, "Name", _Name));
            Entry.Attributes.Append(_XmlFunction.ErzeugeAttribute(Entry, "Baudrate", _BaudRate));
            Entry.Attributes.Append(_XmlFunction.ErzeugeAttribute(Entry, "Setting", _Setting));
            return Entry;
        }

        public SerialSetting2() { }

        public SerialSetting2(string Name, string PortName, string BaudRate, string Setting, bool IsReadOnly)
        {
            _Name = Name;
            _PortName = PortName;
            _BaudRate = BaudRate;
            _Setting = Setting;
            _IsReadOnly = IsReadOnly;
        }

        /// <summary>
        /// Sets port and unit id whatever the read-only flag says, since neither field is guarded.
        /// </summary>
        public void Update(string PortName, string UnitId)
        {
            _PortName = PortName;
            _UnitId = UnitId;
        }

        public override string ToString()
        {
            // Example: port COM1, baud 9600 and setting 8Even1 give "COM1: 9600,8Even1". Name and
            // UnitId are not part of the text.
            string Result = _PortName + ": " + _BaudRate + "," + _Setting;
            return Result;
        }
    }

    /// <summary>
    /// Holds three SerialSetting2 entries keyed ActuelSetting, DefaultSetting and
    /// InitialisationSetting, plus a port name and unit id shared by all of them. Writes through
    /// PortName, UnitId, Update or the matching XML attributes are pushed down to every entry, so a
    /// port or unit id set on one entry alone is overwritten at the next such write.
    /// </summary>
    public class SerialSettings2
    {
        /// <summary>
        /// Name der Konfiguration.
        /// </summary>
        public string Name { get { return this._Name; } }
        private string _Name = "SerialSettings2";


        /// <summary>
        /// PortName.
        /// </summary>
        public string PortName
        {
            get { return _PortName; }
            set
            {
                _PortName = value;
                foreach (SerialSetting2 item in _Entries.Values)
                {
                    item.PortName = _PortName;
                }
            }
        }
        /// <summary>
        /// The default here is Com1, while the seeded entries carry COM1; the two differ until
        /// PortName, Update or ReadXml pushes one value down.
        /// </summary>
        private string _PortName = "Com1";


        /// <summary>
        /// UnitId.
        /// </summary>
        public string UnitId
        {
            get { return this._UnitId; }
            set
            {
                this._UnitId = value;
                foreach (SerialSetting2 item in _Entries.Values)
                {
                    item.UnitId = _UnitId;
                }
            }
        }
        private string _UnitId = "11";


        /// <summary>
        /// Gibt das Dictionary für die Entrys zurück.
        /// </summary>
        public Dictionary<string, SerialSetting2> Entries { get { return _Entries; } }
        /// <summary>
        /// Public dictionary: callers can add or remove keys directly, bypassing Add. The
        /// ActuelSetting, DefaultSetting and InitialisationSetting properties index it directly and
        /// throw KeyNotFoundException once their key is gone.
        /// </summary>
        private Dictionary<string, SerialSetting2> _Entries = new Dictionary<string, SerialSetting2>();


        /// <summary>
        /// Indexer für den Zugriff auf das Dictionary mit den Entrys.
        /// </summary>
        /// <param name="key">The key.</param>
        public SerialSetting2 this[string key]
        {
            get
            {
                // A missing, null or empty key returns null. The setter only replaces an existing
                // key with a non-null value and never adds one.
                if (!Exist(key)) return null;
                return _Entries[key];
            }
            set
            {
                if (Exist(key) && value != null)
                {
                    _Entries[key] = value;
                }
            }
        }

        /// <summary>
        /// Prüft ob der übergebene Wert im Disctionary schon vorhanden ist.
        /// </summary>
        /// <param name="Key">The key.</param>
        public bool Exist(string Key)
        {
            if (String.IsNullOrEmpty(Key)) return false;
            return _Entries.ContainsKey(Key);
        }

        public bool Add(SerialSetting2 NewEntry)
        {
            if (NewEntry == null) return false;
            // The entry's Name becomes its key, and a second entry with the same name is rejected.
            if (Exist(NewEntry.Name)) return false;

            _Entries.Add(NewEntry.Name, NewEntry);

            return true;
        }

        public SerialSetting2 ActuelSetting
        {
            get { return _Entries["ActuelSetting"]; }
            set
            {
                // The setter replaces the entry only when the new value has the same Name as the
                // current ActuelSetting entry. A null or differently named value is dropped
                // without notice, and the key stays ActuelSetting either way.
                if (value == null) { return; }
                SerialSetting2 tmpSerialSetting = _Entries["ActuelSetting"];
                if (tmpSerialSetting.Name.Equals(value.Name) == true)
                {
                    _Entries["ActuelSetting"] = value;
                }
            }
        }


        /// <summary>
        /// DefaultSetting and InitialisationSetting are read-only views of the seeded entries,
        /// looked up by fixed key.
        /// </summary>
        public SerialSetting2 DefaultSetting
        {
            get { return _Entries["DefaultSetting"]; }
        }


        public SerialSetting2 InitialisationSetting
        {
            get { return _Entries["InitialisationSetting"]; }
        }
        private XmlFunction _XmlFunction = new XmlFunction();

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public SerialSettings2()
        {
            Init();
        }

        private void Init()
        {
            // The working entry is writable. The default and initialisation entries are read-only,
            // so property setters cannot change their baud rate or setting, though ReadXml still
            // can.
            Add(new SerialSetting2("ActuelSetting", "COM1", "9600", "7even1", false));
            Add(new SerialSetting2("DefaultSetting", "COM1", "9600", "7Even1", true));
            Add(new SerialSetting2("InitialisationSetting", "COM1", "9600", "8Even1", true));
        }

        /// <summary>
        /// Lies die benötigten Daten der ausgewählten Systemkonfiguration ein.
        /// </summary>
        public bool ReadXml(XmlNode Root)
        {
            if (Root == null) { return false; }

            // Reads the shared attributes before the children and copies PortName and UnitId into
            // every entry.
            foreach (XmlAttribute attr in Root.Attributes)
            {
                switch (attr.Name)
                {
                    case "Name":
                        _Name = attr.Value;
                        break;

                    case "PortName":
                        _PortName = attr.Value;
                        foreach (SerialSetting2 item in _Entries.Values)
                        {
                            item.PortName = _PortName;
                        }
                        break;

                    case "UnitId":
                        _UnitId = attr.Value;
                        foreach (SerialSetting2 item in _Entries.Values)
                        {
                            item.UnitId = _UnitId;
                        }
                        break;
                }
            }

            // Children are matched by their Name attribute, not by element name, and must name one
            // of the three seeded keys; others are skipped. Example: a child with
            // Name="DefaultSetting" and Baudrate="19200" updates the default entry even though it
            // is read-only. The entries' results are not checked, so this returns true for any
            // non-null node.
            foreach (XmlNode xmlNode in Root.ChildNodes)
            {
                switch (_XmlFunction.GetAttributeValue(xmlNode, "Name"))
                {
                    case "ActuelSetting":
                        Entries["ActuelSetting"].ReadXml(xmlNode);
                        break;

                    case "DefaultSetting":
                        Entries["DefaultSetting"].ReadXml(xmlNode);
                        break;

                    case "InitialisationSetting":
                        Entries["InitialisationSetting"].ReadXml(xmlNode);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Lies die benötigten Daten der ausgewählten Systemkonfiguration ein.
        /// </summary>
        public bool ReadXml(XmlNode Root, bool IsDefaultEntry)
        {
            if (Root == null) { return false; }

            if (!IsDefaultEntry)
            {
                return ReadXml(Root);
            }

            foreach (XmlAttribute attr in Root.Attributes)
            {
                switch (attr.Name)
                {
                    case "Name":
                        _Name = attr.Value;
                        break;

                    case "PortName":
                        _PortName = attr.Value;
                        foreach (SerialSetting2 item in _Entries.Values)
                        {
                            item.PortName = _PortName;
                        }
                        break;

                    case "UnitId":
                        _UnitId = attr.Value;
                        foreach (SerialSetting2 item in _Entries.Values)
                        {
                            item.UnitId = _UnitId;
                        }
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Schreibt Dateneinträge
        /// </summary>
        public XmlNode WriteXml(XmlNode Root)
        {
            if (Root == null) { return null; }
            XmlDocument xmlDoc = Root.OwnerDocument;
            // The element is named SerialSettings, which is what SerialConfig.ReadXml looks for.
            // PortName and UnitId are written here once, because the child SerialSetting elements
            // do not carry them.
            XmlNode Node = xmlDoc.CreateElement("SerialSettings");

            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Root, "Name", _Name));
            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Root, "PortName", _PortName));
            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Root, "UnitId", _UnitId));

            foreach (SerialSetting2 Entry in _Entries.Values)
            {
                XmlNode EntryNode = Entry.WriteXml(Node);
                if (EntryNode != null)
                {
                    Node.AppendChild(EntryNode);
                }
            }
            return Node;
        }

        /// <summary>
        /// Sets the shared port and unit id and copies them into every entry through
        /// SerialSetting2.Update.
        /// </summary>
        public void Update(string PortName, string UnitId)
        {
            _PortName = PortName;
            _UnitId = UnitId;

            foreach (SerialSetting2 item in _Entries.Values)
            {
                item.Update(PortName, UnitId);
            }
        }


        /// <summary>
        /// Calls the two-argument Update, which repeats the first two assignments, then sets baud
        /// rate and line setting on the ActuelSetting entry only. Those go through the guarded
        /// setters, so they are dropped if the entry stored under that key is read-only.
        /// </summary>
        public void Update(string PortName, string UnitId, string BaudRate, string Setting)
        {
            _PortName = PortName;
            _UnitId = UnitId;

            Update(PortName, UnitId);
            SerialSetting2 tmpEntry = _Entries["ActuelSetting"];
            tmpEntry.BaudRate = BaudRate;
            tmpEntry.Setting = Setting;
        }
    }

    /// <summary>
    /// One named serial configuration inside a group: its allowed value lists, its port settings
    /// and a Members string of the unit families it applies to. A default entry matches every
    /// family in HasMemberEntry and reads only names from XML. Other entries read all attributes
    /// and child sections.
    /// </summary>
    public class SerialConfig
    {
        private bool _IsDefaultEntry = false;

        /// <summary>
        /// Gruppe.
        /// </summary>
        public string Group { get { return this._Group; } }
        private string _Group = String.Empty;

        /// <summary>
        /// Name der Konfiguration.
        /// </summary>
        public string Name { get { return this._Name; } }
        private string _Name = String.Empty;

        public string ToolTipText { get { return this._ToolTipText; } }
        private string _ToolTipText = String.Empty;

        public string Members { get { return this._Members; } }
        private string _Members = String.Empty;

        /// <summary>
        /// Prüft ob der übergebenen Unit-Familie in der Liste der Units mit dieser Einstellung vorhanden ist.
        /// </summary>
        public bool HasMemberEntry(string UnitFamily)
        {
            // A default entry matches any family, null included. Otherwise the test is a plain
            // substring search in Members: with Members "AB12,CD34", both "CD34" and "CD" match. A
            // null or empty value on either side yields false.
            if (_IsDefaultEntry) return true;
            if (String.IsNullOrEmpty(_Members)) { return false; }
            if (String.IsNullOrEmpty(UnitFamily)) { return false; }
            return _Members.Contains(UnitFamily);
        }

        /// <summary>
        /// Replaces Members outright; SerialConfigs uses it after reading an entry, so the family
        /// list's Members wins over any Members attribute in the configuration element.
        /// </summary>
        public void SetMembers(string Members)
        {
            _Members = Members;
        }


        /// <summary>
        /// Liste mit den erlaubten Konfigurationen der serillen Schnittstelle.
        /// </summary>
        public ConfigLists ConfigLists { get { return _ConfigLists; } }
        private ConfigLists _ConfigLists = null;

        /// <summary>
        /// Einstellungen für die serillen Schnittstellen.
        /// </summary>
        public SerialSettings2 SerialSettings2 { get { return _SerialSettings2; } }
        private SerialSettings2 _SerialSettings2 = null;


        XmlFunction _XmlFunction = new XmlFunction();

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public SerialConfig()
        {
            // The parameterless constructor makes the default entry named Default, and
            // SerialConfigs keys and finds that entry by this name.
            Init("Os32", "Default", "Default setting for all Units", "", true);
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public SerialConfig(XmlNode Root)
        {
            // Starts as a non-default entry with placeholder values, then overwrites them from
            // Root. The bool result of ReadXml is not kept, so a failed read leaves a partly
            // filled entry.
            Init("Os32", "Unknown", "Units: ", "Unknown", false);
            ReadXml(Root);
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public SerialConfig(string Group, string Name, string ToolTipText, string Members)
        {
            Init(Group, Name, ToolTipText, Members, false);
        }

        /// <summary>
        /// Each call creates fresh ConfigLists and SerialSettings2 objects, so their seeded
        /// defaults are in place before ReadXml runs.
        /// </summary>
        private void Init(string Group, string Name, string ToolTipText, string Members, bool IsDefaultEntry)
        {
            _Group = Group;
            _Name = Name;
            _ToolTipText = ToolTipText;
            _Members = Members;

            _IsDefaultEntry = IsDefaultEntry;

            _ConfigLists = new ConfigLists();
            _SerialSettings2 = new SerialSettings2();
        }

        /// <summary>
        /// Liest die Daten aus der Datei aus.
        /// </summary>
        public bool ReadXml(XmlNode Root)
        {
            if (Root == null) { return false; }

            // Default mode reads only the child sections, each in its name-only mode, and ignores
            // Root's attributes. A ConfigLists child without a non-empty Name makes the whole read
            // return false; the SerialSettings result is not checked.
            if (_IsDefaultEntry)
            {
                foreach (XmlNode xmlNode in Root.ChildNodes)
                {
                    switch (xmlNode.Name)
                    {
                        case "SerialSettings":
                            _SerialSettings2.ReadXml(xmlNode, true);
                            break;

                        case "ConfigLists":
                            if (!_ConfigLists.ReadXml(xmlNode, true))
                            {
                                return false;
                            }
                            break;
                    }
                }
            }
            else
            {
                foreach (XmlAttribute attr in Root.Attributes)
                {
                    switch (attr.Name)
                    {
                        case "Group":
                            _Group = attr.Value;
                            break;

                        case "Name":
                            _Name = attr.Value;
                            break;

                        case "ToolTipText":
                            _ToolTipText = attr.Value;
                            break;

                        case "Members":
                            _Members = attr.Value;
                            break;

                    }
                }
                // ConfigLists and SerialSettings children are read in document order. The first
                // one that fails returns false, with earlier sections already applied. Other child
                // elements are skipped.
                foreach (XmlNode xmlNode in Root.ChildNodes)
                {
                    switch (xmlNode.Name)
                    {
                        case "ConfigLists":
                            if (!_ConfigLists.ReadXml(xmlNode))
                            {
                                return false;
                            }
                            break;

                        case "SerialSettings":
                            if (!_SerialSettings2.ReadXml(xmlNode))
                            {
                                return false;
                            }
                            break;


                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Schreibt Dateneinträge
        /// </summary>
        public XmlNode WriteXml(XmlNode Root)
        {
            if (Root == null) { return null; }
            XmlDocument xmlDoc = Root.OwnerDocument;
            // Builds the SerialConfig element with its four attributes, then the ConfigLists and
            // SerialSettings sections in that order. The default-entry flag is not written.
            XmlNode Node = xmlDoc.CreateElement("SerialConfig");

            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Root, "Group", _Group));
            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Root, "Name", _Name));
            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Root, "ToolTipText", _ToolTipText));
            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Root, "Members", _Members));

            XmlNode tmpNode = _ConfigLists.WriteXml(Node);
            if (tmpNode != null)
            {
                Node.AppendChild(tmpNode);
            }
            tmpNode = _SerialSettings2.WriteXml(Node);
            if (tmpNode != null)
            {
                Node.AppendChild(tmpNode);
            }

            return Node;
        }
    }

    /// <summary>
    /// Collection of a group's SerialConfig entries keyed by configuration name, seeded with the
    /// Default entry. ReadXml takes one configuration element at a time and either refreshes
    /// Default or adds a new entry; a non-default name that already exists is ignored.
    /// </summary>
    public class SerialConfigs
    {
        /// <summary>
        /// Gibt das Dictionary für die Einträge zurück.
        /// </summary>
        public Dictionary<string, SerialConfig> Entries
        {
            get { return this._Entries; }
        }

        /// <summary>
        /// Prüft ob der übergebene Wert im Dictionary schon vorhanden ist.
        /// </summary>
        /// <param name="Key">The key.</param>
        public bool Exist(string Key)
        {
            if (String.IsNullOrEmpty(Key)) { return false; }
            return _Entries.ContainsKey(Key);
        }

        /// <summary>
        /// Public through Entries, so callers can remove Default or other keys;
        /// Group.CurrentSerialConfig indexes it directly.
        /// </summary>
        private Dictionary<string, SerialConfig> _Entries = new Dictionary<string, SerialConfig>();
        XmlFunction _XmlFunction = new XmlFunction();

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public SerialConfigs()
        {
            Init();
        }

        private void Init()
        {
            // The key is Default, the name that the parameterless SerialConfig constructor sets.
            SerialConfig Default = new SerialConfig();
            _Entries.Add(Default.Name, Default);
        }

        /// <summary>
        /// Lies die Dateneinträge aus der Datei.
        /// </summary>
        public bool ReadXml(XmlNode ConfigData, XmlNode FamilyLists)
        {
            if (ConfigData == null) { return false; }
            if (FamilyLists == null) { return false; }

            string Key = _XmlFunction.GetAttributeValue(ConfigData, "Name");

            // Example: an element with Name="Default" is read into the existing default entry,
            // which reads it in name-only mode. The result of that read is not checked.
            if (Key.Equals("Default"))
            {
                _Entries["Default"].ReadXml(ConfigData);
            }
            else
            {
                // A name already present is skipped, so the first element with a given name wins.
                // A new entry reads all of ConfigData. Then, if GetNode finds a node in
                // FamilyLists for Name and Key, that node's Members attribute replaces any Members
                // read from ConfigData.
                if (!Exist(Key))
                {
                    SerialConfig Entry = new SerialConfig(ConfigData);

                    XmlNode tmpNode = _XmlFunction.GetNode(FamilyLists, "Name", Key);
                    if (tmpNode != null)
                    {
                        Entry.SetMembers(_XmlFunction.GetAttributeValue(tmpNode, "Members"));
                    }

                    _Entries.Add(Entry.Name, Entry);
                }
            }
            return true;
        }

        /// <summary>
        /// Schreibt Dateneinträge
        /// </summary>
        public XmlNode WriteXml(XmlNode Root)
        {
            if (Root == null) { return null; }
            XmlDocument xmlDoc = Root.OwnerDocument;
            XmlNode Node = xmlDoc.CreateElement("SerialConfigs");


            // Configurations are written in the dictionary's enumeration order, each appended
            // under the new SerialConfigs element.
            foreach (SerialConfig Entry in _Entries.Values)
            {
                XmlNode EntryNode = Entry.WriteXml(Node);
                if (EntryNode != null)
                {
                    Node.AppendChild(EntryNode);
                }
            }
            return Node;
        }
    }

    /// <summary>
    /// Named group of serial configurations with one selected configuration name. The selection
    /// starts at Default and can move only to names that exist in Configs.
    /// </summary>
    public class Group
    {

        /// <summary>
        /// Gruppe.
        /// </summary>
        public string Name { get { return this._Name; } }
        private string _Name = String.Empty;


        /// <summary>
        /// Gibt die Liste mit den Systemkonfigurationen zurück.
        /// </summary>
        public SerialConfigs Configs { get { return _SerialConfigs; } }
        private SerialConfigs _SerialConfigs = new SerialConfigs();

        /// <summary>
        /// Gibt den Namen der ausgewählten Serial-Einstellung (SerialConfig) zurück.
        /// </summary>
        public string SelectSerialConfigName
        {
            get { return this._SelectSerialConfigName; }
            set
            {
                // An unknown, null or empty name is ignored, and the previous selection stays.
                if (this._SerialConfigs.Exist(value))
                {
                    this._SelectSerialConfigName = value;
                }
            }
        }
        private string _SelectSerialConfigName = "Default";


        /// <summary>
        /// Gibt den Eintrag für die aktuell ausgewählte Einstellung (SerialConfig) zurück..
        /// </summary>
        public SerialConfig CurrentSerialConfig
        {
            // Indexes the dictionary directly, so this throws if the selected name was removed
            // through Configs.Entries.
            get { return _SerialConfigs.Entries[_SelectSerialConfigName]; }
        }


        /// <summary>
        /// Setzt die ausgewählte serielle Schnittstelle.
        /// </summary>
        public void SetCurrent(string SerialConfigName)
        {
            // The argument is tested as a unit family against each configuration's Members.
            // Entries are visited in the dictionary's enumeration order, Default is skipped, and
            // the first match becomes the selection; with no match, the selection falls back to
            // Default. Example: with entries Default and A, where A's Members is "X1,X2",
            // SetCurrent("X2") selects A and SetCurrent("Y") selects Default.
            string tmpSerialConfigName = "Default";

            foreach (SerialConfig item in _SerialConfigs.Entries.Values)
            {
                // Skips Default by name, because HasMemberEntry on a default entry returns true
                // for any family and would always win.
                if (item.Name.Equals(tmpSerialConfigName)) continue;

                if (item.HasMemberEntry(SerialConfigName) == true)
                {
                    tmpSerialConfigName = item.Name;
                    break;
                }
            }
            _SelectSerialConfigName = tmpSerialConfigName;
        }

        /// <summary>
        /// Namen der Systemkonfigurationen.
        /// </summary>
        public string[] GetEntriesNames()
        {
            // An empty dictionary yields a one-element array holding null rather than an empty
            // array; otherwise the keys are copied in enumeration order.
            int Count = _SerialConfigs.Entries.Count;
            string[] Result;
            if (Count == 0)
            {
                Result = new string[1];
            }
            else
            {
                Result = new string[Count];
                _SerialConfigs.Entries.Keys.CopyTo(Result, 0);
            }
            return Result;
        }

        XmlFunction _XmlFunction = new XmlFunction();

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public Group()
        {
            Init("Os32");
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public Group(string Name)
        {
            Init(Name);
        }

        private void Init(string Name)
        {
            _Name = Name;
            // Resets the selection to Default, the configuration that SerialConfigs always seeds.
            _SelectSerialConfigName = "Default";
        }


        /// <summary>
        /// Lies die Dateneinträge aus der Datei.
        /// </summary>
        public bool ReadXml(XmlNode ConfigData, XmlNode FamilyLists)
        {
            // Forwards one configuration element and the family list to the group's SerialConfigs.
            return _SerialConfigs.ReadXml(ConfigData, FamilyLists);
        }

        /// <summary>
        /// Schreibt Dateneinträge
        /// </summary>
        public XmlNode WriteXml(XmlNode Root)
        {
            if (Root == null) { return null; }
            XmlDocument xmlDoc = Root.OwnerDocument;
            XmlNode Node = xmlDoc.CreateElement("Group");

            // Writes the group name and the selected configuration, then the SerialConfigs
            // element. Group.ReadXml does not read these attributes back; Groups.ReadXml takes the
            // group name from each configuration element instead.
            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Node, "Name", _Name));
            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Node, "SelectSerialConfigName", _SelectSerialConfigName));

            XmlNode tmpNode = _SerialConfigs.WriteXml(Node);
            if (tmpNode != null)
            {
                Node.AppendChild(tmpNode);
            }
            return Node;
        }
    }

    /// <summary>
    /// Top collection of groups keyed by name, with one selected group. It is seeded with the
    /// default group Os32, the name set by Group's parameterless constructor.
    /// </summary>
    public class Groups
    {
        /// <summary>
        /// Gibt das Dictionary für die Enries zurück.
        /// </summary>
        public Dictionary<string, Group> Entries
        {
            get { return this._Entries; }
        }


        /// <summary>
        /// Gibt die Anzahl der Enries im Dictionary zurück.
        /// </summary>
        public int Count
        {
            get { return this._Entries.Count; }
        }


        private bool Add(Group NewEntry)
        {
            if (NewEntry == null) { return false; }
            // A null entry or a name already present is rejected with false, so the first group
            // under a name is kept.
            if (Exist(NewEntry.Name)) { return false; }

            _Entries.Add(NewEntry.Name, NewEntry);
            return true;
        }


        /// <summary>
        /// Prüft ob der übergebene Wert im Dictionary schon vorhanden ist.
        /// </summary>
        /// <param name="Key">The key.</param>
        public bool Exist(string Key)
        {
            if (String.IsNullOrEmpty(Key)) { return false; }
            return _Entries.ContainsKey(Key);
        }


        private Dictionary<string, Group> _Entries = new Dictionary<string, Group>();

        /// <summary>
        /// Gibt den Namen der aktuell ausgewählten Group zurück.
        /// </summary>
        public string SelectGroupName
        {
            get { return this._SelectGroupName; }
            set
            {
                // Only a name that already exists is accepted; anything else leaves the selection
                // unchanged.
                if (Exist(value))
                {
                    this._SelectGroupName = value;
                }
            }
        }
        private string _SelectGroupName = String.Empty;


        /// <summary>
        /// Gibt den Eintrag für die aktuell ausgewählte Group zurück.
        /// </summary>
        public Group Current
        {
            // Indexes the dictionary directly, so this throws if the selected group was removed
            // through Entries.
            get { return _Entries[_SelectGroupName]; }
        }


        /// <summary>
        /// Gibt den Namen des Default-Eintrags zurück.
        /// </summary>
        public string DefaultEntryName
        {
            get { return _DefaultEntryName; }
        }
        private string _DefaultEntryName = String.Empty;


        /// <summary>
        /// Gibt den Default-Eintrag zurück.
        /// </summary>
        public Group GetDefaultEntry()
        {
            // Re-creates the default group if its key is missing, which also moves the selection
            // back to that group.
            if (!Exist(_DefaultEntryName))
            {
                GenerateDefaultEntry();
            }
            return _Entries[_DefaultEntryName];
        }


        XmlFunction _XmlFunction = new XmlFunction();

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public Groups()
        {
            Init();
        }

        private void Init()
        {
            GenerateDefaultEntry();
        }


        /// <summary>
        /// Sets both the default name and the selected name to the new group's name Os32 and adds
        /// the group. Both callers run it only when that key is absent, which matters because
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        private void GenerateDefaultEntry()
        {
            Group Default = new Group();
            _DefaultEntryName = Default.Name;
            _SelectGroupName = Default.Name;
            _Entries.Add(Default.Name, Default);
        }

        /// <summary>
        /// Lies die Daten der Group aus der Datei ein.
        /// </summary>
        public bool ReadXml(XmlNode ConfigData, XmlNode FamilyLists)
        {
            if (ConfigData == null) { return false; }
            if (FamilyLists == null) { return false; }

            // Each child of ConfigData is one configuration element carrying both a Group and a
            // Name attribute. Example: an element with Group="Os32" and Name="Fast" is passed to
            // the existing Os32 group, while Group="Lab" creates a group Lab holding the seeded
            // Default configuration plus Fast. A new group is added only when its read returns
            // true.
            foreach (XmlNode xmlNode in ConfigData.ChildNodes)
            {
                string Key = _XmlFunction.GetAttributeValue(xmlNode, "Group");
                if (_Entries.ContainsKey(Key))
                {
                    _Entries[Key].ReadXml(xmlNode, FamilyLists);
                }
                else
                {
                    Group Entry = new Group(Key);
                    if (Entry.ReadXml(xmlNode, FamilyLists) == true)
                    {
                        _Entries.Add(Key, Entry);
                    }
                }
            }

            // Returns true for any two non-null nodes; the results of existing groups' reads are
            // not checked.
            return true;
        }

        /// <summary>
        /// Schreibt Dateneinträge
        /// </summary>
        public XmlNode WriteXml(XmlNode Root)
        {
            if (Root == null) { return null; }
            XmlDocument xmlDoc = Root.OwnerDocument;
            XmlNode Node = xmlDoc.CreateElement("Groups");

            // Only the selected group name is written as an attribute, followed by one Group
            // element per entry in enumeration order.
            Node.Attributes.Append(_XmlFunction.ErzeugeAttribute(Node, "SelectGroupName", _SelectGroupName));

            foreach (Group Entry in _Entries.Values)
            {
                XmlNode EntryNode = Entry.WriteXml(Node);
                if (EntryNode != null)
                {
                    Node.AppendChild(EntryNode);
                }
            }
            return Node;
        }
    }



    /// <summary>
    /// Holds the Groups tree for the serial configuration. ReadXml forwards the configuration and
    /// family-list nodes to it and ignores the result.
    /// </summary>
    public class SerialConfigurationData
    {
        /// <summary>
        /// Gibt das Dictionary für die Enries zurück.
        /// </summary>
        public Groups Entries { get { return _Groups; } }
        private Groups _Groups = new Groups();


        XmlDocument _xmlDoc = new System.Xml.XmlDocument();
        /// <summary>
        /// Root element of _xmlDoc, set by ErzeugeNewXmlDoc.
        /// </summary>
        XmlNode _XmlRoot = null;
        XmlFunction _XmlFunction = new XmlFunction();

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public SerialConfigurationData()
        {

        }


        private void UpdateData()
        {
            Group Group = _Groups.Current;
            SerialConfig _SerialConfig = Group.CurrentSerialConfig;
        }


        private void ErzeugeNewXmlDoc()
        {
            // Builds a document with root Os60 and Devices and Serial below it, then appends the
            // Groups element written from the current data under Serial. The declaration is
            // inserted before the root after the root is appended, so it ends up first in the
            // document.
            XmlDeclaration decl = _xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");

            _XmlRoot = _xmlDoc.CreateElement("Os60");
            _xmlDoc.AppendChild(_XmlRoot);
            _xmlDoc.InsertBefore(decl, _XmlRoot);

            XmlNode tmpDevices = _XmlRoot.AppendChild(_xmlDoc.CreateElement("Devices"));

            XmlNode tmpSerial = tmpDevices.AppendChild(_xmlDoc.CreateElement("Serial"));

            XmlNode Entry = _Groups.WriteXml(tmpSerial);
            if (Entry != null)
            {
                tmpSerial.AppendChild(Entry);
            }

        }

        /// <summary>
        /// Lies die Daten der Group aus der Datei ein.
        /// </summary>
        public void ReadXml(XmlNode ConfigData, XmlNode FamilyLists)
        {
            // Null inputs return silently, because this method has no result to report them with.
            if (ConfigData == null) { return; }
            if (FamilyLists == null) { return; }

            _Groups.ReadXml(ConfigData, FamilyLists);
        }

        private bool WriteXml(XmlNode Root)
        {
            // Follows Devices, Serial and Groups below Root through GetNode and returns false at
            // the first level it does not find. It then builds a Groups element from the current
            // data against Serial's document and returns whether one was produced.
            XmlNode Devices = _XmlFunction.GetNode(Root, "Devices");
            if (Devices == null) { return false; }

            XmlNode Serial = _XmlFunction.GetNode(Devices, "Serial");
            if (Serial == null) { return false; }

            XmlNode Groups = _XmlFunction.GetNode(Serial, "Groups");
            if (Groups == null) { return false; }

            XmlNode tmpChild = _Groups.WriteXml(Serial);
            if (tmpChild == null) { return false; }

            return true;
        }
    }
}
