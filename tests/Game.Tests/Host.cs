using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the host example as README starts it, in its own process (the game keeps its state in
/// statics), with a command script on standard input, and returns what it printed.
/// </summary>
static class Host
{
    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string script, string dataDir = null, string serverUrl = null)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "GameHost.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["UNITY_PERSISTENT_DATA_PATH"] = dataDir ?? NewDataDir();
        info.Environment["RANKING_SERVER_URL"] = serverUrl ?? "http://127.0.0.1:" + FreePort();
        using Process p = Process.Start(info);
        var err = p.StandardError.ReadToEndAsync();
        var output = p.StandardOutput.ReadToEndAsync();
        p.StandardInput.Write(script.Replace("\r", "") + "\nquit\n");
        p.StandardInput.Close();
        Assert.True(p.WaitForExit(120000), "the host did not end");
        return output.Result + err.Result;
    }

    // A script for a player who has already registered and cleared stage 1: boot, title tap, home.
    public const string ToHome = "wait 5\ntap 540 500\nwait 3\n";

    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>The ranking server stand-in on a free loopback port, for one test.</summary>
    public sealed class Server : IDisposable
    {
        readonly Process m_process;
        public readonly string Url;

        public Server()
        {
            int port = FreePort();
            Url = "http://127.0.0.1:" + port;
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "RankingServer.dll") + " " + port)
            {
                RedirectStandardOutput = true,
            };
            m_process = Process.Start(info);
            string line;
            while ((line = m_process.StandardOutput.ReadLine()) != null && !line.Contains("listening"))
            {
            }
        }

        public void Dispose()
        {
            m_process.Kill();
            m_process.Dispose();
        }
    }
}
