/*
 * Downloads one named file from a base URL into a local directory. Init derives the full URL and
 * the local target path, then creates a SingleWebLoader whose raw callbacks come back to the
 * private On methods. Those methods turn the callbacks into standard .NET events with this object
 * as sender. Download starts the transfer in the background.
 */
using System;
using System.IO;

namespace melleria.Update
{
    class WebLoaderFile
    {
        private String _FileName = "";
        private String _Url = "";
        private DirectoryInfo _DownloadDir = null;
        private SingleWebLoader _WebLoader = null;


        public event DownLoadProgressEventHandler DownLoadProgress = null;
        public event EventHandler DownloadEnd = null;
        public event ErrorEventHandler DownloadError = null;

        public string FileName
        {
            get { return _FileName; }
        }

        public string Url
        {
            get
            {
                return _Url;
            }
        }


        public DirectoryInfo DownloadDir
        {
            get { return _DownloadDir; }
        }

        private void OnDownloadProgress(WebDownload.DownloadState downloadState, long currentBytes, long totalBytes)
        {
            if (DownLoadProgress != null)
            {
                DownLoadProgress(this, new DownLoadProgressArgs(downloadState, currentBytes, totalBytes));
            }
        }

        private void OnDownloadEnd(Stream destStream)
        {
            if (DownloadEnd != null)
            {
                // The stream is not passed on, and subscribers receive an empty EventArgs.
                DownloadEnd(this, new EventArgs());
            }
        }

        private void OnDownloadError(String Message)
        {
            if (DownloadError != null)
            {
                // The message text is wrapped in a new Exception so it fits ErrorEventArgs, and
                // the original exception type is not kept.
                DownloadError(this, new ErrorEventArgs(new Exception(Message)));
            }
        }

        public WebLoaderFile() 
        {
        }

        public WebLoaderFile(string FileName, String Url, DirectoryInfo DownloadDir)
        {
            Init(FileName, Url, DownloadDir);
        }

        private void Init(string FileName, String Url, DirectoryInfo DownloadDir)
        {
            _FileName = FileName;
            // A URL that already ends in the file name is used as is. Otherwise the name is
            // appended after a slash, for example base dir and file a.zip give dir/a.zip.
            if (Url.EndsWith(_FileName))
            {
                _Url = Url;
            }
            else
            {
                _Url = Url + "/" + _FileName;
            }

            _DownloadDir = DownloadDir;
            // The target is the directory's full name, a backslash and the file name, so
            // DownloadDir must be non-null here.
            String DestinationFile = _DownloadDir.FullName + "\\" + _FileName;
            _WebLoader = new SingleWebLoader(_Url, DestinationFile, 
            new WebDownload.DownloadProgress(OnDownloadProgress),
            new WebDownload.DownloadEnd(OnDownloadEnd),
            new WebDownload.DownloadError(OnDownloadError)
            );
        }

        public bool CheckConnection() 
        {
            return (_WebLoader.CheckConnection());
        }

        public void Download() 
        {
            // Does nothing on an instance made with the parameterless constructor, which has no
            // loader.
            if (_WebLoader != null)
            {
                _WebLoader.DownloadAsync();
            }
        }

        public void Download(string CmdLine) 
        {
            if (_WebLoader != null)
            {
                _WebLoader.DownloadAsync();
            }
        }
    }
}
