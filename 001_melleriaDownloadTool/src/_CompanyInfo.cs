/*
 * Holds company details, with built-in defaults that an XML element's Name, Address and WebPage
 * attributes override. ReadXml also records every attribute, known or not, as a name and value
 * pair for Infos. It replaces the pairs from any earlier read.
 */
using System.Collections.Generic;


namespace melleria.DownloadTool {
  public class CompanyInfo {

    private System.Xml.XmlNode _PNode = null;

    /// <summary>
    /// Never returns an empty array: with no entries it returns one entry named Dummy with an empty
    /// value.
    /// </summary>
    public InfoEntry[] Infos { 

      get { 
        if (_InfoEntries.Count > 0) { 
          return _InfoEntries.ToArray();
        }
        else {
          InfoEntry[] EmptyList = new InfoEntry[1];
          EmptyList[0] = new InfoEntry();
          EmptyList[0].Name = "Dummy";
          return EmptyList;
        }
      } 
    }

    private List<InfoEntry> _InfoEntries = new List<InfoEntry>();

    private string _Name = "melleria";

    public string Name {
      get { return _Name; }
      set { _Name = value; }
    }

    private string _Address = "melleria Gmbh";

    public string Address {
      get { return _Address; }
      set { _Address = value; }
    }

    private string _WebPage = "www.melleria.example";

    public string WebPage {
      get { return _WebPage; }
      set { _WebPage = value; }
    }

    public CompanyInfo() { }

    public System.Xml.XmlNode PNode { get { return _PNode; } }

    public void ReadXml(System.Xml.XmlNode PNode) {

      _PNode = PNode;
      // Clearing first makes Infos reflect only the latest element. Name, Address and WebPage keep
      // their earlier values when an attribute is missing.
      _InfoEntries.Clear();

      foreach (System.Xml.XmlAttribute XmlA in PNode.Attributes) {
        _InfoEntries.Add(new InfoEntry(XmlA.Name, XmlA.Value));
        switch (XmlA.Name) {
          case "Name":
            _Name = XmlA.Value;
            break;
          case "Address":
            _Address = XmlA.Value;
            break;
          case "WebPage":
            _WebPage = XmlA.Value;
            break;
        }
      }
    }
  }

  /// <summary>
  /// A plain name and value pair; the parameterless constructor leaves Name as InfoEntry and Value
  /// empty.
  /// </summary>
  public class InfoEntry {
    public string Name { get; set; } = "InfoEntry";

    public string Value { get; set; } = "";

    public InfoEntry() { }

    public InfoEntry(string Name, string Value) {
      this.Name = Name;
      this.Value = Value;
    }
  }
}
