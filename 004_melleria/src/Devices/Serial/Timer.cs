/*
 * MyTimer wraps a System.Timers.Timer as a one-shot timer. Start enables it, and when the interval
 * elapses while OnTime has a subscriber, it disables itself before raising OnTime, so each Start
 * yields at most one callback. SerialDeviceStateEventArgs carries an eDeviceState to handlers of
 * device state changes.
 */
using System.Timers;
using melleria.PlugIn;

namespace melleria.Devices.Serial
{
    public class MyTimer
    {
        /// <summary>
        /// The timer owned by this instance; disposing the instance disposes only this timer.
        /// </summary>
        private System.Timers.Timer mTimer;
        private bool mDisposed;

        /// <summary>
        /// The getter rounds the double interval to the nearest int. The setter ignores zero and
        /// negative values and keeps the previous interval.
        /// </summary>
        public int Interval
        {
            get
            {
                int result = System.Convert.ToInt32(mTimer.Interval);
                return result;
            }
            set
            {
                if (value > 0)
                    mTimer.Interval = (double)value;
            }
        }

        public event System.EventHandler OnTime;

        public MyTimer()
        {
            // Starts disabled with a 500 ms interval, so nothing fires until Start is called.
            mTimer = new System.Timers.Timer(500);
            mTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            mTimer.Interval = 500;
            mTimer.Enabled = false;
        }

        ~MyTimer()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);

            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path stops and releases the inner timer and drops OnTime
        /// subscribers; the finalizer path just marks the instance disposed. The flag makes
        /// repeated calls harmless.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.mDisposed)
            {
                if (disposing)
                {
                    mTimer.Enabled = false;
                    mTimer.Close();
                    OnTime = null;
                    mTimer.Dispose();
                }

                this.mDisposed = true;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. With no subscriber the timer stays enabled and keeps
        /// elapsing at each interval.
        /// </summary>
        protected virtual void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            if (this.OnTime != null)
            {
                mTimer.Enabled = false;
                OnTime(source, e);
            }
        }

        public void Start()
        {
            if (!mTimer.Enabled)
            { mTimer.Enabled = true; }
        }

        public void Stop()
        {
            mTimer.Enabled = false;
        }
    }

    public class SerialDeviceStateEventArgs : System.EventArgs
    {
        private eDeviceState _State;
        public eDeviceState State
        {
            get
            {
                return this._State;
            }
        }

        public SerialDeviceStateEventArgs()
        {
        }

        public SerialDeviceStateEventArgs(eDeviceState State)
        {
            _State = State;
        }
    }
}
