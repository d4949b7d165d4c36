using System;

namespace melleria.Devices.Serial
{
    //----------------------------------------------------------------------------------
    /// <summary>
    /// Thread safe timer class that will generate a single timeout event on a specific timer object. 
    /// 
    /// Constructor, Open and Close methode
    /// 
    /// Via the TimeOut property the length of the Timer in millisec a defined
    /// 
    /// At the End of Millisec since the call of the open() methode the event
    /// OnTime is fired
    /// </summary>
    //----------------------------------------------------------------------------------
    public class MyTimer  : IDisposable
    {
		#region Members
        /// <summary>
        /// Created on the first Open and reused afterwards, so repeated Open calls restart the same
        /// timer instead of allocating a new one.
        /// </summary>
        System.Threading.Timer _Timer = null;
        public event EventHandler OnTime = null;
        /// <summary>
        /// -1 is the infinite due time for System.Threading.Timer, so until TimeOut is set to zero
        /// or more, Open arms nothing that ever fires.
        /// </summary>
        int _TimeOut = -1;
        object closelock = new object(); 
        bool disposedValue = false; 
      
        #endregion
        #region constructors
        /// <summary>
        /// Create instance of class Timer
        /// </summary>
        public MyTimer()
        {
          
        }
        #endregion

        #region private methods
        //----------------------------------------------------------------------------------
        /// <summary>
        /// Call back function for timer instance
        /// </summary>
        /// <param name="state"></param>
        //----------------------------------------------------------------------------------
        private void Callback(Object state)
        {
            // The callback runs on a thread pool thread, so OnTime handlers must not touch Windows
            // Forms controls directly.
            if (OnTime != null)
                OnTime(this, new EventArgs());
        }
        #endregion
        #region public properties
        //----------------------------------------------------------------------------------
        /// <summary>
        /// Get and set the timeout for the timer in millisecs
        /// </summary>
        //----------------------------------------------------------------------------------
        public Int32 TimeOut
        {
            get { return _TimeOut; }
            set
            {
                // A new value takes effect only on the next Open; a timer that is already running
                // keeps its old due time.
                if(_TimeOut != value)
                {
                    // Every negative value is stored as -1, for example -500 becomes -1, which
                    // keeps the value valid for Timer and means never fire.
                    if (value > -1)
                        _TimeOut = value;
                    else
                        _TimeOut = -1;
                }
               
            }
        }
        #endregion
        #region public methods 
        //----------------------------------------------------------------------------------
        /// <summary>
        /// Open the timer with a new timeout length,
        /// This function will open the timer regardless of whenther it has already been
        /// opened before.
        /// </summary>
        /// <returns></returns>
        //----------------------------------------------------------------------------------
        public bool Open()
        {
            try
            {
                if (_Timer == null)
                {
                    // Period -1 makes the timer one-shot: it fires once, _TimeOut milliseconds
                    // after this call.
                    _Timer = new System.Threading.Timer(new System.Threading.TimerCallback(Callback), null, _TimeOut, -1);
                }
                else
                {
                    // Change restarts the countdown from now, so calling Open again before the
                    // timeout pushes the event further out.
                    _Timer.Change(_TimeOut, -1);
                }
            }
            catch (Exception)
            {
            }
            // The result is true whether or not the timer was armed.
            return true;
        }
        //----------------------------------------------------------------------------------
        /// <summary>
        /// Close the timer by forcing it close a timeout occurred
        /// </summary>
        //----------------------------------------------------------------------------------
        public void Close()
        {
            if (_Timer != null)
            {
                // The lock only orders concurrent Close calls with each other; Open takes no lock.
                lock (closelock)
                {
                    try
                    {
                        // Both times -1 stop the timer without disposing it, so a later Open can
                        // start it again.
                        _Timer.Change(-1, -1);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        //----------------------------------------------------------------------------------
        /// <summary>
        /// dispose the object always called for idisposable interface
        /// </summary>
        /// <param name="disposing"></param>
        //----------------------------------------------------------------------------------
        protected virtual void Dispose(bool disposing)       
        {            
            if (!disposedValue)          
            {               
                // The timer is only released when called from Dispose(), not from a finalizer
                // path.
                if (disposing)               
                {                   
                    try                    
                    {                       
                        if (_Timer != null)
                            _Timer.Dispose();
                    }                   
                    finally                   
                    {                       
                        // Setting the field to null means a later Open would create a fresh timer.
                        _Timer = null;                    
                    }                
                }           
            }          
            // The flag is set even when disposing is false, so a later Dispose(true) would skip
            // releasing the timer.
            disposedValue = true;
        }
        //----------------------------------------------------------------------------------
        /// <summary>
        /// Dispose all ressources variables
        /// </summary>
        //----------------------------------------------------------------------------------
        public void Dispose()
        {
            // call it with the dispose-flag set
            Dispose(true);
        }
        
        #endregion
    }
}
