using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

// The engine stand-in and the game's singletons are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestHost
{
    /// <summary>A fresh data folder for one test.</summary>
    public static string NewDataPath()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>
    /// Starts the game as the start does, on a new or given data folder, and runs the start-up tasks
    /// (they load the game data) until the main menu shows.
    /// </summary>
    public static GameHost Start(string dataPath = null)
    {
        var host = new GameHost(new HostSettings { DataPath = dataPath ?? NewDataPath() });
        for (int frame = 0; frame < 300 && ScreenManagerEx.Instance.CurrentState.name != "MainMenu"; frame++)
            host.RunFrames(1);
        return host;
    }
}

/// <summary>
/// The start, with the given options, in a load context of its own: the game's process-wide
/// singletons (AdvertisementManager with the WBServiceProvider of the first start, GameDataSet with
/// the tables it read first) begin fresh, as in a new process.
/// </summary>
public sealed class FreshStart : AssemblyLoadContext, IDisposable
{
    private readonly object host;

    public FreshStart(params string[] options)
    {
        host = Activator.CreateInstance(Type("Host", "GameHost"), Call(Type("Host", "HostSettings"), "Parse", new object[] { options }));
    }

    protected override Assembly Load(AssemblyName name)
    {
        string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
        return name.Name == "Host" || name.Name == "Game" || name.Name == "Stubs" ? LoadFromAssemblyPath(path) : null;
    }

    public Type Type(string assembly, string name)
    {
        return LoadFromAssemblyName(new AssemblyName(assembly)).GetType(name, true);
    }

    public object Call(object target, string method, params object[] args)
    {
        var type = target as Type ?? target.GetType();
        return type.GetMethod(method).Invoke(target is Type ? null : target, args);
    }

    public string Execute(string line)
    {
        return (string)Call(host, "Execute", line);
    }

    public void Dispose()
    {
        ((IDisposable)host).Dispose();
    }
}
