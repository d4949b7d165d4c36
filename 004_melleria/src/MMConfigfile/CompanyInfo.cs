/*
 * Reads a company description from the attributes of one XML node. Every attribute is kept as a
 * name/value InfoEntry in node order, and the four known ones (Name, Address, WebPage, Icon) are
 * also copied into their own string properties. Infos returns the list as a new array and never
 * returns an empty one.
 */
using System.Xml;


namespace melleria.MMConfigfile
{
    public class CompanyInfo
    {
        #region Informationselemente
        public InfoEntry[] Infos {
            get {
                // With no entries read yet, callers still get one element: an InfoEntry named
                // Dummy with an empty Value.
                if (this._InfoEntries.Count > 0)
                {
                    return _InfoEntries.ToArray();
                }
                else
                {
                    InfoEntry[] ChangInfoEntries = new InfoEntry[1];
                    ChangInfoEntries[0] = new InfoEntry();
                    ChangInfoEntries[0].Name = "Dummy";
                    return ChangInfoEntries;
                }
            }
        }        
        // Aliases
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }        

        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        public string WebPage
        {
            get { return _WebPage; }
            set { _WebPage = value; }
        }
        
        /// <summary>
        /// Filled from the XML attribute named Icon, not IconName.
        /// </summary>
        public string IconName
        {
            get { return _IconName; }
            set { _IconName = value; }
        }

        #endregion // Informationselemente

        #region Arbeitsvariablen

        private System.Collections.Generic.List<InfoEntry> _InfoEntries = new System.Collections.Generic.List<InfoEntry>();

        private string _Name    = "";
        private string _Address = "";
        private string _WebPage = "";
        private string _IconName = "";

        #endregion // Arbeitsvariablen

        #region Konstruktors
        public CompanyInfo()
        {
        }
        #endregion // Konstruktors

        #region ReadXML

        // Die Einleseroutine
        private XmlNode _PNode; // interne Variable

        /// <summary>
        /// Beinhaltet den Pointer auf die XML-Datei
        /// </summary>
        public System.Xml.XmlNode PNode
        {
            get { return _PNode; }
        }

        /// <summary>
        /// Liest die Attribute des Knotens ein
        /// </summary>
        public void ReadXml(System.Xml.XmlNode PNode)
        {
            // Einsammlung im Speicher aller übergebennen Attribute
            XmlAttributeCollection AttributeColl;

            // Puffer interne Datenelement hier belegen
            this._PNode = PNode;

            // Alles löschen und neu einlesen
            this._InfoEntries.Clear();

            // liefert alle Attritbute und lese alle Attribute in eine interne Liste / CompanyInfomation ein
            {
                // Only this node's attributes are read and child nodes are ignored; a null node
                // throws here, after the stored node and the entry list have already been reset.
                AttributeColl = PNode.Attributes;

                // Alle Attributte in eine interne Liste darstellen
                foreach (XmlAttribute TempAttribute in AttributeColl)
                {
                    // Every attribute is added, known or not, so a node with Name="A" and
                    // Phone="1" yields two entries even though only Name fills a property.
                    this._InfoEntries.Add(new InfoEntry(TempAttribute.Name, TempAttribute.Value));

                    // The four properties are not cleared before reading, so a value from an
                    // earlier ReadXml survives when the new node lacks that attribute, unlike the
                    // entry list.
                    switch (TempAttribute.Name)
                    {
                        case "Name":
                            this._Name = TempAttribute.Value;
                            break;
                        case "Address":
                            this._Address = TempAttribute.Value;
                            break;
                        case "WebPage":
                            this._WebPage = TempAttribute.Value;
                            break;
                        case "Icon":
                            this._IconName = TempAttribute.Value;
                            break;

                        default:
                            break;
                    } // end switch (
                } // end foreach
            }
        }
        #endregion
    }


    /// <summary>
    /// A plain name/value pair; the parameterless constructor gives the name InfoEntry and an empty
    /// Value.
    /// </summary>
    public class InfoEntry
    {
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        private string _Name  = "InfoEntry";
        private string _Value = "";

        public InfoEntry()
        {
        }

        public InfoEntry(string Name, string Value)
        {
            _Name = Name;
            _Value = Value;

        }
    }

}
