/*
 * Forms the top of the serial part of the config tree. ReadXml remembers its node and hands each
 * SerialConfig child to one SerialDevice, and UpdateXml passes the write-back request down to that
 * device. UpdateXml returns false until ReadXml has stored a node.
 */
using System.Xml;


namespace melleria.MMConfigfile
{
    public class Devices
    {
        #region Parts
        public SerialDevice SerialDevice
        {
            get {return _SerialDevice;}
        }
        private SerialDevice _SerialDevice = new SerialDevice();

        #endregion

        #region Konstruktors
        public Devices()
        {
        }
        #endregion

        #region ReadXML
        private XmlNode _PNode = null; // interne Variable

        public XmlNode PNode
        {
            get { return _PNode; }
        }

        /// <summary>
        /// Liest die Ini-Datei ein
        /// </summary>
        /// <param name="PNode">Pointer</param>
        public void ReadXml(XmlNode PNode)
        {
            this._PNode = PNode;
            // Several SerialConfig children are all read into the same SerialDevice, one after
            // another; children with other names are ignored.
            foreach (XmlNode aNode in PNode.ChildNodes)
            {
                switch (aNode.Name)
                {
                    case "SerialConfig":                        
                        this._SerialDevice.ReadXml(aNode);
                        break;
                }
            }
        }
        #endregion

        #region Update
        public bool UpdateXml()
        {
            // Eintrag letztes Aufrufparameter
            if (this._PNode != null)
            {
                // The result depends entirely on the device chain below; a failure there makes
                // this method return false.
                if (this._SerialDevice.UpdateXml())
                {
                    this._PNode.ReplaceChild(this._SerialDevice.PNode, this._SerialDevice.PNode);
                    return true;
                }
            }
            return false;
        }
        #endregion


    }
}
