/*
 * Represents a calendar day as a DateTime at midnight plus the same day as yyyyMMdd text, and
 * records whether valid input built it. Each constructor sets both forms, and bad input falls back
 * to 1/1/1, written 00010101. Nothing changes after construction, and CompareTo orders by the
 * DateTime.
 */
using System;

namespace melleria.Update
{
    public class TimeStamp : ITimeStamp, IComparable<TimeStamp>
    {
        #region member

        private DateTime _DateTime;
        private string  _Format                     = "yyyyMMdd";
        private string  _Value                      = "";
        /// <summary>
        /// False after a constructor that failed. A successful new TimeStamp(1, 1, 1), which the
        /// list and entry readers use as a placeholder, reports true.
        /// </summary>
        private bool    _IsCorrectInitialized        = false;
        #endregion
        #region Properties

        public string   Format          {   get {   return _Format; }   }
        public string   Value           {   get {   return _Value;  }   }
        public DateTime DateTime        {   get {   return _DateTime;   }   }
        public bool     IsCorrectInitialized
                                        {   get {   return _IsCorrectInitialized; }
                                        }
        #endregion
        #region constructor/destructor

        public TimeStamp ( )
        {   _DateTime = new DateTime ( DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day );
            _Value = _DateTime.ToString(  _Format );
            _IsCorrectInitialized = true;
        }

        public TimeStamp ( int year, int month, int day )
        {   try
            {
                // DateTime throws on impossible values such as month 13, or day 31 in a 30-day
                // month, which sends control to the fallback.
                _DateTime = new DateTime ( year, month, day );
                _Value = _DateTime.ToString(  _Format );
                _IsCorrectInitialized = true;
            }
            catch ( System.Exception  )
            {
                _DateTime = new DateTime ( 1, 1, 1 );
                _Value = _DateTime.ToString(  _Format );
            }
        }

        public TimeStamp ( string  Value )
        {
            // Exactly eight characters are split into a four-digit year, a two-digit month and a
            // two-digit day. Any other length, including "", goes to the fallback.
            if ( Value.Length == 8 )
            {
                int Year = -1, Month = -1, Day = -1;
                // The true/false results of TryParse are not used. A non-numeric part leaves 0 and
                // an out-of-range part keeps its number, so the DateTime constructor below makes
                // the final check.
                TryParse ( Value.Substring(0, 4), out Year, 1, 9999);
                TryParse ( Value.Substring(4, 2), out Month, 1, 12 );
                TryParse ( Value.Substring(6, 2), out Day, 1, 31 );
                try
                {
                    _DateTime = new DateTime ( Year, Month, Day );
                    _Value = _DateTime.ToString(  _Format );
                    _IsCorrectInitialized = true;
                }
                catch ( System.Exception  )
                {
                    _DateTime = new DateTime ( 1, 1, 1 );
                    _Value = _DateTime.ToString(  _Format );
                    _IsCorrectInitialized = false;
                }
            }
            else
            {
                _DateTime = new DateTime ( 1, 1, 1 );
                _Value = _DateTime.ToString(  _Format );
                _IsCorrectInitialized = false;
            }

        }

        #endregion
        #region private methods

        /// <summary>
        /// Target always receives the parsed number, or 0 when parsing fails, even when false is
        /// returned for a number outside min..max.
        /// </summary>
        private bool TryParse ( string Source, out int Target, int min, int max)
        {
            if ( !int.TryParse ( Source, out Target ) ) 
                return false;

            if ( Target < min ) 
                return false;
            if ( Target > max) 
                return false;

            return true;
        }

        #endregion// #region private methods


        #region interface IComparable<TimeStamp>

        /// <summary>
        /// Any instance is greater than null. Otherwise only the dates decide, so two stamps of the
        /// same day compare equal.
        /// </summary>
        public int CompareTo(TimeStamp other)
        {
            if ( other == null )
                return 1;

            return _DateTime.CompareTo(other.DateTime);
        }

        #endregion
    }
}
