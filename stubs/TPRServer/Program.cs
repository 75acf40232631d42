// Replacement for the TPR market-data server (stubs/): listens on 127.0.0.1:5000, one thread per
// connection, reads the 8-byte header and hands the connection to the handler of its request.
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;

namespace TPRServer;

/// <summary>Marks a method (static void M(Conn c)) as the handler of a request id and command.
/// Request id 0, command 0 is the push connection.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class HandlerAttribute(int requestId, int command) : Attribute
{
    public int RequestId { get; } = requestId;
    public int Command { get; } = command;
}

public static class Program
{
    static readonly Dictionary<(int, int), Action<Conn>> Handlers = new();

    public static int Main(string[] args)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        int port = args.Length > 0 ? int.Parse(args[0]) : 5000;
        string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json");
        DataFile.Load(dataFile);
        foreach (var method in typeof(Program).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            foreach (var h in method.GetCustomAttributes<HandlerAttribute>())
                Handlers[(h.RequestId, h.Command)] = method.CreateDelegate<Action<Conn>>();

        // TPR_SERVER, the library's setting, names the loopback address to listen on (default 127.0.0.1).
        var host = IPAddress.Parse(Environment.GetEnvironmentVariable("TPR_SERVER") ?? "127.0.0.1");
        var listener = new TcpListener(host, port);
        listener.Start();
        Console.WriteLine($"TPRServer listening on {host}:{port}, data {dataFile}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                var conn = new Conn(client);
                byte[] header = conn.ReadRaw(8);
                if (header == null)
                    return; // the library's silent test connection
                if (header[2] == 0)
                {   // push: D6 60 [session Int32 BE] 00 00
                    conn.SessionId = (header[2] << 24) | (header[3] << 16) | (header[4] << 8) | header[5];
                    conn.Session = Session.Find(conn.SessionId);
                    Run(conn, 0, 0);
                    return;
                }
                conn.RequestId = header[2];
                conn.Command = header[3];
                conn.SessionId = (header[4] << 24) | (header[5] << 16) | (header[6] << 8) | header[7];
                conn.Session = Session.Find(conn.SessionId);
                conn.Stream.WriteByte(1); // ack
                Run(conn, conn.RequestId, conn.Command);
                conn.Finish();
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }
    }

    static void Run(Conn conn, int requestId, int command)
    {
        if (Handlers.TryGetValue((requestId, command), out var handler))
            handler(conn);
        else
            Console.WriteLine($"no handler for request {requestId} command {command}");
    }
}
