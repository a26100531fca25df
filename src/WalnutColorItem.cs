/*
 * Runs the base hit handling, then hides both shell halves on every hit, whatever the piece's
 * state or category.
 */
using UnityEngine;

public class WalnutColorItem : PitachioLevelElement
{
	public GameObject leftShell;

	public GameObject rightShell;

	public override void OnAttacked(BaseLevel owner, bool bombAttack)
	{
		base.OnAttacked(owner, bombAttack);
		leftShell.SetActive(false);
		rightShell.SetActive(false);
	}
}
