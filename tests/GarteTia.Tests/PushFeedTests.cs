/*
 * Exercises the push feed against the server. One test connects, subscribes a symbol, waits for a
 * tick of it, applies the tick to a symbol loaded over the same connection, then unsubscribes. The
 * other test checks that ticks still arrive after a disconnect and a reconnect. Waits are bounded
 * at ten seconds, so a silent feed fails the test instead of hanging it. The finally blocks
 * disconnect the feed whether or not the asserts pass.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace GarteTia.Tests
{
    /// <summary>The push feed.</summary>
    [Collection("server")]
    public class PushFeedTests
    {
        private readonly TPRServerFixture _fixture;

        public PushFeedTests(TPRServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task FeedSendsTicksOfSubscribedSymbols()
        {
            var connection = _fixture.Login();
            var symbol = connection.GetSymbol(169286);
            var feed = connection.GetPushFeed();
            feed.ConnectFeed();
            try
            {
                Assert.True(feed.SubscribeSymbol(169286));
                // GetNextPushFeedMessage blocks, so it runs on a pool thread. WaitAsync throws a
                // TimeoutException after 10 seconds, but the read itself keeps going.
                var tick = await Task.Run(() => NextTick(feed, 169286)).WaitAsync(TimeSpan.FromSeconds(10));

                // A quote of the latest trading day, stamped with the time it was sent.
                var day = UserTests.Data.Symbol(169286).Day(0);
                // The tick's quote type picks the matching list of the data file. Quote values are
                // compared at float precision.
                var quotes = tick.QuoteType == TPRQuoteTypes.Last ? day.Trades : tick.QuoteType == TPRQuoteTypes.Ask ? day.Asks : day.Bids;
                Assert.Contains(quotes, q => (float)q[1] == (float)tick.QuoteTick.Quote && (long)q[2] == tick.QuoteTick.Volume);
                // The tick carries the time it was sent, not the data file's time, so it must lie
                // within the last few seconds.
                Assert.InRange(tick.QuoteTick.Time, DateTime.Now.AddSeconds(-5), DateTime.Now.AddSeconds(1));

                // Applying the tick must change the symbol, and the last quote of the tick's type
                // then equals the tick.
                Assert.NotEqual(TPRSymbol.QuoteTickUpdateResult.None, symbol.HandleTPRQuoteTickMessage(tick));
                var applied = tick.QuoteType == TPRQuoteTypes.Last ? symbol.LastTrade : tick.QuoteType == TPRQuoteTypes.Ask ? symbol.LastAsk : symbol.LastBid;
                Assert.Equal(tick.QuoteTick, applied);
                feed.ReturnFeedMessage(tick);

                Assert.True(feed.UnsubscribeSymbol(new List<int> { 169286 }));
                Assert.True(feed.UnsubscribeAllSymbols());
            }
            finally
            {
                feed.DisconnectFeed();
            }
        }

        [Fact]
        public async Task FeedSendsTicksAgainAfterReconnect()
        {
            var feed = _fixture.Login().GetPushFeed();
            feed.ConnectFeed();
            feed.DisconnectFeed();
            feed.ConnectFeed();
            try
            {
                Assert.True(feed.SubscribeSymbol(169286));
                Assert.NotNull(await Task.Run(() => NextTick(feed, 169286)).WaitAsync(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                feed.DisconnectFeed();
            }
        }

        /// <summary>Takes messages off the feed until a quote tick of the symbol comes (null when the feed ends).</summary>
        private static TPRQuoteTickMessage NextTick(TPRPushFeed feed, int symbolNo)
        {
            for (var message = feed.GetNextPushFeedMessage(); message != null; message = feed.GetNextPushFeedMessage())
            {
                if (message is TPRQuoteTickMessage tick && tick.SymbolNo == symbolNo)
                    return tick;
                // Messages of another kind or another symbol are handed back and skipped.
                feed.ReturnFeedMessage(message);
            }
            return null;
        }
    }
}
