/*
 * Holds help settings, namely the PDF reader program name. It uses a built-in default until
 * ReadXml takes the PdfReader attribute from an element, and other attributes are ignored.
 */
namespace melleria.DownloadTool {

  public class HelpInfo {

    private System.Xml.XmlNode _PNode = null;

    private string _Name = "HelpInfo";

    public string Name {
      get { return _Name; }
      set { _Name = value; }
    }

    private string _PdfReader = "AcroRd32.exe";

    public string PdfReader {
      get { return _PdfReader; }
    }

    public HelpInfo() { }

    public System.Xml.XmlNode PNode { get { return _PNode; } }

    public void ReadXml(System.Xml.XmlNode PNode) {

      _PNode = PNode;

      foreach (System.Xml.XmlAttribute XmlA in PNode.Attributes) {

        switch (XmlA.Name) {
          case "PdfReader":
            _PdfReader = XmlA.Value;
            break;
        }
      }
    }
  }
}
