using System;

namespace melleria
{
    /// <summary>
    /// Provides methods to query times and format date-time values.
    /// </summary>
    public class TimeStamp
    {
        DateTime _StartTime;
        DateTime _EndTime;
        DateTime _logTime;
        DateTime _DateTimeNow;

        /// <summary>
        /// These stay empty until a Set method runs; LogTimeShort and LogTimeDifference are filled
        /// only by SetEndTime.
        /// </summary>
        string _LogTime = "";
        string _LogTimeShort = "";
        string _LogTimeDifference = "";
        string _Value = "";

        /// <summary>
        /// "z" is the UTC offset in hours, e.g. "+2"; the short format ends at milliseconds, the
        /// long one at microseconds.
        /// </summary>
        string _FormatShort = @"z-yyyy.MM.dd-HH:mm:ss.fff";
        string _Format = @"z-yyyy.MM.dd-HH:mm:ss.ffffff";
        string _TimeSpanFormat = @"hh\:mm\:ss\.ffffff";


        /// <summary>
        /// Gets the starttime of a capture or request.
        /// Is equal to the _EndTime, before the _EndTime is set.
        /// </summary>
        public DateTime StartTime { get { return _StartTime; } }

        /// <summary>
        /// Sets the StartTime to the current DateTime.
        /// Sets also the EndTime to the current DateTime.
        /// </summary>
        public void SetStartTime()
        {
            // Start and end are made equal so EndTime has a defined value before SetEndTime, and
            // LogTime already holds the start.
            _StartTime = DateTime.Now;
            _EndTime = _StartTime;
            _LogTime = _StartTime.ToString(_Format);
        }

        public void SetStartTime(DateTime StartTime)
        {
            _StartTime = StartTime;
            _EndTime = _StartTime;
            _LogTime = _StartTime.ToString(_Format);
        }


        /// <summary>
        /// Gets the EndTime, after the SetEndTime-method was called.
        /// </summary>
        public DateTime EndTime { get { return _EndTime; } }

        /// <summary>
        /// Sets the endtime to the current time,
        /// as well as formats the DateTime value into a string value.
        /// </summary>
        public void SetEndTime()
        {
            _EndTime = DateTime.Now;

            if (_StartTime < _EndTime)
            {
                // The logged instant is the interval's midpoint, with half the span as tolerance.
                // Example: start 10:00:00.000 and end 10:00:00.400 give a half of 0.2 s, logTime
                // 10:00:00.200 and "[+/- 00:00:00.200000]".
                TimeSpan tdiff  = (_EndTime - _StartTime);
                // Integer tick division truncates; a span of 3 ticks gives a half of 1 tick.
                TimeSpan tdv    = new TimeSpan(tdiff.Ticks / 2);

                _logTime = (_StartTime + tdv);

                _LogTime            = _logTime.ToString(Format);
                // The escaped colons and dot are needed in TimeSpan formats; the days component is
                // not printed.
                _LogTimeDifference  = _LogTime + " [+/- " + tdv.ToString(@"hh\:mm\:ss\.ffffff") + "]";
                _LogTimeShort       = _logTime.ToString(FormatShort);
            }
            else
            {
                // When the end is not after the start, the end itself is logged with zero
                // tolerance.
                _logTime            = _EndTime;
                _LogTime            = _EndTime.ToString(Format);
                _LogTimeDifference  = _LogTime + " [+/- 0]";
                _LogTimeShort       = _EndTime.ToString(FormatShort);
            }
        }

        /// <summary>
        /// Without a prior SetStartTime the start is DateTime.MinValue, so the midpoint lands about
        /// halfway back to year 1.
        /// </summary>
        public void SetEndTime(DateTime EndTime)
        {
            _EndTime = EndTime;

            if (_StartTime < _EndTime)
            {
                TimeSpan tdiff  = (_EndTime - _StartTime);
                TimeSpan tdv    = new TimeSpan(tdiff.Ticks / 2);

                _logTime = (_StartTime + tdv);

                _LogTime            = _logTime.ToString(Format);
                _LogTimeDifference  = _LogTime + " [+/- " + tdv.ToString(@"hh\:mm\:ss\.ffffff") + "]";
                _LogTimeShort       = _logTime.ToString(FormatShort);
            }
            else
            {
                _logTime            = _EndTime;
                _LogTime            = _EndTime.ToString(Format);
                _LogTimeDifference  = _LogTime + " [+/- 0]";
                _LogTimeShort       = _EndTime.ToString(FormatShort);
            }
        }


        /// <summary>
        /// Gets te half time between the StartTime and the EndTime.
        /// </summary>
        public DateTime logTime { // Gets te half time between the StartTime and the EndTime.
            get { return _logTime; }
        }


        /// <summary>
        /// Gets the formatted date/time string after the Endtime-method was called.
        /// </summary>
        public string LogTime { get { return _LogTime; } }


        /// <summary>
        /// Gets the abbreviated formatted date/time string (containing days and mlliseconds).
        /// </summary>
        public string LogTimeShort { get { return _LogTimeShort; } }


        /// <summary>
        /// Gets the formatted date/time string with position in time.
        /// </summary>
        public string LogTimeDifference { get { return _LogTimeDifference; } }

        /// <summary>
        /// Gets the formatted time stamp when creating a timestamp object with no parameters.
        /// </summary>
        public string Value { get { return _Value; } }


        /// <summary>
        /// Gets the short format.
        /// </summary>
        public string FormatShort { get { return _FormatShort; } }

        /// <summary>
        /// Gets the long date/time format.
        /// </summary>
        public string Format { get { return _Format; } }


        /// <summary>
        /// Gets the format string of the TimeSpan object.
        /// </summary>
        public string TimeSpanFormat { get { return _TimeSpanFormat; } }


        /// <summary>
        /// Constructs ts object with a formatted Timestamp.
        /// </summary>
        public TimeStamp()
        {
            // Value is fixed here and does not change with the start or end times.
            _DateTimeNow = DateTime.Now;
            _Value = _DateTimeNow.ToString(Format);
        }
    }
}
