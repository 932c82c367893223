using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace TorbeMex.Tests
{
    // stubs/Api, started on a free loopback port for the tests that run the app in Dev.
    public sealed class ApiServer : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public ApiServer()
            : this("")
        {
        }

        // options: more of its command-line options; changeData: how the test changes (a copy of) its data.json
        internal ApiServer(string options, Func<string, string> changeData = null)
        {
            var port = FreePort();
            // The stub's build output sits beside the tests' own, at the same path with every
            // "TorbeMex.Tests" replaced by "Api".
            var api = Path.Combine(AppContext.BaseDirectory.Replace("TorbeMex.Tests", "Api"), "TorbeMex.StubApi.dll");
            if (changeData != null)
            {
                // A fresh temp file per server, so servers never share changed data and the
                // data.json beside the dll stays as built.
                var data = Path.Combine(Path.GetTempPath(), "torbemex-data-" + Guid.NewGuid().ToString("N") + ".json");
                File.WriteAllText(data, changeData(File.ReadAllText(Path.Combine(Path.GetDirectoryName(api), "data.json"))));
                options += $" --data \"{data}\"";
            }
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{api}\" --port {port} {options}") { RedirectStandardOutput = true, UseShellExecute = false });
            // Lines arrive on another thread, so every use of the builder takes the lock.
            process.OutputDataReceived += (sender, line) => { lock (output) output.AppendLine(line.Data); };
            process.BeginOutputReadLine();
            Uri = new Uri($"http://127.0.0.1:{port}/");
            // Waits up to 100 × 100 ms = 10 s for the port to accept a connection, and carries on
            // without failing if it never does.
            for (var i = 0; i < 100 && !Listening(port); i++)
                Thread.Sleep(100);
        }

        public Uri Uri { get; }

        // what it wrote on its console: a line per request, and the mail it stands in for
        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        // the first group of the pattern in the newest console line that matches it, waiting for the line a while
        public string WaitFor(string pattern)
        {
            // Polls for up to 50 × 100 ms = 5 s, then throws.
            for (var i = 0; i < 50; i++)
            {
                var found = Regex.Matches(Output, pattern);
                if (found.Count > 0)
                    return found[found.Count - 1].Groups[1].Value;
                Thread.Sleep(100);
            }
            throw new InvalidOperationException("stubs/Api wrote nothing like: " + pattern);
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
            // Kills the whole process tree, not just the dotnet host.
            process.Kill(true);
            process.Dispose();
        }
    }
}
