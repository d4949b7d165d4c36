/*
 * Keeps the local file list for one named update set in an XML file under a root folder.
 * Construction loads that file. When the file is missing or unreadable it creates an empty list
 * dated today and writes it; with no folder the list lives only in memory. The file wraps the list
 * in Os60 and Data elements, with the list element named after the set. CompareTo walks the set's
 * own entries and has each record its age against the same-named entry of another UpdateData.
 */
using System;
using System.IO;
using System.Xml;



namespace melleria.Update
{
    public class UpdateData : IComparable<UpdateData>
    {
        // /////////////////////////////////////////////////////////////////////////////////
        #region member

        private const string _BaseFileName = "Os60FileList";
        private const string _BaseExtenstion = ".xml";

        private string          _Name           = "";
        /// <summary>
        /// Built in Init as base name, then set name, then extension; a set named Core gives
        /// Os60FileListCore.xml.
        /// </summary>
        private string          _ConfigFileName = "";

        /// <summary>
        /// Null when constructed without a root folder. ReadXml then returns false, and WriteXml
        /// builds the document without saving it.
        /// </summary>
        private FileInfo        _ConfigFileInfo = null;
        private object          _Parent         = null;
        /// <summary>
        /// Not null after construction: every path through Init reads a list or creates an empty
        /// one, and a later failed ReadXml keeps the old list.
        /// </summary>
        private FileListData    _FileList       = null;

        private XmlHelper                       _XmlHelper  = new XmlHelper();
        /// <summary>
        /// One document shared by ReadXml and WriteXml; WriteXml clears it before rebuilding.
        /// </summary>
        private XmlDocument                     _xmlDoc     = new XmlDocument();

        #endregion
        // /////////////////////////////////////////////////////////////////////////////////
        #region Properties

        public string          Name         { get { return _Name;         } }
        public string          ConfigFileName      { get { return _ConfigFileName;     } }

        public FileInfo        ConfigFileInfo      { get { return _ConfigFileInfo;     } }

        public object              Parent          { get { return _Parent;             }   set { _Parent = value;  } }
        public FileListData        FileList        { get { return _FileList;           } }

        public int                 Count           { get {   if ( _FileList == null )   return 0;
                                                            return _FileList.Files.Count;
                                                    } }
        #endregion
        // /////////////////////////////////////////////////////////////////////////////////
        #region Methods public

        public bool   Remove ( string Key )     {   if ( _FileList == null )    return false;
                                                    // Removes by key from the live dictionary and
                                                    // returns false when the key is absent. Nothing is
                                                    // written to disk.
                                                    return _FileList.Files.Remove(Key);
                                                }


        /// <summary>
        /// Returns null rather than an empty array when there are no entries. Otherwise the array
        /// is a snapshot in dictionary order, and its entry objects are shared with the list.
        /// </summary>
        public FileEntryData[]   GetFileListArray ( )
        {   
            if ( _FileList == null )  return null;
            {
                int Count = _FileList.Files.Count;
                if ( Count == 0 ) return null;
                FileEntryData[] FileArray = new FileEntryData[Count];
                _FileList.Files.Values.CopyTo ( FileArray, 0 );
                return FileArray;
            }
        }


        #endregion
        // ///////////////////////////////////////////////////////////////
        #region constructor/destructor

        public  UpdateData  ( string Name, DirectoryInfo RootDir )
        {
            Init ( Name, RootDir, null );
        }

        public  UpdateData  ( string Name, DirectoryInfo RootDir, object Parent )
        {
            Init ( Name, RootDir, Parent );
        }

        #endregion
        // ///////////////////////////////////////////////////////////////
        #region Methods private

