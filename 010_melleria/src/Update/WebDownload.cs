/*
 * Streams a URL's content into a caller-supplied Stream block by block. The public methods wrap
 * their arguments in a private Download object whose PerformDownload does the work. DownloadAsync
 * runs it on a new thread and returns at once, while CheckConnection only issues one request and
 * reports whether it succeeded. Progress, end and error are delivered through the three delegate
 * types, and the end delegate fires after every transfer, whether it succeeded, failed or was
 * stopped.
 */
using System;
using System.Net;
using System.IO;
using System.Threading;

namespace melleria.Update
{

    public class WebDownload
    {
        /// <summary>
        /// Static, so one slot is shared by every WebDownload, and each DownloadAsync overwrites it
        /// with the newest thread.
        /// </summary>
        private static Thread downloadThread = null;
        private bool _IsAsyncDownloading = false;
		public WebDownload()
		{
		}

        public bool IsAsyncDownloading
        {
            get { return _IsAsyncDownloading; }
        }

        public delegate void DownloadProgress(
        DownloadState downloadState,
              long currentBytes,
              long totalBytes);

        public delegate void DownloadEnd(
        Stream destStream);

        public delegate void DownloadError(
        String message);

        /// <summary>
        /// UserAbort is -1 and the other values count up from it: OpeningConnection 0, ReadingData
        /// 1, DataReady 2.
        /// </summary>
        public enum DownloadState
        {
	        UserAbort = -1,
	        OpeningConnection,
	        ReadingData,
	        DataReady
        }

        private class Download
        {
	        public String Url;
	        public int BlockSize;
            public Stream DestStream;
            public DownloadProgress DownloadProgress = null;
            public DownloadEnd DownloadEnd = null;
            public DownloadError DownloadError = null;

	
            object _Mutex = new object();
            /// <summary>
            /// Starts true, is set false when PerformDownload begins, and is set true again by
            /// Abort or a thread abort. Both the read loop and the final state report look at it.
            /// </summary>
            bool _StopThread = true;

            public Download(String url, 
            Stream destStream,
            int blockSize, 
            DownloadProgress downloadProgress, 
            DownloadEnd downloadEnd,
            DownloadError DownloadError
            
            )
            {
		        Url = url;
		        BlockSize = blockSize;
		        DownloadProgress = downloadProgress;
		        DownloadEnd = downloadEnd;
                DestStream = destStream;
                this.DownloadError = DownloadError;
	        }
	
            private void OnDownloadProgress(DownloadState downloadState, int currentBytes, long totalBytes)
            {
                if (DownloadProgress != null)
                {
                    DownloadProgress(downloadState, currentBytes, totalBytes);
                }
            }

            void OnDownloadEnd(Stream destStream)
            {
                if (DownloadEnd != null)
                {
                    DownloadEnd(destStream);
                }
            }

            void OnDownloadError(Exception ex)
            {
                if (DownloadError != null)
                {
                    DownloadError(ex.Message);
                }
            }


            /// <summary>
            /// Any exception, for example an unreachable host or an HTTP error status raised as
            /// WebException, yields false. On success the response is closed so the connection is
            /// released.
            /// </summary>
            public bool CheckConnection()
            {
                try
                {
                    WebRequest request = null;
                    WebResponse response = null;
                    request = WebRequest.Create(Url);
                    response = request.GetResponse();
                    response.Close();
                    return (true);
                }
                catch
                {
                }
                return (false);
            }



