using System;
using System.IO;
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

    /// <summary>Starts the game as the start does, on a new or given data folder.</summary>
    public static GameHost Start(string dataPath = null)
    {
        return new GameHost(new HostSettings { DataPath = dataPath ?? NewDataPath() });
    }
}