        private void Init  ( string Name, DirectoryInfo RootDir, object Parent )
        {
            _Name         = Name;
            _Parent       = Parent;

            _ConfigFileName = _BaseFileName + _Name + _BaseExtenstion;

            if ( RootDir != null )
            {
                // The path is the folder's string form, a backslash and the file name.
                _ConfigFileInfo = new FileInfo ( RootDir + "\\" + _ConfigFileName );
                if ( _ConfigFileInfo.Exists )
                {
                    // An existing file that cannot be read is overwritten with an empty list dated
                    // today. After a successful read, every entry's Path is set to the folder's
                    // full name, since the XML stores no paths.
                    if ( !ReadXml ( ) )
                    {
                        _FileList = new FileListData ( _Name, this );
                        WriteXml();
                    }
                    else
                        foreach ( FileEntryData FileData in _FileList.Files.Values )
                            FileData.Path = RootDir.FullName;
                }
                else
                {
                    _FileList = new FileListData ( _Name, this );
                    WriteXml();

                }
            }
            else
            {
                // Without a folder, nothing is read or written.
                _FileList = new FileListData ( _Name, this );
            }

        }

        /// <summary>
        /// Needs an Os60 root, a Data node under it and then a node named after the set; any
        /// exception while loading or walking gives false. Once that node is found, the list is
        /// replaced and true is returned even if FileListData rejects the node, which leaves an
        /// empty list with the 1/1/1 date.
        /// </summary>
        public bool ReadXml ()
        {
            if ( _ConfigFileInfo == null    )   return false;   
            if ( !_ConfigFileInfo.Exists    )   return false;

            try
            {
                _xmlDoc.Load ( _ConfigFileInfo.FullName );
                XmlNode xmlPNode = _xmlDoc.DocumentElement;
                if ( !xmlPNode.Name.Equals( "Os60" ) )
                    return false;

                XmlNode xmlData  =   _XmlHelper.GetNode ( xmlPNode , "Data" );
                if ( xmlData == null  ) return false;

                XmlNode xmlFiles = _XmlHelper.GetNode ( xmlData, _Name );
                if ( xmlFiles == null  ) return false;

                _FileList = new FileListData ( _Name, this, xmlFiles );

                return true;
            }
            catch ( System.Exception  ex )
            {
                string hlp = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The new nodes are built first and attached only after RemoveAll clears the old content,
        /// and the declaration goes before the root. Any exception, including one from Save, ends
        /// the method quietly.
        /// </summary>
        public void WriteXml ()
        {
            try
            {
                // create XML Dokument
                XmlDeclaration _xmlDeclaration   = _xmlDoc.CreateXmlDeclaration ( "1.0" , "utf-8", "yes" );
                XmlNode _xmlPNode = _xmlDoc.CreateElement ( "Os60" );
                XmlNode _xmlData  = _xmlDoc.CreateElement ( "Data" );
                XmlNode _xmlFiles = _FileList.WriteXml( _xmlDoc );
                _xmlData.AppendChild ( _xmlFiles );
                _xmlPNode.AppendChild( _xmlData  );

                _xmlDoc.RemoveAll ( );
                _xmlDoc.AppendChild ( _xmlPNode );
                _xmlDoc.InsertBefore ( _xmlDeclaration, _xmlPNode ); 

                if ( _ConfigFileInfo != null )
                    // store XML Dokument
                    _xmlDoc.Save ( _ConfigFileInfo.FullName );
            }
            catch ( System.Exception Ex )
            {
                string hlp = Ex.Message;
                return;
            }
        
        }


        #endregion
        // /////////////////////////////////////////////////////////////////////////////////////////
        #region Compare Methods

        public  int     CompareTo(UpdateData other)
        {
            // no other = newer data
            if ( other == null )
            {
                // Without another set, every own entry is compared with null, which marks it
                // IsYounger, and 1 is returned.
                foreach ( FileEntryData MyFileData  in  _FileList.Files.Values )
                    MyFileData.CompareTo(null);
                return 1;
            }

            foreach ( FileEntryData MyFileData  in  _FileList.Files.Values )
            {
                // Entries missing from the other set are compared with null and become IsYounger;
                // entries found only in the other set are not visited. The method returns 0
                // whatever the outcome, so results are read from each entry's AgeState.
                if ( !other.FileList.Exist(MyFileData.Name) )
                {
                    MyFileData.CompareTo(null);
                    continue;
                }
                FileEntryData OtherFileData = other.FileList.Files[MyFileData.Name];
                MyFileData.CompareTo(OtherFileData);
            }

            return 0;
        }

        #endregion
    }
}
