// Replacement TPR server (stubs/): the wire encodings that the GarteTia library reads and writes.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;

namespace TPRServer;

/// <summary>One client connection: raw reads and writes, blocks in both directions.</summary>
public sealed class Conn
{
    public static Encoding Cp1252 => Encoding.GetEncoding(1252);

    readonly TcpClient _client;
    public NetworkStream Stream { get; }
    public int RequestId, Command, SessionId;
    /// <summary>The session of the header's session id, null when there is none.</summary>
    public Session Session;

    public Conn(TcpClient client)
    {
        _client = client;
        client.NoDelay = true;
        Stream = client.GetStream();
    }

    /// <summary>Reads n bytes; null when the peer closes or stays silent first.</summary>
    public byte[] ReadRaw(int n)
    {
        _client.ReceiveTimeout = 30000;
        var buf = new byte[n];
        int got = 0;
        try
        {
            while (got < n)
            {
                int r = Stream.Read(buf, got, n - got);
                if (r <= 0)
                    return null;
                got += r;
            }
        }
        catch (IOException)
        {
            return null;
        }
        return buf;
    }

    /// <summary>Reads one client block [size BE][payload]; null at a zero size, a raw 0000 or the end.</summary>
    public Block ReadBlock()
    {
        var head = ReadRaw(4);
        if (head == null)
            return null;
        int size = BinaryPrimitives.ReadInt32BigEndian(head);
        if (size <= 0)
            return null;
        var payload = ReadRaw(size);
        return payload == null ? null : new Block(payload);
    }

    public void Write(byte[] data) => Stream.Write(data, 0, data.Length);

    /// <summary>Sends a block [size BE][payload] (payload at most 4092 bytes).</summary>
    public void Send(Writer w) => Send(w.ToArray());
    public void Send(byte[] payload)
    {
        var buf = new byte[4 + payload.Length];
        BinaryPrimitives.WriteInt32BigEndian(buf, payload.Length);
        payload.CopyTo(buf, 4);
        Write(buf);
    }

    /// <summary>Sends records packed into blocks of at most 4092 bytes (none straddling two), then 0000.</summary>
    public void SendList<T>(IEnumerable<T> items, Action<Writer, T> write)
    {
        var block = new Writer();
        foreach (var item in items)
        {
            var record = new Writer();
            write(record, item);
            if (block.Length + record.Length > 4092)
            {
                Send(block);
                block = new Writer();
            }
            block.Bytes(record.ToArray());
        }
        if (block.Length > 0)
            Send(block);
        SendEnd();
    }

    /// <summary>Sends 00 00 00 00: the end of a list, or success where the size is the result.</summary>
    public void SendEnd() => SendRawInt32(0);

    public void SendRawInt32(int v)
    {
        var b = new byte[4];
        BinaryPrimitives.WriteInt32BigEndian(b, v);
        Write(b);
    }

    public void SendRawBool(bool v) => Write(new[] { (byte)(v ? 1 : 0) });

    /// <summary>Sends an NK block: [decimals][size 24-bit BE][payload]; nibbleAlign sets bit 7 of the first byte.</summary>
    public void SendNK(byte decimals, byte[] payload, bool nibbleAlign = false)
    {
        var buf = new byte[4 + payload.Length];
        buf[0] = (byte)(decimals | (nibbleAlign ? 0x80 : 0));
        buf[1] = (byte)(payload.Length >> 16);
        buf[2] = (byte)(payload.Length >> 8);
        buf[3] = (byte)payload.Length;
        payload.CopyTo(buf, 4);
        Write(buf);
    }

    /// <summary>Ends a request connection without losing unread reply data.</summary>
    public void Finish()
    {
        try
        {
            _client.Client.Shutdown(SocketShutdown.Send);
            _client.ReceiveTimeout = 2000;
            var sink = new byte[256];
            while (Stream.Read(sink, 0, sink.Length) > 0) { }
        }
        catch (Exception) { }
    }
}

/// <summary>Reads the payload of one client block.</summary>
public sealed class Block(byte[] data)
{
    int _pos;

    public bool More => _pos < data.Length;

    public byte ReadByte() => data[_pos++];
    public bool ReadBool() => ReadByte() != 0;
    public short ReadInt16() { var v = BinaryPrimitives.ReadInt16BigEndian(data.AsSpan(_pos)); _pos += 2; return v; }
    public int ReadInt32() { var v = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(_pos)); _pos += 4; return v; }

    /// <summary>cz: the top 2 bits of the first byte give the number of extra bytes.</summary>
    public int ReadCz()
    {
        int len = data[_pos] >> 6;
        int v = data[_pos++] & 0x3F;
        for (int i = 0; i < len; i++)
            v = (v << 8) | data[_pos++];
        return v;
    }

    /// <summary>sz: like cz, with bit 0x20 of the first byte as the sign.</summary>
    public int ReadSz()
    {
        int len = data[_pos] >> 6;
        bool negative = (data[_pos] & 0x20) != 0;
        int v = data[_pos++] & 0x1F;
        for (int i = 0; i < len; i++)
            v = (v << 8) | data[_pos++];
        return negative ? -v : v;
    }

    /// <summary>A cp1252 string up to its closing NUL.</summary>
    public string ReadString()
    {
        int end = Array.IndexOf(data, (byte)0, _pos);
        if (end < 0)
            end = data.Length;
        var s = Conn.Cp1252.GetString(data, _pos, end - _pos);
        _pos = Math.Min(end + 1, data.Length);
        return s;
    }
}

