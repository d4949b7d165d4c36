/*
 * Keeps the download sources found under one XML element in a dictionary keyed by their Type
 * value. ReadXml builds a DownloadSource from each child node. It adds the source only when the
 * type is non-empty and not already present, so the first source for a type wins.
 */
using System.Collections.Generic;

namespace melleria.DownloadTool {

  public class DownloadSources {

    // PNode class DownloadSources

    private System.Xml.XmlNode _PNode = null;

    private Dictionary<string, DownloadSource> _Children = new Dictionary<string, DownloadSource>(); 

    public Dictionary<string, DownloadSource> Children { get { return _Children; } }

    /// <summary>
    /// An unknown key reads as null instead of throwing. Setting replaces only an existing key with
    /// a non-null value, so the indexer never adds entries.
    /// </summary>
    public DownloadSource this[string key] {
      get { 
        if (_Children.ContainsKey(key)) {
          return  _Children[key];
        }
        return null;
      }
      set { 
        if(value!=null && _Children.ContainsKey(key)) {
         _Children[key] = value;
        }
      }
    }

    /// <summary>
    /// Returns a new array of the current keys, which is empty when there are none.
    /// </summary>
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

    public DownloadSources() { }

    public System.Xml.XmlNode PNode { get { return _PNode; } }

    public void ReadXml(System.Xml.XmlNode PNode) {

      _PNode = PNode;

      foreach (System.Xml.XmlNode XmlN in PNode.ChildNodes) { 

        DownloadSource DS = new DownloadSource(XmlN);

        string Name = DS.DownloadType;
        if (!string.IsNullOrEmpty(Name)) {
           if(!_Children.ContainsKey(Name)) {
            _Children.Add(Name, DS);
          }
        }
      }
        
    }

    /// <summary>
    /// Gives the type of the first active source in dictionary enumeration order, or an empty
    /// string when no source is active.
    /// </summary>
    private string GetActive() {
      if (_Children.Count > 0) {

        foreach (DownloadSource DS in _Children.Values) {
          if (DS.IsActive) {
            return DS.DownloadType;
          }
        }
      }
      return "";
    }
  }
}
