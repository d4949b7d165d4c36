/*
 * Describes one download source, built from constructor arguments or from the attributes of an XML
 * element. ReadXml reads Type, SourceDirectory, SourceFile and IsActive. For the type file, it
 * then places SourceDirectory under the user's documents folder.
 */
namespace melleria.DownloadTool {

  public class DownloadSource {

    // PNode class DownloadSource

    private System.Xml.XmlNode _PNode = null;

    private string _DownloadType = "";

    public string DownloadType { get { return _DownloadType; } }

    private string _SourceDirectory = "";

    public string SourceDirectory { get { return _SourceDirectory; } }

    private string _SourceFile    = "";

    public string SourceFile { get { return _SourceFile; } }

    private bool _IsActive = false;

    public bool IsActive { 
      get { return _IsActive; }
      set { _IsActive = value; }
    }

    public DownloadSource() { }

    public DownloadSource(System.Xml.XmlNode PNode) { ReadXml(PNode); }

    public DownloadSource(string DownloadType, string SourceDirectory, string SourceFile, bool IsActive) { 
      _DownloadType = DownloadType;
      _SourceDirectory = SourceDirectory;
      _SourceFile = SourceFile;
      _IsActive = IsActive;
    }

    public System.Xml.XmlNode PNode { get { return _PNode; } }

    /// <summary>
    /// Comment nodes have no attribute collection, so they return here and leave DownloadType
    /// empty.
    /// </summary>
    public void ReadXml(System.Xml.XmlNode PNode) {

      if (PNode.NodeType == System.Xml.XmlNodeType.Comment) { return; }

      _PNode = PNode;

      foreach (System.Xml.XmlAttribute XmlA in PNode.Attributes) { 
        switch (XmlA.Name) {
          case "Type":
            _DownloadType = XmlA.Value;
            break;
          case "SourceDirectory":
            _SourceDirectory = XmlA.Value;
            break;
          case "SourceFile":
            _SourceFile = XmlA.Value;
            break;
          case "IsActive":
            // Only a case-insensitive yes sets the flag; any other value leaves it as it was,
            // which is false for a new object.
            if(XmlA.Value.ToLower() == "yes") { _IsActive = true; }
            break;
        }
      }

      if (_DownloadType.ToLower().Equals("file")) { 
        // this will be the Document folder
        _SourceDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + _SourceDirectory;
      }

    }
  }
}
