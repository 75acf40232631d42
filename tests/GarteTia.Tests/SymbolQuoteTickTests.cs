/*
 * Tests TPRSymbol.HandleTPRQuoteTickMessage without a server, using hand-built ticks with volume
 * 100 and one fixed time. Trades, asks and bids each keep their own last quote and trend. A trend
 * compares a tick with the previous tick of the same type. A symbol also takes trade ticks of its
 * underlying, which it keeps apart from its own last trade.
 */
using System;
using GarteTia;
using Xunit;

namespace GarteTia.Tests
{
    public class SymbolQuoteTickTests
    {
        private static TPRQuoteTickMessage Tick(int symbolNo, TPRQuoteTypes type, double quote)
        {
            return new TPRQuoteTickMessage
            {
                SymbolNo = symbolNo,
                QuoteType = type,
                QuoteTick = new TPRQuoteTick { Quote = quote, Volume = 100, Time = new DateTime(2024, 1, 15, 9, 0, 0) }
            };
        }

        [Fact]
        public void TradesSetTheLastTradeAndItsTrend()
        {
            var symbol = new TPRSymbol { SymbolNo = 169286 };

            Assert.Equal(TPRSymbol.QuoteTickUpdateResult.Trade, symbol.HandleTPRQuoteTickMessage(Tick(169286, TPRQuoteTypes.Last, 100)));
            // The first trade has nothing to compare with, so its trend is None. After that, 101
            // following 100 is Up, 99.5 is Down, and 99.5 again is Equal. Trades counts all four
            // ticks.
            Assert.Equal(TPRSymbol.QuoteTrend.None, symbol.TradeTrend);
            symbol.HandleTPRQuoteTickMessage(Tick(169286, TPRQuoteTypes.Last, 101));
            Assert.Equal(TPRSymbol.QuoteTrend.Up, symbol.TradeTrend);
            symbol.HandleTPRQuoteTickMessage(Tick(169286, TPRQuoteTypes.Last, 99.5));
            Assert.Equal(TPRSymbol.QuoteTrend.Down, symbol.TradeTrend);
            symbol.HandleTPRQuoteTickMessage(Tick(169286, TPRQuoteTypes.Last, 99.5));
            Assert.Equal(TPRSymbol.QuoteTrend.Equal, symbol.TradeTrend);
            Assert.Equal(99.5, symbol.LastTrade.Quote);
            Assert.Equal(4, symbol.Trades);
        }

        [Fact]
        public void AsksAndBidsKeepTheirOwnLastQuoteAndTrend()
        {
            var symbol = new TPRSymbol { SymbolNo = 169286 };
            symbol.HandleTPRQuoteTickMessage(Tick(169286, TPRQuoteTypes.Last, 100));

            // Ask 100.1 after 100.2 is Down, and bid 99.9 after 99.8 is Up. The trade trend stays
            // None, since only one trade came.
            Assert.Equal(TPRSymbol.QuoteTickUpdateResult.Ask, symbol.HandleTPRQuoteTickMessage(Tick(169286, TPRQuoteTypes.Ask, 100.2)));
            Assert.Equal(TPRSymbol.QuoteTickUpdateResult.Bid, symbol.HandleTPRQuoteTickMessage(Tick(169286, TPRQuoteTypes.Bid, 99.8)));
            symbol.HandleTPRQuoteTickMessage(Tick(169286, TPRQuoteTypes.Ask, 100.1));
            symbol.HandleTPRQuoteTickMessage(Tick(169286, TPRQuoteTypes.Bid, 99.9));

            Assert.Equal(100.1, symbol.LastAsk.Quote);
            Assert.Equal(TPRSymbol.QuoteTrend.Down, symbol.AskTrend);
            Assert.Equal(99.9, symbol.LastBid.Quote);
            Assert.Equal(TPRSymbol.QuoteTrend.Up, symbol.BidTrend);
            Assert.Equal(100, symbol.LastTrade.Quote);
            Assert.Equal(TPRSymbol.QuoteTrend.None, symbol.TradeTrend);
        }

        [Fact]
        public void AnotherSymbolsTickChangesNothingButItsUnderlyingTradeIsTaken()
        {
            var symbol = new TPRSymbol { SymbolNo = 500001, UnderlyingSymbolNo = 169286 };

            // A tick of an unrelated symbol returns None. A trade of UnderlyingSymbolNo only sets
            // UnderlyingLastPrice and leaves the symbol's own LastTrade at 0.
            Assert.Equal(TPRSymbol.QuoteTickUpdateResult.None, symbol.HandleTPRQuoteTickMessage(Tick(79514, TPRQuoteTypes.Last, 47)));
            Assert.Equal(TPRSymbol.QuoteTickUpdateResult.UnderlyingTrade, symbol.HandleTPRQuoteTickMessage(Tick(169286, TPRQuoteTypes.Last, 101)));
            Assert.Equal(101, symbol.UnderlyingLastPrice);
            Assert.Equal(0, symbol.LastTrade.Quote);
        }
    }
}
