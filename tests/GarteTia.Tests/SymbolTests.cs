/*
 * Runs symbol requests through a logged-in connection and checks them against the data file. It
 * covers name search with its filters, batch search, loading symbols by number, watch list content
 * and edits, the options matrix and the underlying asset loader. Watch list edits are read back
 * through fresh logins, so each check sees what the server stored rather than state kept in the
 * editing connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace GarteTia.Tests
{
    /// <summary>Search, symbols by number, watch lists, options matrix, underlyings.</summary>
    [Collection("server")]
    public class SymbolTests
    {
        private readonly TPRServerFixture _fixture;

        public SymbolTests(TPRServerFixture fixture)
        {
            _fixture = fixture;
        }

        private static int[] Numbers(IEnumerable<TPRSymbol> symbols) => symbols.Select(s => s.SymbolNo).ToArray();

        [Fact]
        public void SearchByNameFiltersSecurityTypeAndExchange()
        {
            var connection = _fixture.Login();
            // Without filters, six symbols come back in this order. Security type 1 and exchange
            // 2, the values the symbol shows below, leave one.
            Assert.Equal(new[] { 169286, 30555, 500101, 500102, 500103, 500104 }, Numbers(connection.Search(TPRSearchTypes.Name, "muster")));
            var found = Assert.Single(connection.Search(TPRSearchTypes.Name, "muster", 1, 2));
            Assert.Equal(("MUS", "Muster AG", "DE000MUS1001"), (found.SymbolString, found.Name, found.ISIN));
        }

        [Fact]
        public void BatchSearchAnswersEachSearchInOrder()
        {
            var searches = new List<TPRBatchSearchRequestInfo>
            {
                new TPRBatchSearchRequestInfo { searchTyp = TPRSearchTypes.Symbol_Equal, searchText = "EXA" },
                new TPRBatchSearchRequestInfo { searchTyp = TPRSearchTypes.ISIN, searchText = "DE000MFD5550" },
                new TPRBatchSearchRequestInfo { searchTyp = TPRSearchTypes.Symbol_ISIN_Name, searchText = "Beispiel", sectypeID = 3 },
            };
            // Each request's searchResult is filled in place. A search without hits yields an
            // empty list rather than null.
            Assert.True(_fixture.Login().Search(ref searches));
            Assert.Equal(new[] { 30412 }, Numbers(searches[0].searchResult));
            Assert.Equal(new[] { 30555 }, Numbers(searches[1].searchResult));
            Assert.Empty(searches[2].searchResult);
        }

        [Fact]
        public void SymbolsLoadByNumber()
        {
            var connection = _fixture.Login();
            // An unknown number is dropped from the result while the other symbols keep the
            // requested order. The single lookup of an unknown number returns false.
            Assert.Equal(new[] { 30412, 169286 }, Numbers(connection.GetSymbols(new List<int> { 30412, 999, 169286 })));
            Assert.False(connection.GetSymbol(999, out _));

            Assert.True(connection.GetSymbol(169286, out var symbol));
            var data = UserTests.Data.Symbol(169286);
            var trades = data.Day(0).Trades;
            Assert.Equal((data.Wkn, data.Edv, data.Currency, 1, 2), (symbol.WKN, symbol.EDV, symbol.Currency, (int)symbol.SecurityType, symbol.Exchange));
            // A trade row is [seconds, price, volume], and prices are compared at float precision.
            // Day open and high come from today's trades, PrevClose is the last trade of trading
            // day 1, and DayVolume is the sum of today's volumes.
            Assert.Equal(TPRServer.Days.TradingDay(0).AddSeconds(trades[^1][0]), symbol.LastTrade.Time);
            Assert.Equal((float)trades[^1][1], (float)symbol.LastTrade.Quote);
            Assert.Equal((float)trades[0][1], (float)symbol.DayOpen);
            Assert.Equal((float)trades.Max(t => t[1]), (float)symbol.DayHigh);
            Assert.Equal((float)data.Day(1).Trades[^1][1], (float)symbol.PrevClose);
            Assert.Equal((ulong)trades.Sum(t => t[2]), symbol.DayVolume);
        }

        [Fact]
        public void WatchListContentHoldsItsSymbols()
        {
            var list = UserTests.Data.Users.Single(u => u.Login == "demo").WatchLists[0];
            var content = _fixture.Login().GetWatchListContent(list.Id);
            Assert.Equal(list.Symbols, Numbers(content));
            // Entry ids count from 1 in list order.
            Assert.Equal(new long[] { 1, 2 }, content.Select(s => s.WatchListEntryID));
        }

        [Fact]
        public void WatchListsAreAddedRenamedAndDeleted()
        {
            var connection = _fixture.Login("anna", "secret");
            // A new list gets a positive id. Rename and delete return 0 on success, and deleting
            // an id that is already gone returns -1.
            int id = connection.AddWatchList("Neu", 0);
            Assert.True(id > 0);
            Assert.Equal("Neu", _fixture.Login("anna", "secret").GetUserInfo().WatchLists[id].Name);
            Assert.Equal(0, connection.RenameWatchList(id, "Umbenannt"));
            Assert.Equal("Umbenannt", _fixture.Login("anna", "secret").GetUserInfo().WatchLists[id].Name);
            Assert.Equal(0, connection.DeleteWatchList(id));
            Assert.False(_fixture.Login("anna", "secret").GetUserInfo().WatchLists.ContainsKey(id));
            Assert.Equal(-1, connection.DeleteWatchList(id));
        }

        [Fact]
        public void OptionsMatrixPairsCallsAndPutsByStrike()
        {
            var matrix = _fixture.Login().GetOptionsMatrix(169286);
            var entry = Assert.Single(matrix.Matrix);
            // The underlying has a single matrix entry. Its elements pair the call and the put of
            // each strike, with strikes ascending and one termination date for all of them.
            Assert.Equal(("MUS100", "MUSO", true, 4L), (entry.WPKBAS, entry.WPKVWD, entry.Used, entry.Exchange));
            Assert.Equal(new[] { 169286 }, Numbers(matrix.BasisEntries));
            // MUSO.EUW.<strike>.4I / .4U: calls and puts of September 2034
            Assert.Equal(new[] { 100f, 107.5f }, entry.OptionsMatrixElements.Select(e => e.StrikePrice));
            Assert.All(entry.OptionsMatrixElements, e => Assert.Equal(new DateTime(2034, 9, 1), e.TerminationDate));
            Assert.Equal(new[] { 500101, 500103 }, entry.OptionsMatrixElements.Select(e => e.CallOption.SymbolNo));
            Assert.Equal(new[] { 500102, 500104 }, entry.OptionsMatrixElements.Select(e => e.PutOption.SymbolNo));
        }

        [Fact]
        public void UnderlyingAssetsOfWarrantsThenEurex()
        {
            var loader = _fixture.Login().GetUnderlyingAssetLoader();
            // BeginLoadUnderlyingAssets comes before GetNext, which returns false after the last
            // asset. Warrant underlyings (Derivates) come before the Eurex ones.
            Assert.True(loader.BeginLoadUnderlyingAssets());
            var assets = new List<TPRUnderlyingAsset>();
            while (loader.GetNext(out var asset))
                assets.Add(asset);
            Assert.Equal(new[] { ("MUS100", TPRUnderlyingAssetTypes.Derivates), ("DMX000", TPRUnderlyingAssetTypes.Derivates), ("EXA300", TPRUnderlyingAssetTypes.Eurex) },
                assets.Select(a => (a.BasisWPK, a.UnderlyingAssetType)));
            var muster = assets[0];
            Assert.Equal(("Muster AG", 1, 1, 1UL, 3UL), (muster.BasisName, muster.Land, muster.WPArt, muster.dwFlagsOSEmittenten, muster.dwFlagsZertifikateEmittenten));
            Assert.Equal(new List<long> { 6 }, muster.Zertifikateart);
            // The Eurex entry's BasisUSAWPK is EXA, the same symbol string the batch search
            // resolves to 30412.
            Assert.Equal("EXA", assets[2].BasisUSAWPK);
        }
    }
}
