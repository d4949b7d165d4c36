using System.Xml;

namespace melleria.MMConfigfile
{
    /// <summary>
    /// Only the PdfReader attribute is read from the file, and a missing attribute keeps the
    /// default reader name.
    /// </summary>
    public class HelpInfo
    {
        private string _Name = "HelpInfo";
        private string _PdfReader = "AcroRd32.exe";

        private XmlNode _PNode;
        // Konstruktoren
        public HelpInfo()
        {
            // nur zum Erzeugen den Defaultobjektes (Datenelemente werden mit Default-Werten aus der Deklaration initialisiert)
        }

        // Properties ----------------------------------------------------------------------
        // liefert den Namen des Objektes
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        // liefert den PDF-Reader
        public string PdfReader
        {
            get { return _PdfReader; }
        }

        // liefert den Parent-Knoten im XmlDokument
        public XmlNode PNode
        {
            get { return _PNode; }
        }

        // Methoden -----------------------------------------------------------------------
        // liest die Einstellungen aus dem XmlDokument
        public void ReadXml(XmlNode PNode)
        {
            _PNode = PNode;

            foreach (XmlAttribute Attribut in PNode.Attributes)
            {
                switch (Attribut.Name)
                {
                    case "PdfReader":
                        _PdfReader = Attribut.Value;
                        break;
                }
            }
        }

    }// end: class HelpInfo

}
