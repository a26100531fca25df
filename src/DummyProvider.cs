/*
 * Ad provider that always reports ready and available, and whose Show immediately raises
 * CloseEvent with NetworkNotReachable.
 */
using System;
using UnityEngine;

public class DummyProvider : IAdProvider
{
    public event Action<AdsResult> CloseEvent;

    public bool IsReady
    {
        get
        {
            return true;
        }
    }

    public void Show(string adSceneID, AdsType adsType)
    {
        CloseEvent(AdsResult.NetworkNotReachable);
    }

    public bool IsRewardVideoAvailable(string adGroupID)
    {
        return true;
    }
}
