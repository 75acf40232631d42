// Replacement TPR server (stubs/): news (request id 0x0a): headlines and news bodies.
namespace TPRServer;

public partial class DataFile
{
    public List<NewsItem> News { get; set; } = new();
}

/// <summary>A news item, dated by trading-day offset (0 = the latest trading day) and seconds after midnight.</summary>
public class NewsItem
{
    public int Id { get; set; }
    public int Day { get; set; }
    public int Time { get; set; }
    public ulong Subscriptions { get; set; }
    public ulong Categories { get; set; }
    public List<int> Symbols { get; set; } = new();
    public string Headline { get; set; }
    public string Body { get; set; }

    public DateTime Date => Days.TradingDay(Day).AddSeconds(Time);
}

public static class NewsRequests
{
    /// <summary>Headlines (101): block{Int32 LP date, Int32 LP time} for the news from that moment on,
    /// or block{Int32 -1, Int32 lastId} for the news after that id; records in time order, then 0000.</summary>
    [Handler(10, 101)]
    static void Headlines(Conn c)
    {
        var block = c.ReadBlock();
        var news = new List<NewsItem>();
        if (block != null && c.Session != null)
        {
            int date = block.ReadInt32(), timeOrId = block.ReadInt32();
            var from = Days.FromLPDate(date).AddSeconds(timeOrId);
            news = DataFile.Current.News.Where(n => date == -1 ? n.Id > timeOrId : n.Date >= from)
                .OrderBy(n => n.Date).ThenBy(n => n.Id).ToList();
        }
        c.SendList(news, (w, n) =>
        {
            w.Cz(Days.LPDate(n.Date)).Cz(n.Time).Cz(n.Id).UInt64(n.Subscriptions).Cz(n.Symbols.Count);
            foreach (var no in n.Symbols)
                w.Str(DataFile.Current.Symbol(no)?.Symbol);
            w.Str(n.Headline).UInt64(n.Categories);
        });
    }

    /// <summary>News body (6): block{Int32 id}; the body's cp1252 bytes in blocks of at most 4092, then 0000.</summary>
    [Handler(10, 6)]
    static void Body(Conn c)
    {
        int id = c.ReadBlock()?.ReadInt32() ?? 0;
        var body = c.Session == null ? null : DataFile.Current.News.Find(n => n.Id == id)?.Body;
        var bytes = Conn.Cp1252.GetBytes(body ?? "");
        for (int i = 0; i < bytes.Length; i += 4092)
            c.Send(bytes[i..Math.Min(i + 4092, bytes.Length)]);
        c.SendEnd();
    }
}
