// Replacement TPR server (stubs/): candles built from the trades, and the compressed candle and
// nibble tick blocks the chart requests answer with.
namespace TPRServer;

/// <summary>One candle: the start of its period and the open, high, low, close and volume of its trades.</summary>
public record Candle(DateTime Time, double Open, double High, double Low, double Close, long Volume);

public static class ChartEncoding
{
    /// <summary>The symbol's candles of a period in seconds (86400: one per day) from the trades at or
    /// after <paramref name="from"/>, oldest first; empty for an unknown symbol.</summary>
    public static List<Candle> Candles(SymbolData s, int period, DateTime from)
    {
        var candles = new List<Candle>();
        if (s == null)
            return candles;
        period = Math.Max(period, 1);
        foreach (var q in s.Quotes.OrderByDescending(q => q.Day))
        {
            var day = Days.TradingDay(q.Day);
            var periods = q.Trades.Where(t => day.AddSeconds(t[0]) >= from).OrderBy(t => t[0]).GroupBy(t => (int)t[0] / period);
            foreach (var g in periods)
                candles.Add(new Candle(day.AddSeconds((double)g.Key * period), g.First()[1], g.Max(t => t[1]),
                    g.Min(t => t[1]), g.Last()[1], (long)g.Sum(t => t[2])));
        }
        return candles;
    }

    /// <summary>Sends a candle list: NK blocks of compressed candles (cz time delta; sz deltas of close,
    /// open, low, high to the previous candle; Int32 volume), then 0000. End-of-day candles count their
    /// time in LP days from <paramref name="startLP"/>; intraday blocks start with the Int32 LP date of
    /// their day and count seconds from its midnight.</summary>
    public static void SendCandles(Conn c, byte decimals, List<Candle> candles, bool endOfDay, int startLP = 0)
    {
        double scale = Math.Pow(10, decimals);
        long open = 0, high = 0, low = 0, close = 0;
        int time = startLP;
        var day = DateTime.MinValue;
        Writer w = null;
        foreach (var k in candles)
        {
            bool newDay = !endOfDay && k.Time.Date != day;
            if (w == null || newDay || w.Length > 4092 - 24)
            {
                if (w != null)
                    c.SendNK(decimals, w.ToArray());
                w = new Writer();
                if (newDay)
                {
                    day = k.Time.Date;
                    time = 0;
                }
                if (!endOfDay)
                    w.Int32(Days.LPDate(day));
            }
            int t = endOfDay ? Days.LPDate(k.Time) : (int)k.Time.TimeOfDay.TotalSeconds;
            w.Cz(t - time);
            time = t;
            w.Sz(Delta(k.Close, scale, ref close)).Sz(Delta(k.Open, scale, ref open))
                .Sz(Delta(k.Low, scale, ref low)).Sz(Delta(k.High, scale, ref high)).Int32((int)k.Volume);
        }
        if (w != null)
            c.SendNK(decimals, w.ToArray());
        c.SendEnd();
    }

    static int Delta(double price, double scale, ref long last)
    {
        long units = (long)Math.Round(price * scale);
        int delta = (int)(units - last);
        last = units;
        return delta;
    }

    /// <summary>Sends a tick list: nibble NK blocks of compressed ticks ([seconds, price, volume],
    /// running from 0 seconds, price 0 and volume 0), then 0000.</summary>
    public static void SendTicks(Conn c, byte decimals, IEnumerable<double[]> quotes)
    {
        double scale = Math.Pow(10, decimals);
        long time = 0, price = 0, volume = 0;
        var block = new List<byte>(); // nibbles
        foreach (var q in quotes.OrderBy(q => q[0]))
        {
            if ((block.Count + 23) / 2 > 4092)
                SendNibbles(c, decimals, block);
            long t = (long)q[0], p = (long)Math.Round(q[1] * scale), v = (long)q[2];
            long dt = t - time, dp = p - price;
            bool repeat = v != 0 && v == volume, hundreds = v % 100 == 0;
            block.Add((byte)((dt > 0 ? 8 : 0) | (dp != 0 ? 4 : 0) | (v != 0 && !repeat ? 2 : 0) | (repeat || (v != 0 && hundreds) ? 1 : 0)));
            if (dt > 0)
            {   // v+1 seconds: 0vvv | 10vv vvvv | 11vv +16 bits
                dt--;
                if (dt < 8) Add(block, dt, 1);
                else if (dt < 64) Add(block, 0x80 | dt, 2);
                else Add(block, 0xC0000 | dt, 5);
            }
            if (dp != 0)
            {   // sign s, |delta|-1: 0svv vvvv | 10sv +8 bits | 110s +12 bits | 1110 s +19 bits | 1111 s +27 bits
                long m = Math.Abs(dp) - 1, s = dp < 0 ? 1 : 0;
                if (m < 0x40) Add(block, s << 6 | m, 2);
                else if (m < 0x200) Add(block, 0x800 | s << 9 | m, 3);
                else if (m < 0x1000) Add(block, 0xC000 | s << 12 | m, 4);
                else if (m < 0x80000) Add(block, 0xE00000 | s << 19 | m, 6);
                else Add(block, 0xF0000000L | s << 27 | m, 8);
            }
            if (v != 0 && !repeat)
            {   // value-1 (x100 when the marker's bit 1 is set): 0vvv | 10vv vvvv | 110v +12 bits | 1110 +20 bits | 1111 +28 bits
                long u = (hundreds ? v / 100 : v) - 1;
                if (u < 8) Add(block, u, 1);
                else if (u < 0x40) Add(block, 0x80 | u, 2);
                else if (u < 0x2000) Add(block, 0xC000 | u, 4);
                else if (u < 0x100000) Add(block, 0xE00000 | u, 6);
                else Add(block, 0xF0000000L | u, 8);
            }
            time = t;
            price = p;
            volume = v;
        }
        if (block.Count > 0)
            SendNibbles(c, decimals, block);
        c.SendEnd();
    }

    /// <summary>Appends the low <paramref name="count"/> nibbles of a value, the highest first.</summary>
    static void Add(List<byte> nibbles, long value, int count)
    {
        for (int i = count - 1; i >= 0; i--)
            nibbles.Add((byte)((value >> (4 * i)) & 0xF));
    }

    /// <summary>Packs the nibbles into one block (a padding nibble sets the nibbleAlign bit) and empties the list.</summary>
    static void SendNibbles(Conn c, byte decimals, List<byte> nibbles)
    {
        var payload = new byte[(nibbles.Count + 1) / 2];
        for (int i = 0; i < nibbles.Count; i++)
            payload[i / 2] |= (byte)(i % 2 == 0 ? nibbles[i] << 4 : nibbles[i]);
        c.SendNK(decimals, payload, nibbles.Count % 2 == 1);
        nibbles.Clear();
    }
}
