/// <summary>
/// Analytics services that AnalyticsManager can send through.
/// </summary>
public enum AnalyticsProviderType
{
    VIGame,
}