            public void PerformDownload()
            {
                WebRequest request = null;
                WebResponse response = null;
                Stream remoteStream = null;
                int bytesRead = 0; 
                int totalBytesRead = 0;
                long totalBytes = 0;
                bool failed = false;

                try
                {
                    // Clearing the stop flag first lets the loop see an Abort that arrives during
                    // the transfer.
                    lock (_Mutex)
                    {
                        _StopThread = false;
                    }
                    OnDownloadProgress(DownloadState.OpeningConnection, 0, 0);
                    request = WebRequest.Create(Url);
                    response = request.GetResponse();
                    // ContentLength is -1 when the server sends no length, so totalBytes in
                    // progress reports can be -1.
                    totalBytes = response.ContentLength;
                    remoteStream = response.GetResponseStream();
                    byte[] arCurrentBytes = new byte[BlockSize];

	                // Each pass reads up to BlockSize bytes and reports the running total. The
	                // loop ends when Read returns 0, or when Abort forces bytesRead to -1 after
	                // the current block. With 2500 bytes, a 1024-byte block and full reads, the
	                // reports show 1024, 2048, 2500 and a last 2500 for the empty read.
	                do
                    {
                        bytesRead = remoteStream.Read(arCurrentBytes, 0, BlockSize);
                        totalBytesRead += bytesRead;
                        DestStream.Write(arCurrentBytes, 0, bytesRead);
                        OnDownloadProgress(DownloadState.ReadingData, totalBytesRead, totalBytes);
                        lock (_Mutex)
                        {
                            if (_StopThread)
                            {
                                bytesRead = -1;
                            }
                        }
                    }
                    while (bytesRead > 0);

                }
                catch (ThreadAbortException)
                {
                    // A thread abort is treated as a user stop, so the finally block reports
                    // UserAbort instead of DataReady.
                    lock (_Mutex)
                    {
                        _StopThread = true;
                    }
                }
                catch (Exception ex)
                {
                    // Marks the failure so the finally block reports neither UserAbort nor
                    // DataReady.
                    failed = true;
                    OnDownloadError(ex);
                }
                finally
                {
                    try
                    {
                        // Exceptions raised while closing or reporting are swallowed so that
                        // OnDownloadEnd below still runs.
                        if (remoteStream != null)
                            remoteStream.Close();
                        if (response != null)
                            response.Close();
                        if (_StopThread)
                        {
                            OnDownloadProgress(DownloadState.UserAbort, totalBytesRead, totalBytes);
                        }
                        else if (!failed)
                        {
                            OnDownloadProgress(DownloadState.DataReady, totalBytesRead, totalBytes);
                        }
                    }
                    catch
                    {
                    }
	
	                // Runs after success, error and abort alike, so callers always get an end
	                // signal. After an error it follows the error callback.
	                OnDownloadEnd(DestStream);
                }
            }

            /// <summary>
            /// Only sets the flag, and the loop notices it after the block it is currently reading.
            /// </summary>
            public void Abort()
            {
                lock (_Mutex)
                {
                    _StopThread = true;
                }
            }

        } // end Download

        bool GetResponse(WebRequest request, out WebResponse response)
        {
            try
            {
                response = request.GetResponse();
                return true;
                
            }
            catch
            {
             
            }
            response = null;
            return false;
        }

        /// <summary>
        /// Runs the whole transfer on the calling thread, so it returns only after the end callback
        /// has fired.
        /// </summary>
        void DownloadSync(String url,
                    Stream destStream,
                    int blockSize,
                    DownloadProgress downloadProgress,
                    DownloadEnd downloadEnd,
                    DownloadError downloadError)
        {
            Download dl = new Download(url, destStream, blockSize, downloadProgress, downloadEnd, downloadError);
            dl.PerformDownload();
        }

        public bool CheckConnection(String url)
        {
            // CheckConnection uses only the URL, so the stream, block size and callbacks are
            // passed as null and 0.
            Download dl = new Download(url, null, 0, null, null, null);
            return (dl.CheckConnection());
        }

        
        public bool DownloadAsync(String url,
                     Stream destStream,
                     int blockSize,
                     DownloadProgress downloadProgress,
                     DownloadEnd downloadEnd,
                     DownloadError downloadError)

        {
            Download dl = new Download(url, 
            destStream, 
            blockSize, 
            downloadProgress, 
            downloadEnd,
            downloadError);

            // The thread is started and the method returns true immediately, after which all
            // transfer callbacks run on that thread.
            downloadThread = new Thread(new ThreadStart(dl.PerformDownload));
            downloadThread.Start();
            
            return true;
        }
	}
}
