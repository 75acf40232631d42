// Replacement TPR server (stubs/): the chart requests (request id 9): candles, ticks, market depth and
// the underlying asset charts.
namespace TPRServer;

/// <summary>The symbol's market depth and, for an underlying asset, its currency factor.</summary>
public partial class SymbolData
{
    /// <summary>Market depth levels, each [bid price, bid volume, ask price, ask volume].</summary>
    public List<double[]> Depth { get; set; } = new();
    /// <summary>The currency factor of an underlying asset (e.g. EUR/USD 1.08); 0 (absent) means none.</summary>
    public double FxRate { get; set; }
}

public static class ChartRequests
{
    const int Chart = 9;

    /// <summary>The quotes of a date (none for a weekend date).</summary>
    static DayQuotes QuotesOn(SymbolData s, DateTime date) => s?.Day(Days.Offset(date));

    /// <summary>Market depth (0x08): block{cz symbol}; levels of tick trade, tick bid, tick ask, then 0000;
    /// a negative size for an unknown symbol.</summary>
    [Handler(Chart, 0x08)]
    static void MarketDepth(Conn c)
    {
        var s = DataFile.Current.Symbol(c.ReadBlock()?.ReadCz() ?? 0);
        if (s == null)
        {
            c.SendRawInt32(-1);
            return;
        }
        var last = s.Quotes.MinBy(q => q.Day)?.Trades.LastOrDefault() ?? new double[3];
        int time = (int)last[0];
        // the first level carries the last trade of the latest day
        c.SendList(s.Depth.Select((level, i) => (level, i)), (w, x) =>
            (x.i == 0 ? w.Tick(last[1], (long)last[2], time) : w.Tick(0, 0, 0))
                .Tick(x.level[0], (long)x.level[1], time).Tick(x.level[2], (long)x.level[3], time));
    }

    /// <summary>Ticks by days (0x03): block{cz symbol, byte 1 (trades) or 3 (and asks, bids), byte days};
    /// then per day block{cz LP date, cz LP time of the last trade, ask, bid held}, answered with the
    /// tick lists of the day (trades, asks, bids) after those times.</summary>
    [Handler(Chart, 0x03)]
    static void TicksByDays(Conn c)
    {
        var b = c.ReadBlock();
        if (b == null)
            return;
        var s = DataFile.Current.Symbol(b.ReadCz());
        bool bidAsk = (b.ReadByte() & 2) != 0;
        int days = b.ReadByte();
        for (int i = 0; i < days; i++)
        {
            var d = c.ReadBlock();
            if (d == null)
                return;
            var day = QuotesOn(s, Days.FromLPDate(d.ReadCz()));
            int tradeTime = d.ReadCz(), askTime = d.ReadCz(), bidTime = d.ReadCz();
            ChartEncoding.SendTicks(c, s?.Decimals ?? 0, After(day?.Trades, tradeTime));
            if (bidAsk)
            {
                ChartEncoding.SendTicks(c, s?.Decimals ?? 0, After(day?.Asks, askTime));
                ChartEncoding.SendTicks(c, s?.Decimals ?? 0, After(day?.Bids, bidTime));
            }
        }
    }

    static IEnumerable<double[]> After(List<double[]> quotes, int seconds) =>
        quotes?.Where(q => q[0] > seconds) ?? Enumerable.Empty<double[]>();

    /// <summary>Tick bulk (0x2e): block{cz symbol, byte type, byte direction, Int32 LP start}; one trade
    /// tick list per trading day from the start to the latest trading day.</summary>
    [Handler(Chart, 0x2e)]
    static void TickBulk(Conn c)
    {
        var b = c.ReadBlock();
        if (b == null)
            return;
        var s = DataFile.Current.Symbol(b.ReadCz());
        b.ReadByte();
        b.ReadByte();
        var start = Days.FromLPDate(b.ReadInt32());
        if (start == DateTime.MinValue)
            return;
        for (var d = start; d <= Days.TradingDay(0); d = NextTradingDay(d))
            ChartEncoding.SendTicks(c, s?.Decimals ?? 0, s?.Day(Days.Offset(d))?.Trades ?? new());
    }

