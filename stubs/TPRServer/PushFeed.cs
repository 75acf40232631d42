// Replacement TPR server (stubs/): the push connection: pings, and quote ticks of the session's
// subscribed symbols taken in turn from their latest trading day.
namespace TPRServer;

public static class PushFeed
{
    /// <summary>Seconds between two pings (the client times out after twice as long).</summary>
    const int PingInterval = 5;
    /// <summary>Largest payload of a push block.</summary>
    const int MaxBlock = 4094;

    /// <summary>Push connection: a ping at once and every PingInterval seconds; every second one trade,
    /// ask and bid tick per subscribed symbol, stamped with the time they are sent. Ends when a write fails.</summary>
    [Handler(0, 0)]
    static void Feed(Conn c)
    {
        var serverDate = Ping(c);
        for (int step = 0; ; step++)
        {
            Thread.Sleep(1000);
            if (step % PingInterval == PingInterval - 1)
                serverDate = Ping(c);
            while (c.Stream.DataAvailable)
                c.Stream.ReadByte(); // the client's answers to the pings
            var session = Session.Find(c.SessionId);
            if (session == null)
                continue;
            int[] symbols;
            lock (session.Subscriptions)
                symbols = session.Subscriptions.Order().ToArray();
            int time = (int)(DateTime.Now - serverDate).TotalSeconds;
            SendTicks(c, 0, symbols, d => d.Trades, step, time);
            SendTicks(c, 1, symbols, d => d.Asks, step, time);
            SendTicks(c, 2, symbols, d => d.Bids, step, time);
        }
    }

    /// <summary>Sends a ping (type 10, the interval in the length bits, the LP date of today); returns that date.</summary>
    static DateTime Ping(Conn c)
    {
        var today = DateTime.Today;
        c.Write(new Writer().Int16((10 << 12) | PingInterval).Int32(Days.LPDate(today)).ToArray());
        return today;
    }

    /// <summary>Sends blocks of one tick type (0 trade, 1 ask, 2 bid), one tick per symbol: the quote number
    /// step of the symbol's latest trading day, at time seconds after the server date.</summary>
    static void SendTicks(Conn c, int type, int[] symbols, Func<DayQuotes, List<double[]>> quotes, int step, int time)
    {
        var block = new Writer();
        foreach (int no in symbols)
        {
            var day = DataFile.Current.Symbol(no)?.Day(0);
            var list = day == null ? null : quotes(day);
            if (list == null || list.Count == 0)
                continue;
            var q = list[step % list.Count];
            var tick = Tick(no, q[1], (long)q[2], block.Length == 0 ? time : 0);
            if (block.Length + tick.Length > MaxBlock)
            {
                Send(c, type, block);
                block = new Writer();
                tick = Tick(no, q[1], (long)q[2], time);
            }
            block.Bytes(tick.ToArray());
        }
        if (block.Length > 0)
            Send(c, type, block);
    }

    /// <summary>A realtime tick: sz symbol then sz time delta, or sz -symbol for delta 0; the float price
    /// with bit 31 set when no volume follows; the volume.</summary>
    static Writer Tick(int no, double price, long volume, int delta)
    {
        var w = delta > 0 ? new Writer().Sz(no).Sz(delta) : new Writer().Sz(-no);
        int bits = BitConverter.SingleToInt32Bits((float)price) & 0x7FFFFFFF;
        if (volume <= 0)
            return w.Int32(bits | unchecked((int)0x80000000));
        return w.Int32(bits).Volume(volume);
    }

    /// <summary>Sends one push block: 2-byte header (type in bits 15-12, length in bits 11-0), then the payload.</summary>
    static void Send(Conn c, int type, Writer payload) =>
        c.Write(new Writer().Int16((type << 12) | payload.Length).Bytes(payload.ToArray()).ToArray());
}
