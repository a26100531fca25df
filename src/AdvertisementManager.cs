/*
 * Singleton that sends ad requests to a list of ad providers and returns each caller's result once
 * the shown ad closes. Show checks the network and the current provider's readiness, stores the
 * caller's callback and asks the current provider to show. The provider's CloseEvent comes back
 * through OnCloseEvent, which calls and clears that callback and then moves on to the next
 * provider in the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AdvertisementManager
{
    public static AdvertisementManager Instance
    {
        get
        {
            return Nested.instance;
        }
    }

    public enum AdProviderType
    {
        YoMob = 0,
    }

    public bool enableDebug = false;

    private List<IAdProvider> providerList;

    private IAdProvider currentProvider;
    private int currentProviderIndex;

    public bool IsReady
    {
        get
        {
            return currentProvider.IsReady;
        }
    }

    public AdProviderType CurrentProviderType
    {
        get
        {
            // The list index is cast straight to the enum, so provider order in the list has to
            // match the enum values; index 0 reads as YoMob.
            return (AdProviderType)currentProviderIndex;
        }
    }

    private Action<AdsResult> callback;

    private class Nested
    {
        /// <summary>
        /// The empty static constructor keeps Nested from being marked beforefieldinit, so the
        /// instance is built on the first read of Instance.
        /// </summary>
        static Nested() { }
        internal static readonly AdvertisementManager instance = new AdvertisementManager();
    }

    private AdvertisementManager()
    {
        providerList = new List<IAdProvider>();

        var vigameProvider = new VIGameProvider();
        vigameProvider.CloseEvent += OnCloseEvent;

        providerList.Add(vigameProvider);

        currentProviderIndex = 0;
        currentProvider = providerList[0];
        
        if (enableDebug)
        {
            Debug.LogFormat("Current provider {0}", CurrentProviderType);
        }
    }

    private void OnCloseEvent(AdsResult result)
    {
        if(callback != null)
        {
            callback(result);
            // Cleared so that a second close event does not call the same callback again.
            callback = null;
        }

        ChooseNextProvider();
    }

    private void ChooseNextProvider()
    {
        // Wraps around the list; with the single provider added in the constructor, index 0
        // becomes (0 + 1) % 1 = 0, so the same provider stays current.
        currentProviderIndex = (++currentProviderIndex) % providerList.Count;
        currentProvider = providerList[currentProviderIndex];

        if (enableDebug)
        {
            Debug.LogFormat("Current provider {0}", CurrentProviderType);
        }
    }

    public bool IsRewardVideoAvailable(string adGroupID)
    {
        return currentProvider.IsRewardVideoAvailable(adGroupID);
    }

    public void Show(string adSceneID, AdsType adType, Action<AdsResult> callback)
    {
        if(callback == null)
        {
            Debug.LogError("callback is null");
            return;
        }

        // 网络不可用
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            callback(AdsResult.NetworkNotReachable);
            return;
        }

        // 广告未就绪
        if (!currentProvider.IsReady)
        {
            callback(AdsResult.NotReady);
            return;
        }

        // Only one callback is held, so another Show before the close event replaces it.
        this.callback = callback;

        currentProvider.Show(adSceneID, adType);
    }
}