    static DateTime NextTradingDay(DateTime d)
    {
        do d = d.AddDays(1); while (!Days.IsTradingDay(d));
        return d;
    }

    /// <summary>End-of-day candles (0x06): block{cz symbol, cz LP start, cz amount (always 0)}; a block
    /// the client skips, then the daily candles from the start (days counted from the start).</summary>
    [Handler(Chart, 0x06)]
    static void EndOfDay(Conn c)
    {
        var b = c.ReadBlock();
        if (b == null)
            return;
        var s = DataFile.Current.Symbol(b.ReadCz());
        int startLP = b.ReadCz();
        var candles = ChartEncoding.Candles(s, 86400, Days.FromLPDate(startLP));
        c.Send(new Writer().Int32(candles.Count));
        ChartEncoding.SendCandles(c, s?.Decimals ?? 0, candles, true, startLP);
    }

    /// <summary>Intraday candles (0x18): block{cz symbol, cz seconds per candle, sz count, 4 × cz 0,
    /// cz LP start or 0}: the last count candles, back to the start at least.</summary>
    [Handler(Chart, 0x18)]
    static void IntradayCandles(Conn c)
    {
        var b = c.ReadBlock();
        if (b == null)
            return;
        var s = DataFile.Current.Symbol(b.ReadCz());
        int period = b.ReadCz();
        int amount = b.ReadSz();
        for (int i = 0; i < 4; i++)
            b.ReadCz();
        var start = b.More ? Days.FromLPDate(b.ReadCz()) : DateTime.MinValue;
        var candles = ChartEncoding.Candles(s, period, DateTime.MinValue);
        int first = candles.FindIndex(k => start > DateTime.MinValue && k.Time >= start);
        first = first < 0 ? candles.Count - amount : Math.Min(first, candles.Count - amount);
        candles = candles.Skip(Math.Max(first, 0)).ToList();
        ChartEncoding.SendCandles(c, s?.Decimals ?? 0, candles, false);
    }

    /// <summary>Intraday candles from a date and time (0x16): block{Int32 LP date}, block{Int32 LP time},
    /// block{cz symbol, cz seconds per candle, sz 0}: the candles of the trades from then on.</summary>
    [Handler(Chart, 0x16)]
    static void IntradayCandlesFrom(Conn c)
    {
        var date = c.ReadBlock();
        var time = c.ReadBlock();
        var b = c.ReadBlock();
        if (date == null || time == null || b == null)
            return;
        var from = Days.FromLPDate(date.ReadInt32()).AddSeconds(time.ReadInt32());
        var s = DataFile.Current.Symbol(b.ReadCz());
        ChartEncoding.SendCandles(c, s?.Decimals ?? 0, ChartEncoding.Candles(s, b.ReadCz(), from), false);
    }

    /// <summary>Reads the n entries of a bulk request: block{Int32 n}, then the entries packed into
    /// blocks (no terminator).</summary>
    static List<T> ReadEntries<T>(Conn c, Func<Block, T> entry)
    {
        var entries = new List<T>();
        int n = c.ReadBlock()?.ReadInt32() ?? 0;
        while (entries.Count < n && c.ReadBlock() is { } b)
            while (entries.Count < n && b.More)
                entries.Add(entry(b));
        return entries;
    }

    static void Skip(Block b, int int32Count)
    {
        for (int i = 0; i < int32Count; i++)
            b.ReadInt32();
    }

