/// <summary>
/// State of a piece on the level: Default and Worm pieces can still be hit.
/// </summary>
public enum LevelItemState
{
    Default,
    Hide,
    Worm,
    Empty,
    Explosion,
    Respawn,
}
