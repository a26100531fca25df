/// <summary>
/// Analytics provider that accepts events and the debug flag but sends nothing.
/// </summary>
public class DummyAnalytisProvider : IAnalyticsProvider
{
    public bool EnableDebug { get; set; }

    public void SendEvent(object e)
    {

    }

    public void SendStandardEvent(object e)
    {

    }
}
