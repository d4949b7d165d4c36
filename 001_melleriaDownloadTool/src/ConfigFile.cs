/*
 * Holds the tool's settings, read from an XML file with a fixed name in a given folder, and uses
 * built-in defaults until such a file is read. ReadConfigFile sets Path, whose setter checks for
 * the file and sets ConfigFileFound, and loads only when the file was found. Parsing walks the
 * root's children. A Company element fills CompanyInfo, and a Tool element sets Name and FullName
 * and hands its UnitList, HelpInfo and DownloadSources children to those objects. The section
 * objects are created once, so a later load reads into the same instances.
 */
using System;


using System.IO;

namespace melleria.DownloadTool {
  public class ConfigFile {

    private string _Name = "Download Tool";

    public string Name { get { return _Name; } }

    private string _FullName = "OS 6.0 Download Tool";

    public string FullName { get { return _FullName; } }

    private string _FileName = "Os60_DownloadTool.xml";

    public string FileName { get { return _FileName; } }

    private string _Path = "";

    private bool _ConfigFileFound = false;

    public bool ConfigFileFound { get { return _ConfigFileFound; } }

    /// <summary>
    /// Setting Path only records the folder and refreshes ConfigFileFound; nothing is loaded here.
    /// </summary>
    public string Path {
      get { return _Path; }
      set {
        _Path = value;
        FileInfo SourceFile = new FileInfo(_Path + "\\" + _FileName);
        if (SourceFile.Exists) {
          _ConfigFileFound = true;
        }
        else {
          _ConfigFileFound = false;
        }
      }
    }

    private System.Xml.XmlNode RootNode = null;

    private CompanyInfo _CompanyInfo = new CompanyInfo();

    public CompanyInfo CompanyInfo { get { return _CompanyInfo; } }

    private UnitList _UnitList = new UnitList();

    public UnitList UnitList { get { return _UnitList; } }

    /// <summary>
    /// Returns false for an empty unit list or an empty name; otherwise it does an exact,
    /// case-sensitive match against the split Names values.
    /// </summary>
    public bool CheckUnitFam(string UnitFam) { return _UnitList.Contains(UnitFam); }

    private HelpInfo _HelpInfo = new HelpInfo();

    public HelpInfo HelpInfo { get { return _HelpInfo; } }

    private DownloadSources _DownloadSources = new DownloadSources();

    public DownloadSources DownloadSources { get { return _DownloadSources; } }

    System.Xml.XmlDocument _xmlDoc = new System.Xml.XmlDocument();

    public ConfigFile() { }

    public void ReadConfigFile(string Path) {

      this.Path = Path;
      if (_ConfigFileFound) {
        LoadConfigFile();
      }
    }

    public bool AddLocalFileSources(FileInfo AddLocalFileSources) {

      if (AddLocalFileSources == null) { return false; }
      if (!AddLocalFileSources.Exists) { return false; }

      

      return true;
    }

    /// <summary>
    /// Returns false when the file is missing, and true once it is loaded, even if there is no root
    /// element. XmlDocument.Load throws on malformed XML, and that exception is not caught here.
    /// </summary>
    public bool LoadConfigFile() {

      string FullName = _Path + "\\" + _FileName;
      if (File.Exists(FullName)) {

        // Load replaces whatever the shared document held before.
        _xmlDoc.Load(FullName);
        RootNode = _xmlDoc.DocumentElement;
        if (RootNode != null) {
          ParseOs60(RootNode);
        }
        return true;

      }
      else { return false; }
    }

    #region parse xml

    /// <summary>
    /// Child names are matched exactly and case-sensitively; other elements, comments and text are
    /// ignored.
    /// </summary>
    private void ParseOs60(System.Xml.XmlNode PNode) {

      foreach (System.Xml.XmlNode XmlN in PNode.ChildNodes) {

        switch (XmlN.Name) {
          case "Company":
            _CompanyInfo.ReadXml(XmlN);
            break;
          case "Tool":
            ParseTool(XmlN);
            break;
        }
      }
    }

    /// <summary>
    /// A missing attribute keeps the built-in default or the value from an earlier read.
    /// </summary>
    private void ParseTool(System.Xml.XmlNode PNode) {
      foreach (System.Xml.XmlAttribute XmlA in PNode.Attributes) {
        switch (XmlA.Name) {
          case "Name":
            _Name = XmlA.Value;
            break;
          case "FullName":
            _FullName = XmlA.Value;
            break;
        }
      }

      foreach (System.Xml.XmlNode XmlN in PNode.ChildNodes) {

        switch (XmlN.Name) {

          case "UnitList":
            _UnitList.ReadXml(XmlN);
            break;
          case "HelpInfo":
            _HelpInfo.ReadXml(XmlN);
            break;
          case "DownloadSources":
            _DownloadSources.ReadXml(XmlN);
            break;
        }
      }
    }

    /// <summary>
    /// Returns the first direct child with the given name, or null when no child matches.
    /// </summary>
    private System.Xml.XmlNode GetChildNode(System.Xml.XmlNode Root, string ChildName) {

      foreach (System.Xml.XmlNode XmlN in Root.ChildNodes) {
        if (XmlN.Name == ChildName) {
          return XmlN;
        }
      }
      return null;
    }

    #endregion
  }
}
