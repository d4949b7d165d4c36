/*
 * Holds a serial port name, a unit id and two CF_SerialSetting blocks, one current and one
 * default, and moves them between memory and an XML config node. ReadXml keeps the node it was
 * given and fills the fields from its PortName and UnitId attributes and from SerialSetting
 * children, which are chosen by their Name attribute. UpdateXml later rewrites that same stored
 * node, so it only does something after ReadXml has run. Update copies values from another
 * ICF_SerialSettings, and SetDefault passes the reset down to both setting blocks.
 */
using System;
using System.Xml;   

namespace melleria.MMConfigfile
{
    public class CF_SerialSettings : ICF_SerialSettings
    {
        #region Other Members

        ///<summary>Portname</summary>
        ///<example>
        ///   COM2
        ///</example>
        private string _PortName = "COM1";
        /// <summary>
        /// Starts as COM1 until ReadXml or Update replaces it; nothing here checks that the port
        /// exists.
        /// </summary>
        public string PortName
        {
            get { return _PortName; }
            set { _PortName = value; }
        }

        ///<summary>Unit-Id des FAB-Bus Termnetzwerkes</summary>
        ///<example>
        ///   11
        ///</example>
        private string _UnitId = "11";
        /// <summary>
        /// Kept as a string, so any attribute text, numeric or not, is stored unchanged.
        /// </summary>
        public string UnitId
        {
            get { return _UnitId; }
            set { _UnitId = value; }
        }





        /// <summary>
        /// Aktuelle Einstellungen
        /// </summary>
        private CF_SerialSetting _ActuelSetting = new CF_SerialSetting("ActuelSetting");
        /// <summary>
        /// This property and IActuelSetting hand out the same instance, so a change made through
        /// one is seen through the other and by UpdateXml.
        /// </summary>
        public CF_SerialSetting ActuelSetting
        {
            get { return _ActuelSetting; }
        }
        /// <summary>
        /// I Interface
        /// Aktuelle Einstellungen
        /// </summary>
        public ICF_SerialSetting IActuelSetting
        {
            get { return _ActuelSetting; }
        }

        /// <summary>
        /// Default Einstellungen
        /// </summary>
        private CF_SerialSetting _DefaultSetting = new CF_SerialSetting("DefaultSetting", true);
        /// <summary>
        /// ReadXml fills this block from the XML, but Update and UpdateXml leave it alone because
        /// they touch only the current block.
        /// </summary>
        public CF_SerialSetting DefaultSetting
        {
            get { return _DefaultSetting; }
        }
        /// <summary>
        /// I Interface
        /// Default Einstellungen
        /// </summary>
        public ICF_SerialSetting IDefaultSetting
        {
            get { return _DefaultSetting; }
        }
        #endregion

        #region Konstruktors
        public CF_SerialSettings()
        {
        }
        #endregion

        #region Methods
        ///<summary>Bezieht initial die Werten aus der den Default-Settings</summary>
        public void SetDefault()
        {
            // Each block resets itself; the port name and unit id held here keep their values.
            this._ActuelSetting.SetDefault();
            this._DefaultSetting.SetDefault();
        }
        #endregion

        #region Interface
        /// <summary>
        /// Von IConfigfile Interface
        /// Kopieren der Objecktinhalte
        /// </summary>
        /// <param name="NewData"></param>
        public void Update(ICF_SerialSettings NewData)
        {
            // A null source leaves every value as it was instead of throwing.
            if (NewData == null)
                return;
            // Allgemeine Einstellungen
            this._PortName = NewData.PortName;
            this._UnitId   = NewData.UnitId;

            this._ActuelSetting.Update(NewData.IActuelSetting);
        }

        #endregion

        #region ReadXML

        /// <summary>
        /// Liest die Ini-Datei ein
        /// </summary>
        private XmlNode _PNode = null; // interne Variable

        public XmlNode PNode
        {
            get { return _PNode; }
        }

        public void ReadXml(XmlNode PNode)
        {
            // The node is stored first so that UpdateXml can later write back into it; a null node
            // throws on the Attributes access below.
            this._PNode = PNode;

            //Alle Attribute
            foreach (System.Xml.XmlAttribute Attribut in PNode.Attributes)
            {
                // Names are matched case-sensitively and unknown attributes are ignored; a missing
                // attribute leaves the earlier value in place, for example the COM1 start value.
                switch (Attribut.Name)
                {
                    case "PortName":
                        this._PortName = Attribut.Value;
                        break;
                    case "UnitId":
                        this._UnitId  = Attribut.Value;
                        break;
                }
            }

            // Handshake Einstellungen
            foreach (System.Xml.XmlNode aNode in PNode.ChildNodes)
            {
                switch (aNode.Name)
                {
                    case "SerialSetting":
                        //Nach Name unterscheiden Active  Default
                        XmlNode aNameAttribut = aNode.Attributes.GetNamedItem("Name");
                        // A SerialSetting child without a Name attribute, or with a name other
                        // than the two below, is skipped.
                        if(aNameAttribut != null)
                        {
                            // If two children carry the same Name, both are read into the same
                            // block in document order.
                            switch (aNameAttribut.Value)
                            {
                                case "ActuelSetting":
                                    this._ActuelSetting.ReadXml(aNode);
                                    break;
                                case "DefaultSetting":
                                    this._DefaultSetting.ReadXml(aNode);
                                    break;
                            }
                        }
                        break;
                }
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// Returns false when ReadXml never stored a node or when the current block reports
        /// failure; true means the attributes here were rewritten and the current block was
        /// written.
        /// </summary>
        public bool UpdateXml()
        {
            // Eintrag letztes Aufrufparameter
            if (this._PNode != null)
            {
                // All attributes are removed first, so any attribute other than PortName and
                // UnitId that was in the file is gone from the node afterwards.
                this._PNode.Attributes.RemoveAll();

                this._PNode.Attributes.Append(this.ErzeugeXmlAttribute("PortName", this._PortName));
                this._PNode.Attributes.Append(this.ErzeugeXmlAttribute("UnitId",   this._UnitId));



                if (this._ActuelSetting.UpdateXml())
                {
                    this._PNode.ReplaceChild(this._ActuelSetting.PNode, this._ActuelSetting.PNode);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Erzeuge XML eintrag für Handshake settings
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        private System.Xml.XmlAttribute ErzeugeXmlAttribute(string Name, string Value)
        {
            // The attribute has to be created by the node's own XmlDocument because Append throws
            // for one from another document; with no stored node there is no document, so null is
            // returned.
            if (this._PNode != null)
            {
                XmlAttribute anAttribute = this._PNode.OwnerDocument.CreateAttribute(Name);
                anAttribute.InnerText = Value;
                return anAttribute;
            }
            return null;

        }
        #endregion

    }
}
