/*
 * Represents one file offered for download, described by a File XML element that carries its Name
 * and DateOfRelease. An entry is first filled by ReadXml or a constructor. SetUrlAndDir then binds
 * it to a source URL and a local directory by building a WebLoaderFile and a WebDownloadEvents
 * relay, and only after that can CheckConnection and Download do anything. Progress, end and error
 * flow from the WebLoaderFile into the relay, whose events callers subscribe to. CompareTo sets
 * the entry against a local FileEntryData and stores the outcome in AgeState and Other.
 */
using System;
using System.IO;
using System.Xml;

namespace melleria.Update
{
    public class FileEntryDataWeb
    {
        private FileListDataWeb _Parent = null;
        private Object _Tag = null;
        private string _FileName = "";
        private string _Path = ""; 
        private TimeStamp _DateOfRelease = null;
        private DirectoryInfo _DownloadDir = null;
        private Uri _RootUrl = null;
        private bool _IsOnTheInternet = false;
        private WebLoaderFile _WebFileDownload = null;
        private WebDownloadEvents _DownloadEvents = null;
        private bool _IsSelected = false;

        // XML-Document
        private XmlHelper _XmlHelper = new XmlHelper();
        /// <summary>
        /// False until ReadXml succeeds, and it stays false for entries built with the name-only or
        /// parameterless constructors.
        /// </summary>
        private bool _IsXmlReadingCorrect = false;
        /// <summary>
        /// Holds SameAge until CompareTo runs, so it only has meaning after a comparison.
        /// </summary>
        private eAgeComparison _AgeComparison = eAgeComparison.SameAge;
        private FileEntryData _Other = null;
       

      
        public string Name
        {
            get { return _FileName; }
        }

        public FileListDataWeb Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }

        public Object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        public string FileName
        {
            get { return _FileName; }
        }

        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        /// <summary>
        /// Joins the parts with a backslash, for example Path dl and FileName a.zip give dl\a.zip.
        /// With the default empty Path, the result starts with a backslash.
        /// </summary>
        public string FullPath
        {
            get
            {
                return (_Path + '\\' + _FileName);
            }
        }

        public TimeStamp DateOfRelease
        {
            get { return _DateOfRelease; }
        }

        /// <summary>
        /// False both when no timestamp exists and when the timestamp reports that it was not
        /// initialized correctly.
        /// </summary>
        public bool IsDateCorrect
        {
            get
            {
                if (_DateOfRelease == null)
                    return false;
                return _DateOfRelease.IsCorrectInitialized;
            }
        }