/// <summary>Builds the payload of one server block in the encodings the library reads.</summary>
public sealed class Writer
{
    readonly MemoryStream _ms = new();

    public int Length => (int)_ms.Length;
    public byte[] ToArray() => _ms.ToArray();

    public Writer Byte(int v) { _ms.WriteByte((byte)v); return this; }
    public Writer Bool(bool v) => Byte(v ? 1 : 0);
    public Writer Bytes(byte[] v) { _ms.Write(v); return this; }
    public Writer Int16(int v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteInt16BigEndian(b, (short)v); _ms.Write(b); return this; }
    public Writer Int32(int v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32BigEndian(b, v); _ms.Write(b); return this; }
    public Writer UInt32(uint v) => Int32((int)v);
    public Writer Int64(long v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64BigEndian(b, v); _ms.Write(b); return this; }
    public Writer UInt64(ulong v) => Int64((long)v);

    /// <summary>Float for ReadFloat: 4 bytes BE, or the single byte 0x80 for 0.</summary>
    public Writer Float(double v) => v == 0 ? Byte(0x80) : FloatSigned(v);
    /// <summary>Float for ReadFloatSigned: always 4 bytes BE.</summary>
    public Writer FloatSigned(double v) => Int32(BitConverter.SingleToInt32Bits((float)v));
    /// <summary>Double for ReadDouble: 8 bytes BE, or the single byte 0x80 for 0.</summary>
    public Writer Double(double v) => v == 0 ? Byte(0x80) : Int64(BitConverter.DoubleToInt64Bits(v));

    /// <summary>cz (ReadInt32Compress), 0 .. 2^30-1.</summary>
    public Writer Cz(int v)
    {
        if (v < 0x40) return Byte(v);
        if (v < 0x4000) return Byte(0x40 | (v >> 8)).Byte(v);
        if (v < 0x400000) return Byte(0x80 | (v >> 16)).Byte(v >> 8).Byte(v);
        return Byte(0xC0 | (v >> 24)).Byte(v >> 16).Byte(v >> 8).Byte(v);
    }

    /// <summary>sz (ReadInt32Signed): bit 0x20 of the first byte is the sign.</summary>
    public Writer Sz(int v)
    {
        int sign = v < 0 ? 0x20 : 0;
        int m = Math.Abs(v);
        if (m < 0x20) return Byte(sign | m);
        if (m < 0x2000) return Byte(0x40 | sign | (m >> 8)).Byte(m);
        if (m < 0x200000) return Byte(0x80 | sign | (m >> 16)).Byte(m >> 8).Byte(m);
        return Byte(0xC0 | sign | (m >> 24)).Byte(m >> 16).Byte(m >> 8).Byte(m);
    }

    /// <summary>A cp1252 string with its closing NUL.</summary>
    public Writer Str(string s) => Bytes(Conn.Cp1252.GetBytes(s ?? "")).Byte(0);

    /// <summary>Volume (ReadVolume): 1, 3 or 4 bytes; multiples of 100 above the range are sent as x100.</summary>
    public Writer Volume(long v)
    {
        int hundred = 0;
        if (v > 0x0FFFFFFF && v % 100 == 0) { v /= 100; hundred = 1; }
        if (v < 0x40) return Byte((int)v | (hundred << 6));
        if (v < 0x100000) return Byte(0xC0 | (hundred << 4) | (int)(v >> 16)).Byte((int)(v >> 8)).Byte((int)v);
        return Byte(0xE0 | (hundred << 4) | (int)(v >> 24)).Byte((int)(v >> 16)).Byte((int)(v >> 8)).Byte((int)v);
    }

    /// <summary>Tick (ReadTick): volume, float price with bit 31 as the ext flag, time in seconds
    /// (or an LP date above 86400). A tick with no price and no time is the single byte 0x40.</summary>
    public Writer Tick(double price, long volume, int time)
    {
        if (price == 0 && time == 0 && volume == 0)
            return Byte(0x40);
        Volume(volume);
        int bits = BitConverter.SingleToInt32Bits((float)price) & 0x7FFFFFFF;
        if (time < 0x10000)
            return Int32(bits).Byte(time >> 8).Byte(time);
        return Int32(bits | unchecked((int)0x80000000)).Byte(0x80 | (time >> 16)).Byte(time >> 8).Byte(time);
    }
}
