// Replacement TPR server (stubs/): symbol records, symbol search (request id 2) and the options matrix.
namespace TPRServer;

/// <summary>A derivative names its underlying symbol.</summary>
public partial class SymbolData
{
    public int Underlying { get; set; }
}

/// <summary>The search types of the library's TPRSearchTypes that the server answers.</summary>
public enum SearchType
{
    SymbolIsinName = 0x00,
    Symbol = 0x01,
    Name = 0x02,
    Isin = 0x04,
    Edv = 0x05,
    SymbolNo = 0x06,
    QuickSuggestion = 0x09,
    SymbolEqual = 0x0b,
    /// <summary>A " ;"-separated list of WKNs (the options matrix's underlyings).</summary>
    NumericNumber = 0x10,
    /// <summary>The exact symbol or EDV code.</summary>
    Instrument = 0x11,
}

/// <summary>Writes symbol records as TPRSymbolListContentRequest.GetNextSymbol reads them, always with the optional tail.</summary>
public static class SymbolRecords
{
    /// <summary>Sends the records packed into blocks, then 0000.</summary>
    public static void SendList(Conn c, IEnumerable<SymbolData> symbols) => SendList(c, symbols.Select(s => (s, 0L)));

    /// <summary>Sends (symbol, watch-list entry id) records packed into blocks, then 0000.</summary>
    public static void SendList(Conn c, IEnumerable<(SymbolData Symbol, long EntryId)> records) =>
        c.SendList(records, (w, r) => Write(w, r.Symbol, r.EntryId));

    /// <summary>One record: master data, the latest trading day's quotes, the underlying, the tail.</summary>
    public static void Write(Writer w, SymbolData s, long entryId = 0)
    {
        var days = s.Quotes.Where(q => q.Trades.Count > 0).OrderBy(q => q.Day).ToList();
        var today = days.FirstOrDefault();
        var trades = today?.Trades ?? new List<double[]>();
        var underlying = s.Underlying != 0 ? DataFile.Current.Symbol(s.Underlying) : null;
        var underlyingLast = underlying?.Quotes.Where(q => q.Trades.Count > 0).MinBy(q => q.Day)?.Trades[^1][1] ?? 0;

        w.Int64(entryId).Cz(s.No).Int16(s.SecurityType).Int16(s.Exchange)
            .Str(s.Symbol).Str(s.Wkn).Str(s.Isin).Str(s.Symbol).Str(s.Edv).Byte(0)
            .Str(s.Name).Str(s.Currency).Byte(s.Decimals)
            .Int32(today == null ? 0 : Days.LPDate(Days.TradingDay(today.Day)))
            .Bytes(MiniChart(trades));
        LastTick(w, trades);
        LastTick(w, today?.Asks);
        LastTick(w, today?.Bids);
        w.Int32((int)trades.Sum(t => t[2]))
            .Float(trades.Count > 0 ? trades[0][1] : 0)
            .Float(trades.Count > 0 ? trades.Min(t => t[1]) : 0)
            .Float(trades.Count > 0 ? trades.Max(t => t[1]) : 0)
            .Float(days.Count > 1 ? days[1].Trades[^1][1] : 0)
            .Cz(trades.Count).Cz(0).Double(0)                         // trades, open interest, market cap
            .Int32(0).Float(0).Float(0).Float(0).Byte(0).Int32(0)     // termination, ratios, strike, type, issuer
            .Str(underlying?.Wkn).Int32(s.Underlying).Float(underlyingLast).Int16(underlying?.SecurityType ?? 0)
            .Int32(0);                                                // last trading day
        for (int i = 0; i < 6; i++)
            w.Float(0);                                               // EDG scores and top class
        w.Sz(0).Float(0).Float(0).Float(0).Float(0).Int32(0)          // rating date, KO, cap, bonus, security level
            .Byte(0).Float(0).Byte(0).Float(0)                        // stop and target alerts
            .Cz(0).Double(trades.Sum(t => t[1] * t[2]))               // insert date, trading volume
            .Int32(s.Branch).Int32(s.Country).Int32(0).Float(0).Float(0).Float(0).Int32(0)
            .Int32(0).Int32(0).Int32(0).Int32(0).Int32(0).Float(0);
    }

    static void LastTick(Writer w, List<double[]> quotes)
    {
        if (quotes == null || quotes.Count == 0)
            w.Tick(0, 0, 0);
        else
            w.Tick(quotes[^1][1], (long)quotes[^1][2], (int)quotes[^1][0]);
    }

