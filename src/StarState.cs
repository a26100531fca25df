/// <summary>
/// Star rating of a level; the value is the star count sent to the server.
/// </summary>
public enum StarState
{
    One = 1,
    Two = 2,
    Three = 3
}
