// Replacement TPR server (stubs/): the user requests (request id 1): client info, login and logout,
// user info, system lists, watch lists, e-mail/mobile update and the push subscriptions.
using System.Security.Cryptography;
using System.Text;

namespace TPRServer;

/// <summary>The dictionaries of the data file, sent by the system lists (cmd 125).</summary>
public partial class DataFile
{
    public List<ListEntry> SecurityTypes { get; set; } = new();
    public List<ListEntry> Countries { get; set; } = new();
    public List<ListEntry> Exchanges { get; set; } = new();
    public List<ListEntry> Issuers { get; set; } = new();
    public List<ListEntry> NewsSubscriptions { get; set; } = new();
    public List<ListEntry> NewsCategories { get; set; } = new();
    public List<ListEntry> Branches { get; set; } = new();
    public List<ListEntry> FundSegments { get; set; } = new();
    public List<ListEntry> AssetManagementCompanies { get; set; } = new();
    public List<ListEntry> AssetManagementFields { get; set; } = new();
}

/// <summary>One dictionary entry; Flags for issuers and news lists, Derivative for exchanges.</summary>
public class ListEntry
{
    public long Id { get; set; }
    public string Name { get; set; }
    public ulong Flags { get; set; }
    public bool Derivative { get; set; }
}

/// <summary>The account's settings and watch lists (lock WatchLists to use it).</summary>
public partial class User
{
    public string Email { get; set; }
    public string Mobile { get; set; }
    public bool UseEMail { get; set; }
    public bool UseSMS { get; set; }
    public ulong NewsSubscriptions { get; set; }
    public List<WatchList> WatchLists { get; set; } = new();
}

/// <summary>A watch list of an account with its symbol numbers.</summary>
public class WatchList
{
    public int Id { get; set; }
    public string Name { get; set; }
    public uint Flags { get; set; }
    public int CatalogId { get; set; }
    public List<int> Symbols { get; set; } = new();
}

public static class UserRequests
{
    /// <summary>Client info (43): block{str version, Int32 language}; says which server answers, in German
    /// for German (7), else in English.</summary>
    [Handler(1, 43)]
    static void ClientInfo(Conn c)
    {
        var block = c.ReadBlock();
        block?.ReadString(); // version
        var server = c.Stream.Socket.LocalEndPoint;
        c.Send(new Writer()
            .Str(block?.ReadInt32() == 7 ? $"TPR-Ersatzserver (stubs/TPRServer) auf {server}"
                : $"TPR replacement server (stubs/TPRServer) on {server}")
            .Bool(false).Bool(false) // update available, forced
            .Str("").Str("").Str("") // store link, info link, its label
            .Int32(0)); // info icon
    }

