using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TorbeMex.Tests
{
    // stubs/Api, started on a free loopback port for the tests that run the app in Dev.
    public sealed class ApiServer : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public ApiServer()
        {
            var port = FreePort();
            var api = Path.Combine(AppContext.BaseDirectory.Replace("TorbeMex.Tests", "Api"), "TorbeMex.StubApi.dll");
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{api}\" --port {port}") { RedirectStandardOutput = true, UseShellExecute = false });
            process.OutputDataReceived += (sender, line) => { lock (output) output.AppendLine(line.Data); };
            process.BeginOutputReadLine();
            Uri = new Uri($"http://127.0.0.1:{port}/");
            for (var i = 0; i < 100 && !Listening(port); i++)
                Thread.Sleep(100);
        }

        public Uri Uri { get; }

        // what it wrote on its console: a line per request, and the mail it stands in for
        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        static bool Listening(int port)
        {
            try
            {
                using var client = new TcpClient();
                client.Connect(IPAddress.Loopback, port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            process.Kill(true);
            process.Dispose();
        }
    }
}