        public string Date
        {
            get
            {
                return (_DateOfRelease.Value);
            }
            // Null or empty text is ignored and the previous timestamp is kept. Any other text
            // replaces it with a newly parsed TimeStamp.
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                }
                else
                    _DateOfRelease = new TimeStamp(value);
            }
        }

        /// <summary>
        /// A null argument is ignored, so this method can replace the current release date but can
        /// never clear it.
        /// </summary>
        public void SetDateOfRelease(TimeStamp NewDateOfRelease)
        {
            if (NewDateOfRelease == null)
            {
            }
            else
                _DateOfRelease = NewDateOfRelease;
        }

        public DirectoryInfo DownloadDir
        {
            get { return _DownloadDir; }
            // Setting a non-null directory also overwrites Path with its full name. Setting null
            // keeps the old Path.
            set
            {
                _DownloadDir = value;
                if (value != null)
                {
                    _Path = _DownloadDir.FullName;
                }
            }
        }

        public Uri RootUrl
        {
            get { return _RootUrl; }
            // A non-null value is stored as a new Uri built from its absolute form, not as the
            // caller's instance.
            set
            {
                if (value == null)
                {
                    _RootUrl = null;
                }
                else
                {
                    _RootUrl = new Uri(value.AbsoluteUri);
                }
            }
        }

        public bool IsOnTheInternet
        {
            get { return _IsOnTheInternet; }
        }

        /// <summary>
        /// Both arguments must be non-null, because the loader dereferences the URL and the
        /// directory's full name. Each call builds a fresh loader and a fresh relay, so handlers
        /// attached to an earlier DownloadEvents object stop receiving events, and callers must
        /// subscribe again after this call.
        /// </summary>
        public void SetUrlAndDir(Uri SourceRootUrl, DirectoryInfo TargetDir)
        {
            // Assigning through the properties rather than the fields keeps Path in step with the
            // directory.
            RootUrl = SourceRootUrl;
            DownloadDir = TargetDir;
            _WebFileDownload = new WebLoaderFile(_FileName, _RootUrl.AbsoluteUri, _DownloadDir);
            _DownloadEvents = new WebDownloadEvents(_FileName);
            // The relay's handler methods are attached to the loader's events, so everything the
            // loader raises is re-raised to the relay's subscribers.
            _WebFileDownload.DownLoadProgress += new DownLoadProgressEventHandler(_DownloadEvents.OnDownLoadProgress);
            _WebFileDownload.DownloadEnd += new EventHandler(_DownloadEvents.OnDownloadEnd);
            _WebFileDownload.DownloadError += new ErrorEventHandler(_DownloadEvents.OnDownloadError);
        }


        public WebDownloadEvents DownloadEvents
        {
            get { return _DownloadEvents; }
        }

        /// <summary>
        /// Before SetUrlAndDir this returns false without making any request. Afterwards it makes a
        /// live request and caches the answer in IsOnTheInternet.
        /// </summary>
        public bool CheckConnection()
        {
            if (_WebFileDownload == null)
                return false;
            _IsOnTheInternet = _WebFileDownload.CheckConnection();
            return _IsOnTheInternet;
        }

        /// <summary>
        /// True means the background download was started, not that it finished. Progress and
        /// completion arrive later through DownloadEvents from the download thread, and failures
        /// such as a target file that cannot be created also come through DownloadEvents.
        /// </summary>
        public bool Download()
        {
            if (_WebFileDownload == null)
                return false;
            if (_DownloadDir == null)
                return false;
            // The directory must already exist, because it is not created here.
            if (_DownloadDir.Exists == false)
            {
                return false;
            }
            _WebFileDownload.Download();
            return true;
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; }
        }

        public FileEntryDataWeb()
        {
            _DateOfRelease = new TimeStamp();
           
        }

        public FileEntryDataWeb(string Name)
        {
            _FileName = Name;
            _DateOfRelease = new TimeStamp();

        }

        /// <summary>
        /// The constructor does not return the outcome of reading, so check IsXmlReadingCorrect
        /// afterwards.
        /// </summary>
        public FileEntryDataWeb(FileListDataWeb Parent, XmlNode Data)
        {
            _Parent = Parent;
            ReadXml(Data);
        }

        private void InitWebFileDownload()
        {
            if (_DownloadDir != null)
            {
                _DownloadEvents = new WebDownloadEvents(_FileName);
                _WebFileDownload.DownLoadProgress += new DownLoadProgressEventHandler(_DownloadEvents.OnDownLoadProgress);
                _WebFileDownload.DownloadEnd += new EventHandler(_DownloadEvents.OnDownloadEnd);
                _WebFileDownload.DownloadError += new ErrorEventHandler(_DownloadEvents.OnDownloadError);
            }
        }



        public bool IsXmlReadingCorrect { get { return (_IsXmlReadingCorrect); } }
        public bool ReadXml(XmlNode PNode)
        {
            // Resetting first ensures that a failed read leaves a placeholder name and a
            // TimeStamp(1, 1, 1) instead of values from an earlier read.
            _IsXmlReadingCorrect = false;
            _FileName = "xxxxxxxx.xxx";
            _DateOfRelease = new TimeStamp(1, 1, 1);
            if (PNode == null)
                return false;
            // The element name must be exactly File, and the comparison is case-sensitive.
            if (PNode.Name.Equals("File") == false)
                return false;
            XmlAttribute L_Attr = _XmlHelper.GetAttribute(PNode, "DateOfRelease");
            if (L_Attr == null)
                return false;
            // The date is stored before the name is checked. A node with a date but no usable Name
            // therefore keeps the parsed date and the placeholder name, and the method returns
            // false.
            _DateOfRelease = new TimeStamp(L_Attr.Value);
            L_Attr = _XmlHelper.GetAttribute(PNode, "Name");
            if (L_Attr == null)
                return false;
            if (String.IsNullOrEmpty(L_Attr.Value))
                return false;
            _FileName = L_Attr.Value;
            _IsXmlReadingCorrect = true;
            return true;
        }

        /// <summary>
        /// Writes the same element name and the two attributes that ReadXml expects, so the node
        /// can be read back. A null document yields null.
        /// </summary>
        public XmlNode WriteXml(XmlDocument XmlDoc)
        {
            if (XmlDoc == null)
                return null;

            XmlNode L_Node = _XmlHelper.MakeNode(XmlDoc, "File");
            L_Node.Attributes.Append(_XmlHelper.MakeAttribute(XmlDoc, "DateOfRelease", _DateOfRelease.Value));
            L_Node.Attributes.Append(_XmlHelper.MakeAttribute(XmlDoc, "Name", _FileName));

            return L_Node;
       }

        public eAgeComparison AgeState { get { return _AgeComparison; } }

        public FileEntryData Other { get { return _Other; } }

        /// <summary>
        /// A null other, or one with a different file name, counts as IsYounger, meaning this entry
        /// is treated as newer. Names are compared ordinally and case-sensitively. For equal names
        /// the release dates decide: a later web date gives IsYounger (1), an earlier one gives
        /// IsOlder (-1) and equal dates give SameAge (0). The returned int is the enum value
        /// itself.
        /// </summary>
        public int CompareTo(FileEntryData other)
        {
            _Other = other;

            if (other == null)
            {
                _AgeComparison = eAgeComparison.IsYounger;
            }
            else
            {
                if (!_FileName.Equals(other.FileName))
                {
                    _AgeComparison = eAgeComparison.IsYounger;
                }
                else
                {
                    if (_DateOfRelease.DateTime > other.DateOfRelease.DateTime)
                        _AgeComparison = eAgeComparison.IsYounger;
                    else
                        if (_DateOfRelease.DateTime < other.DateOfRelease.DateTime)
                        _AgeComparison = eAgeComparison.IsOlder;
                    else
                        _AgeComparison = eAgeComparison.SameAge;
                }
            }
            return ((int)_AgeComparison);
        }
    }
}
