/*
 * Streams one url into a caller's stream on a background thread and reports progress, the end or
 * an error through three optional delegates. DownloadAsync packs the url, stream, block size and
 * callbacks into a private Download object, keeps it for CancelAsync and runs its PerformDownload
 * on a new thread. The two threads share only that object's stop flag, which is guarded by its
 * lock. CheckConnection instead sends one request synchronously on the caller's thread.
 */
using System;
using System.Net;
using System.IO;
using System.Threading;

namespace melleria.DownloadTool
{

    /// <summary>
    /// Downloads one url into a stream on a thread of its own. Every transfer ends with exactly
    /// one DownloadEnd (also after CancelAsync, then with IsCancelAsync true) or one
    /// DownloadError. The callbacks run on the download thread.
    /// </summary>
    public class WebDownload : IDisposable
    {
        /// <summary>
        /// Both fields refer only to the most recent transfer, because DownloadAsync replaces them.
        /// </summary>
        private Thread downloadThread = null;
        private Download _Download = null;
		public WebDownload()
		{
		}

        /// <summary>
        /// Stays true until PerformDownload returns, which includes the last progress report and
        /// the end or error callback that run in its finally block.
        /// </summary>
        public bool IsBusy
        {
            get { return (downloadThread != null) && downloadThread.IsAlive; }
        }

        public delegate void DownloadProgress(
        DownloadState downloadState,
              long currentBytes,
              long totalBytes);

        public delegate void DownloadEnd(
        Stream destStream,
        bool IsCancelAsync);

        public delegate void DownloadError(
        String message);

        public enum DownloadState
        {
	        DownloadAbort = -1,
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

	
            /// <summary>
            /// _Mutex guards _StopThread, which Abort writes on the caller's thread and the
            /// download loop reads.
            /// </summary>
            object _Mutex = new object();
            bool _StopThread = false;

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
	
            /// <summary>
            /// The three On methods make every callback optional, because a null delegate is
            /// skipped.
            /// </summary>
            private void OnDownloadProgress(DownloadState downloadState, int currentBytes, long totalBytes)
            {
                if (DownloadProgress != null)
                {
                    DownloadProgress(downloadState, currentBytes, totalBytes);
                }
            }

            void OnDownloadEnd(Stream destStream, bool IsCancelAsync)
            {
                if (DownloadEnd != null)
                {
                    DownloadEnd(destStream, IsCancelAsync);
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
            /// Gives true when any response arrives and false on any exception. Only Url is used,
            /// so the outer CheckConnection can pass a null stream and a block size of 0.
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
                Exception error = null;

                try
                {
                    OnDownloadProgress(DownloadState.OpeningConnection, 0, 0);
                    request = WebRequest.Create(Url);
                    response = request.GetResponse();
                    // For an HTTP response without a length header this is -1, and the value is
                    // passed on as totalBytes unchanged.
                    totalBytes = response.ContentLength;
                    remoteStream = response.GetResponseStream();
                    byte[] arCurrentBytes = new byte[BlockSize];

	                // With BlockSize 4096 and a 10000-byte body, reads of 4096, 4096 and 1808
	                // bytes report 4096, 8192 and 10000. Read may also return fewer bytes than
	                // asked. The final Read returns 0, writes nothing and reports 10000 once more
	                // before the loop ends.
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
                                // Setting -1 ends the loop like an end of stream, but the block
                                // just read has already been written and reported.
                                bytesRead = -1;
                            }
                        }
                    }
                    while (bytesRead > 0);

                }
                catch (ThreadAbortException)
                {
                    // A thread abort is treated as a cancel, so the finally block reports
                    // DownloadAbort and DownloadEnd instead of an error.
                    lock (_Mutex)
                    {
                        _StopThread = true;
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    // Closing and the last progress report are wrapped so that a failure there
                    // cannot prevent the end or error callback below. After an error neither
                    // DataReady nor DownloadAbort is reported.
                    try
                    {
                        if (remoteStream != null)
                            remoteStream.Close();
                        if (response != null)
                            response.Close();
                        if (_StopThread)
                        {
                            OnDownloadProgress(DownloadState.DownloadAbort, totalBytesRead, totalBytes);
                        }
                        else if (error == null)
                        {
                            OnDownloadProgress(DownloadState.DataReady, totalBytesRead, totalBytes);
                        }
                    }
                    catch
                    {
                    }
	
                    // A cancelled transfer ends without error; a failed one reports only its error.
                    if (error == null || _StopThread)
                        OnDownloadEnd(DestStream, _StopThread);
                    else
                        OnDownloadError(error);
                }
            }

            /// <summary>
            /// Only sets the flag. The loop checks it after its current Read returns, so a blocked
            /// read delays the stop.
            /// </summary>
            public void Abort()
            {
                lock (_Mutex)
                {
                    _StopThread = true;
                }
            }

        } // end Download

        public bool CheckConnection(String url)
        {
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

            // A running transfer is not checked, so an earlier one keeps running but is out of
            // CancelAsync's reach. The method always returns true, and failures arrive only
            // through DownloadError.
            _Download = dl;
            downloadThread = new Thread(new ThreadStart(dl.PerformDownload));
            // A background thread does not keep the process alive, so a transfer still running at
            // application exit ends with it.
            downloadThread.IsBackground = true;
            downloadThread.Start();
            
            return true;
        }

        /// <summary>
        /// Does nothing before the first DownloadAsync. Afterwards it only requests the stop and
        /// does not wait, so DownloadEnd comes later on the download thread.
        /// </summary>
        public void CancelAsync()
        {
            if (_Download != null)
                _Download.Abort();
        }

        /// <summary>
        /// Requests the cancel but neither waits for the thread nor closes the destination stream,
        /// which stays the caller's to close after DownloadEnd hands it back.
        /// </summary>
        public void Dispose()
        {
            CancelAsync();
        }
	}
}
