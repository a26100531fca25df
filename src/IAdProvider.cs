using System;

/// <summary>
/// An ad network that AdvertisementManager shows ads through; each shown ad ends with one
/// CloseEvent.
/// </summary>
public interface IAdProvider
{
    event Action<AdsResult> CloseEvent;

    bool IsReady { get; }

    void Show(string adSceneID, AdsType adsType);

    bool IsRewardVideoAvailable(string adGroupID);
}
