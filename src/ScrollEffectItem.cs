/*
 * Remembers titleBg's parent and local position at Start, so ResumePosition can put it back under
 * that parent at that position.
 */
using UnityEngine;

public class ScrollEffectItem : MonoBehaviour
{
    public Transform titleBg;

    internal int index;
    internal Vector3 localPosition;
    internal Transform parentNode;

    private void Start()
    {
        localPosition = titleBg.localPosition;
        parentNode = titleBg.parent;
    }

    public void ResumePosition()
    {
        titleBg.SetParent(parentNode);
        titleBg.localPosition = localPosition;
    }
}
