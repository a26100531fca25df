// The start's platform part: the service provider manager over WBServiceProvider (with the stand-in
// for its Java side), the ad and analytics managers, and verbs for ads, events, purchases and exit.
// Each verb prints its answer and the calls that reached the Java side.
using System;
using System.Globalization;
using System.Linq;
using Gravity.Platform;
using Gravity.Platform.Android;
using UnityEngine;

public partial class GameHost
{
    private string platformAnswer;

    partial void BuildPlatform()
    {
        JavaServiceProvider.Register(WBServiceProvider.JavaClassName);
        Create("ServiceProviderManager", null, typeof(ServiceProviderManager)).SetActive(true);
        var ads = AdvertisementManager.Instance;
        var analytics = AnalyticsManager.Instance;

        var manager = ServiceProviderManager.Instance;
        manager.PurchaseSucceeded += product => platformAnswer = "paid";
        manager.PurchaseFailed += (product, error) => platformAnswer = "failed: " + error;
        manager.OnGameExitComplete += isExit => platformAnswer = isExit ? "exit" : "no exit";
        manager.OnShowGameExitComplete += () => platformAnswer = "no exit";

        AddVerb("ad", args => JavaCalls("ad " + args[0], () => AdvertisementManager.Instance.Show(args[0], AdsType.RewardedVideo, result => platformAnswer = result.ToString())));
        AddVerb("open-ad", args => JavaCalls("open-ad " + args[0], () => WBServiceProvider.Instance.OpenAds(args[0])));
        AddVerb("close-ad", args => JavaCalls("close-ad " + args[0], () => WBServiceProvider.Instance.CloseAds(args[0])));
        AddVerb("event", args => JavaCalls("event " + args[0], () => AnalyticsManager.Instance.SendEvent(NewEvent(args))));
        AddVerb("purchase", args => JavaCalls("purchase " + args[0], () => ServiceProviderManager.Instance.Purchase(new PurchaseArgs { productID = args[0] })));
        AddVerb("exit", args => JavaCalls("exit", () => ServiceProviderManager.Instance.ExitGame()));
        AddShow(text => text.AppendFormat("store: {0}\n", ServiceProviderManager.Instance.CurrentSP.IsReady ? "set up" : "not set up"));
    }

    /// <summary>Runs a platform call; prints its answer (if one came) and the calls the Java side got.</summary>
    private string JavaCalls(string what, Action action)
    {
        var calls = JavaServiceProvider.GetInstance().Calls;
        int count = calls.Count;
        platformAnswer = null;
        action();
        var text = what + ": " + (platformAnswer ?? "no answer");
        foreach (var call in calls.Skip(count))
            text += "\njava: " + call;
        return text;
    }

    /// <summary>An analytics event of the game's type args[0] with fields from "name=value" args.</summary>
    private static object NewEvent(string[] args)
    {
        var type = typeof(AnalyticsManager).Assembly.GetType(args[0], true);
        var e = Activator.CreateInstance(type);
        foreach (var pair in args.Skip(1).Select(a => a.Split(new[] { '=' }, 2)))
        {
            var field = type.GetField(pair[0]);
            field.SetValue(e, Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
        }
        return e;
    }
}
