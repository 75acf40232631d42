/*
 * Compares charts from the server with values recomputed from the data file's trades, quotes and
 * depth levels. Expected builds candles by grouping each trading day's trades into buckets of the
 * period. AssertCandles compares those candles field by field. AssertTicks walks the days from the
 * oldest to today and matches ticks through a running offset. xUnit makes a new instance for each
 * test, so each test logs in again in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TPRServer;
using Xunit;
using Row = (System.DateTime Time, double Open, double High, double Low, double Close, long Volume);

namespace GarteTia.Tests
{
    /// <summary>Candles, ticks, market depth and underlying asset charts, checked against the
    /// trades of the data file.</summary>
    [Collection("server")]
    public class ChartTests
    {
        private readonly TPRServerConnection _con;

        public ChartTests(TPRServerFixture fixture)
        {
            _con = fixture.Login();
        }

        private static DataFile Data => UserTests.Data;

        /// <summary>The candles of the trades of trading-day offsets <paramref name="fromDay"/>..0.</summary>
        private static List<Row> Expected(int symbolNo, int fromDay, int periodSeconds)
        {
            var list = new List<Row>();
            // Days run from fromDay down to 0, oldest first, so the expected candles come out in
            // time order.
            for (int day = fromDay; day >= 0; day--)
                foreach (var g in Data.Symbol(symbolNo).Day(day).Trades.GroupBy(t => (int)t[0] / periodSeconds))
                    list.Add((Days.TradingDay(day).AddSeconds(g.Key * periodSeconds), g.First()[1], g.Max(t => t[1]),
                        g.Min(t => t[1]), g.Last()[1], (long)g.Sum(t => t[2])));
            return list;
        }

        private static void AssertCandles(List<Row> expected, List<TPRCandle> got)
        {
            Assert.Equal(expected.Count, got.Count);
            for (int i = 0; i < got.Count; i++)
            {
                Assert.Equal(expected[i].Time, got[i].Time);
                // Prices only need to match within 0.001, while volumes must match exactly.
                Assert.Equal(expected[i].Open, got[i].Open, 0.001);
                Assert.Equal(expected[i].High, got[i].High, 0.001);
                Assert.Equal(expected[i].Low, got[i].Low, 0.001);
                Assert.Equal(expected[i].Close, got[i].Close, 0.001);
                Assert.Equal(expected[i].Volume, got[i].Volume);
            }
        }

        /// <summary>The ticks of trading-day offsets <paramref name="fromDay"/>..0, one day after the other.</summary>
        private static void AssertTicks(int symbolNo, int fromDay, Func<DayQuotes, List<double[]>> quotesOf, List<TPRQuoteTick> ticks)
        {
            // count is the index in ticks of the first tick of the current day.
            int count = 0;
            for (int day = fromDay; day >= 0; day--)
            {
                var quotes = quotesOf(Data.Symbol(symbolNo).Day(day));
                for (int i = 0; i < quotes.Count; i++)
                {
                    Assert.Equal(Days.TradingDay(day).AddSeconds(quotes[i][0]), ticks[count + i].Time);
                    Assert.Equal(quotes[i][1], ticks[count + i].Quote);
                    Assert.Equal((long)quotes[i][2], ticks[count + i].Volume);
                }
                count += quotes.Count;
            }
            // Indexing throws when there are too few ticks; this check catches extra ones after
            // the last day.
            Assert.Equal(count, ticks.Count);
        }

        [Fact]
        public void EndOfDayCandlesAreTheDaysTrades()
        {
            // A period of 86400 seconds gives one candle per trading day, from offset 4 to today.
            AssertCandles(Expected(169286, 4, 86400), _con.GetCandleChart(169286, Days.TradingDay(4)));
        }

        [Fact]
        public void SymbolWithoutQuotesHasNoCandles()
        {
            Assert.Empty(Data.Symbol(500101).Quotes);
            // A symbol without quotes gives null, not an empty list.
            Assert.Null(_con.GetCandleChart(500101, Days.TradingDay(4)));
        }

        [Fact]
        public void IntradayCandlesFromADate()
        {
            // Fifteen-minute candles from trading day 1 cover that day and today.
            AssertCandles(Expected(79514, 1, 15 * 60), _con.GetCandleChart(79514, 15, Days.TradingDay(1)));
        }

        [Fact]
        public void IntradayCandlesByCount()
        {
            var all = Expected(20001, 11, 5 * 60);
            // By count: the last 10 five-minute candles across all 12 trading days, so the
            // expected list is the tail of every candle.
            AssertCandles(all.Skip(all.Count - 10).ToList(), _con.GetCandleChart(20001, 5, 10));
            // from a start date: all its candles, even more than asked for
            AssertCandles(Expected(20001, 1, 5 * 60), _con.GetCandleChart(20001, 5, 3, Days.TradingDay(1)));
        }

        [Fact]
        public void BulkCandles()
        {
            var symbols = new List<int> { 169286, 30412 };
            var eod = _con.GetCandleChart(symbols, Days.TradingDay(2));
            // The bulk results come back one per symbol, in the order the symbols were requested.
            Assert.Equal(symbols, eod.Select(r => r.SymbolNo));
            AssertCandles(Expected(30412, 2, 86400), eod[1].CandleChartData);

            var fromDate = _con.GetCandleChart(symbols, 30, Days.TradingDay(0));
            AssertCandles(Expected(169286, 0, 30 * 60), fromDate[0].CandleChartData);

            // The last 4 hourly candles of each symbol, checked here for the second one.
            var last = _con.GetCandleChart(symbols, 60, 4);
            var all = Expected(30412, 11, 60 * 60);
            AssertCandles(all.Skip(all.Count - 4).ToList(), last[1].CandleChartData);
        }

        [Fact]
        public void IntradayTicksDayByDayAndInBulk()
        {
            // from the previous trading day: its ticks, then today's
            AssertTicks(79514, 1, q => q.Trades, _con.GetIntradayChart(79514, Days.TradingDay(1), 2));

            // 30 days and more: the bulk path, every trading day that holds trades
            AssertTicks(79514, 11, q => q.Trades, _con.GetIntradayChart(79514, DateTime.Today.AddDays(-40)));
        }

        [Fact]
        public void TicksWithAskAndBid()
        {
            // The out overload fills trades, asks and bids as three lists, each in the same
            // day-by-day order.
            Assert.True(_con.GetIntradayChart(30412, Days.TradingDay(1), out var trades, out var asks, out var bids, 2));
            AssertTicks(30412, 1, q => q.Trades, trades);
            AssertTicks(30412, 1, q => q.Asks, asks);
            AssertTicks(30412, 1, q => q.Bids, bids);
        }

        [Fact]
        public void MarketDepthHasTheDataFileLevels()
        {
            var depth = _con.GetMarketDepth(169286);
            var symbol = Data.Symbol(169286);
            // A depth level row holds the bid price at index 0 and the ask volume at index 3. Bid
            // quotes are rounded to 2 decimals before comparing. An unknown symbol gives null.
            Assert.Equal(symbol.Day(0).Trades.Last()[1], depth.LastTrade.Quote, 0.001);
            Assert.Equal(symbol.Depth.Select(l => l[0]), depth.Bid.Select(t => Math.Round(t.Quote, 2)));
            Assert.Equal(symbol.Depth.Select(l => (long)l[3]), depth.Ask.Select(t => t.Volume));
            Assert.Null(_con.GetMarketDepth(999999));
        }

        [Fact]
        public void UnderlyingAssetChartInfo()
        {
            var info = new TPRUnderlyingAssetChartInfo();
            Assert.True(_con.GetDerivateUnderlyingAssetChartInfo("EXA300", ref info));
            // CurrencyValue is the inverse of the symbol's FX rate in the data file. The candles
            // span trading days 11 to 0.
            Assert.Equal(1 / Data.Symbol(30412).FxRate, info.CurrencyValue, 0.0001);
            AssertCandles(Expected(30412, 11, 86400), info.CandleChartData);

            var infos = new List<TPRUnderlyingAssetChartInfo>();
            Assert.True(_con.GetDerivateUnderlyingAssetChartInfo(new List<string> { "MUS100", "EXA300" }, ref infos));
            // The list form keeps the request order, and its first entry has a currency value of
            // exactly 1.
            Assert.Equal(new[] { "MUS100", "EXA300" }, infos.Select(i => i.UnderlyingWPK));
            Assert.Equal(1f, infos[0].CurrencyValue);
            AssertCandles(Expected(169286, 11, 86400), infos[0].CandleChartData);
        }
    }
}
