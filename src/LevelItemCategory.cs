/// <summary>
/// What a piece does when hit. Exported as its integer value, so the order is kept.
/// </summary>
public enum LevelItemCategory
{
    Good,
    Bad,
    Bomb,
    Laser,
    Freeze,
    Fire,
    Color,
    UFO,
    Respawn,
}
