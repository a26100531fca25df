/*
 * A piece that reacts to a hit while its category is Fire: it hides itself and sets the player
 * holder spinning at 30 degrees per second. Each frame after that, it clears unlocked, visible
 * Good pieces within one unit of the player and counts the other special pieces it passes. It
 * stops once five have been counted.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetLevelItem : LevelElement
{
	private const int TargetItemCount = 5;

	private bool startAcceleration;

	private int fadeNumberTarget;

	private HashSet<LevelElement> passedItems = new HashSet<LevelElement>();

	public override void OnAttacked(BaseLevel owner, bool bombAttack)
	{
		// The base handling runs first, for every category.
		base.OnAttacked(owner, bombAttack);
		if (category == LevelItemCategory.Fire)
		{
			GameAudioManager.Instance.PlaySingleAudio("target");
			renderRoot.SetActive(false);
			state = LevelItemState.Empty;
			PlayerController.Instance.Attack();
			startAcceleration = true;
		}
	}

	protected override void OnUpdate()
	{
		this.TargetItemWork();
	}

	private void TargetItemWork()
	{
		// Example: three Good clears plus two distinct Bomb or Laser passes reach 5 and stop the
		// spin.
		if (fadeNumberTarget >= TargetItemCount)
		{
			startAcceleration = false;
			return;
		}
		if (!startAcceleration)
		{
			return;
		}
		owner.playerHolder.localRotation *= Quaternion.Euler(0f, 0f, -30f * Time.deltaTime);
		int i = 0;
		// The count is read once, before the loop.
		int count = owner.itemsList.Count;
		while (i < count)
		{
			LevelElement levelElement = owner.itemsList[i];
			if (levelElement.ValidState())
			{
				float distance = owner.HowIsPointIn(levelElement.transform, PlayerController.Instance.transform.position, owner.itemWidth);
				if (distance <= 1f)
				{
					if (!levelElement.IsLocked())
					{
						if (levelElement.renderRoot.activeSelf)
						{
							switch (levelElement.category)
							{
							case LevelItemCategory.Good:
								PlayerController.Instance.Attack();
								levelElement.PlayDeadFx();
								levelElement.renderRoot.SetActive(false);
								owner.DecreaseGoodItemCount(false, levelElement);
								owner.itemsList[i].state = LevelItemState.Empty;
								// A cleared Good piece is Empty and hidden, so it fails the
								// visibility check and is never counted twice.
								fadeNumberTarget++;
								break;
							// These pieces are counted toward the five, each once, but left as they
							// are.
							case LevelItemCategory.Bomb:
								if (passedItems.Add(levelElement))
									fadeNumberTarget++;
								break;
							case LevelItemCategory.Freeze:
								if (passedItems.Add(levelElement))
									fadeNumberTarget++;
								break;
							case LevelItemCategory.Laser:
								if (passedItems.Add(levelElement))
									fadeNumberTarget++;
								break;
							case LevelItemCategory.UFO:
								if (passedItems.Add(levelElement))
									fadeNumberTarget++;
								break;
							}
						}
					}
				}
			}
			i++;
		}
	}
}
