/// <summary>
/// How a shown ad ended; only Finished earns a reward.
/// </summary>
public enum AdsResult
{
    Finished,
    Failed,
    NotReady,
    NetworkNotReachable,
}
