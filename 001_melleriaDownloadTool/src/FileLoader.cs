/*
 * Loads a tool list from an XML file in a given folder and can save it back. The constructor reads
 * the root's Tools element into ExtTools. If loading fails and the loader type is Target, it
 * writes a new document whose Tools element stays empty, because ExtTools has no XmlDoc yet. After
 * a successful load, entries without a same-named subfolder under Path are dropped. SaveXmlDoc
 * then rewrites the Tools element of the in-memory document from ExtTools and saves the file.
 */
using System;

using System.Linq;

namespace melleria.DownloadTool {

  class FileLoader {

    private System.Xml.XmlNode RootNode = null;

    private string _FileName = "";

    public string FileName { get { return _FileName; } }

    private string _Path = "";

    public string Path { get { return _Path; } }

    private ExternalTools _ExtTools = new ExternalTools();

    public ExternalTools ExtTools { get { return _ExtTools; } }

    public bool IsNotEmpty { get { return _ExtTools.IsNotEmpty; } }

    private string _LoaderType = "";

    public string LoaderType { get { return _LoaderType; } }

    public bool IsNewer { get { return _ExtTools.IsNewer; } }

    System.Xml.XmlDocument _xmlDoc = new System.Xml.XmlDocument();

    public FileLoader() { }

    public FileLoader(string Path, string FileName, string LoaderType) { Init(Path, FileName, LoaderType); }

    private void Init(string Path, string FileName, string LoaderType) {

      _Path     = Path;
      _FileName = FileName;
      _LoaderType = LoaderType;

      // LoadConfigFile returns false for a missing file, unreadable XML or a missing root. In the
      // Target case, any of these leads to the file at that path being written anew.
      if (!LoadConfigFile()) {
        //file not exists, if the target we can savd a new one without check
        if (_LoaderType == "Target") {
          SaveNewXmlDoc();
        }
      }
      else {
        //check for files to lost -> dept analysis may be expansive
        int Count = _ExtTools.Children.Count;
        if (Count > 0) {
          // Entries are copied to an array first, because removing from the dictionary while
          // enumerating its Values would throw.
          ExternalTool[] ETList = new ExternalTool[Count];
          _ExtTools.Children.Values.CopyTo(ETList, 0);
          for (int i = 0; i < Count; i++) {
            ExternalTool ExptTool = ETList[i];
            // With Path C:\tools and an entry named Alpha, the entry stays only if the directory
            // C:\tools\Alpha exists.
            System.IO.DirectoryInfo DI = new System.IO.DirectoryInfo(System.IO.Path.Combine(Path, ExptTool.Name));
            if (!DI.Exists) {
              _ExtTools.Children.Remove(ExptTool.Name);
            }
          }
        }
      }
    }

    /// <summary>
    /// Every exception from loading or parsing is swallowed and reported as false.
    /// </summary>
    protected bool LoadConfigFile() {

      string FullName = _Path + "\\" + _FileName;

      if (!System.IO.File.Exists(FullName)) { return false; }

      try {

        _xmlDoc.Load(FullName);
        RootNode = _xmlDoc.DocumentElement;
        if (RootNode == null) {
          return false;
        }
        else {
          ParseOs60(RootNode);
          return true;
        }
      }
      catch {
        return false;
      }
    }

    private void ParseOs60(System.Xml.XmlNode PNode) {
      foreach (System.Xml.XmlNode XmlN in PNode.ChildNodes) {
        switch (XmlN.Name) {
          case "Tools":
            _ExtTools.ReadXml(XmlN);
            break;
        }
      }
    }

    #region Save current Xml document

    private void SaveNewXmlDoc() {

      string XmlFX = _Path + "\\" + _FileName;
      
      ErzeugeNewXmlDoc();
      _xmlDoc.Save(XmlFX);
    }

    /// <summary>
    /// Needs a loaded or newly created document, since it starts from the root element. Only Tools
    /// elements directly under the root are rewritten. Other content is kept, and without a Tools
    /// element the file is saved unchanged.
    /// </summary>
    public void SaveXmlDoc() {

      //Get Root from Current Document
      RootNode = _xmlDoc.DocumentElement;

      //Delete Child Nodes
      foreach (System.Xml.XmlNode XmlN in RootNode.ChildNodes) {

        if (XmlN.Name == "Tools") {
          XmlN.RemoveAll();
          // ExternalTools.WriteXml does nothing without a document, so the document is assigned
          // just before writing.
          _ExtTools.XmlDoc = _xmlDoc;
          _ExtTools.WriteXml(XmlN);
        }
      }

      string XmlFX = _Path + "\\" + _FileName;
      _xmlDoc.Save(XmlFX);
    }

    /// <summary>
    /// The declaration is created for version 1.0, utf-8, standalone yes, and inserted before the
    /// Os60 root so that it comes first in the file.
    /// </summary>
    private void ErzeugeNewXmlDoc() {

      //Define Document
      System.Xml.XmlDeclaration xnDeclaration = _xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");

      System.Xml.XmlNode Os60Node = _xmlDoc.CreateElement("Os60");
      _xmlDoc.AppendChild(Os60Node);
      
      _xmlDoc.InsertBefore(xnDeclaration, Os60Node);
      
      System.Xml.XmlNode ToolsNode = _xmlDoc.CreateElement("Tools");
      _ExtTools.WriteXml(ToolsNode);
      Os60Node.AppendChild(ToolsNode);
    }

    #endregion

  }

}
