/*
 * Describes the published file list of one named update set. From a base URL, or from the URL of
 * the list file itself, it derives the file's URL and the folder URL. Given a download folder, it
 * also derives the local path the list is read from and creates a WebLoaderFile for the list URL.
 * ReadXml parses that local copy into a FileListDataWeb, which hands the root URL and folder to
 * its entries. The CompareTo overloads pair web entries with local FileEntryData objects by name
 * and leave the age check to the web entries.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace melleria.Update
{
    public class UpdateDataWeb : IComparable<UpdateData>
    {
        // /////////////////////////////////////////////////////////////////////////////////
        #region member

        private const string _BaseFileName = "Os60FileList";
        private const string _BaseExtenstion = ".xml";

        private string                  _Name                   = "";
        private object                  _Parent                 = null;
        /// <summary>
        /// Not null after construction: Init creates an empty list, and ReadXml replaces it only on
        /// success.
        /// </summary>
        private FileListDataWeb         _FileList               = null;
        private object                  _Tag                    = null;

        private string                  _ConfigFileName         = "";
        private Uri                     _ConfigFileUrl          = null;
        private Uri                     _RootUrl                = null;
        /// <summary>
        /// Local copy of the list file inside the download folder. It is null without a folder,
        /// which makes ReadXml return false.
        /// </summary>
        private FileInfo                _ConfigFileInfo         = null;
        private DirectoryInfo           _DownloadDir            = null;
        /// <summary>
        /// Created only when the constructor receives a download folder; while it is null,
        /// CheckConnection and Download return false.
        /// </summary>
        private WebLoaderFile           _WebFileDownload        = null;
        private WebDownloadEvents       _DownloadEvents         = null;


        private XmlHelper               _XmlHelper              = new XmlHelper();
        private XmlDocument             _xmlDoc                 = new XmlDocument();
        #endregion
        // /////////////////////////////////////////////////////////////////////////////////
        #region Properties

        public  string                  Name            {   get {   return _Name;           }   }

        public object                   Parent          { get { return _Parent;             }   set { _Parent = value;  } }
        public FileListDataWeb          FileList        { get { return _FileList;           } }

        public object                   Tag             { get { return _Tag;            }   set { _Tag = value;     } }

        /// <summary>
        /// Null when there are no entries; otherwise a snapshot array in dictionary order that
        /// shares the entry objects.
        /// </summary>
        public FileEntryDataWeb[]       GetFileListArray()
        {   if ( _FileList == null )  return null;

            if ( _FileList == null )  return null;
            {
                int Count = _FileList.Files.Count;
                if ( Count == 0 ) return null;
                FileEntryDataWeb[] FileArray = new FileEntryDataWeb[Count];
                _FileList.Files.Values.CopyTo ( FileArray, 0 );
                return FileArray;
            }
        }

        public  string              ConfigFileName      {   get {   return _ConfigFileName;     }   }
        public  Uri                 ConfigFileUrl       {   get {   return _ConfigFileUrl;      }   }
        public  Uri                 RootUrl             {   get {   return _RootUrl;            }   }
        /// <summary>
        /// Updates the root on the list and on all its entries, then rebuilds the list file URL
        /// from it. A root that does not yield a valid URL leaves ConfigFileUrl null.
        /// </summary>
        public  void                SetConfigFileRootUrl(Uri Root)
        {   _RootUrl = Root;
            _FileList.SetRootUrl(Root);
            _ConfigFileUrl = SetConfigFileUrl(Root, _ConfigFileName);
        }

        /// <summary>
        /// Joins the root's string form, a slash and the list file name. If the result is not a
        /// valid absolute URI, the Uri constructor throws and null is returned.
        /// </summary>
        private Uri SetConfigFileUrl ( Uri Root, string FileName )
        {
            try
            {
                return new Uri ( Root + "/" + _ConfigFileName );
            }
            catch
            {
                return null;
            }
        }

        public DirectoryInfo        DownloadDir
        {   get { return _DownloadDir;  }
            // Changing the folder updates only the local list path. The downloader made in Init,
            // and the folder held by the list and its entries, stay as they were.
            set 
            {   _DownloadDir = value;
                if ( _DownloadDir != null )
                    _ConfigFileInfo = new FileInfo ( _DownloadDir + "\\" + _ConfigFileName );
            }
        }

        public  WebDownloadEvents   DownloadEvents      {   get {   return _DownloadEvents; }   }

        public bool                 CheckConnection ( )
        {   if ( _WebFileDownload == null ) return false;
            return  _WebFileDownload.CheckConnection();
        }
        /// <summary>
        /// Needs a downloader and an existing download folder. True means only that the loader's
        /// Download was called; its outcome arrives through DownloadEvents.
        /// </summary>
        public bool                 Download ( )
        {   if ( _WebFileDownload == null ) return false;
            if ( _DownloadDir == null  )    return false;
            if ( !_DownloadDir.Exists )     return false;
            _WebFileDownload.Download();
            return true;
        }

        #endregion
        // ///////////////////////////////////////////////////////////////
        #region constructor/destructor

        public UpdateDataWeb  ( string Name, Uri RootFile )
        {
            Init ( Name, RootFile, null, null );
        }

        public UpdateDataWeb  ( string Name, Uri RootFile, object Parent )
        {
            Init ( Name, RootFile, Parent, null );
        }

        public UpdateDataWeb  ( string Name, Uri RootFile, object Parent, DirectoryInfo DownloadDir )
        {
            Init ( Name, RootFile, Parent, DownloadDir );
        }

        #endregion
        // ///////////////////////////////////////////////////////////////
        #region Methods private

        private void Init  ( string Name, Uri RootFile, object Parent, DirectoryInfo DownloadDir)
        {
            _Name           = Name;
            _Parent         = Parent;

            _ConfigFileName = _BaseFileName + _Name + _BaseExtenstion;
            // A URL that already ends with the list file name is taken as the file's URL, and the
            // root becomes its folder. Otherwise the URL is taken as the root and the file name is
            // appended.
            if ( RootFile.AbsolutePath.EndsWith ( _ConfigFileName ) )
            {
                _ConfigFileUrl = new Uri ( RootFile.AbsoluteUri );
                _RootUrl = GetRootUri ( RootFile, _ConfigFileName );
            }
            else
            {
                _ConfigFileUrl = SetConfigFileUrl( RootFile, _ConfigFileName );
                _RootUrl = new Uri ( RootFile.AbsoluteUri );                
            }

            // A fresh empty list, replaced once ReadXml succeeds.
            _FileList       = new FileListDataWeb ( _Name, this );

            _DownloadDir    = DownloadDir;
            // Without a folder, the object still reports URLs but has no local path and no
            // downloader.
            if ( _DownloadDir != null )
            {
                _ConfigFileInfo = new FileInfo ( _DownloadDir + "\\" + _ConfigFileName );
                _FileList.SetRootUrl(_RootUrl);
                _WebFileDownload = new WebLoaderFile ( _ConfigFileName, _ConfigFileUrl.AbsoluteUri, _DownloadDir );
                _DownloadEvents = new WebDownloadEvents(_ConfigFileName);
                // The loader's progress, end and error events go to handlers on the
                // WebDownloadEvents object, which callers reach through DownloadEvents.
                _WebFileDownload.DownLoadProgress += new DownLoadProgressEventHandler(_DownloadEvents.OnDownLoadProgress);
                _WebFileDownload.DownloadEnd += new EventHandler(_DownloadEvents.OnDownloadEnd);
                _WebFileDownload.DownloadError += new ErrorEventHandler(_DownloadEvents.OnDownloadError);
            }
        }


        /// <summary>
        /// For a URL ending in the file name, it rebuilds scheme and authority and appends every
        /// path segment but the last. Segments "/", "a/", "b/" and the file name give a URL ending
        /// in /a/b/, and query and fragment are dropped. A URL not ending in the name gives its
        /// scheme, authority and path unchanged.
        /// </summary>
        private Uri GetRootUri ( Uri url, string filename )
        {
            if ( url.AbsolutePath.EndsWith ( filename ) )
            {
                string pathUrl = url.Scheme + "://" + url.Authority;

                for ( int i = 0; i < url.Segments.Length - 1; i++ )
                    pathUrl += url.Segments[i];

                return new Uri ( pathUrl );
            }

            return new Uri(url.Scheme + "://" + url.Authority + url.AbsolutePath);
        }

        /// <summary>
        /// Reads the local copy only; it does not download. Only XML parse errors are caught below,
        /// so other failures inside Load, such as I/O errors, reach the caller.
        /// </summary>
        public bool ReadXml ()
        {
            if ( _ConfigFileInfo == null    )   return false;   
            if ( !_ConfigFileInfo.Exists    )   return false;

            // Load throws on a missing file; a broken one makes the read return false.
            try
            {
                _xmlDoc.Load ( _ConfigFileInfo.FullName );
            }
            catch ( XmlException )
            {
                return false;
            }
            XmlNode xmlPNode = null;
            try
            {
                xmlPNode = _xmlDoc.DocumentElement;
            }
            catch ( System.Exception Ex )
            {
                string help = Ex.Message;
            }

            if ( !xmlPNode.Name.Equals( "Os60" ) )
                return false;

            XmlNode xmlData  =   _XmlHelper.GetNode ( xmlPNode , "Data" );
            if ( xmlData == null  ) 
                return false;

            XmlNode xmlFiles = _XmlHelper.GetNode ( xmlData, _Name );
            if ( xmlFiles == null  ) 
                return false;

            // The list is rebuilt with the current folder and root, so each entry gets them.
            // Entries of the previous list are dropped, and true is returned even if the list
            // rejects the node's date.
            _FileList = new FileListDataWeb ( _Name, this, xmlFiles, _DownloadDir, _RootUrl );

            return true;
        }
        #endregion
        // /////////////////////////////////////////////////////////////////////////////////////////
        #region Compare Methods

        public  int     CompareTo(UpdateData other)
        {
            // no other = newer data
            if ( other == null )
            {
                // With no local set, each web entry's CompareTo receives null, and 1 is returned.
                foreach ( FileEntryDataWeb MyFileData  in  _FileList.Files.Values )
                    MyFileData.CompareTo(null);
                return 1;
            }

            foreach ( FileEntryDataWeb MyFileData  in  _FileList.Files.Values )
            {
                // Web entries without a local counterpart are compared with null; local entries
                // absent from the web list are not visited. The method returns 0 regardless, and
                // the results stay on the web entries.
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

        /// <summary>
        /// Looks up the web entry with the local entry's name and returns that entry's comparison.
        /// It gives 1 when the local entry is null or the web list has no such name.
        /// </summary>
        public  int     CompareTo(FileEntryData other)
        {
            if ( other == null )
            {
                return 1;
            }

            if ( !_FileList.Files.ContainsKey( other.Name ) )
            {
                return 1;
            }

            FileEntryDataWeb MyFileData = _FileList.Files[other.Name];
            return MyFileData.CompareTo(other);
        }

        #endregion


    }
}
