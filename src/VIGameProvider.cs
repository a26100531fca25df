/*
 * Ad provider that runs ads through the WBServiceProvider singleton and turns its callbacks into
 * CloseEvent results. The constructor subscribes to three service events, and Show checks the
 * scene ID and per-scene readiness before opening the ad. For a rewarded video, a pending state
 * moves from Ask to Success when the open-result event reports success, and the later Closed
 * status raises Finished and resets that state. The coin-request event raises Finished or Failed
 * on its own.
 */
using Gravity.Platform.Android;
using System;
using UnityEngine;

public class VIGameProvider : IAdProvider
{
    private enum ADItemStatus
    {
        ADItemStaus_Loading = 1,
        ADItemStaus_LoadUnknow = 2,
        ADItemStaus_LoadSuccess = 3,
        ADItemStaus_LoadFail = 4,

        ADItemStaus_PreOpening = 5,
        ADItemStaus_Opening = 6,
        ADItemStaus_Opened = 7,
        ADItemStaus_Closing = 8,
        ADItemStaus_Closed = 9,

        /// <summary>
        /// Open results share this enum with item statuses, so Fail and Loading both equal 1; each
        /// handler compares ints from its own event, so the overlap does not mix them up.
        /// </summary>
        ADOpenResult_Success = 0,
        ADOpenResult_Fail = 1,
    };

    private enum AdsState
    {
        None = -2,
        Ask = -1,
        Success = 0,
        Failed = 1,
        Cancel = 2,
    }

    public event Action<AdsResult> CloseEvent;

    private bool enableDebug = false;

    private string pendingRewardADSceneID;
    /// <summary>
    /// Defaults to 0, which is Success, but the scene ID starts null, so the Closed handler cannot
    /// fire until a rewarded Show has set both.
    /// </summary>
    private AdsState pendingRewardADOpenState;

    private WBServiceProvider serviceProvider;

    public bool IsReady
    {
        get
        {
            // Always true, so AdvertisementManager's readiness check always passes; the real
            // per-scene check happens in Show.
            return true;
        }
    }

    public VIGameProvider()
    {
        if (enableDebug)
        {
            Debug.Log("==> VIGameProvider");
        }

        serviceProvider = WBServiceProvider.Instance;

        serviceProvider.AdsStatusChangeEvent += OnAdsStatusChangeEvent;
        serviceProvider.RequestAdsAddGameCoinEvent += OnRequestAdsAddGameCoinEvent;
        serviceProvider.AdsOpenResultEvent += OnAdsOpenResultEvent;
    }

    public void Show(string adSceneID, AdsType adsType)
    {
        if (string.IsNullOrEmpty(adSceneID))
        {
            CloseEvent(AdsResult.NotReady);
            return;
        }

        var isReady = serviceProvider.CheckAdIsReady(adSceneID);

        if (enableDebug)
        {
            Debug.LogFormat("serviceProvider.CheckAdIsReady = {0}, {1}", adSceneID, isReady);
        }

        if (!isReady)
        {
            CloseEvent(AdsResult.NotReady);
            return;
        }

        // Only rewarded videos set the pending state; for other ad types, a Closed status raises
        // nothing.
        if (adsType == AdsType.RewardedVideo)
        {
            pendingRewardADOpenState = AdsState.Ask;
            pendingRewardADSceneID = adSceneID;
        }

        serviceProvider.OpenAds(adSceneID);
    }

    public bool IsRewardVideoAvailable(string adSceneID)
    {
        return serviceProvider.CheckAdIsReady(adSceneID);
    }

    private void OnAdsOpenResultEvent(AdsOpenResult result)
    {
        if (enableDebug)
        {
            Debug.LogFormat("OnAdsOpenResultEvent result = {0}, status = {1}", result.result, result.status);
        }

        if (result.result == (int)ADItemStatus.ADOpenResult_Success)
        {
            if (enableDebug)
            {
                Debug.LogFormat("pendingRewardADOpenState = {0}, pendingRewardADSceneID = {1}", pendingRewardADOpenState, pendingRewardADSceneID);
            }
            if (pendingRewardADOpenState == AdsState.Ask && !string.IsNullOrEmpty(pendingRewardADSceneID))
            {
                pendingRewardADOpenState = AdsState.Success;
            }
        }
    }

    private void OnAdsStatusChangeEvent(AdsStatusChanged result)
    {
        if (result.status == (int)ADItemStatus.ADItemStaus_Closed)
        {
            if (enableDebug)
            {
                Debug.LogFormat("pendingRewardADOpenState = {0}, pendingRewardADSceneID = {1}", pendingRewardADOpenState, pendingRewardADSceneID);
            }
            if (pendingRewardADOpenState == AdsState.Success && !string.IsNullOrEmpty(pendingRewardADSceneID))
            {
                // The state is cleared before CloseEvent so that a repeated Closed status does not
                // report Finished twice.
                pendingRewardADSceneID = string.Empty;
                pendingRewardADOpenState = AdsState.None;
                CloseEvent(AdsResult.Finished);
            }
        }
    }

    private void OnRequestAdsAddGameCoinEvent(RequestAdsAddGameCoinResult result)
    {
        if (result.result == 0)
        {
            CloseEvent(AdsResult.Finished);
        }
        else
        {
            CloseEvent(AdsResult.Failed);
        }
    }
}
