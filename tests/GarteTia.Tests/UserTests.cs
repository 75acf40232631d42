/*
 * Checks the client library against the replacement server started by the shared "server"
 * collection fixture: client info, login and logout, and the user info returned after login.
 * Expected values come from the server's own data file, read through DataFile, so each assertion
 * compares the library's parsed view with the records that the server serves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TPRServer;
using Xunit;

namespace GarteTia.Tests
{
    /// <summary>Client info, login and logout, user info.</summary>
    [Collection("server")]
    public class UserTests
    {
        /// <summary>
        /// Shared by every test class in the "server" collection, so the server process is started
        /// once for all of them.
        /// </summary>
        private readonly TPRServerFixture _fixture;

        public UserTests(TPRServerFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>The server's data file, as the tests read it.</summary>
        internal static DataFile Data
        {
            get
            {
                // DataFile.Current is static, so the file is parsed once, on first use, and kept
                // for later tests.
                if (DataFile.Current == null)
                    DataFile.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
                return DataFile.Current;
            }
        }

        [Fact]
        public void ClientInfoNamesTheServerInTheClientsLanguage()
        {
            // A fresh, unlogged connection for each language; client info needs no login.
            string InfoText(TPRClientLanguages language)
            {
                var info = new TPRConnectionClientInfo();
                Assert.True(new TPRServerConnection("tests") { ClientLanguage = language }.GetConnectionClientInfo(ref info));
                Assert.False(info.bForceUpdate);
                return info.InfoText;
            }
            string server = Environment.GetEnvironmentVariable("TPR_SERVER") + ":5000";
            Assert.Equal($"TPR-Ersatzserver (stubs/TPRServer) auf {server}", InfoText(TPRClientLanguages.German));
            Assert.Equal($"TPR replacement server (stubs/TPRServer) on {server}", InfoText(TPRClientLanguages.English));
        }

        [Fact]
        public void LoginAndLogout()
        {
            var connection = new TPRServerConnection("tests");
            Assert.True(connection.Login("demo", "demo"));
            Assert.True(connection.LoginResult > 0);
            // On success the result text is empty; on refusal it carries the server's German
            // message, as the wrong-password test shows.
            Assert.Equal("", connection.LoginResultText);
            Assert.Equal(DateTime.Today, connection.ServerDate);
            Assert.Equal(TPRPushFeedOnlineStatusTypes.Online, connection.OnlineStatus);
            connection.Logout();
            // After Logout the connection has no session, so user info comes back null rather than
            // stale.
            Assert.Null(connection.GetUserInfo());
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            var connection = new TPRServerConnection("tests");
            Assert.False(connection.Login("demo", "wrong"));
            Assert.Equal(-2, connection.LoginResult);
            Assert.Equal("ungültige Angaben", connection.LoginResultText);
            Assert.Equal(TPRPushFeedOnlineStatusTypes.Offline, connection.OnlineStatus);
        }

        [Fact]
        public void UserInfoHoldsTheDictionariesAndWatchLists()
        {
            var info = _fixture.Login().GetUserInfo();
            var user = Data.Users.Single(u => u.Login == "demo");
            Assert.Equal(user.Email, info.EMail);
            Assert.Equal(user.Mobile, info.Mobile);
            Assert.Equal(user.UseEMail, info.UseEMail);
            // The expected ids are the set bit positions plus one: bit 6 gives 7 and bit 31 gives
            // 32.
            Assert.Equal(new long[] { 7, 32 }, info.NewsAbos); // bits 6 and 31 of 2147483712
            AssertEntries(Data.SecurityTypes, info.SecurityTypes.Values.Select(e => (e.Id, e.Name)));
            AssertEntries(Data.Countries, info.Countries.Values.Select(e => (e.Id, e.Name)));
            AssertEntries(Data.Exchanges, info.Exchanges.Values.Select(e => (e.Id, e.Contraction + " " + e.Name)));
            Assert.Equal(Data.Exchanges.Select(e => e.Derivative), info.Exchanges.Values.Select(e => e.Derivate));
            AssertEntries(Data.Issuers, info.Issuers.Values.Select(e => (e.Id, e.Name)));
            // News subscriptions and categories are matched on flags and name, not on id; only the
            // library's id-0 entry is dropped.
            Assert.Equal(Data.NewsSubscriptions.Select(e => (e.Flags, e.Name)), info.NewsSubscriptions.Values.Where(e => e.Id != 0).Select(e => (e.Flags, e.Name)));
            Assert.Equal(Data.NewsCategories.Select(e => (e.Flags, e.Name)), info.NewsCatetories.Values.Where(e => e.Id != 0).Select(e => (e.Flags, e.Name)));
            AssertEntries(Data.Branches, info.Branches.Values.Select(e => (e.Id, e.Name)));
            AssertEntries(Data.FundSegments, info.FondSegments.Values.Select(e => (e.Id, e.Name)));
            AssertEntries(Data.AssetManagementCompanies, info.AssetManagementCompanies.Values.Select(e => (e.Id, e.Name)));
            AssertEntries(Data.AssetManagementFields, info.AssetManagementFields.Values.Select(e => (e.Id, e.Name)));
            Assert.Equal(user.WatchLists.Select(l => (l.Id, l.Name)), info.WatchLists.Values.Select(l => (l.Id, l.Name)));
        }

        [Fact]
        public void EMailAndMobileUpdateIsKept()
        {
            var connection = _fixture.Login("anna", "secret");
            var info = connection.GetUserInfo();
            info.EMail = "anna@new.example";
            info.Mobile = "+49 170 7654321";
            info.UseSMS = true;
            // A second, separate login reads the values back, so the assignments above must have
            // reached the server rather than staying in the local object.
            var again = _fixture.Login("anna", "secret").GetUserInfo();
            Assert.Equal("anna@new.example", again.EMail);
            Assert.Equal("+49 170 7654321", again.Mobile);
            Assert.True(again.UseSMS);
            // Keeps the first connection reachable until after the checks, so it is not collected
            // while the second session reads the updated values.
            GC.KeepAlive(connection);
        }

        /// <summary>The entries of a dictionary, without the empty entry (id 0) the library adds itself.</summary>
        private static void AssertEntries(List<ListEntry> expected, IEnumerable<(long Id, string Name)> actual)
        {
            // Only the actual side is filtered; both sequences must otherwise match in count and
            // order.
            Assert.Equal(expected.Select(e => (e.Id, e.Name)), actual.Where(e => e.Id != 0));
        }
    }
}
