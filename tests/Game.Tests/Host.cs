// Runs the game in stubs/GameHost as a phone would: a process with its own data folder, talking to
// a server; a test writes the host's commands and reads what `look` prints.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using GameServerStandIn;
using Xunit;

public sealed class Host : IDisposable
{
    private readonly Process process;
    private readonly BlockingCollection<string> output = new BlockingCollection<string>();
    private readonly StringBuilder log = new StringBuilder();

    public Host(string server, string dataDir = null)
    {
        DataDir = dataDir ?? NewDataDir();
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "GameHost.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8,
            StandardErrorEncoding = Encoding.UTF8,
        };
        start.Environment["GAME_DATA"] = DataDir;
        start.Environment["GAME_SERVER"] = server;
        process = Process.Start(start);
        process.OutputDataReceived += (s, e) => { if (e.Data != null) output.Add(e.Data); };
        process.ErrorDataReceived += (s, e) => { lock (log) { log.AppendLine(e.Data); } };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    /// <summary>A host that talks to server.</summary>
    public Host(GameServer server, string dataDir = null) : this("127.0.0.1:" + server.Port, dataDir)
    {
    }

    /// <summary>A server stand-in on a free port, on the game's own tables.</summary>
    public static GameServer StartServer()
    {
        GameServer server = new GameServer(Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
        server.Start();
        return server;
    }

    public string DataDir { get; private set; }

    /// <summary>Logs in with an account of that name, which the server makes first, and waits for the lobby.</summary>
    public string LogIn(GameServer server, string name)
    {
        server.CreateAccount(name, "pass1234");
        WaitFor("btn_login_pt");
        Do("tap btn_login_pt", "type txt_account " + name, "type txt_password pass1234", "tap btn_login");
        return WaitFor("txt_nick \"" + name + "\"");
    }

    /// <summary>What the game logged so far.</summary>
    public string Log
    {
        get { lock (log) { return log.ToString(); } }
    }

    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Runs the commands, one a line; each is followed by a second of play.</summary>
    public void Do(params string[] commands)
    {
        foreach (string c in commands)
        {
            process.StandardInput.WriteLine(c);
        }
        process.StandardInput.Flush();
    }

    /// <summary>The screen, as `look` prints it, after the commands given before.</summary>
    public string Look()
    {
        Do("look");
        StringBuilder screen = new StringBuilder();
        string line;
        while (Next(out line) != "> look")
        {
        }
        while (Next(out line) != ".")
        {
            screen.AppendLine(line);
        }
        return screen.ToString();
    }

    private string Next(out string line)
    {
        if (!output.TryTake(out line, TimeSpan.FromSeconds(120)))
        {
            throw new TimeoutException("the host stopped answering\n" + Log);
        }
        return line;
    }

    /// <summary>Looks until the screen holds text, within a bound.</summary>
    public string WaitFor(string text, int seconds = 30)
    {
        Stopwatch watch = Stopwatch.StartNew();
        string screen = Look();
        while (!screen.Contains(text) && watch.Elapsed.TotalSeconds < seconds)
        {
            screen = Look();
        }
        Assert.True(screen.Contains(text), "no \"" + text + "\" on the screen:\n" + screen + "\nlog:\n" + Log);
        return screen;
    }

    public void Dispose()
    {
        try
        {
            Do("quit");
            if (!process.WaitForExit(5000))
            {
                process.Kill();
            }
        }
        catch (Exception)
        {
        }
    }
}
