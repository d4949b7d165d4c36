/*
 * Represents one tool entry with a name, full name, version, size and hash, read from or written
 * back to an XML element's attributes. ReadXml copies the attributes and also parses Version into
 * a System.Version. WriteXml rebuilds a target element's attributes and needs XmlDoc to be set
 * first. The CompareTo overloads compare version strings and store the outcome in IsNewer and
 * IsSameAge, which ExternalTools.IsNewer later reads. The flags reflect only the most recent
 * comparison.
 */
using System;

using System.Collections.Generic;


using System.Linq;

namespace melleria.DownloadTool {
  public class ExternalTool : IComparable {

    private System.Xml.XmlDocument _xmlDoc = null;

    public string Name { get { return _Name; } }

    public string FullName { get { return _FullName; } }

    public Version Version { get { return _Version; } }

    /// <summary>
    /// An empty or unparsable string falls back to version 0.0, so Version is never null.
    /// </summary>
    private Version GetVersion(string Source) {
      if (string.IsNullOrEmpty(Source)) {
        return new Version();
      }
      Version tmpVersion;
      if (Version.TryParse(Source, out tmpVersion)) {
        return tmpVersion;
      }
      return new Version();
    }

    public string VersionString { get { return _VersionString; } }

    public string Size { get { return _Size; } }

    public string Hash { get { return _Hash; } }

    //Extended Properties for file downloads
    public System.Xml.XmlDocument XmlDoc {
      get { return _xmlDoc; }
      set { _xmlDoc = value; }
    }

    private bool _IsNewer = false;
    public bool IsNewer { get { return _IsNewer; } }

    private bool _IsSameAge = false;
    public bool IsSameAge { get { return _IsSameAge; } }

    private object _Tag = null;
    public object Tag { get { return _Tag; } }

    private string _FileName = "";

    public string FileName {
      get { return _FileName; }
      set { _FileName = value; }
    }


    private string _Name = "ExternalTool";
    private string _FullName = "";
    private Version _Version = new Version();
    private string _VersionString = "";
    private string _Size = "";
    private string _Hash = "";

    public ExternalTool() { }

    public ExternalTool(System.Xml.XmlNode PNode) { ReadXml(PNode); }

    /// <summary>
    /// These constructors set VersionString but leave Version at 0.0. CompareTo works from
    /// VersionString, so comparisons still use the given value.
    /// </summary>
    public ExternalTool(string Name, string FullName, string Version, string Size, string Hash, object Tag) { 
      _Name = Name;
      _FullName = FullName;
      _VersionString = Version;
      _Size = Size;
      _Hash = Hash;
      _Tag = Tag;
    }

    public ExternalTool(string Name, string FullName, string Version, string Size, string Hash, object Tag, 
                         bool IsNewer, bool IsSameAge) {
      _Name = Name;
      _FullName = FullName;
      _VersionString = Version;
      _Size = Size;
      _Hash = Hash;
      _Tag = Tag;
      _IsSameAge = IsSameAge;
      _IsNewer = IsNewer;
    }

    // PNode class ExternalTool
    protected System.Xml.XmlNode PNode { get { return _PNode; } }

    private System.Xml.XmlNode _PNode = null;

    private void ReadXml(System.Xml.XmlNode PNode) {

      _PNode = PNode;

      foreach (System.Xml.XmlAttribute XmlA in PNode.Attributes) {

        switch (XmlA.Name) {

          case "Name":
            _Name = XmlA.Value;
            break;
          case "FullName":
            _FullName = XmlA.Value;
            break;
          case "Version":
            _VersionString = XmlA.Value;
            _Version = GetVersion(_VersionString);
            break;
          case "Size":
            _Size = XmlA.Value;
            break;
          case "Hash":
            _Hash = XmlA.Value;
            break;
        }
      }
    }

    #region write to xml

    /// <summary>
    /// Removes all existing attributes and appends the five values in a fixed order. When XmlDoc is
    /// null it returns false and leaves Target untouched. XmlDoc must be the document that owns
    /// Target, because an attribute created by another document cannot be appended.
    /// </summary>
    public bool WriteXml(System.Xml.XmlNode Target) {

      if (_xmlDoc == null) { return false; }

      Target.Attributes.RemoveAll();
      Target.Attributes.Append(CreateAttribute("Name", _Name));
      Target.Attributes.Append(CreateAttribute("FullName", _FullName));
      Target.Attributes.Append(CreateAttribute("Version", _VersionString));
      Target.Attributes.Append(CreateAttribute("Size", _Size));
      Target.Attributes.Append(CreateAttribute("Hash", _Hash));

      return true;
    }

    private System.Xml.XmlAttribute CreateAttribute(string Name, string Value) {
      if (_xmlDoc == null) { return null; }
      System.Xml.XmlAttribute Attrib = _xmlDoc.CreateAttribute(Name);
      Attrib.Value = Value;
      return Attrib;
    }

    #endregion

    #region Comparer Version number

    // Test for newer version Number
    public int CompareTo(object obj) {
      // An argument whose runtime type name is not exactly ExternalTool, which includes
      // subclasses, yields -1 and leaves both flags unchanged.
      if (obj.GetType().Name != "ExternalTool") { return -1; }
      return this.CompareTo((ExternalTool)obj);
    }

    /// <summary>
    /// An argument with no version string counts as -1. That clears IsNewer but leaves IsSameAge as
    /// it was.
    /// </summary>
    public int CompareTo(ExternalTool Tool) {

      int Result = 0;

      if (string.IsNullOrEmpty(Tool.VersionString)) {
        this._IsNewer = false;
        Result = -1;
      }
      else {
        Result = this.CompareTo(Tool.VersionString);
      }

      return Result;
    }

    /// <summary>
    /// Returns 1 when this entry's version is higher than the argument, 0 when they are equal, and
    /// -1 when the argument is higher. For example, with this entry at 2.1 and argument 2.0, the
    /// test 2.0 &gt; 2.1 fails and the values differ, so the result is 1 and IsNewer turns true. An
    /// unparsable argument gives 1, and an unparsable own version gives -1.
    /// </summary>
    public int CompareTo(string Version) {

      int Result = 0;

      Version thisVersion = new Version();

      if (!System.Version.TryParse(Version, out thisVersion)) {
        Result = 1;
      }
      else {

        Version BaseVersion;
        if (!System.Version.TryParse(_VersionString, out BaseVersion)) {
          Result = -1;
        }
        else if (thisVersion > BaseVersion) {
          Result = -1;
        }
        else if (thisVersion == BaseVersion) {
          Result = 0;
        }
        else {
          Result = 1;
        }
      }

      // Each result sets both flags, so an earlier comparison leaves no trace.
      switch (Result) {

        case 1:
          this._IsNewer = true;
          this._IsSameAge = false;
          break;
        case 0:
          this._IsNewer = false;
          this._IsSameAge = true;
          break;
        case -1:
          this._IsNewer = false;
          this._IsSameAge = false;
          break;
      }
      return Result;
    }
    #endregion
  }
}
