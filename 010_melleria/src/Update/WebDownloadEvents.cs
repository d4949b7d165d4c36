/*
 * Carries download progress as event arguments and re-raises download notifications to
 * subscribers. DownLoadProgressArgs packages a state with current and total byte counts.
 * WebDownloadEvents has one public On method per notification, matching the handler signatures of
 * WebLoaderFile's events. It can therefore be attached there and forward each call, with the
 * original sender and arguments, to its own events.
 */
using System;
using System.IO;

namespace melleria.Update
{
    public delegate void DownLoadProgressEventHandler(object sender, DownLoadProgressArgs e);

    public class DownLoadProgressArgs : EventArgs
    {
        private long _CurrentBytes = 0;
        private long _TotalBytes = 0;
        private WebDownload.DownloadState _DownloadState = WebDownload.DownloadState.OpeningConnection;

        /// <summary>
        /// A default instance reports 0 of 0 bytes in the OpeningConnection state.
        /// </summary>
        public DownLoadProgressArgs()
        {

        }

        public DownLoadProgressArgs(
        WebDownload.DownloadState DownloadState,
                 long CurrentBytes,
                 long TotalBytes
                 )
        {
            _CurrentBytes = CurrentBytes;
            _TotalBytes = TotalBytes;
            _DownloadState = DownloadState;
        }

        public long CurrentBytes
        {
             get
             {
	            return _CurrentBytes;
             }
        }

        public long TotalBytes
        {
            get
            {
	            return _TotalBytes; 
            }
        }

        public WebDownload.DownloadState DownloadState
        {
            get
            {
	            return _DownloadState;
            }
        }
    }

    public class WebDownloadEvents
    {
        private String _Name = "";

        public string Name
        {
            get { return _Name; }
        }


	    private EventHandler<EventArgs> _DownloadEnd = null;

	    /// <summary>
	    /// Eventhandler wird vom Programm deklariert       <br></br>
	    /// Beim Eintreten dieses Ereignises wird die       <br></br>
        /// entsprechende Methode des betreffenden          <br></br>
        /// WebDownloadEvents-Objektes aufgerufen           <br></br>
	    /// </summary>
        public event EventHandler<EventArgs> DownloadEnd
        {
            // Adding null replaces the whole invocation list with null, which removes every
            // handler added before. Any other handler is appended, and duplicates are kept and
            // invoked once per addition.
            add
            {
                if (value == null)
                {
                    _DownloadEnd = value;
                }
                else
                    _DownloadEnd += value;
            }
            remove
            {
                // Removing a handler that was never added leaves the list unchanged.
                _DownloadEnd -= value;
            }
        }

        /// <summary>
        /// Does nothing when there are no subscribers. Otherwise it calls them on the thread that
        /// raised the notification, which for a transfer end is the download thread.
        /// </summary>
        public void OnDownloadEnd(object sender, EventArgs e)
        {
            if (_DownloadEnd != null)
            {
                _DownloadEnd(sender, e);
            }
        }

	    private EventHandler<ErrorEventArgs> _DownloadError = null;

	    /// <summary>
	    /// Eventhandler wird vom Programm deklariert       <br></br>
	    /// Beim Eintreten dieses Ereignises wird die       <br></br>
        /// entsprechende Methode des betreffenden          <br></br>
        /// WebDownloadEvents-Objektes aufgerufen           <br></br>
	    /// </summary>
        public event EventHandler<ErrorEventArgs> DownloadError
        {
            // The same rule as DownloadEnd applies: adding null clears every earlier handler.
            add
            {
                if (value == null)
                {
                    _DownloadError = value;
                }
                else
                    _DownloadError += value;
            }
            remove
            {
                _DownloadError -= value;
            }
        }

        /// <summary>
        /// Forwards only when there are subscribers. Errors raised before the transfer thread
        /// starts arrive on the caller's thread, and later ones arrive on the download thread.
        /// </summary>
        public void OnDownloadError(object sender, ErrorEventArgs e)
        {
            if (_DownloadError != null)
            {
                _DownloadError(sender, e);
            }
        }

	    private EventHandler<DownLoadProgressArgs> _DownLoadProgress = null;

	    /// <summary>
	    /// Eventhandler wird vom Programm deklariert       <br></br>
	    /// Beim Eintreten dieses Ereignises wird die       <br></br>
        /// entsprechende Methode des betreffenden          <br></br>
        /// WebDownloadEvents-Objektes aufgerufen           <br></br>
	    /// </summary>
        public event EventHandler<DownLoadProgressArgs> DownLoadProgress
        {
            // Adding null here also clears every earlier handler.
            add
            {
                if (value == null)
                {
                    _DownLoadProgress = value;
                }
                else
                    _DownLoadProgress += value;
            }
            remove
            {
                _DownLoadProgress -= value;
            }
        }

        /// <summary>
        /// Called once per block read, plus the opening and final state reports. Subscribers run
        /// between reads, so a slow handler slows the transfer.
        /// </summary>
        public void OnDownLoadProgress(object sender, DownLoadProgressArgs e)
        {
            if (_DownLoadProgress != null)
            {
                _DownLoadProgress(sender, e);
            }
        }


        public WebDownloadEvents(String Name)
        {
	        _Name = Name;
        }


        /// <summary>
        /// Any of the three handlers may be null, which simply starts that event with no
        /// subscribers.
        /// </summary>
        public WebDownloadEvents(
        String Name,
        EventHandler<DownLoadProgressArgs> DownLoadProgress,
        EventHandler<EventArgs> DownloadEnd,
        EventHandler<ErrorEventArgs> DownloadError
        )
        {
	        _Name = Name;
	        _DownLoadProgress = DownLoadProgress;
	        _DownloadEnd = DownloadEnd;
	        _DownloadError = DownloadError;
        }

        /// <summary>
        /// Drops every subscriber of all three events at once.
        /// </summary>
        public void ClearEvents()
        {
	        _DownLoadProgress = null;
	        _DownloadEnd = null;
	        _DownloadError = null;
        }
    }
}
