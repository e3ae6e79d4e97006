using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
        using Session host = new Session(dataDir, serverUrl);
        host.Send(script);
        return host.Close();
    }

    /// <summary>The host as its own process, fed commands a part at a time.</summary>
    public sealed class Session : IDisposable
    {
        readonly Process m_process;
        readonly StringBuilder m_output = new StringBuilder();

        public Session(string dataDir = null, string serverUrl = null)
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
            m_process = Process.Start(info);
            m_process.OutputDataReceived += (s, e) => { lock (m_output) m_output.Append(e.Data).Append('\n'); };
            m_process.ErrorDataReceived += (s, e) => { lock (m_output) m_output.Append(e.Data).Append('\n'); };
            m_process.BeginOutputReadLine();
            m_process.BeginErrorReadLine();
        }

        public void Send(string script)
        {
            m_process.StandardInput.Write(script.Replace("\r", "") + "\n");
            m_process.StandardInput.Flush();
        }

        /// <summary>Waits until the output so far holds the text.</summary>
        public void WaitFor(string text)
        {
            var clock = Stopwatch.StartNew();
            while (!Output.Contains(text))
            {
                Assert.True(clock.ElapsedMilliseconds < 60000, "the host never printed " + text);
                System.Threading.Thread.Sleep(20);
            }
        }

        public string Output
        {
            get { lock (m_output) return m_output.ToString(); }
        }

        public string Close()
        {
            Send("quit");
            m_process.StandardInput.Close();
            Assert.True(m_process.WaitForExit(120000), "the host did not end");
            m_process.WaitForExit();
            return Output;
        }

        public void Dispose()
        {
            if (!m_process.HasExited)
            {
                m_process.Kill();
            }
            m_process.Dispose();
        }
    }

    /// <summary>
    /// A data folder holding a registered player's saved data (the stand-in's PlayerPrefs file),
    /// with the given best times of stages 1 to 5 and options.
    /// </summary>
    public static string SavedUser(int id = 1, string times = "80.5 5999.99 5999.99 5999.99 5999.99", string options = "SE=1\\nBGM=1\\nCamera=1\\n")
    {
        string dir = NewDataDir();
        string prefs = "uesrId=" + id + "\nuserData=Taro\\n\noptionData=" + options + "\n";
        string[] t = times.Split(' ');
        for (int i = 0; i < 5; i++)
        {
            prefs += "stage" + (i + 1) + "=" + t[i] + "\n";
        }
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.txt"), prefs);
        return dir;
    }

    // A script for a player who has already registered and cleared stage 1: boot, title tap, home.
    public const string ToHome = "wait 6\ntap 540 500\nwait 3\n";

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

        public Server(int port = 0)
        {
            port = port == 0 ? FreePort() : port;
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
