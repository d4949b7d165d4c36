/*
 * Loads an XML catalogue of downloadable tools and, for a tool name, picks the version to offer
 * over a caller's installed version. LocalSource loads the file, finds the root's "Tools" child
 * and passes it to ToolGroups. ToolGroups builds one ToolGroup per "Tool" Name attribute, and each
 * ToolGroup holds its Tool entries keyed by version string. Directories flow downward: the config
 * file's folder goes to ToolGroups, each group gets a subfolder named after the tool, and each
 * Tool resolves its file there and is marked faulty if it is absent. Lookups and conversion to
 * ExternalTool objects go down the same chain.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.IO;

namespace melleria.DownloadTool
{
    #region // Event details

    /// <summary>
    /// Handler shape for download progress notifications, carrying the sender and a
    /// DownLoadProgressArgs payload.
    /// </summary>
    public delegate void DownLoadProgressEventHandler(object sender, DownLoadProgressArgs e);

    #endregion

    #region // Installation type

    /// <summary>
    /// Parsed case-insensitively from a Tool's InstallationType attribute; UnKnown is both the
    /// default and the result for unrecognised text, and a Tool left at UnKnown fails validation
    /// and is never added to a group.
    /// </summary>
    public enum eInstallationType : int
    {
        UnKnown = 0,
        ZipUpdater = 1,
        FullInstaller = 2,
    }

    #endregion

    #region // Public classes

    /// <summary>
    /// Root of the parsed catalogue; the constructor links ToolList back to this instance.
    /// </summary>
    public class LocalSource
    {
                   #region // /* DATA */

        #region // /* Private */
        /// <summary>
        /// Stays null until LoadConfigFile is given an existing file.
        /// </summary>
        private FileInfo            _ConfigFileInfo;

        private ToolGroups          _ToolList = new ToolGroups();

        /// <summary>
        /// One document reused across loads; each Load replaces its previous content.
        /// </summary>
        private XmlDocument         _xmlDoc = new XmlDocument();
        private XmlNode             RootNode;
        #endregion

        #region // /* Get / Set */

        public FileInfo ConfigFile { get { return _ConfigFileInfo;   } }
        public ToolGroups ToolList { get { return _ToolList; } }

        #endregion 

        #endregion

                   #region // /* Method */

        #region // /* /* Constructor */
        public LocalSource()
        {
            _ToolList.Parent = this;
        }
        #endregion

        #region // /* LoadConfigFile */

        /// <summary>
        /// Returns false for a null or missing file, otherwise the result of parsing.
        /// XmlDocument.Load is not wrapped, so malformed XML surfaces as an exception to the
        /// caller.
        /// </summary>
        public bool LoadConfigFile(FileInfo ConfigFile)
        {
            if (ConfigFile == null) { return false; }
            if (!ConfigFile.Exists) { return false; }

            _ConfigFileInfo = ConfigFile;

            // Must be set before parsing, because ToolGroups.ReadXml reads this directory while
            // creating each group; without it groups and tools get no directory and no file check
            // runs.
            _ToolList.Directory = new DirectoryInfo(_ConfigFileInfo.Directory.FullName);

            _xmlDoc.Load(ConfigFile.FullName);
            RootNode = _xmlDoc.DocumentElement;

            if (RootNode == null) { return true; }

            return ParseOs60(RootNode);
        }

        #region // /* ParseOs60 */
        /// <summary>
        /// Scans only the root's direct children with a case-sensitive name match; the first
        /// "Tools" element is parsed and its result returned, and later siblings are ignored. With
        /// no "Tools" child it returns true and leaves the list untouched.
        /// </summary>
        bool ParseOs60(XmlNode PNode)
        {
            string sn;

            foreach (XmlNode node in PNode.ChildNodes)
            {
                sn = node.Name;
                switch (sn)
                {
                    case "Tools":
                        return _ToolList.ReadXml(node);
                }
            }
            return true;
        }
        #endregion
        #endregion

        #region // /* GetNewerTool */

        /// <summary>
        /// Returns null for an empty name or version, an unknown tool name, or when no suitable
        /// version exists.
        /// </summary>
        public Tool GetNewerTool(string Name, string Version)
        {
            return _ToolList.GetNewerTool(Name, Version);
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// All tool groups of one catalogue, keyed by tool name; IsEmpty is false once any group holds
    /// at least one tool.
    /// </summary>
    public class ToolGroups 
    {
                   #region // /* Data */

        #region // /* Private */
        private string                          _Name = "";
        private bool                            _IsEmpty = true;
        private LocalSource                     _Parent;
        private DirectoryInfo                   _Directory;
        private Dictionary<string, ToolGroup>   _List = new Dictionary<string, ToolGroup>();
        #endregion

        #region // /* Get / Set */

        public string Name { get { return _Name;     } }
        public bool IsEmpty { get { return _IsEmpty; } }

        public LocalSource Parent 
        {
            get { return _Parent;  }
            set { _Parent = value; }
        }

        public DirectoryInfo Directory 
        {
            get { return _Directory;  }
            set { _Directory = value; }
        }

        public Dictionary<string, ToolGroup> List { get { return _List; } }

        #endregion

        #endregion

                   #region // /* Method */

        #region // /* Constructor */
        public ToolGroups()
        {
        }

        #endregion 

        #region // /* ReadXml */

        /// <summary>
        /// Clears the list first, so a null node or a missing or empty Name attribute returns false
        /// with an empty list. Each "Tool" child with a non-empty Name joins the group of that
        /// name. For example, elements A 1.0, A 1.1 and B 2.0 yield group A with two versions and
        /// group B with one.
        /// </summary>
        public bool ReadXml(XmlNode PNode)
        {
            _IsEmpty = true;
            _List.Clear();
            if (PNode == null) { return false; }

            XmlAttribute a = GetAttributeNode(PNode, "Name");
            if (a == null) { return false;     }
            if (string.IsNullOrEmpty(a.Value)) { return false; }
            _Name = a.Value;

            string sn;
            XmlAttribute at;

            foreach (XmlNode node in PNode.ChildNodes)
            {
                sn = node.Name;
                switch (sn)
                {
                    case "Tool":
                        at = GetAttributeNode(node, "Name");
                        if (at != null)
                        {
                            if (!string.IsNullOrEmpty(at.Value))
                            {
                                if (_List.ContainsKey(at.Value))
                                {
                                    // The result is ignored, so an invalid entry or a repeated
                                    // version string for an existing group is dropped silently.
                                    _List[at.Value].ReadXml(node);
                                }
                                else
                                {
                                    // A new group is kept only if its first entry parses;
                                    // otherwise nothing for that name is stored until a later
                                    // valid element arrives.
                                    ToolGroup tg = new ToolGroup();
                                    if (tg.ReadXml(node))
                                    {
                                        tg.Parent = this;
                                        // The directory is assigned after ReadXml so that the
                                        // group's setter pushes it to the tool already added,
                                        // which triggers that tool's file check. For example, a
                                        // config in folder "cfg" and tool "A" give "cfg/A".
                                        if (_Directory != null)
                                        {
                                            tg.Directory = new DirectoryInfo(Path.Combine(_Directory.FullName, at.Value));
                                        }

                                        // tg.Name came from the same attribute as at.Value, so
                                        // this key matches the ContainsKey check above.
                                        _List.Add(tg.Name, tg);
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            foreach (var item in _List)
            {
                if (!item.Value.IsEmpty)
                {
                    _IsEmpty = false;
                    break;
                }
            }

            return true;
        }

        #region // /* GetAttributeNode */
        /// <summary>
        /// Exact, case-sensitive match on the attribute name; returns null when absent.
        /// </summary>
        XmlAttribute GetAttributeNode(XmlNode Root, string Name)
        {
            foreach (XmlAttribute at in Root.Attributes)
            {
                if (at.Name == Name)
                {
                    return at;
                }
            }
            return null;
        }
        #endregion

        #endregion

        #region // /* ClearUp */

        /// <summary>
        /// Has each group drop its faulty tools, then marks the collection non-empty if any group
        /// still holds tools. Groups that become empty stay in the dictionary.
        /// </summary>
        public void ClearUp()
        {
            foreach (var item in _List)
            {
                item.Value.ClearUp();
            }

            foreach (var item in _List)
            {
                if (!item.Value.IsEmpty)
                {
                    _IsEmpty = false;
                    return;
                }
            }
        }
        #endregion
        #region // /* GetNewerTool */

        /// <summary>
        /// Name selects the group; version parsing and selection happen in ToolGroup.GetNewerTool.
        /// </summary>
        public Tool GetNewerTool(string Name, string Version)
        {
            if (string.IsNullOrEmpty(Name))    { return null; }
            if (string.IsNullOrEmpty(Version)) { return null; }

            if (!_List.ContainsKey(Name)) { return null; }

            return _List[Name].GetNewerTool(Version);
        }

        #endregion 

        #region // /* ConvertToExternalTools */

        /// <summary>
        /// For each group, takes the tool chosen against version 0.0.0.0. Groups with no such tool,
        /// an empty name, or a name already added are skipped, so the first in enumeration order
        /// wins.
        /// </summary>
        public ExternalTools ConvertToExternalTools()
        {
            ExternalTools et = new ExternalTools(this);
            ExternalTool et1;
            string s;

            foreach (var item in _List)
            {
                et1 = item.Value.ConvertToExternalTool();
                if (et1 == null) { continue; }

                s = et1.Name;
                if (string.IsNullOrEmpty(s))             { continue; }
                if (et.Children.ContainsKey(s)) { continue; }

                et.Children.Add(s, et1);
            }

            return et;
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// All versions of one tool name, keyed by the exact Version attribute text, so "1.0" and
    /// "1.0.0" are separate entries.
    /// </summary>
    public class ToolGroup
    {
                   #region // /* Data */

        #region // /* Private */
        private string                        _Name = "";
        private bool                          _IsEmpty = true;
        private ToolGroups                    _Parent;
        private DirectoryInfo                 _Directory;
        private Dictionary<string, Tool>      _List = new Dictionary<string, Tool>();
        #endregion

        #region // /* Get / Set */

        public string Name { get { return _Name;     } }

        public Dictionary<string, Tool> List { get { return _List;      } }
        public bool IsEmpty                  { get { return _IsEmpty;   } }

        public ToolGroups Parent 
        {
            get { return _Parent;  }
            set { _Parent = value; }
        }

        /// <summary>
        /// Gives each tool its own DirectoryInfo copy, which re-runs that tool's file check; null
        /// clears the tools' file info.
        /// </summary>
        public DirectoryInfo Directory 
        {
            get { return _Directory;  }
            set 
            {
                _Directory = value;
                foreach (var tool in _List.Values)
                {
                    if (_Directory == null)
                    {
                        tool.Directory = null;
                    }
                    else
                    {
                        tool.Directory = new DirectoryInfo(_Directory.FullName);
                    }
                }
            }
        }

        #endregion

        #endregion

                   #region // /* Method */

        #region // /* Constructor */
        public ToolGroup()
        {
        }
        #endregion 

        #region // /* ReadXml */

        /// <summary>
        /// Adds one version. The first successful entry's name fixes the group name, and later
        /// entries must match it exactly, case included. Invalid tools and duplicate version
        /// strings return false. A tool added to a just-created group gets a null directory until
        /// ToolGroups assigns one.
        /// </summary>
        public bool ReadXml(XmlNode PNode)
        {
            if (PNode == null) { return false; }

            XmlAttribute a = GetAttributeNode(PNode, "Name");
            if (a == null) { return false;     }
            if (string.IsNullOrEmpty(a.Value)) { return false; }

            if (_List.Count == 0)
            {
                _Name = a.Value;
            }
            else if (!_Name.Equals(a.Value))
            {
                return false;
            }

            Tool t = new Tool();
            if (!t.ReadXml(PNode)) { return false; }

            if (_List.ContainsKey(t.VersionString)) { return false; }

            t.Parent     = this;
            t.Directory  = _Directory;

            _List.Add(t.VersionString, t);
            // Set even if the tool's file is later found missing; only ClearUp recomputes this
            // from the remaining tools.
            _IsEmpty = false;

            return true;
        }

        #region // /* GetAttributeNode */

        XmlAttribute GetAttributeNode(XmlNode Root, string Name)
        {
            foreach (XmlAttribute at in Root.Attributes)
            {
                if (at.Name == Name)
                {
                    return at;
                }
            }
            return null;
        }

        #endregion

        #endregion

        #region // /* GetNewerTool */

        /// <summary>
        /// Returns null for an empty or unparseable old version or when nothing is newer. It
        /// otherwise takes the highest version strictly above it. If that version names a base in
        /// DependingOn, the base (looked up by version string in this group) is returned while it
        /// is still above the installed version. Example: installed 1.0, available 2.0 and 2.1
        /// depending on "2.0", gives 2.0; installed 2.0 gives 2.1.
        /// </summary>
        public Tool GetNewerTool(string OldVersion)
        {
            if (string.IsNullOrEmpty(OldVersion)) { return null; }
            
            Version ver = null;
            if (!Version.TryParse(OldVersion, out ver)) { return null; }

            Tool Newer = null;

            foreach (var item in _List.Values)
            {
                // Once a candidate exists it is already above ver, so later items only need to
                // beat the candidate.
                if (Newer == null)
                {
                    if (item.Version > ver)
                    {
                        Newer = item;
                    }
                }
                else if (item.Version > Newer.Version)
                {
                    Newer = item;
                }
            }

            if (Newer == null) { return null; }

            Tool BaseTool;

            if (string.IsNullOrEmpty(Newer.DependingOn)) 
            {
                // Called for its side effect: it sets IsNewer true and IsSameAge false on the
                // returned tool; the int result is discarded.
                Newer.CompareTo(OldVersion);
                return Newer; 
            }

            // A dependency that names a version not in this group makes the whole lookup return
            // null.
            if (!_List.ContainsKey(Newer.DependingOn)) { return null; }

            BaseTool = _List[Newer.DependingOn];
            if (BaseTool.Version > ver) 
            {
                BaseTool.CompareTo(OldVersion);
                return BaseTool; 
            }

            Newer.CompareTo(OldVersion);
            return Newer;
        }

        #endregion

        #region // /* ConvertToExternalTool */

        public ExternalTool ConvertToExternalTool()
        {
            return ConvertToExternalTool("0.0.0.0");
        }

        public ExternalTool ConvertToExternalTool(string OldVersion)
        {
            Tool tool = GetNewerTool(OldVersion);

            if (tool == null) { return null; }

            // Uses the six-argument constructor, so the IsNewer and IsSameAge flags that
            // Tool.ConvertToExternalTool passes are not included here.
            return new ExternalTool(tool.Name, tool.FullName, tool.VersionString, tool.Size, tool.Hash, tool)
            {
                FileName = tool.FileName
            };
        }

        #endregion

        #region // /* ClearUp */

        /// <summary>
        /// Removes tools flagged faulty and then recomputes IsEmpty from the remaining count.
        /// </summary>
        public void ClearUp()
        {
            int n = _List.Keys.Count;
            if (n == 0) { return; }

            string[] skeys = new string[n];
            string skey;

            // Keys are copied to an array first because a Dictionary cannot be modified while its
            // key collection is being enumerated.
            _List.Keys.CopyTo(skeys,0);

            for (int i = 0; i < n; i++)
            {
                skey = skeys[i];
                if (_List.ContainsKey(skey))
                {
                    if (_List[skey].IsFaulty)
                    {
                        _List.Remove(skey);
                    }
                }
            }

            if (_List.Count == 0) { _IsEmpty = true; }
            else                  { _IsEmpty = false; }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// One tool version read from a "Tool" element's attributes. It starts faulty and becomes
    /// usable only after validation passes and, once a directory is known, its file exists.
    /// </summary>
    public class Tool : IComparable
    {
                   #region // /* Data */

        #region // /* Private */
        private string                  _Name = "";
        /// <summary>
        /// Default Version is 0.0, kept when the Version attribute is missing or unparseable.
        /// </summary>
        private Version                 _Version = new Version();
        private string                  _VersionString = "";
        private string                  _FullName = "";
        private string                  _DependingOn = "";
        private string                  _FileName = "";
        private string                  _Size = "";
        private string                  _Hash = "";

        private eInstallationType       _InstallationType;

        private ToolGroup               _Parent;
        private DirectoryInfo           _Directory;
        private FileInfo                _FileInfo;

        /// <summary>
        /// Overwritten by ReadXml with the attribute check, then by CheckFile with file existence,
        /// so the later call decides.
        /// </summary>
        private bool                    _IsFaulty = true;
        private bool                    _IsNewer;
        private bool                    _IsSameAge;
        #endregion

        #region // /* Get / Set */

        public string Name                  { get { return _Name;                   } }
        public Version Version              { get { return _Version;                } }
        public string VersionString         { get { return _VersionString;          } }
        public string FullName              { get { return _FullName;               } }
        public eInstallationType InstallationType { get { return _InstallationType; } }
        public string DependingOn           { get { return _DependingOn;            } }
        public string FileName              { get { return _FileName;               } }
        public string Size                  { get { return _Size;                   } }
        public string Hash                  { get { return _Hash;                   } }

        public ToolGroup Parent 
        {
            get { return _Parent;  }
            set { _Parent = value; }
        }
        /// <summary>
        /// A directory that exists, together with a file name, builds the file path and rechecks
        /// it. A non-existent directory leaves the file info and flag as they were. Null clears the
        /// file info but leaves IsFaulty unchanged.
        /// </summary>
        public DirectoryInfo Directory 
        {
            get { return _Directory;  }
            set 
            {
                _Directory = value;
                if (_Directory != null)
                {
                    if ((_Directory.Exists) && !string.IsNullOrEmpty(_FileName))
                    {
                        _FileInfo = new FileInfo(Path.Combine(_Directory.FullName, _FileName));
                        CheckFile();
                    }
                }
                else
                {
                    _FileInfo = null;
                }
            }
        }
        public FileInfo FInfo { get { return _FileInfo; } }
        #endregion

        /// <summary>
        /// Requires a non-null Directory; unlike the setter, it checks even when the directory does
        /// not exist.
        /// </summary>
        public void SetFileInfo()
        {
            _FileInfo = new FileInfo(Path.Combine(_Directory.FullName, _FileName));
            CheckFile();
        }

        /// <summary>
        /// Faulty when there is no file info or the file is absent; returns the opposite of the new
        /// flag.
        /// </summary>
        public bool CheckFile()
        {
            _IsFaulty = true;

            if (_FileInfo != null)
            {
                _IsFaulty = !_FileInfo.Exists;
            }

            return !_IsFaulty;
        }

        public bool IsFaulty { get { return _IsFaulty; } }

        /// <summary>
        /// Lets callers set the flag directly; ToolGroup.ClearUp removes tools left faulty.
        /// </summary>
        public void SetToFaulty(bool IsFaulty)
        {
            _IsFaulty = IsFaulty;
        }

        #endregion

                   #region // /* Method */

        #region // /* Constructor */
        public Tool()
        {
        }
        #endregion 

        #region // /* ReadXml */

        /// <summary>
        /// Attribute names match case-sensitively, unknown ones are ignored, and a repeated
        /// attribute keeps its last value. Name, Version, FullName, FileName and a recognised
        /// InstallationType are required, while Size, Hash and DependingOn are optional.
        /// </summary>
        public bool ReadXml(XmlNode PNode)
        {
            if (PNode == null) { return false; }

            foreach (XmlAttribute at in PNode.Attributes)
            {
                switch (at.Name)
                {
                    case "Name":
                        _Name = at.Value;
                        break;
                    case "FullName":
                        _FullName = at.Value;
                        break;
                    case "Version":
                        _VersionString = at.Value;
                        _Version = GetVersion(_VersionString);
                        break;
                    case "FileName":
                        _FileName = at.Value;
                        break;
                    case "InstallationType":
                        _InstallationType = GetInstallationType(at.Value);
                        break;
                    case "DependingOn":
                        _DependingOn = at.Value;
                        break;
                    case "Size":
                        _Size = at.Value;
                        break;
                    case "Hash":
                        _Hash = at.Value;
                        break;
                }
            }

            // A non-empty but unparseable Version string still passes this check, and the tool
            // then holds version 0.0.
            _IsFaulty = !CheckParsing();

            return !_IsFaulty;
        }

        /// <summary>
        /// Compared upper-cased, so "zipUpdater" maps to ZipUpdater.
        /// </summary>
        eInstallationType GetInstallationType(string Source)
        {
            if (string.IsNullOrEmpty(Source)) { return eInstallationType.UnKnown; }
            switch (Source.ToUpper())
            {
                case "ZIPUPDATER" :
                    return eInstallationType.ZipUpdater;
                case "FULLINSTALLER":
                    return eInstallationType.FullInstaller;
                default:
                    return eInstallationType.UnKnown;
            }

        }

        Version GetVersion(string Source)
        {
            if (string.IsNullOrEmpty(Source)) { return new Version(); }
            Version ver;
            if (Version.TryParse(Source,out ver)) { return ver; }
            return new Version();
        }

        bool CheckParsing()
        {
            if (string.IsNullOrEmpty(_Name)) { return false; }
            if (string.IsNullOrEmpty(_VersionString)) { return false; }
            if (string.IsNullOrEmpty(_FullName))      { return false; }
            if (string.IsNullOrEmpty(_FileName))      { return false; }

            if (_InstallationType == eInstallationType.UnKnown) { return false; }

            return true;
        }

        #endregion

        #region // /* IsNewer */
        public bool IsNewer { get { return _IsNewer; } }
        #endregion
        #region // /* IsSameAge */
        public bool IsSameAge { get { return _IsSameAge; } }
        #endregion

        #region // /* CompareTo */

        /// <summary>
        /// Result convention: 1 means this tool is newer than the argument, -1 means the argument
        /// is newer, 0 means equal. The typed overloads also set IsNewer and IsSameAge, and
        /// unsupported argument types return -1 without touching them.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ExternalTool) { return CompareTo((ExternalTool)obj); }
            if (obj is Tool)         { return CompareTo((Tool)obj); }
            if (obj is string)       { return CompareTo((string)obj); }

            return (-1);
        }

        /// <summary>
        /// An empty version string gives -1 and clears IsNewer but leaves IsSameAge as it was.
        /// </summary>
        public int CompareTo(ExternalTool Tool)
        {
            int ret = 0 ;

            if (string.IsNullOrEmpty(Tool.VersionString))
            {
                _IsNewer = false;
                ret = (-1);
            }
            else
            {
                ret = CompareTo(Tool.VersionString);
            }

            return ret;
        }

        /// <summary>
        /// An unparseable argument counts as older (1); an unparseable own version string gives -1.
        /// Example: own "2.0" against "1.5" gives 1, so IsNewer is true and IsSameAge false. The
        /// parameter name hides the type, hence System.Version.
        /// </summary>
        public int CompareTo(string Version)
        {
            int ret = 0;
            System.Version version = new System.Version();
            if (!System.Version.TryParse(Version, out version))
            {
                ret = 1;
            }
            else
            {
                System.Version ver;
                if (!System.Version.TryParse(_VersionString, out ver))
                {
                    ret = -1;
                }
                else if (version > ver)
                {
                    ret = -1;
                }
                else if (version == ver)
                {
                    ret = 0;
                }
                else
                {
                    ret = 1;
                }
            }

            if (ret == 0)
            {
                _IsNewer = false;
                _IsSameAge = true;
            }
            else if (ret == 1)
            {
                _IsNewer = true;
                _IsSameAge = false;
            }
            else
            {
                _IsNewer = false;
                _IsSameAge = false;
            }

            return ret;
        }

        /// <summary>
        /// A null argument counts as older (1). Version's == operator compares values, so own 1.0
        /// against 1.0 gives 0 and sets IsSameAge.
        /// </summary>
        public int CompareTo(Version Version)
        {
            int ret = 0;

            if (Version == null)
            {
                ret = 1;
            }
            else if (_Version == null)
            {
                ret = -1;
            }
            else if (Version > _Version)
            {
                ret = -1;
            }
            else if (Version == _Version)
            {
                ret = 0;
            }
            else
            {
                ret = 1;
            }

            if (ret == 0)
            {
                _IsNewer = false;
                _IsSameAge = true;
            }
            else if (ret == 1)
            {
                _IsNewer = true;
                _IsSameAge = false;
            }
            else
            {
                _IsNewer = false;
                _IsSameAge = false;
            }

            return ret;
        }

        /// <summary>
        /// Compares against the other tool's parsed Version, not its version string.
        /// </summary>
        public int CompareTo(Tool Tool)
        {
            return CompareTo(Tool.Version);
        }

        #endregion

        #region // /* ConvertToExternalTool */

        /// <summary>
        /// Carries the flags left by the most recent CompareTo call, or false if none has run.
        /// </summary>
        public ExternalTool ConvertToExternalTool()
        {
            return new ExternalTool(_Name, _FullName, _VersionString, _Size, _Hash, this, _IsNewer, _IsSameAge)
            {
                FileName = _FileName
            };
        }

        #endregion

        #endregion
    }




    #endregion
}
