/// <summary>
/// An analytics service that AnalyticsManager sends events through.
/// </summary>
public interface IAnalyticsProvider
{
    bool EnableDebug { get; set; }

    void SendEvent(object e);

    void SendStandardEvent(object e);
}