    /// <summary>Login (120): checks account and password hash; answers -2 for wrong ones.</summary>
    [Handler(1, 120)]
    static void Login(Conn c)
    {
        var block = c.ReadBlock();
        string login = block?.ReadString();
        string hash = block?.ReadString();
        var user = DataFile.Current.Users.Find(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase));
        if (user == null || !string.Equals(PasswordHash(user.Password), hash, StringComparison.OrdinalIgnoreCase))
        {
            c.SendRawInt32(-2);
            c.SendRawBool(false);
            c.SendRawBool(false);
            return;
        }
        var session = Session.Create(user);
        c.SendRawInt32(session.Id);
        c.Send(new Writer().Int32(session.Id).Int32(Days.LPDate(DateTime.Today)).Str("").Str("").Int16(0).Int16(0));
    }

    /// <summary>The hash the library sends: uppercase hex MD5 of UTF-8(password.ToUpper()).</summary>
    static string PasswordHash(string password) =>
        Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(password.ToUpper())));

    /// <summary>Logout (15): ends the session.</summary>
    [Handler(1, 15)]
    static void Logout(Conn c)
    {
        Session.End(c.SessionId);
        c.Send(new Writer().Int32(0));
    }

    /// <summary>User info (124): e-mail, mobile, news subscriptions and the notification switches.</summary>
    [Handler(1, 124)]
    static void UserInfo(Conn c)
    {
        var user = c.Session?.User;
        if (user == null)
        {
            c.SendEnd();
            return;
        }
        c.Send(new Writer().Str(user.Email).Str(user.Mobile)
            .UInt32(0).UInt32(0).UInt32(0)
            .UInt64(user.NewsSubscriptions)
            .UInt32(0).UInt32(0).UInt32(0).UInt32(0)
            .Bool(user.UseEMail).Bool(user.UseSMS));
    }

    /// <summary>System lists (125): the 15 lists in the order the library reads them.</summary>
    [Handler(1, 125)]
    static void SystemLists(Conn c)
    {
        var d = DataFile.Current;
        c.SendList(d.SecurityTypes, (w, e) => w.Int16((int)e.Id).Str(e.Name));
        c.SendList(d.Countries, (w, e) => w.Int16((int)e.Id).Str(e.Name));
        c.SendList(d.Exchanges, (w, e) => w.Int16((int)e.Id).Str(e.Name).Bool(e.Derivative));
        c.SendList(d.Issuers, (w, e) => w.Cz((int)e.Id).UInt64(e.Flags).Str(e.Name));
        c.SendList(d.NewsSubscriptions, (w, e) => w.UInt64(e.Flags).Str(e.Name));
        c.SendList(d.NewsCategories, (w, e) => w.UInt64(e.Flags).Str(e.Name));
        c.SendEnd(); // ignored list
        c.SendEnd(); // derivatives alphabet
        c.SendEnd(); // second derivatives alphabet
        c.SendEnd(); // fund request version (one block or none)
        c.SendEnd(); // fund list (one block or none)
        c.SendList(d.Branches, (w, e) => w.Cz((int)e.Id).Str(e.Name));
        c.SendList(d.FundSegments, (w, e) => w.Cz((int)e.Id).Str(e.Name));
        c.SendList(d.AssetManagementCompanies, (w, e) => w.Cz((int)e.Id).Str(e.Name));
        c.SendList(d.AssetManagementFields, (w, e) => w.Cz((int)e.Id).Str(e.Name));
    }

    /// <summary>Watch lists (20): the account's lists, then the 3 delta lists the library reads (empty).</summary>
    [Handler(1, 20)]
    static void WatchLists(Conn c)
    {
        var lists = new List<WatchList>();
        if (c.Session?.User.WatchLists is { } own)
            lock (own)
                lists.AddRange(own);
        c.SendList(lists, (w, l) => w.Cz(l.Id).Str(l.Name).UInt32(l.Flags).Int32(l.CatalogId));
        c.SendEnd();
        c.SendEnd();
        c.SendEnd();
    }

    /// <summary>E-mail/mobile update (4): kept for the account.</summary>
    [Handler(1, 4)]
    static void UpdateEMailMobile(Conn c)
    {
        var block = c.ReadBlock();
        var user = c.Session?.User;
        if (block == null || user == null)
        {
            c.SendRawInt32(-1);
            return;
        }
        block.ReadInt32(); // user number (the library sends the session id)
        user.Email = block.ReadString();
        user.Mobile = block.ReadString();
        user.UseEMail = block.ReadBool();
        user.UseSMS = block.ReadBool();
        c.SendRawInt32(0);
    }

    /// <summary>Subscribe one symbol (3): one block, no closing 0.</summary>
    [Handler(1, 3)]
    static void Subscribe(Conn c) => c.SendRawInt32(Change(c, ReadSymbols(c, false), true));

    /// <summary>Subscribe a list (7): blocks of symbol numbers, then a raw 0.</summary>
    [Handler(1, 7)]
    static void SubscribeList(Conn c) => c.SendRawInt32(Change(c, ReadSymbols(c, true), true));

    /// <summary>Unsubscribe one symbol or a list (122): blocks of symbol numbers, then a raw 0.</summary>
    [Handler(1, 122)]
    static void Unsubscribe(Conn c) => c.SendRawInt32(Change(c, ReadSymbols(c, true), false));

    /// <summary>Unsubscribe all (123).</summary>
    [Handler(1, 123)]
    static void UnsubscribeAll(Conn c)
    {
        if (c.Session == null)
        {
            c.SendRawInt32(-1);
            return;
        }
        lock (c.Session.Subscriptions)
            c.Session.Subscriptions.Clear();
        c.SendRawInt32(0);
    }

    /// <summary>Reads cz symbol numbers: one block, or blocks up to the closing raw 0.</summary>
    static List<int> ReadSymbols(Conn c, bool list)
    {
        var symbols = new List<int>();
        for (var block = c.ReadBlock(); block != null; block = list ? c.ReadBlock() : null)
            while (block.More)
                symbols.Add(block.ReadCz());
        return symbols;
    }

    /// <summary>Adds or removes symbols of the session's subscriptions: 0 when all are known symbols, else -1.</summary>
    static int Change(Conn c, List<int> symbols, bool add)
    {
        if (c.Session == null)
            return -1;
        var known = symbols.Where(no => DataFile.Current.Symbol(no) != null).ToList();
        lock (c.Session.Subscriptions)
            foreach (int no in known)
                if (add)
                    c.Session.Subscriptions.Add(no);
                else
                    c.Session.Subscriptions.Remove(no);
        return known.Count == symbols.Count ? 0 : -1;
    }
}
