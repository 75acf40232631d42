// Replacement TPR server (stubs/): its data file (data.json beside it), the sessions, and the
// trading-day and LP-date arithmetic the answers are computed with.
using System.Collections.Concurrent;
using System.Text.Json;

namespace TPRServer;

/// <summary>The data file. Each feature file adds its own sections to this partial class.</summary>
public partial class DataFile
{
    public static DataFile Current { get; private set; }

    public List<User> Users { get; set; } = new();
    public List<SymbolData> Symbols { get; set; } = new();

    public static void Load(string path)
    {
        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        Current = JsonSerializer.Deserialize<DataFile>(File.ReadAllText(path), options);
    }

    public SymbolData Symbol(int no) => Symbols.Find(s => s.No == no);
}

/// <summary>An account; the server keeps its changes (e-mail, watch lists) while it runs.</summary>
public partial class User
{
    public string Login { get; set; }
    public string Password { get; set; }
}

/// <summary>A symbol with its quotes by trading-day offset (0 = the latest trading day).</summary>
public partial class SymbolData
{
    public int No { get; set; }
    public short SecurityType { get; set; }
    public short Exchange { get; set; }
    public string Symbol { get; set; }
    public string Wkn { get; set; }
    public string Isin { get; set; }
    public string Edv { get; set; }
    public string Name { get; set; }
    public string Currency { get; set; }
    public byte Decimals { get; set; }
    public int Branch { get; set; }
    public int Country { get; set; }
    public List<DayQuotes> Quotes { get; set; } = new();

    public DayQuotes Day(int offset) => Quotes.Find(q => q.Day == offset);
}

/// <summary>The quotes of one trading day; each quote is [seconds after midnight, price, volume].</summary>
public class DayQuotes
{
    public int Day { get; set; }
    public List<double[]> Trades { get; set; } = new();
    public List<double[]> Asks { get; set; } = new();
    public List<double[]> Bids { get; set; } = new();
}

/// <summary>A logged-in session (ids below 2^24, so that a push header can be told from a request).</summary>
public class Session
{
    static readonly ConcurrentDictionary<int, Session> Sessions = new();
    static int _next = 0x1000;

    public int Id { get; private init; }
    public User User { get; private init; }
    /// <summary>Subscribed symbol numbers; lock it to use it.</summary>
    public HashSet<int> Subscriptions { get; } = new();

    public static Session Create(User user)
    {
        var s = new Session { Id = Interlocked.Increment(ref _next) & 0xFFFFFF, User = user };
        Sessions[s.Id] = s;
        return s;
    }

    public static Session Find(int id) => id != 0 && Sessions.TryGetValue(id, out var s) ? s : null;
    public static void End(int id) => Sessions.TryRemove(id, out _);
}

/// <summary>Trading days (Monday to Friday, as the library's IsStockMarketDay) and LP dates.</summary>
public static class Days
{
    static readonly DateTime LPBase = new(1899, 12, 30);

    /// <summary>Days since 1899-12-30 plus 693960; 0 stands for no date.</summary>
    public static int LPDate(DateTime d) => d == DateTime.MinValue ? 0 : (int)(d.Date - LPBase).TotalDays + 693960;
    public static DateTime FromLPDate(int lp) => lp > 693960 ? LPBase.AddDays(lp - 693960) : DateTime.MinValue;

    public static bool IsTradingDay(DateTime d) => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday;

    /// <summary>The trading day of an offset: 0 is today, or the Friday before a weekend.</summary>
    public static DateTime TradingDay(int offset)
    {
        var d = DateTime.Today;
        while (!IsTradingDay(d))
            d = d.AddDays(-1);
        for (int i = 0; i < offset; i++)
            do d = d.AddDays(-1); while (!IsTradingDay(d));
        return d;
    }

    /// <summary>The offset of a date, or -1 for a weekend day or a day after the latest trading day.</summary>
    public static int Offset(DateTime date)
    {
        date = date.Date;
        var day0 = TradingDay(0);
        if (!IsTradingDay(date) || date > day0)
            return -1;
        int offset = 0;
        for (var d = date; d < day0; d = d.AddDays(1))
            if (IsTradingDay(d))
                offset++;
        return offset;
    }
}
