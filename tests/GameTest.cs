using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using LitJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as a player does, through the player's scenes and commands, with a server stand-in on a
/// port of its own and a save folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string save = Directory.CreateTempSubdirectory().FullName;
    HttpListener server;

    protected GameTest() => Serve("1");

    /// <summary>Starts a server stand-in answering that version; with null, the game's requests fail.</summary>
    protected void Serve(string version)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server?.Stop();
        server = version == null ? null : Server.Start(port, version);
        Environment.SetEnvironmentVariable("GAME_SERVER", $"http://127.0.0.1:{port}/durkno2/init.php/");
    }

    /// <summary>Carries out the commands ("start" starts the program) and returns all that was printed.</summary>
    protected string Play(params string[] commands)
    {
        Application.persistentDataPath = save;
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (var command in commands)
                if (command == "start") Player.Start();
                else output.Write(Player.Do(command));
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>The line that show prints for the object at that path, or null when it is not on screen.</summary>
    protected string Shown(string path) => Play("show").Split('\n').FirstOrDefault(line => line.StartsWith(path + " "));

    protected int Count(string path) => Play("show").Split('\n').Count(line => line.StartsWith(path));

    /// <summary>Progress as an earlier run saved it, away seconds ago.</summary>
    protected void Seed(int lv = 1, int exp = 0, int money = 0, int factorylv = 1, int channenglv = 1, int lixianlv = 1, int newfactorylv = 1, int remaindurk = 0, int away = 0)
    {
        Application.persistentDataPath = save;
        var logout = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - away).ToString();
        ES3.Save("data", JsonMapper.ToJson(new { lv, factorylv, channenglv, lixianlv, newfactorylv, exp, money, remaindurk, logout }));
    }

    protected int Saved(string key) => int.Parse(JsonMapper.ToObject(ES3.Load<string>("data"))[key].ToString());

    protected static string Tap(Vector3 p) => FormattableString.Invariant($"tap {p.x} {p.y}");

    /// <summary>Holds the button down at p for that many seconds, then lets go.</summary>
    protected string Hold(Vector3 p, string seconds)
    {
        Input.mousePosition = p;
        Input.held = true;
        string output = Play("wait " + seconds);
        Input.held = false;
        return output;
    }

    public void Dispose()
    {
        server?.Stop();
        Directory.Delete(save, true);
    }
}
