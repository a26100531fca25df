/// <summary>
/// Kind of ad a provider shows: a rewarded video pays out when watched to the end.
/// </summary>
public enum AdsType
{
    Interstitial,
    RewardedVideo,
}
