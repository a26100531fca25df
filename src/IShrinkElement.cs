using UnityEngine;

/// <summary>
/// A piece of a ShrinkLevel: it shows a line to the ring centre that follows the shrinking radius.
/// </summary>
public interface IShrinkElement
{
    void ActiveShrinkLine();

    void ApplyLinePosition(Vector3 endPosition);
}
