/// <summary>
/// Which audio folder a sound belongs to.
/// </summary>
public enum AudioUsage
{
    Common,
    InGameAudio,
    MainMenuAudio
}
