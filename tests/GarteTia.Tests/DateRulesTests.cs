/*
 * Tests the library's date extensions and TPRLPDateTimeConverter without a server. It covers the
 * weekday rule for market days, stepping back or forward across a weekend, and turning a one-month
 * Timespan into dates. It also covers the round trip between a DateTime and an LP day number plus
 * seconds of the day, and how the wire converter treats zero and out-of-range day numbers. No
 * collection attribute is set, because nothing here needs the server fixture.
 */
using System;
using System.Linq;
using GarteTia;
using Xunit;

namespace GarteTia.Tests
{
    public class DateRulesTests
    {
        [Fact]
        public void StockMarketDaysAreMondayToFriday()
        {
            Assert.True(new DateTime(2024, 1, 15).IsStockMarketDay());   // Monday
            Assert.True(new DateTime(2024, 1, 19).IsStockMarketDay());   // Friday
            Assert.False(new DateTime(2024, 1, 20).IsStockMarketDay());  // Saturday
            Assert.False(new DateTime(2024, 1, 21).IsStockMarketDay());  // Sunday
            // The default DateTime is no market day even though its weekday is Monday, so the rule
            // is more than a weekday check.
            Assert.False(new DateTime().IsStockMarketDay());
        }

        [Fact]
        public void PrecedingStockMarketDaySkipsTheWeekend()
        {
            Assert.Equal(new DateTime(2024, 1, 12), new DateTime(2024, 1, 15).PrecedingStockMarketDay()); // Monday
            // A Sunday steps back to the Friday, just as the Monday does.
            Assert.Equal(new DateTime(2024, 1, 12), new DateTime(2024, 1, 14).PrecedingStockMarketDay()); // Sunday
            Assert.Equal(new DateTime(2024, 1, 16), new DateTime(2024, 1, 17).PrecedingStockMarketDay()); // Wednesday
        }

        [Fact]
        public void NextStockMarketDaySkipsTheWeekend()
        {
            Assert.Equal(new DateTime(2024, 1, 15), new DateTime(2024, 1, 12).NextStockMarketDay()); // Friday
            Assert.Equal(new DateTime(2024, 1, 15), new DateTime(2024, 1, 13).NextStockMarketDay()); // Saturday
            Assert.Equal(new DateTime(2024, 1, 17), new DateTime(2024, 1, 16).NextStockMarketDay()); // Tuesday
        }

        [Fact]
        public void AMonthsDatesAreItsTradingDays()
        {
            // The earliest date lies after today minus one month, but its preceding market day
            // does not. So the list starts at the first market day inside the month, and every
            // date in it is a market day.
            var dates = new Timespan(TimespanTypes.Months, 1).ToDates();
            var monthAgo = DateTime.Today.AddMonths(-1);
            Assert.True(dates.Min() > monthAgo);
            Assert.True(dates.Min().PrecedingStockMarketDay() <= monthAgo);
            Assert.All(dates, date => Assert.True(date.IsStockMarketDay()));
        }

        [Fact]
        public void LPDatesCountDaysFrom1899WithTheMagicOffset()
        {
            var date = new DateTime(2024, 1, 15);
            // The day number round-trips to the same date, and ToDateTime adds the seconds of the
            // day: 32405 s is 09:00:05.
            Assert.Equal(739266, date.ToLPDate());
            Assert.Equal(date, 739266L.ToDate());
            Assert.Equal(date.AddSeconds(32405), 739266L.ToDateTime(32405L));
            Assert.Equal(32405, date.AddSeconds(32405).ToSeconds());
            Assert.Equal(739266, TPRLPDateTimeConverter.DateTime2LPDate(date));
            Assert.Equal(date, TPRLPDateTimeConverter.LPDate2DateTime(739266));
            Assert.Equal(date.AddSeconds(32405), TPRLPDateTimeConverter.LPDateAndTime2DateTime(739266, 32405));
            Assert.Equal(32405, TPRLPDateTimeConverter.DateTime2LPTime(date.AddSeconds(32405)));
        }

        [Fact]
        public void TheWireConverterTakesZeroAndOutOfRangeValuesForNoDate()
        {
            // The converter maps DateTime.MinValue to 0. It maps 0 and out-of-range day numbers
            // back to DateTime.MinValue, in the date call and in the date-and-time call alike.
            Assert.Equal(0, TPRLPDateTimeConverter.DateTime2LPDate(DateTime.MinValue));
            Assert.Equal(DateTime.MinValue, TPRLPDateTimeConverter.LPDate2DateTime(0));
            Assert.Equal(DateTime.MinValue, TPRLPDateTimeConverter.LPDate2DateTime(693960));
            Assert.Equal(DateTime.MinValue, TPRLPDateTimeConverter.LPDate2DateTime(10000000));
            Assert.Equal(DateTime.MinValue, TPRLPDateTimeConverter.LPDateAndTime2DateTime(693960, 32405));
        }
    }
}
