/*
 * Describes one file in an update list by its name, an optional folder path and a release date,
 * and converts it to and from a File XML element with DateOfRelease and Name attributes. Entries
 * are made empty, from a FileInfo (dated today), from XML, by copying, or from explicit values,
 * and Parent keeps the owning FileListData. CompareTo checks the entry against a counterpart of
 * the same name. It stores the verdict in AgeState and the counterpart in Other, so callers read
 * the result from the entry, not from the return value.
 */
using System;
using System.Xml;

namespace melleria.Update
{
    public class FileEntryData : IComparable<FileEntryData>
    {
        // ///////////////////////////////////////////////////////////////
        #region Member

        private TimeStamp           _DateOfRelease = null;
        private string              _FileName    = "";


        /// <summary>
        /// Owning list. It is set by the constructors that take one or through Parent; ReadXml
        /// leaves it untouched.
        /// </summary>
        private FileListData        _Parent    = null;

        /// <summary>
        /// Folder of the file. It is not part of the XML, so an entry read from XML keeps "" until
        /// an owner assigns it, as UpdateData does after loading.
        /// </summary>
        private string              _Path       = "";
        private object              _Tag        = null;

        private XmlHelper           _XmlHelper  = new XmlHelper();
        /// <summary>
        /// Set true only by a ReadXml call that found a File element with a DateOfRelease attribute
        /// and a non-empty Name. FileListData.ReadXml uses it to drop child nodes it could not
        /// read.
        /// </summary>
        private bool                _IsXmlReadingCorrect = false;

        /// <summary>
        /// Verdict of the last CompareTo call; SameAge until a comparison runs.
        /// </summary>
        private eAgeComparison      _AgeComparison = eAgeComparison.SameAge;

        private FileEntryData       _Other      = null;


        #endregion
        // ///////////////////////////////////////////////////////////////
        #region Properties

        public TimeStamp            DateOfRelease       { get { return _DateOfRelease;      } }
        /// <summary>
        /// False when no date object exists, as after the FileInfo constructor got null, and also
        /// when the date came from text that did not parse.
        /// </summary>
        public bool                 IsDateCorrect       {   get {   if ( _DateOfRelease == null )
                                                                        return false;
                                                                   return _DateOfRelease.IsCorrectInitialized;
                                                                }
                                                        }

        public string               Date                { get {return _DateOfRelease.Value; } 
                                                          // Null or empty text keeps the old date. Other text
                                                          // goes through the TimeStamp parser, so a malformed
                                                          // value is stored with IsDateCorrect false rather
                                                          // than rejected.
                                                          set   { if ( String.IsNullOrEmpty(value) )  return;
                                                                    _DateOfRelease = new TimeStamp(value);
                                                          }
                                                        
                                                        }
        /// <summary>
        /// Keeps the caller's TimeStamp instance as it is; null is ignored.
        /// </summary>
        public void                 SetDateOfRelease    ( TimeStamp NewDateOfRelease )
        {   if ( NewDateOfRelease == null )  
                                                                return;
            _DateOfRelease = NewDateOfRelease; 
        }

        
        
        public string               Name        { get { return _FileName;       } }
        public string               FileName    { get { return _FileName;       } }
        public FileListData         Parent      { get { return _Parent;         }   set { _Parent = value;  } }

        public string               Path        { get { return _Path;           }   set { _Path = value;    } }
        /// <summary>
        /// Joins Path and FileName with a backslash. While Path is still "", the result starts with
        /// the backslash, e.g. \a.dll.
        /// </summary>
        public string               FullPath    { get { return _Path +"\\"+ _FileName;  } }

        public object               Tag         { get { return _Tag;            }   set { _Tag = value;     } }

        #endregion
        // ///////////////////////////////////////////////////////////////
        #region constructor

        public FileEntryData  ()   
        {
            _DateOfRelease = new TimeStamp ();
        }

        public FileEntryData ( string Name )
        {
            _FileName = Name;
            _DateOfRelease = new TimeStamp ();
        }

        public FileEntryData  ( FileListData Parent, XmlNode Data )
        {
            _Parent = Parent;
            ReadXml( Data ) ;
        }