    /// <summary>The answer of both bulk requests: block{Int32 n}, per symbol block{symbol, LP date of its last
    /// candle, 1}, for end of day a block the client skips, and its candles (end-of-day days counted from 0);
    /// then 0000.</summary>
    static void SendBulk(Conn c, List<(int No, List<Candle> Candles)> charts, bool endOfDay)
    {
        c.Send(new Writer().Int32(charts.Count));
        foreach (var (no, candles) in charts)
        {
            c.Send(new Writer().Int32(no).Int32(candles.Count > 0 ? Days.LPDate(candles[^1].Time) : 0).Int32(1));
            if (endOfDay)
                c.Send(new Writer().Int32(candles.Count));
            ChartEncoding.SendCandles(c, DataFile.Current.Symbol(no)?.Decimals ?? 0, candles, endOfDay);
        }
        c.SendEnd();
    }

    /// <summary>End-of-day bulk (0x04): n entries {Int32 symbol, LP start, LP today, 0, 0, 0}; the daily
    /// candles of each symbol from its start.</summary>
    [Handler(Chart, 0x04)]
    static void EndOfDayBulk(Conn c)
    {
        var entries = ReadEntries(c, b =>
        {
            var e = (No: b.ReadInt32(), Start: b.ReadInt32());
            Skip(b, 4); // LP today, 0, 0, 0
            return e;
        });
        SendBulk(c, entries.Select(e =>
            (e.No, ChartEncoding.Candles(DataFile.Current.Symbol(e.No), 86400, Days.FromLPDate(e.Start)))).ToList(), true);
    }

    /// <summary>Intraday candle bulk (0x39): n entries {Int32 symbol, sz amount, Int32 minutes per candle,
    /// 4 × Int32 0, Int32 LP start or 0}; the candles of each symbol from the start, or its last amount
    /// candles.</summary>
    [Handler(Chart, 0x39)]
    static void IntradayCandleBulk(Conn c)
    {
        var entries = ReadEntries(c, b =>
        {
            var e = (No: b.ReadInt32(), Amount: b.ReadSz(), Minutes: b.ReadInt32());
            Skip(b, 4); // chart type, minimum count, 0, 0
            return (e.No, e.Amount, e.Minutes, Start: b.ReadInt32());
        });
        SendBulk(c, entries.Select(e =>
        {
            var candles = ChartEncoding.Candles(DataFile.Current.Symbol(e.No), e.Minutes * 60, Days.FromLPDate(e.Start));
            return (e.No, e.Start == 0 && e.Amount > 0 ? candles.Skip(candles.Count - e.Amount).ToList() : candles);
        }).ToList(), false);
    }

    /// <summary>The underlying asset of a WPK (the WKN of its symbol): block{float currency factor}, then
    /// its end-of-day candles (days counted from 0); 0000 alone for an unknown WPK.</summary>
    static void SendUnderlying(Conn c, string wpk)
    {
        var s = DataFile.Current.UnderlyingAssets.Select(a => DataFile.Current.Symbol(a.Symbol)).FirstOrDefault(x => x?.Wkn == wpk);
        if (s == null)
        {
            c.SendEnd();
            return;
        }
        c.Send(new Writer().Float(s.FxRate));
        ChartEncoding.SendCandles(c, s.Decimals, ChartEncoding.Candles(s, 86400, DateTime.MinValue), true);
    }

    /// <summary>Underlying asset chart (0x05): block{str WPK}.</summary>
    [Handler(Chart, 0x05)]
    static void Underlying(Conn c)
    {
        var b = c.ReadBlock();
        if (b != null)
            SendUnderlying(c, b.ReadString());
    }

    /// <summary>Underlying asset charts (0x58): block{Int32 n}, blocks of str WPK, raw 0000; one answer
    /// per WPK in order.</summary>
    [Handler(Chart, 0x58)]
    static void UnderlyingBulk(Conn c)
    {
        var wpks = ReadEntries(c, b => b.ReadString());
        c.ReadBlock(); // the raw 0000
        foreach (var wpk in wpks)
            SendUnderlying(c, wpk);
    }
}
