using System;

namespace GarteTia
{
    /// <summary>
    /// A day count of MAGIC_VALUE maps to MinDate. Example: 693961 is 31.12.1899.
    /// </summary>
    internal static class DateTimeHelper
    {
        #region constants

        /// <summary>
        /// 30.12.1899 is the QuateDor date (m_zero LPDate)
        /// </summary>
        private static readonly DateTime _minDate = new DateTime(1899, 12, 30);

        /// <summary>
        /// QuateDor Magic Value
        /// </summary>
        private const long MAGIC_VALUE = 693960L;

        #endregion

        #region public member

        /// <summary>
        /// MinDate: 30.12.1899 is the QuateDor date (Daycount)
        /// </summary>
        public static DateTime MinDate { get { return _minDate; } }

        /// <summary>
        /// Converts a time value from server (seconds since midnight) to a DateTime value of today
        /// </summary>
        /// <param name="lpTime"></param>
        /// <returns>The converted time</returns>
        public static DateTime ToDateTime(long lpTime)
        {
            var now = DateTime.Now;
            var dateTime = new DateTime(now.Year, now.Month, now.Day);

            // Seconds beyond 86399 roll over into the following day.
            return dateTime.AddSeconds(lpTime);
        }

        /// <summary>
        /// Converts a time value from server (seconds since midnight) to a DateTime value of a given date
        /// </summary>
        /// <param name="lpTime"></param>
        /// <returns>The converted time</returns>
        public static DateTime ToDateTime(long lpTime, DateTime date)
        {
            var dateTime = new DateTime(date.Year, date.Month, date.Day);
            return dateTime.AddSeconds(lpTime);
        }

        /// <summary>
        /// Converts lpDate (day count) and lpTime (seconds since midnight) to DateTime
        /// </summary>
        /// <param name="lpDate"></param>
        /// <param name="lpTime"></param>
        /// <returns>The converted date and time</returns>
        public static DateTime ToDateTime(long lpDate, long lpTime)
        {
            // last day (no magic value due to tigger adding new lppydate field)
            long longDate = lpDate;

            // hotfix for TPRA-195: we don't want to get the magic value for DateTime.MinValue from the server
            if (longDate > 0)
            {
                // Values of zero or below are taken as offsets from MinDate itself. So both 0 and
                // 693960 give 30.12.1899, and 0 does not come back as 0 from DateTimeToLPDate.
                longDate -= MAGIC_VALUE;
            }

            var retval = MinDate.AddDays(longDate);
            // The days are added first and the seconds second, so seconds beyond one day carry
            // into the date.
            return retval.AddSeconds(lpTime);
        }

        /// <summary>
        /// converts a time to seconds
        /// </summary>
        /// <param name="time">the time to convert</param>
        /// <returns>the time in seconds</returns>
        public static long ToSeconds(DateTime time)
        {
            // Drops the date and milliseconds. Example: 13:05:30 gives 47130, at most 86399.
            return time.Hour * 60 * 60 + time.Minute * 60 + time.Second;
        }

        /// <summary>
        /// Converts lpDate to DateTime
        /// </summary>
        /// <param name="lpDate">Date</param>
        /// <returns>DateTime</returns>
        public static DateTime LPDateToDateTime(long lpDate)
        {
            // last day (no magic value due to tigger adding new lppydate field)
            long longDate = lpDate;

            // hotfix for TPRA-195: we don't want to get the magic value for DateTime.MinValue from the server
            if (longDate > 0)
            {
                longDate -= MAGIC_VALUE;
            }

            return MinDate.AddDays(longDate);
        }

        /// <summary>
        /// Converts DateTime to lpDate
        /// </summary>
        /// <param name="date">Date</param>
        /// <returns>lpDate</returns>
        public static int DateTimeToLPDate(DateTime date)
        {
            TimeSpan span = date - MinDate;
            
            // span.Days truncates, so the time of day is dropped. Example: 31.12.1899 12:00 gives
            // 693961.
            return (int)MAGIC_VALUE + span.Days;
        }

        /// <summary>
        /// Converts DateTime to lpDate
        /// </summary>
        /// <param name="date">Date</param>
        /// <returns>lpDate</returns>
        public static long? DateTimeToLPDate(DateTime? date)
        {
            if (date.HasValue)
            {
                TimeSpan span = (DateTime)date - MinDate;
                // Kept as long with no int cast, unlike the non-nullable overload.
                return MAGIC_VALUE + span.Days;
            }
            return null;
        }
        #endregion
    }
}
