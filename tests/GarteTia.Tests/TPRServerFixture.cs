using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using GarteTia;
using Xunit;

namespace GarteTia.Tests
{
    internal static class CodePages
    {
        // The library's streams use code page 1252, which net10.0 serves only through this provider.
        [ModuleInitializer]
        internal static void Register() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    /// <summary>Starts the replacement server (stubs/TPRServer) with its data file on port 5000 of
    /// TPR_SERVER (127.0.0.1 where it is not set), which points the library at it.</summary>
    public sealed class TPRServerFixture : IDisposable
    {
        private readonly Process _server;

        public TPRServerFixture()
        {
            // Writing the host back makes the library and the tests read the same value even when
            // the variable was unset.
            string host = Environment.GetEnvironmentVariable("TPR_SERVER") ?? "127.0.0.1";
            Environment.SetEnvironmentVariable("TPR_SERVER", host);
            string dir = AppContext.BaseDirectory;
            _server = Process.Start(new ProcessStartInfo("dotnet")
            {
                ArgumentList = { Path.Combine(dir, "TPRServer.dll"), "5000", Path.Combine(dir, "data.json") },
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Polls up to 100 times with 100 ms pauses, so the server gets about ten seconds to
            // start listening.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    // A completed connect shows the port is open; the probe connection is closed
                    // at once.
                    using (new TcpClient(host, 5000))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("the replacement server did not start");
        }

        /// <summary>A connection logged in with an account of the data file.</summary>
        public TPRServerConnection Login(string user = "demo", string password = "demo")
        {
            var connection = new TPRServerConnection("tests");
            Assert.True(connection.Login(user, password), connection.LoginResultText);
            return connection;
        }

        public void Dispose()
        {
            // Dispose alone only frees the handle, so the server process is killed first.
            _server.Kill();
            _server.Dispose();
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<TPRServerFixture>
    {
    }
}
