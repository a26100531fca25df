/// <summary>
/// A piece whose reach follows the scale the level lays its pieces out with.
/// </summary>
public interface IResizableElement
{
    void ApplyScale(float scale);
}
