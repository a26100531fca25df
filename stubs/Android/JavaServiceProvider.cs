// Stand-in for the Java side of the game's WBServiceProvider (the Android plug-in class that the game
// names in WBServiceProvider.JavaClassName): it answers as a device without an ad network or store.
// Ads are never ready, a pay request always replies with a failure, the exit dialog answers "no
// exit", events and other calls are recorded. Replies reach the game
// through UnitySendMessage(ReceiverName, "NotifyCallback", {"method":..., "args":...}). Only a
// test's own call (LoadAd, AcceptNextPayment) makes an ad finish or a payment succeed.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class JavaServiceProvider
{
    /// <summary>The GameObject that the plug-in sends its replies to.</summary>
    public const string ReceiverName = "WBServiceProvider";

    private static JavaServiceProvider instance;

    /// <summary>Each call that reached the Java side, e.g. "OpenAds(Banner)".</summary>
    public readonly List<string> Calls = new List<string>();

    private readonly HashSet<string> loadedAds = new HashSet<string>();
    private bool acceptNextPayment;

    /// <summary>Puts the plug-in on the class path under the game's name for it, as a new process.</summary>
    public static void Register(string className)
    {
        instance = new JavaServiceProvider();
        AndroidJavaClass.Register(className, typeof(JavaServiceProvider));
    }

    public static JavaServiceProvider GetInstance()
    {
        return instance;
    }

    /// <summary>Test only: the ad is loaded, so it is ready and the next open plays it to its end.</summary>
    public void LoadAd(string adPositionName)
    {
        loadedAds.Add(adPositionName);
    }

    /// <summary>Test only: the next pay request is paid.</summary>
    public void AcceptNextPayment()
    {
        acceptNextPayment = true;
    }

    private void Record(string method, params string[] args)
    {
        Calls.Add(method + "(" + string.Join(", ", args) + ")");
    }

    private static void Reply(string method, object args)
    {
        string json = args as string ?? JsonSerializer.Serialize(args);
        var message = new Dictionary<string, string> { { "method", method }, { "args", json } };
        UnityPlayer.UnitySendMessage(ReceiverName, "NotifyCallback", JsonSerializer.Serialize(message));
    }

    public void LaunchGoodsPay(string json)
    {
        Record("LaunchGoodsPay", json);
        // GoodsPayInfo.PayResult: 0 is PaySuccess, 2 is PayError.
        int result = acceptNextPayment ? 0 : 2;
        acceptNextPayment = false;
        Reply("OnLaunchGoodsPay", new Dictionary<string, object> { { "result", result } });
    }

    public void ExitGame()
    {
        Record("ExitGame");
        Reply("OnGameExit", "false");
    }

    public void OpenAds(string adPositionName)
    {
        Record("OpenAds", adPositionName);
        if (!loadedAds.Remove(adPositionName))
            return;
        // Opened (open result 0, status 7), then closed (status 9) once watched to the end.
        Reply("OnAdsOpenResult", new Dictionary<string, int> { { "adID", 0 }, { "result", 0 }, { "status", 7 } });
        Reply("OnAdsStatusChanged", new Dictionary<string, int> { { "adID", 0 }, { "result", 0 }, { "status", 9 } });
    }

    public bool CheckAdIsReady(string adPositionName)
    {
        return loadedAds.Contains(adPositionName);
    }

    public void CloseAds(string adPositionName)
    {
        Record("CloseAds", adPositionName);
    }

    public void SendEvent(string eventId)
    {
        Record("SendEvent", eventId);
    }
}
