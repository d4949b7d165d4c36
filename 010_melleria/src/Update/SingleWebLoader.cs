/*
 * Downloads one URL into one local file path. DownloadAsync creates or truncates the target file,
 * then hands it with a 1024-byte block size to a new WebDownload that runs on a background thread.
 * WebDownload's progress, end and error callbacks come back through the private On methods, which
 * forward them to the delegates given at construction. Errors met before the thread starts are
 * reported through the same error delegate.
 */
using System;
using System.IO;

namespace melleria.Update
{
    class SingleWebLoader
    {
        private String _Url = "";
        private String _FileName = "";
        private FileStream _DownloadStream = null;

        private WebDownload.DownloadProgress _DownloadProgress = null;
        private WebDownload.DownloadEnd _DownloadEnd = null;
        private WebDownload.DownloadError _DownloadError = null;


        public String SourceUrl
        {
            get
            {
                return _Url;
            }
        }

        public String DestinationFile
        {
            get
            {
                return _FileName;
            }
        }
        

        private void OnDownloadProgress(WebDownload.DownloadState downloadState, long currentBytes, long totalBytes)
        {
            if (_DownloadProgress != null)
            {
                _DownloadProgress(downloadState, currentBytes, totalBytes);
            }
        }

        /// <summary>
        /// The file is closed before forwarding, so it is complete and released when the end
        /// delegate runs, and the delegate receives the already closed stream. This runs on the
        /// download thread, and it also runs after a failed or aborted transfer.
        /// </summary>
        private void OnDownloadEnd(Stream destStream)
        {
            destStream.Close();
            if (_DownloadEnd != null)
            {
                _DownloadEnd(destStream);
            }
        }

        private void OnDownloadError(String Message)
        {
            if (_DownloadError != null)
            {
                _DownloadError(Message);
            }
        }

        /// <summary>
        /// Leaves the URL and file path empty, so a later DownloadAsync fails to create the file,
        /// reports the exception message and returns false.
        /// </summary>
        public SingleWebLoader()
        {

        }

        public SingleWebLoader(String Url, String DestinationFile,
            WebDownload.DownloadProgress DownloadProgress, 
            WebDownload.DownloadEnd DownloadEnd, 
            WebDownload.DownloadError DownloadError)
        {
            Init(Url, DestinationFile, DownloadProgress, DownloadEnd, DownloadError);
        }

        private void Init(String Url, String DestinationFile,
        WebDownload.DownloadProgress DownloadProgress, 
        WebDownload.DownloadEnd DownloadEnd, 
        WebDownload.DownloadError DownloadError)
        {
            _Url = Url;
            _FileName = DestinationFile;
            _DownloadProgress = DownloadProgress;
            _DownloadEnd = DownloadEnd;
            _DownloadError = DownloadError;
        }


        private bool BuildDownloadStream()
        {
            _DownloadStream = null;

            try
            {
                // FileMode.Create overwrites an existing file of the same name and discards its
                // old contents.
                _DownloadStream = new FileStream(_FileName, FileMode.Create, FileAccess.Write);
                return true;
            }
            catch (Exception ex)
            {
                OnDownloadError(ex.Message);

                try
                {
                    _DownloadStream.Close();
                }
                catch
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Uses a throwaway WebDownload for a live request and returns false on any failure.
        /// </summary>
        public bool CheckConnection()
        {
            WebDownload wd = new WebDownload();
            return (wd.CheckConnection(_Url));
        }

        /// <summary>
        /// False means the file could not be created or starting the transfer threw, and in both
        /// cases the error delegate has already been told. True means only that the transfer began.
        /// </summary>
        public bool DownloadAsync()
        {

            if (!BuildDownloadStream())
            {
                return (false);
            }

            try
            {
                WebDownload wd = new WebDownload();
                wd.DownloadAsync(_Url, _DownloadStream, 1024,
                new WebDownload.DownloadProgress(OnDownloadProgress), new WebDownload.DownloadEnd(OnDownloadEnd), new WebDownload.DownloadError(OnDownloadError));
                return true;
            }
            catch (Exception ex)
            {
                OnDownloadError(ex.Message);
                return false;
            }

        }


        /// <summary>
        /// Carries out the same steps as the parameterless overload.
        /// </summary>
        public bool DownloadAsync(string CmdLine)
        {
            if (!BuildDownloadStream())
            {
                return (false);
            }

            try
            {
                WebDownload wd = new WebDownload();
                wd.DownloadAsync(_Url, _DownloadStream, 1024,
                new WebDownload.DownloadProgress(OnDownloadProgress), new WebDownload.DownloadEnd(OnDownloadEnd), new WebDownload.DownloadError(OnDownloadError));
                return true;
            }
            catch (Exception ex)
            {
                OnDownloadError(ex.Message);
                return false;
            }

        }
    }
}
