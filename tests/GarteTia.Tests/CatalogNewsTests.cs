/*
 * Checks catalog and news requests from a logged-in connection against the fixture's data file,
 * which the replacement server serves. All three checks in the catalog test come from one
 * GetCatalogStructure call: the folder and item dictionaries, then the flat structure list, then
 * the content of one item. xUnit shares the "server" collection fixture among these test classes
 * and does not run them in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TPRServer;
using Xunit;

namespace GarteTia.Tests
{
    /// <summary>The catalog and the news.</summary>
    [Collection("server")]
    public class CatalogNewsTests
    {
        private readonly TPRServerFixture _fixture;

        public CatalogNewsTests(TPRServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void CatalogStructureAndContent()
        {
            var connection = _fixture.Login();
            var structure = new List<TPRCatalogEntry>();
            var folders = new Dictionary<long, TPRCatalogFolder>();
            var items = new Dictionary<long, TPRCatalogItem>();
            // The three collections are filled through ref. The structure list is flat: each entry
            // carries its parent id, 0 at the root, and its position among its siblings.
            Assert.True(connection.GetCatalogStructure(ref structure, ref folders, ref items));

            var catalog = UserTests.Data.Catalog;
            // Assert.Equal on sequences compares element by element, so folders and items must
            // also arrive in the data file's order.
            Assert.Equal(catalog.Folders.Select(f => ((long)f.Id, f.Name)), folders.Values.Select(f => (f.Id, f.Name)));
            Assert.Equal(catalog.Items.Select(i => ((long)i.Id, i.Name)), items.Values.Select(i => (i.Id, i.Name)));
            // folders 1 and 2 at the root, items 11 and 12 in folder 1, item 21 in folder 2
            Assert.Equal(new[] { (1L, 0L, 0L), (2L, 0L, 1L), (11L, 1L, 0L), (12L, 1L, 1L), (21L, 2L, 0L) },
                structure.Select(e => (e.Id, e.ParentId, e.Position)));
            // Index 2 is item 11, the first entry that is not a folder.
            Assert.Equal(TPRCatalogTreeEntryTypes.Item, structure[2].EntryType);

            Assert.Equal(catalog.Items[0].Symbols, connection.GetCatalogContent(11).Select(s => s.SymbolNo));
        }

        [Fact]
        public void HeadlinesFromATimeAndAfterAnIdAndTheBody()
        {
            var connection = _fixture.Login();
            var news = UserTests.Data.News;

            // Headlines from 08:00 of the latest trading day leave out 101, which is still the
            // first news entry whose body is read below.
            var headlines = connection.GetHeadlines(Days.TradingDay(0).AddHours(8));
            Assert.Equal(new long[] { 102, 103 }, headlines.Select(n => n.Id));
            var last = headlines[1];
            Assert.Equal(news[2].Headline, last.Headline);
            Assert.Equal(Days.TradingDay(0).AddSeconds(news[2].Time), last.Time);
            Assert.Equal(new[] { "BEI", "DMX" }, last.Symbols);
            Assert.Equal(new long[] { 8, 21 }, last.Subscriptions);
            Assert.Equal(new long[] { 1, 2 }, last.Categories);

            // The id overload returns only headlines after the given id, so 102 itself is left
            // out.
            Assert.Equal(new long[] { 103 }, connection.GetHeadlines(102L).Select(n => n.Id));

            Assert.Equal(news[0].Body, connection.GetNewsBody(101));
        }
    }
}
