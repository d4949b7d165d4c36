/*
 * Keeps unit names parsed from one comma-separated string. UnitList fills the list from an
 * element's Names attribute. Clone passes the same raw string to a new UnitListBase, which splits
 * it the same way, so both answer Contains alike. The two classes share no base type.
 */
using System;

using System.Collections.Generic;


namespace melleria.DownloadTool {
  public class UnitListBase {

    private string _Name = "UnitListBase";

    public string Name {
      get { return _Name; }
    }

    private List<string> _UnitList = new List<string>();
    private string _Names = "";

    public string Names {
      get { return _Names; }
    }

    /// <summary>
    /// With no names this returns a one-element array holding null, not an empty array.
    /// </summary>
    public string[] NamesArray {
      get { 
        if(_UnitList.Count > 0) {
          return _UnitList.ToArray();
        }
        else {
          return new string[1];
        }
      }
    }

    public UnitListBase() { }

    public UnitListBase(string Names) { 
      _Names = Names;
      AddNames();
    }

    private void AddNames() {
      if (_Names.Length > 0) {
        string[] Separators = new string[] { "," };
        // Parts are kept exactly as split, without trimming or dropping empties, so "A, B," gives
        // "A", " B" and "".
        string[] SingleEntries = _Names.Split(Separators, StringSplitOptions.None);
        _UnitList.Clear();
        for (int i = SingleEntries.GetLowerBound(0); i <= SingleEntries.GetUpperBound(0); i++) {
          _UnitList.Add(SingleEntries[i]);
        }
      }
    }
    /// <summary>
    /// Matching is exact and case-sensitive. With Names "A, B", Contains("B") is false, because the
    /// stored part is " B".
    /// </summary>
    public bool Contains(string Source) {

      if (_UnitList.Count == 0) { return false; }
      if (Source.Length == 0) { return false; }
      return _UnitList.Contains(Source);
    }
  }

  public class UnitList: ICloneable {

    private string _Name = "UnitList";

    public string Name {
      get { return _Name; }
    }

    private List<string> _UnitList = new List<string>();
    private string _Names = "";

    public string Names {
      get { return _Names; }
    }

    public string[] NamesArray {
      get {
        if (_UnitList.Count > 0) {
          return _UnitList.ToArray();
        }
        else {
          return new string[1];
        }
      }
    }
    public UnitList() { }

    public bool Contains(string Source) {
      if(_UnitList.Count == 0) { return false; }
      if (Source.Length == 0) { return false; }
      return _UnitList.Contains(Source);
    }

    public void ReadXml(System.Xml.XmlNode PNode) {

      foreach (System.Xml.XmlAttribute XmlA in PNode.Attributes) {
        switch (XmlA.Name) {
          case "Names":
            _Names = XmlA.Value;
            // An empty Names attribute clears Names but leaves the earlier list in place.
            if (_Names.Length > 0) {
              string[] Separators = new string[] { "," };
              string[] SingleEntries = _Names.Split(Separators, StringSplitOptions.None);
              _UnitList.Clear();
              for (int i = SingleEntries.GetLowerBound(0); i <= SingleEntries.GetUpperBound(0); i++) {
                _UnitList.Add(SingleEntries[i]);
              }
            }
            break;
        }
      }
    }

    //this function will create a copy of the unit names as a UnitListBase
    public object Clone() {
      return new UnitListBase(_Names);
    }

  }

}
