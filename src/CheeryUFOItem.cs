/*
 * Adds a shrink line to a ThunderLevelItem so a ShrinkLevel can place it. The line is hidden once
 * the base attack has run.
 */
using UnityEngine;

public class CheeryUFOItem : ThunderLevelItem, IShrinkElement
{
    public LineRenderer line;

    public void ActiveShrinkLine()
    {
        line.gameObject.SetActive(true);
    }

    public void ApplyLinePosition(Vector3 endPosition)
    {
        line.SetPosition(1, endPosition);
    }

    public override void OnAttacked(BaseLevel owner, bool bombAttack)
    {
        base.OnAttacked(owner, bombAttack);
        line.gameObject.SetActive(false);
    }
}