    /// <summary>30 nibbles (15 bytes): the day's trades sampled evenly, scaled 0..15 between low and high.</summary>
    static byte[] MiniChart(List<double[]> trades)
    {
        var chart = new byte[15];
        if (trades.Count == 0)
            return chart;
        double low = trades.Min(t => t[1]), range = trades.Max(t => t[1]) - low;
        for (int i = 0; i < 30; i++)
        {
            double price = trades[i * trades.Count / 30][1];
            int v = range == 0 ? 0 : (int)Math.Round((price - low) / range * 15);
            chart[i / 2] |= (byte)(i % 2 == 0 ? v << 4 : v);
        }
        return chart;
    }
}

/// <summary>Symbol search (request id 2): search, batch search, by numbers, options matrix.</summary>
public static class SymbolRequests
{
    /// <summary>The symbols matching a search {byte type, Int16 secType, Int16 exchange, str text}; a security
    /// type or exchange of 0 does not filter. None without a session.</summary>
    static List<SymbolData> Search(Conn c, int type, short securityType, short exchange, string text)
    {
        bool Eq(string a, string b) => string.Equals(a, b.Trim(), StringComparison.OrdinalIgnoreCase);
        bool Starts(string a) => a != null && a.StartsWith(text, StringComparison.OrdinalIgnoreCase);
        bool Contains(string a) => a != null && a.Contains(text, StringComparison.OrdinalIgnoreCase);
        bool Matches(SymbolData s) => (SearchType)type switch
        {
            SearchType.SymbolIsinName => Starts(s.Symbol) || Eq(s.Isin, text) || Eq(s.Wkn, text) || Contains(s.Name),
            SearchType.Symbol => Starts(s.Symbol),
            SearchType.Name => Contains(s.Name),
            SearchType.Isin => Eq(s.Isin, text),
            SearchType.Edv => Eq(s.Edv, text),
            SearchType.SymbolNo => int.TryParse(text, out int no) && s.No == no,
            SearchType.QuickSuggestion => Starts(s.Symbol) || Starts(s.Name),
            SearchType.SymbolEqual => Eq(s.Symbol, text),
            SearchType.NumericNumber => text.Split(';').Any(wkn => wkn.Trim().Length > 0 && Eq(s.Wkn, wkn)),
            SearchType.Instrument => Eq(s.Symbol, text) || Eq(s.Edv, text),
            _ => false,
        };
        return DataFile.Current.Symbols
            .Where(s => c.Session != null && (securityType == 0 || s.SecurityType == securityType) && (exchange == 0 || s.Exchange == exchange) && Matches(s))
            .ToList();
    }

    /// <summary>Search (1), also GetSymbol's load by number (type 6).</summary>
    [Handler(2, 1)]
    static void SearchSymbols(Conn c)
    {
        var b = c.ReadBlock();
        SymbolRecords.SendList(c, b == null ? new List<SymbolData>() : Search(c, b.ReadByte(), b.ReadInt16(), b.ReadInt16(), b.ReadString()));
    }

    /// <summary>Batch search (48): search blocks up to the one of type 200, then one list per search in order.</summary>
    [Handler(2, 48)]
    static void BatchSearch(Conn c)
    {
        var results = new List<List<SymbolData>>();
        for (var b = c.ReadBlock(); b != null; b = c.ReadBlock())
        {
            var (type, securityType, exchange, text) = (b.ReadByte(), b.ReadInt16(), b.ReadInt16(), b.ReadString());
            if (type == 200)
                break;
            results.Add(Search(c, type, securityType, exchange, text));
        }
        foreach (var result in results)
            SymbolRecords.SendList(c, result);
    }

    /// <summary>Symbols by number (132): block{Int32 count}, blocks of cz numbers, raw 0000; the known
    /// ones in the asked order.</summary>
    [Handler(2, 132)]
    static void SymbolsByNumber(Conn c)
    {
        c.ReadBlock(); // count
        var numbers = new List<int>();
        for (var b = c.ReadBlock(); b != null; b = c.ReadBlock())
            while (b.More)
                numbers.Add(b.ReadCz());
        SymbolRecords.SendList(c, numbers.Select(DataFile.Current.Symbol).Where(s => s != null && c.Session != null));
    }

    /// <summary>Options matrix (50) of an underlying: one entry per option root (WKN of the underlying,
    /// root, root, underlying name), 0000, then the options' records. Option symbols read
    /// ROOT.EXCHANGE.STRIKE.TERM as the library parses them.</summary>
    [Handler(2, 50)]
    static void OptionsMatrix(Conn c)
    {
        var block = c.ReadBlock();
        int no = block?.ReadCz() ?? 0;
        var underlying = c.Session == null ? null : DataFile.Current.Symbol(no);
        var options = underlying == null ? new List<SymbolData>() : DataFile.Current.Symbols.Where(s => s.Underlying == no).ToList();
        c.SendList(options.Select(s => s.Symbol.Split('.')[0]).Distinct(),
            (w, root) => w.Str(underlying.Wkn).Str(root).Str(root).Str(underlying.Name));
        SymbolRecords.SendList(c, options);
    }
}
