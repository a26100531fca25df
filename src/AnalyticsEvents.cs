/// <summary>
/// Analytics events: each is sent under its type name with its public fields as arguments.
/// </summary>
public class GetCharacterAvater
{
    public string itemID;
}

public class LevelFailed
{
    public string levelID;
}

public class LevelSuccess
{
    public string levelID;
}
