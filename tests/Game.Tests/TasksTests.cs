/*
 * Tests that drive a GameHost through text commands such as "frames", "wait", "show" and "answer",
 * and check the "show" output for the stored server config, the chosen asset bundle location,
 * preloaded tables, data error message boxes and the menu sequence. Helpers create hosts on fresh
 * data paths, write fixture files into temporary folders, copy the shipped bundles and serve a
 * folder over a local HTTP listener. The CDN URL then points at real files. In each test the
 * listener is opened before the host, so the nested using blocks dispose the host first.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

public class TasksTests
{
    /// <summary>
    /// Each host gets a new data path, so tests share no saved state. StreamingAssetsPath is
    /// overridden only when a folder is given; otherwise the settings default stays, which the
    /// patch test reads back from host.Settings.
    /// </summary>
    private static GameHost Start(string cdn, string streamingAssets = null, bool offline = false)
    {
        var settings = new HostSettings { DataPath = TestHost.NewDataPath(), CdnUrl = cdn, Offline = offline };
        if (streamingAssets != null)
            settings.StreamingAssetsPath = streamingAssets;
        return new GameHost(settings);
    }

    private static string WriteFile(string folder, string path, string text)
    {
        string file = Path.Combine(folder, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
        return file;
    }

    /// <summary>Copies the shipped bundles (StreamingAssets/AssetBundles) to the folder.</summary>
    private static void CopyBundles(string target)
    {
        // The source is the copy of StreamingAssets/AssetBundles beside the test assembly. Each
        // file is rewritten as text under the same relative subfolder of the target.
        string source = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "AssetBundles");
        foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            WriteFile(target, Path.GetRelativePath(source, file), File.ReadAllText(file));
    }

    /// <summary>Serves the files of a folder over HTTP on 127.0.0.1 until disposed.</summary>
    private static HttpListener Serve(string folder, out string url)
    {
        // Binding to port 0 makes the OS choose a free loopback port, which is read back and
        // released so HttpListener can register it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port;
        var listener = new HttpListener();
        listener.Prefixes.Add(url + "/");
        listener.Start();
        // The loop handles one request at a time. GetContext throws once the listener is stopped
        // or disposed, and the catch then ends the loop.
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                // For example, "/AssetBundles/v100/manifest.json" maps to
                // folder/AssetBundles/v100/manifest.json. Any path with no matching file gets a
                // 404.
                string file = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
                if (File.Exists(file))
                {
                    var bytes = File.ReadAllBytes(file);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                    context.Response.StatusCode = 404;
                context.Response.Close();
            }
        });
        return listener;
    }

    /// <summary>
    /// A truncated JSON and a missing file must both give the same default output, so a bad config
    /// has to be handled inside the host.
    /// </summary>
    [Theory]
    [InlineData("{\"enablePatchServer\": true, \"patchVersions\": [100]}", "patch server: True, patch versions: [100]")]
    [InlineData("{\"enablePatchServer\": tr", "patch server: False, patch versions: []")]
    [InlineData(null, "patch server: False, patch versions: []")]
    public void GoodServerConfigIsStoredAndAMissingOrBrokenOneLeavesTheDefault(string json, string expected)
    {
        string cdn = TestHost.NewDataPath();
        if (json != null)
            WriteFile(cdn, "config/serverConfig.json", json);
        using (var host = Start(cdn))
        {
            host.Execute("frames 3");
            Assert.Contains(expected, host.Execute("show"));
        }
    }

    [Theory]
    [InlineData("[100]", false, true)]
    [InlineData("[101]", false, false)]
    [InlineData("[100]", true, false)]
    public void PatchCheckUsesServerBundlesOnlyWhenTheConfigOffersThisVersionOnline(string versions, bool offline, bool server)
    {
        string cdn = TestHost.NewDataPath();
        WriteFile(cdn, "config/serverConfig.json", "{\"enablePatchServer\": true, \"patchVersions\": " + versions + "}");
        WriteFile(cdn, "AssetBundles/v100/manifest.json", "[]");
        string url;
        using (Serve(cdn, out url))
        using (var host = Start(url, null, offline))
        {
            host.Execute("frames 4");
            // The trailing "\n" makes the assertion match the whole bundle line, not just a prefix
            // of it.
            string bundles = server ? url + "/AssetBundles/v100/" : "file://" + host.Settings.StreamingAssetsPath + "/AssetBundles/";
            Assert.Contains("asset bundles: " + bundles + "\n", host.Execute("show"));
        }
    }

    [Fact]
    public void TablesPatchedOnTheCdnArePreloadedBeforeTheScreensReadThem()
    {
        string cdn = TestHost.NewDataPath();
        WriteFile(cdn, "config/serverConfig.json", "{\"enablePatchServer\": true, \"patchVersions\": [100]}");
        CopyBundles(Path.Combine(cdn, "AssetBundles/v100"));
        string levels = Path.Combine(cdn, "AssetBundles/v100/data/common/LevelData.json");
        // The served LevelData gets a changed chapter title. Seeing PatchedOne on the first
        // chapter item then shows the screen read the CDN copy rather than the shipped one.
        File.WriteAllText(levels, File.ReadAllText(levels).Replace("第一章", "PatchedOne"));
        string url;
        using (Serve(cdn, out url))
        using (var start = new FreshStart("--data", TestHost.NewDataPath(), "--cdn", url))
        {
            start.Execute("wait 2");
            string show = start.Execute("show");
            Assert.Contains("ChapterItemList[0]: Title=PatchedOne,", show);
            Assert.DoesNotContain("message box", show);
        }
    }

    [Theory]
    [InlineData("AssetBundles/manifest.json", "游戏资源错误 请重新安装游戏！")]
    [InlineData("AssetBundles/data/common/ProductData.json", "游戏资源读取错误！")]
    public void MissingBundleOrTableShowsTheMessageBoxWhoseYesQuits(string missing, string message)
    {
        // The CDN folder is empty, so the host falls back to these local bundles, each missing one
        // file.
        string assets = TestHost.NewDataPath();
        CopyBundles(Path.Combine(assets, "AssetBundles"));
        File.Delete(Path.Combine(assets, missing));
        using (var host = Start(TestHost.NewDataPath(), assets))
        {
            host.Execute("wait 1");
            Assert.Contains("message box DataErrorMessageBox: 数据错误 | " + message + " [确定]", host.Execute("show"));
            // Answering yes returns no text, sets Quit and closes the box.
            Assert.Null(host.Execute("answer yes"));
            Assert.True(host.Quit);
            Assert.DoesNotContain("message box", host.Execute("show"));
        }
    }

    [Fact]
    public void MenuStepsPushTheLoadingMenuThenTheMainMenuAfterItsDuration()
    {
        using (var host = Start(TestHost.NewDataPath()))
        {
            // At 0.9 s only LoadingMenu is open and ChangeMenuTask reports 80%. By 1.1 s MainMenu
            // has been pushed and all tasks are done.
            host.Execute("wait 0.9");
            Assert.Contains("screens: LoadingMenu\n", host.Execute("show"));
            Assert.Contains("tasks: 80%, ChangeMenuTask", host.Execute("show"));
            host.Execute("wait 0.2");
            Assert.Contains("screens: LoadingMenu > MainMenu\n", host.Execute("show"));
            Assert.Contains("tasks: done", host.Execute("show"));
        }
    }

    [Fact]
    public void SplashAdOpensAtTheStart()
    {
        // Starting the test host alone must already have recorded an OpenAds(splash) call.
        using (TestHost.Start())
            Assert.Contains("OpenAds(splash)", JavaServiceProvider.GetInstance().Calls);
    }
}
