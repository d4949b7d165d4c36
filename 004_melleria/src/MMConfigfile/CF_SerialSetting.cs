/*
 * Holds one named set of serial-port parameters as strings, defaulting to baud rate 9600, parity
 * Even, 1 stop bit and 7 data bits. ReadXml fills the values from the attributes of an XML node
 * and keeps that node. UpdateXml later rewrites the same node's attributes from the current
 * values, so it only has an effect after ReadXml. A read-only instance ignores the four value
 * setters and Update. Name, SetDefault and ReadXml still change it.
 */
using System;
using System.Xml;

namespace melleria.MMConfigfile
{
    public class CF_SerialSetting : ICF_SerialSetting
    {
        private string _Name = "DefaultSetting";
        private string _Baudrate = "9600";
        private string _Parity = "Even";
        private string _Stopbits = "1";
        private string _Databits = "7";

        /// <summary>
        /// Only the constructor sets this; it cannot change afterwards.
        /// </summary>
        private bool _IsReadOnly;

        /// <summary>
        /// Null until ReadXml runs, and UpdateXml needs it.
        /// </summary>
        private XmlNode _PNode;

        // Konstruktoren --------------------------------------------------------------------------------------------
        public CF_SerialSetting()
        {
            // nur zum Erzeugen den Defaultobjektes (Datenelemente werden mit Default-Werten aus der Deklaration initialisiert)
        }
        public CF_SerialSetting(string Name)
        {
            // A null or empty name keeps DefaultSetting.
            if (!string.IsNullOrEmpty(Name))
            {
                _Name = Name;
            }
        }
        public CF_SerialSetting(string Name, bool IsReadOnly)
        {
            if (!string.IsNullOrEmpty(Name))
            {
                _Name = Name;
            }
            _IsReadOnly = IsReadOnly;
        }

        // Properties -----------------------------------------------------------------------------------------------

        #region ICF_SerialSetting Members

        // liefert den Namen des Objektes
        public string Name
        {
            get { return _Name; }
            // Unlike the value setters, this one is not blocked by IsReadOnly.
            set {
                _Name = value; 
            }   
        }
        // liefert die Baudrate
        public string Baudrate
        {
            get { return _Baudrate; }
            set
            {
                if (!_IsReadOnly)
                {
                    _Baudrate = value;
                }
            }
        }
        // liefert die Parity
        public string Parity
        {
            get { return _Parity; }
            set
            {
                if (!_IsReadOnly)
                {
                    _Parity = value;
                }
            }
        }
        // liefert die Stopbits
        public string Stopbits
        {
            get { return _Stopbits; }
            set
            {
                if (!_IsReadOnly)
                {
                    _Stopbits = value;
                }
            }
        }
        // liefert die Databits
        public string Databits
        {
            get { return _Databits; }
            set
            {
                if (!_IsReadOnly)
                {
                    _Databits = value;
                }
            }
        }
        // liefert True wenn das Objekt nachträglich nicht mehr verändert werden darf
        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
        }

        #endregion


        // liefert den Parent-Knoten im XmlDokument
        public XmlNode PNode
        {
            get { return _PNode; }
        }

        // Methoden -------------------------------------------------------------------------------------------------
        // Default-werte zuweisen
        public void SetDefault()
        {
            // Restores the defaults even on a read-only instance; the name is kept.
            _Baudrate = "9600";
            _Parity = "Even";
            _Stopbits = "1";
            _Databits = "7";
        }
        // Werte von der "NewData" übernehmen
        public void Update(ICF_SerialSetting NewData)
        {
            // Null input and read-only instances leave everything unchanged. Otherwise all four
            // values are copied together, and the name is not copied.
            if (NewData == null)
            {
                return;
            }

            if (_IsReadOnly)
            {
                return;
            }

            _Baudrate = NewData.Baudrate;
            _Databits = NewData.Databits;
            _Parity = NewData.Parity;
            _Stopbits = NewData.Stopbits;
        }

        // liest die Einstellungen aus dem XmlDokument
        public void ReadXml(XmlNode PNode)
        {
            _PNode = PNode;

            // Attribute names are matched exactly, including case. Unknown attributes are skipped,
            // and missing ones keep their current values.
            foreach (XmlAttribute Attribut in PNode.Attributes)
            {
                switch (Attribut.Name)
                {
                    case "Name":
                        _Name = Attribut.Value;
                        break;
                    case "Baudrate":
                        _Baudrate = Attribut.Value;
                        break;
                    case "Parity":
                        _Parity = Attribut.Value;
                        break;
                    case "Stopbits":
                        _Stopbits = Attribut.Value;
                        break;
                    case "Databits":
                        _Databits = Attribut.Value;
                        break;
                }
            }
        }

        // schreibt die Einstellungen ins XmlDokument
        public bool UpdateXml()
        {
            // Returns false while no node has been supplied by ReadXml.
            if (_PNode != null)
            {
                // Alle alten Attribute entfernen
                _PNode.Attributes.RemoveAll();

                // The five attributes are written back in a fixed order. Any other attribute the
                // node carried is lost by the removal above.
                _PNode.Attributes.Append(ErzeugeXmlAttribute("Name",_Name));
                _PNode.Attributes.Append(ErzeugeXmlAttribute("Baudrate", _Baudrate));
                _PNode.Attributes.Append(ErzeugeXmlAttribute("Parity", _Parity));
                _PNode.Attributes.Append(ErzeugeXmlAttribute("Stopbits", _Stopbits));
                _PNode.Attributes.Append(ErzeugeXmlAttribute("Databits", _Databits));
                return true;
            }
            return false;
        }

        // Hilfsmethode zum erstellen des XmlAttributes für das XmlDokument
        private XmlAttribute ErzeugeXmlAttribute(string Name, string Value)
        {
            if (_PNode != null)
            {
                // The attribute is created from the node's own document, because an attribute from
                // another document cannot be appended to this node.
                XmlAttribute XmlNew = _PNode.OwnerDocument.CreateAttribute(Name);
                XmlNew.InnerText = Value;
                return XmlNew;
            }
            return null;
        }
    }
}
