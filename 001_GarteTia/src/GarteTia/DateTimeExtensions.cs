using System;

namespace GarteTia
{
    /// <summary>
    /// Class containing extension methods for DateTime
    /// </summary>
    public static class DateTimeExtensions
    {
        #region conversion methods


        /// <summary>
        /// Converts a time value from server (seconds since midnight) to a DateTime value of today
        /// </summary>
        /// <param name="lpTime"></param>
        /// <returns>The converted time</returns>
        public static DateTime ToTime(this long lpTime)
        {
            // Uses the local date from DateTime.Now, so the result depends on when and where it
            // runs.
            return DateTimeHelper.ToDateTime(lpTime);
        }        

        /// <summary>
        /// Converts a time value from server (seconds since midnight) to a DateTime value of a given date
        /// </summary>
        /// <param name="lpTime"></param>
        /// <returns>The converted time</returns>
        public static DateTime ToDateTime(this long lpTime, DateTime date)
        {
            // Same name as the next overload. The type of the second argument decides whether the
            // receiver is read as seconds or as a day count.
            return DateTimeHelper.ToDateTime(lpTime, date);
        }

        /// <summary>
        /// Converts a Date given as LPDate (integer Count of days) and lpTime (seconds since midnight) to a DateTime
        /// </summary>
        /// <param name="lpDate"></param>
        /// <returns>The converted time</returns>
        public static DateTime ToDateTime(this long lpDate, long lpTime)
        {
            return DateTimeHelper.ToDateTime(lpDate, lpTime);
        }

        /// <summary>
        /// converts a time to seconds
        /// </summary>
        /// <param name="time">the time to convert</param>
        /// <returns>the time in seconds</returns>
        public static long ToSeconds(this DateTime time)
        {
            return DateTimeHelper.ToSeconds(time);
        }
        
        /// <summary>
        /// Converts an LPDate to a normal Date
        /// </summary>
        /// <param name="lpDate"></param>
        /// <returns>The converted date</returns>
        public static DateTime ToDate(this long lpDate)
        {
            return DateTimeHelper.LPDateToDateTime(lpDate);
        }

        /// <summary>
        /// Converts a Date to a LPDate (day count)
        /// </summary>
        /// <param name="date">the date to convert</param>
        /// <returns>The date as LP Date</returns>
        public static int ToLPDate(this DateTime date)
        {
            // The int result is widened to long by ToDayCount.
            return DateTimeHelper.DateTimeToLPDate(date);
        }

        /// <summary>
        /// Converts a Date to a LPDate (day count)
        /// </summary>
        /// <param name="date">the date to convert</param>
        /// <returns>The date as LP Date</returns>
        public static long? ToLPDate(this DateTime? date)
        {
            // A null date yields null instead of a day count.
            return DateTimeHelper.DateTimeToLPDate(date);
        }


        /// <summary>
        /// Returns the date as day count (LPDate)
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static long ToDayCount(this DateTime date)
        {
            return ToLPDate(date);
        }


        #endregion

        #region Miscellaneous

        /// <summary>
        /// returns true if <see cref="testDate"/> is on monday, tuesday, ..., friday
        /// </summary>
        /// <param name="testDate"></param>
        /// <returns></returns>
        public static bool IsStockMarketDay(this DateTime testDate)
        {
            // Ticks 0 is DateTime.MinValue, which falls on a Monday. Without this check an unset
            // date would count as a market day.
            if (testDate.Ticks == 0)
                return false;

            // Only weekdays are checked; holidays are not considered.
            return (testDate.DayOfWeek >= DayOfWeek.Monday && testDate.DayOfWeek <= DayOfWeek.Friday);
        }


        /// <summary>
        /// gets the preceding stock market day to <see cref="date"/>
        /// if first day is on the weekend, then friday is returned
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static DateTime PrecedingStockMarketDay(this DateTime date)
        {
            // select weekday
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    // Sunday minus 2 is Friday. Saturday takes the default branch, and minus 1 is
                    // also Friday. The time of day is kept.
                    return date.AddDays(-2);

                case DayOfWeek.Monday:
                    // Monday skips the weekend back to Friday.
                    return date.AddDays(-3);

                default:
                    //..and return previous day
                    return date.AddDays(-1);
            }
        }

        /// <summary>
        /// gets the next stock market day to <see cref="date"/>
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static DateTime NextStockMarketDay(this DateTime date)
        {
            // select weekday
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Friday:
                    // Friday plus 3 is Monday. Sunday takes the default branch, and plus 1 is
                    // Monday.
                    return date.AddDays(3);

                case DayOfWeek.Saturday:
                    return date.AddDays(2);

                default:
                    //..and return next day
                    return date.AddDays(1);
            }
        }

        /// <summary>
        /// returns the quarter (1-4) of the date
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static int Quater(this DateTime date)
        {
            // Integer division groups months in threes. Example: August gives (8-1)/3+1 = 3.
            return (date.Month - 1) / 3 + 1;
        }

        #endregion
    }
}