        /// <summary>
        /// With a null FileInfo only the parent is kept: the name stays "" and no date object is
        /// created. Otherwise the date is today, not the file's time on disk.
        /// </summary>
        public FileEntryData  ( FileListData Parent, System.IO.FileInfo NewFile )
        {
            _Parent = Parent;

            if ( NewFile == null  ) return;

            _FileName = NewFile.Name;   
            _DateOfRelease = new TimeStamp ();
        }
        /// <summary>
        /// Copies parent, name and path, and rebuilds the date from its yyyyMMdd text, so the copy
        /// has its own TimeStamp. Tag, the XML read flag and the comparison state are not copied.
        /// </summary>
        public FileEntryData  ( FileEntryData Source )
        {
            _Parent         = Source.Parent;

            _DateOfRelease  = new TimeStamp (Source.DateOfRelease.Value);
            _FileName       = Source.FileName;
            _Path           = Source.Path;
        }

        /// <summary>
        /// The date is read through Date.Value, so a null Date throws here.
        /// </summary>
        public FileEntryData  ( FileListData Parent, TimeStamp Date, string FileName, string Path )
        {
            _Parent         = Parent;

            _DateOfRelease  = new TimeStamp (Date.Value);
            _FileName       = FileName;
            _Path           = Path;
        }

        #endregion
        // ///////////////////////////////////////////////////////////////
        #region XML

        public bool     IsXmlReadingCorrect {   get {   return _IsXmlReadingCorrect;}    }

        /// <summary>
        /// Placeholders are set first, so every early false return leaves a recognisable name, the
        /// 1/1/1 date and IsXmlReadingCorrect false.
        /// </summary>
        public  bool    ReadXml     ( XmlNode PNode )
        {
            // default
            _IsXmlReadingCorrect = false;
            _FileName   = "xxxxxxxx.xxx";
            _DateOfRelease  = new TimeStamp ( 1, 1, 1 );

            if ( PNode == null                      )   return false;
            // Only elements named exactly File pass. Text, comments and other elements handed in
            // by FileListData.ReadXml stop here.
            if ( !PNode.Name.Equals ( "File" )      )   return false;

            XmlAttribute xmlAttr = _XmlHelper.GetAttribute ( PNode, "DateOfRelease" ); 
            if ( xmlAttr == null                    )   return false;
            // The date text is not checked here: a bad value still lets the read succeed and
            // leaves IsDateCorrect false.
            _DateOfRelease = new TimeStamp ( xmlAttr.Value );

            xmlAttr = _XmlHelper.GetAttribute ( PNode, "Name"); 
            if ( xmlAttr == null                    )   return false;
            if (String.IsNullOrEmpty ( xmlAttr.Value ))   return false;

            _FileName = xmlAttr.Value;
            _IsXmlReadingCorrect = true;
            return true;
        }


        /// <summary>
        /// Writes only DateOfRelease and Name. Path, Tag and comparison state are not stored, so a
        /// round trip through ReadXml restores only those two.
        /// </summary>
        public  XmlNode    WriteXml    ( XmlDocument XmlDoc )
        {
            if ( XmlDoc == null        )    return null;

            XmlNode   xmlNode   = _XmlHelper.MakeNode(XmlDoc, "File");
            xmlNode.Attributes.Append (_XmlHelper.MakeAttribute( XmlDoc, "DateOfRelease", _DateOfRelease.Value ) );
            xmlNode.Attributes.Append (_XmlHelper.MakeAttribute( XmlDoc, "Name", _FileName ) );

            return xmlNode;
        }
        #endregion
        // /////////////////////////////////////////////////////////////////////////////////////////
        #region Compare

        public  eAgeComparison      AgeState    {   get {   return _AgeComparison; }    }
        public  FileEntryData       Other       {   get {   return _Other; }            }

        /// <summary>
        /// AgeState is set from this entry's side. Null or a different file name counts as
        /// IsYounger, a later date as IsYounger, an earlier date as IsOlder, and an equal date as
        /// SameAge. Dates hold whole days, so two releases on the same day are SameAge.
        /// </summary>
        public  int     CompareTo(FileEntryData other)
        {
            _Other = other;

            if ( other == null)
                _AgeComparison = eAgeComparison.IsYounger;
            else if ( !_FileName.Equals(other.FileName) )
                _AgeComparison = eAgeComparison.IsYounger;
            else if ( _DateOfRelease.DateTime > other.DateOfRelease.DateTime )
                _AgeComparison = eAgeComparison.IsYounger;
            else if ( _DateOfRelease.DateTime < other.DateOfRelease.DateTime )
                _AgeComparison = eAgeComparison.IsOlder;
            else
                _AgeComparison = eAgeComparison.SameAge;

            // The return is the enum member cast to int, not a negative, zero or positive
            // ordering. UpdateData ignores it and reads AgeState instead.
            return (int)_AgeComparison;
        }
        #endregion

    }
}
