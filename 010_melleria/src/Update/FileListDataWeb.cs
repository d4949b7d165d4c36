/*
 * Mirrors FileListData for a file list published on the web. It reads the same XML shape into
 * FileEntryDataWeb objects keyed by file name and writes it back. It also carries a root URL and a
 * local download folder and hands both to its entries. ReadXml gives each accepted entry the
 * current values through SetUrlAndDir, and SetRootUrl and the DownloadDir setter push later
 * changes to every existing entry. File names are accepted only as relative paths that stay below
 * the root. CompareTo records how this list stands against a local FileListData.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace melleria.Update
{
    public class FileListDataWeb 
    {
        // /////////////////////////////////////////////////////////////////////////////////
        #region member

        private string                                  _Name       = "";
        private object                                  _Parent     = null;
        private object                                  _Tag        = null;
        /// <summary>
        /// Entries keyed by their relative file name. Only names that pass IsRelativeInsideFolder
        /// get in through ReadXml.
        /// </summary>
        private Dictionary<string, FileEntryDataWeb>    _Files      = new Dictionary<string, FileEntryDataWeb>();
        /// <summary>
        /// Base URL handed to every entry; null until the five-argument constructor or SetRootUrl
        /// sets it.
        /// </summary>
        private Uri                                     _RootUrl    = null;
        private TimeStamp                               _DateOfRelease
                                                                    = null;
        /// <summary>
        /// Local folder handed to every entry as its DownloadDir.
        /// </summary>
        private System.IO.DirectoryInfo                 _DownloadDir= null;
        private XmlHelper                               _XmlHelper  = new XmlHelper();
        private bool                                    _IsXmlReadingCorrect = false;
        private eAgeComparison                          _AgeComparison = eAgeComparison.SameAge;
        /// <summary>
        /// Local list last compared against. It is typed FileListData because comparison is against
        /// the local side.
        /// </summary>
        private FileListData                            _Other      = null;

        #endregion
        // /////////////////////////////////////////////////////////////////////////////////
        #region Properties

        public string                                   Name        { get { return _Name;           } }
        
        public object                                   Parent      { get { return _Parent;         }   set { _Parent = value;  } }
        
        public object                                   Tag         { get { return _Tag;            }   set { _Tag = value;     } }

        public Dictionary<string,FileEntryDataWeb>      Files       { get { return _Files;          } }

        public bool                                     IsEmpty         { get { return _Files.Count == 0;      } }
        public bool                                     Exist           ( string FileName )     
                                                        {   return _Files.ContainsKey(FileName);    }

        public Uri                                      RootUrl         { get { return _RootUrl;    } }
        /// <summary>
        /// Stores the root and overwrites RootUrl on each current entry. Entries that ReadXml adds
        /// later get the root through SetUrlAndDir instead.
        /// </summary>
        public void                                     SetRootUrl      ( Uri Root )
        {   _RootUrl = Root;
            foreach ( FileEntryDataWeb VFTransfer in _Files.Values )
                VFTransfer.RootUrl = _RootUrl;
        }


        public  TimeStamp                               DateOfRelease   { get { return _DateOfRelease;  } }
        public bool                                     IsDateCorrect   {   get {   if ( _DateOfRelease == null )
                                                                                        return false;
                                                                                    return _DateOfRelease.IsCorrectInitialized;
                                                                                }   }

        public string                                   Date            { get { return _DateOfRelease.Value; 
                                                                            }
                                                                          set { 
                                                                                if ( String.IsNullOrEmpty(value) )  
                                                                                    return;

                                                                                _DateOfRelease = new TimeStamp(value); 
                                                                            }
                                                                        }
        public void                                     SetDateOfRelease ( TimeStamp NewDateOfRelease )
        {       if ( NewDateOfRelease == null )  
                                                                                return;

            _DateOfRelease = NewDateOfRelease; 
        }

        public  System.IO.DirectoryInfo                 DownloadDir     
        {   get { return _DownloadDir;  }
          
            // Assigning replaces the folder on each existing entry as well, and a null value is
            // passed on to them too.
            set { _DownloadDir = value;
                  foreach ( FileEntryDataWeb VFTransfer in _Files.Values )
                    VFTransfer.DownloadDir = _DownloadDir;
            }
        }

        #endregion
        // ///////////////////////////////////////////////////////////////
        #region constructor/destructor

        public  FileListDataWeb  ()
        {   }

        /// <summary>
        /// Starts empty, dated today, with no root URL and no download folder.
        /// </summary>
        public  FileListDataWeb  ( string Name, object Parent )
        {
            _Name   = Name;
            _Parent = Parent;

            _DateOfRelease = new TimeStamp ();
        }

        /// <summary>
        /// Root and folder are stored before ReadXml, because ReadXml hands them to each entry it
        /// accepts. The root is copied into a new Uri from its absolute form; a null RootUrl leaves
        /// entries with a null root.
        /// </summary>
        public  FileListDataWeb  ( string Name, object Parent, XmlNode Source, System.IO.DirectoryInfo DownloadDir, Uri RootUrl )
        {
            _Name           = Name;
            _Parent         = Parent;
            _DownloadDir    = DownloadDir;
            if ( RootUrl != null )
                _RootUrl        = new System.Uri ( RootUrl.AbsoluteUri );

            ReadXml ( Source );
        }



        #endregion
        // ///////////////////////////////////////////////////////////////
        #region XML

        public bool     IsXmlReadingCorrect {   get {   return _IsXmlReadingCorrect;}    }

        public  bool    ReadXml     ( XmlNode PNode )
        {
            // Reset first, so every false return leaves the 1/1/1 date, which still reports
            // IsDateCorrect true.
            _DateOfRelease = new TimeStamp ( 1, 1, 1 );

            if ( PNode == null )                        return false;
            if ( String.IsNullOrEmpty(_Name) )          return false;
            if ( !PNode.Name.Equals ( _Name ) )         return false;

            XmlAttribute xmlAttr = _XmlHelper.GetAttribute ( PNode, "DateOfRelease" ); 
            if ( xmlAttr == null                    )   return false;
            _DateOfRelease = new TimeStamp ( xmlAttr.Value );
            // A date attribute that does not parse ends the read before any child is looked at.
            if ( !_DateOfRelease.IsCorrectInitialized)  return false;

            foreach ( XmlNode xmlFile in PNode.ChildNodes )
            {
                FileEntryDataWeb Data = new FileEntryDataWeb(this, xmlFile);
                // A child is kept only if it was read as a file entry and its name is a relative
                // path inside the folder. For repeated names the first one wins, and entries
                // already present are neither cleared nor replaced.
                if ( Data.IsXmlReadingCorrect && IsRelativeInsideFolder ( Data.FileName ) )
                {
                    if ( !_Files.ContainsKey(Data.FileName))
                    {
                        Data.SetUrlAndDir ( _RootUrl, _DownloadDir  );
                        _Files.Add ( Data.FileName, Data);
                    }
                }       
            }
            return true;
        }


        /// <summary>
        /// Accepts a name only if it is non-empty, has none of the platform's invalid path
        /// characters, is not rooted, and has no ".." segment after splitting on either slash. For
        /// example, sub/a.dll passes, while sub\..\a.dll and \a.dll fail.
        /// </summary>
        private static bool IsRelativeInsideFolder ( string FileName )
        {
            if ( String.IsNullOrEmpty ( FileName ) )                                    return false;
            if ( FileName.IndexOfAny ( System.IO.Path.GetInvalidPathChars() ) >= 0 )    return false;
            if ( System.IO.Path.IsPathRooted ( FileName ) )                             return false;
            foreach ( string Part in FileName.Split ( '\\', '/' ) )
                if ( Part.Trim().Equals ( ".." ) )                                      return false;
            return true;
        }


        /// <summary>
        /// The list element itself carries only its name and date. The children come from each
        /// entry's WriteXml in dictionary order, and a list without a name gives null.
        /// </summary>
        public  XmlNode    WriteXml    ( XmlDocument XmlDoc )
        {
            if ( XmlDoc == null        )        return null;
            if ( String.IsNullOrEmpty(_Name) )  return null;

            XmlNode   xmlNode   = _XmlHelper.MakeNode(XmlDoc, _Name);
            xmlNode.Attributes.Append (_XmlHelper.MakeAttribute( XmlDoc, "DateOfRelease", _DateOfRelease.Value ) );

            foreach ( FileEntryDataWeb VFile in _Files.Values )
                xmlNode.AppendChild ( VFile.WriteXml ( XmlDoc ) );

            return xmlNode;
        }
        #endregion
        // ///////////////////////////////////////////////////////////////
        #region Compare

        public  eAgeComparison      AgeState    {   get {   return _AgeComparison; }    }
        public  FileListData        Other       {   get {   return _Other; }            }

        /// <summary>
        /// Checks this web list against a local list. A missing local list or a different name
        /// counts as IsYounger, a later web date as IsYounger and an earlier one as IsOlder. The
        /// entries are not compared here.
        /// </summary>
        public  int     CompareTo(FileListData other)
        {
            _Other = other;
            
            if ( other == null)
                _AgeComparison = eAgeComparison.IsYounger;
            else if ( !_Name.Equals(other.Name) )
                _AgeComparison = eAgeComparison.IsYounger;
            else if ( _DateOfRelease.DateTime > other.DateOfRelease.DateTime )
                _AgeComparison = eAgeComparison.IsYounger;
            else if ( _DateOfRelease.DateTime < other.DateOfRelease.DateTime )
                _AgeComparison = eAgeComparison.IsOlder;
            else
                _AgeComparison = eAgeComparison.SameAge;

            return (int)_AgeComparison;
        }
        #endregion

    }
}
