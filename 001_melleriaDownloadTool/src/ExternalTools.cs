/*
 * Holds ExternalTool entries keyed by name. They are filled from the element children of an XML
 * node and written back as Tool elements. ReadXml keeps the first entry for each non-empty name
 * and skips comments and other node types. WriteXml on this set and on each entry needs the XmlDoc
 * assigned first, because that document creates every node and attribute.
 */
using System;

using System.Collections.Generic;





namespace melleria.DownloadTool {
  public class ExternalTools {

    private object _Tag = null;

    public object Tag { get { return _Tag; } }

    private System.Xml.XmlDocument _xmlDoc = null;

    /// <summary>
    /// The document reaches only the entries held at this moment. Entries added to Children later
    /// keep their own XmlDoc until this is assigned again.
    /// </summary>
    public System.Xml.XmlDocument XmlDoc {
      get { return _xmlDoc; }
      set { 
        _xmlDoc = value;
        foreach (ExternalTool Tool in _Children.Values) {
          Tool.XmlDoc = value;
        }
      }
    }

    // PNode class ExternalTools

    private System.Xml.XmlNode _PNode = null;

    private Dictionary<string, ExternalTool> _Children = new Dictionary<string, ExternalTool>();

    public Dictionary<string, ExternalTool> Children { get { return _Children; } }

    /// <summary>
    /// An unknown key reads as null. Setting replaces only an existing key with a non-null value,
    /// so no entries are added this way.
    /// </summary>
    public ExternalTool this[string key] {
      get {
        if (_Children.ContainsKey(key)) {
          return _Children[key];
        }
        return null;
      }
      set {
        if (value != null && _Children.ContainsKey(key)) {
          _Children[key] = value;
        }
      }
    }

    public string[] KeyListe { 
      get {
        if(_Children.Count == 0) {
          return new string[0];
        }
        string[] Keys = new string[_Children.Count];
        _Children.Keys.CopyTo(Keys, 0);
        return Keys;
      }
    }

    public bool IsNotEmpty { get { return _Children.Count > 0; } }

    /// <summary>
    /// True when any entry's last comparison marked it newer; false for an empty set.
    /// </summary>
    public bool IsNewer {
      get {
        foreach (ExternalTool Tool in _Children.Values) {
          if (Tool.IsNewer) {
            return true;
          }
        }
        return false;
      }
    }
    public ExternalTools() { }

    public ExternalTools(object Tag) { _Tag = Tag; }

    protected System.Xml.XmlNode PNode { get { return _PNode; } }

    public void ReadXml(System.Xml.XmlNode PNode) {

      _PNode = PNode;

      foreach (System.Xml.XmlNode XmlN in PNode.ChildNodes) {

        switch (XmlN.NodeType) {
          case System.Xml.XmlNodeType.Element:
            ExternalTool ET = new ExternalTool(XmlN);
            string Name = ET.Name;
            if (!string.IsNullOrEmpty(Name)) {
              if (!_Children.ContainsKey(Name)) {
                _Children.Add(Name, ET);
              }
            }
            break;
          case System.Xml.XmlNodeType.Comment:
            break;
        }
      }

    }

    #region write to xml

    /// <summary>
    /// Clears Target's children and attributes, then appends one Tool element per entry in
    /// dictionary order. When XmlDoc is null it returns false and changes nothing.
    /// </summary>
    public bool WriteXml(System.Xml.XmlNode Target) {

      if (_xmlDoc == null) { return false; }

      Target.RemoveAll();

      foreach (ExternalTool Tool in _Children.Values) {
        Target.AppendChild(CreateNode(Tool));
      }

      return true;
    }

    private System.Xml.XmlNode CreateNode(ExternalTool Tool) {
      if (_xmlDoc == null) { return null; }

      System.Xml.XmlNode SingleNode = _xmlDoc.CreateElement("Tool");
      Tool.WriteXml(SingleNode);

      return SingleNode;
    }

    #endregion
  }

}
