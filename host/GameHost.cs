// The start: does the engine's part. It builds what the game's scene would hold, runs frames and
// answers typed commands. Each part of the game adds its objects in its own Build method and its
// verbs and show lines through AddVerb and AddShow.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public partial class GameHost : IDisposable
{
    public const float FrameTime = 1f / 30f;

    private readonly Dictionary<string, Func<string[], string>> verbs = new Dictionary<string, Func<string[], string>>();
    private readonly List<Action<StringBuilder>> shows = new List<Action<StringBuilder>>();

    /// <summary>
    /// What reads the game data (the server object, the view models, the menus built from the data):
    /// started once the start-up tasks' data preload is done, so that it reads the preloaded tables.
    /// </summary>
    private Action afterDataPreload;

    public HostSettings Settings { get; private set; }

    public bool Quit { get; private set; }

    public GameHost(HostSettings settings)
    {
        Settings = settings;
        Engine.Reset();
        Directory.CreateDirectory(settings.DataPath);
        Application.persistentDataPath = settings.DataPath;
        Application.streamingAssetsPath = settings.StreamingAssetsPath;
        Application.internetReachability = settings.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        AddVerb("frames", args => { RunFrames(int.Parse(args[0])); return null; });
        AddVerb("wait", args => { Wait(float.Parse(args[0], CultureInfo.InvariantCulture)); return null; });
        AddVerb("key", args => { Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[0], true)); RunFrames(1); return null; });
        AddVerb("show", args => Show());
        AddVerb("quit", args => { Application.Quit(); Quit = true; return null; });
        AddShow(text => text.AppendFormat(CultureInfo.InvariantCulture, "frame {0}, time {1:0.00}s, timeScale {2}\n", Time.frameCount, Time.time, Time.timeScale));

        BuildPlatform();
        BuildServer();
        BuildScreens();
        BuildGameplay();
        BuildTasks();
        BuildOnline();
        RunFrames(1);
    }

    partial void BuildPlatform();
    partial void BuildServer();
    partial void BuildScreens();
    partial void BuildGameplay();
    partial void BuildTasks();
    partial void BuildOnline();

    protected void AddVerb(string name, Func<string[], string> action)
    {
        verbs[name] = action;
    }

    protected void AddShow(Action<StringBuilder> writer)
    {
        shows.Add(writer);
    }

    /// <summary>Builds a GameObject as a scene would: inactive while its fields are set, then active.</summary>
    public static GameObject Create(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent, false);
        foreach (var type in components)
            go.AddComponent(type);
        return go;
    }

    public void RunFrames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
            Engine.Step(FrameTime);
    }

    public void Wait(float seconds)
    {
        RunFrames((int)Math.Ceiling(seconds / FrameTime));
    }

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public string Execute(string line)
    {
        var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return null;
        Func<string[], string> verb;
        if (!verbs.TryGetValue(parts[0], out verb))
            return "unknown command: " + parts[0] + " (commands: " + string.Join(", ", verbs.Keys.OrderBy(k => k)) + ")";
        try
        {
            return verb(parts.Skip(1).ToArray());
        }
        catch (Exception e)
        {
            return "error: " + e.Message;
        }
    }

    public string Show()
    {
        var text = new StringBuilder();
        foreach (var writer in shows)
            writer(text);
        return text.ToString().TrimEnd();
    }

    public void Dispose()
    {
        if (!Engine.QuitRequested)
            Application.Quit();
        Engine.Reset();
    }
}

public class HostSettings
{
    /// <summary>persistentDataPath: saves and PlayerPrefs.</summary>
    public string DataPath = Path.Combine(Environment.CurrentDirectory, "game-data");
    /// <summary>streamingAssetsPath: assets shipped with the game (default: beside the program).</summary>
    public string StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    public bool Offline;
    /// <summary>The CDN the start-up tasks download from: a folder or an http URL on this machine.</summary>
    public string CdnUrl = Path.Combine(AppContext.BaseDirectory, "cdn");
    /// <summary>The game server (HOST:PORT on this machine) the connection is made to; none when null.</summary>
    public string Server;
    /// <summary>ServerManager in ServerMode.RemoteServer: the game's requests go to Server.</summary>
    public bool Remote;

    public static HostSettings Parse(string[] args)
    {
        var settings = new HostSettings();
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": settings.DataPath = Path.GetFullPath(args[++i]); break;
                case "--streaming-assets": settings.StreamingAssetsPath = Path.GetFullPath(args[++i]); break;
                case "--offline": settings.Offline = true; break;
                case "--cdn": settings.CdnUrl = args[++i].Contains("://") ? args[i] : Path.GetFullPath(args[i]); break;
                case "--server": settings.Server = args[++i]; break;
                case "--remote": settings.Remote = true; break;
                default: throw new ArgumentException("unknown option " + args[i]);
            }
        }
        return settings;
    }
}
