/// <summary>
/// Drops every event. EnableDebug is stored but never read.
/// </summary>
public class DummyAnalytisProvider : IAnalyticsProvider
{
    public bool EnableDebug { get; set; }

    public void SendEvent(object obj)
    {

    }

    public void SendStandardEvent(object obj)
    {

    }
}
