using System.Linq;

namespace GarteTia
{
    /// <summary>
    /// represents a time-range (interval), e.g. see <see cref="GarteTia.StockExchange.ExchangeAccess.GetRanking"/>
    /// </summary>
    public class Timespan
    {
        /// <summary>
        /// defines time range: all (=dont care), Days, Months or Years
        /// </summary>
        public TimespanTypes TimespanType { get; set; }

        /// <summary>
        /// value of <see cref="TimespanType"/>: e.g. if <see cref="TimespanType"/> is Days and value=2 if means 2 days
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// constructor: default values: TimespanType = Days; Value=1 (so means 1 day)
        /// </summary>
        public Timespan()
        {
            TimespanType = TimespanTypes.Days;
            Value = 1;
        }

        /// <summary>
        /// constructor: initialises <see cref="TimespanType"/> and <see cref="Value"/> as given in the method call
        /// </summary>
        /// <param name="timespanType"></param>
        /// <param name="value"></param>
        public Timespan(TimespanTypes timespanType, int value)
        {
            TimespanType = timespanType;
            Value = value;
        }

        /// <summary>
        /// returns string representation of all propertys
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // e.g. "2 Days".
            return (string.Format("{0} {1}", Value, TimespanType));
        }
    }

    /// <summary>
    /// classes which contains extension methods for <see cref="GarteTia.Timespan"/>
    /// </summary>
    public static class TimespanExtensions
    {
        /// <summary>
        /// returns dates in given <see cref="GarteTia.Timespan"/>, e.g. if timespan = 35 Days: 
        /// returns last trading 35 dates (e.g. today => 25.02.2011; preceding date => 24.02.2011; preceding => 23.02.2011...)
        /// </summary>
        /// <param name="timespan"></param>
        /// <returns></returns>
        public static System.DateTime[] ToDates(this Timespan timespan)
        {
            // This value is kept for any TimespanType the switch does not list.
            int numberOfDates = 1;

            // Today has no time part, so every returned date is at midnight.
            System.DateTime currentDate = System.DateTime.Today;

            switch (timespan.TimespanType)
            {
                // All and Latest both return only the most recent trading day.
                case TimespanTypes.All:
                    numberOfDates = 1;
                    break;

                case TimespanTypes.Days:
                    numberOfDates = timespan.Value;
                    break;

                case TimespanTypes.Months:
                    // Counts the trading days among the calendar days from today back to, but not
                    // including, the same date Value months earlier. For example, 15 March with
                    // Value=1 in a non-leap year spans 28 days, 16 Feb to 15 Mar.
                    numberOfDates = Enumerable.Range(0, (int)(currentDate.Subtract(currentDate.AddMonths(-timespan.Value))).TotalDays)
                        .Count(day => currentDate.AddDays(-day).IsStockMarketDay());
                    break;

                case TimespanTypes.Years:
                    // Same count as for Months, over Value years.
                    numberOfDates = Enumerable.Range(0, (int)(currentDate.Subtract(currentDate.AddYears(-timespan.Value))).TotalDays)
                        .Count(day => currentDate.AddDays(-day).IsStockMarketDay());
                    break;

                case TimespanTypes.Latest:
                    numberOfDates = 1;
                    break;
            }

            System.Collections.Generic.List<System.DateTime> dateList = new System.Collections.Generic.List<System.DateTime>();

            // get numberOfDates dates (up to today) and return them..
            for (int counter = 0; counter < numberOfDates; )
            {
                if (currentDate.IsStockMarketDay())
                {
                    dateList.Add(currentDate);
                    counter++;
                }
                currentDate = currentDate.PrecedingStockMarketDay();
            }

            return (dateList.ToArray());
        }
    }
}
