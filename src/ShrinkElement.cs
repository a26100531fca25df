/*
 * A piece with a line; ActiveShrinkLine shows the line and callers set its end through
 * ApplyLinePosition. When a hit or an explosion removes the piece, the line is hidden. The
 * ShrinkLevel owner is then told through OnLevelElementChanged, except on a Bad hit or for a
 * colour-affected non-Good piece. The owner is cast with as and used directly, so it must be a
 * ShrinkLevel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShrinkElement : LevelElement, IShrinkElement
{
	public LineRenderer line;

	public void ActiveShrinkLine()
	{
		line.gameObject.SetActive(true);
	}

	public void ApplyLinePosition(Vector3 endPosition)
	{
		// Only point 1, the end, moves; point 0 stays as it was set.
		line.SetPosition(1, endPosition);
	}

	public override void OnAttacked(BaseLevel owner, bool bombAttack)
	{
		if (state == LevelItemState.Empty)
		{
			PlayerController.Instance.Attack();
			ParticleHelper.PlayFx(emptyFx);
		}
		else if (state == LevelItemState.Worm)
		{
			// A worm hit lowers the worm count and collects the worm, leaving the state unchanged.
			owner.DecreaseWormCount();
			InGameLevelController.Instance.CollectWorm(1);
			PlayerController.Instance.Attack();
		}
		else
		{
			// A colour-affected piece is handled as Good, whatever its category.
			switch ((!colorEffected) ? category : LevelItemCategory.Good)
			{
			case LevelItemCategory.Good:
				renderRoot.SetActive(false);
				line.gameObject.SetActive(false);
				ParticleHelper.PlayFx(deadFx);
				state = LevelItemState.Empty;
				PlayerController.Instance.Attack();
				// Only a true Good piece lowers the count and notifies the owner.
				if (category == LevelItemCategory.Good)
				{
					owner.DecreaseGoodItemCount(false, this);
					(owner as ShrinkLevel).OnLevelElementChanged();
				}
				GameAudioManager.Instance.PlaySingleAudio("fruitblasted");
				PlayDeadFx();
				break;
			// A Bad hit fails the level and pauses it.
			case LevelItemCategory.Bad:
				renderRoot.SetActive(false);
				owner.badItemList.Remove(this);
				InGameLevelController.Instance.OnGameFail();
				InGameLevelController.Instance.PauseLevel = true;
				GameAudioManager.Instance.PlaySingleAudio("fruitblasted");
				PlayDeadFx();
				break;
			case LevelItemCategory.Laser:
				line.gameObject.SetActive(false);
				OnAttackLaserItem();
				(owner as ShrinkLevel).OnLevelElementChanged();
				break;
			case LevelItemCategory.Color:
				line.gameObject.SetActive(false);
				OnAttackColorItem();
				(owner as ShrinkLevel).OnLevelElementChanged();
				break;
			case LevelItemCategory.Freeze:
				line.gameObject.SetActive(false);
				// Freeze also slows time to 0.4 under the key "FreezeTimeScale", before the base
				// freeze handling.
				TimeController.GetInstance().SetTimeScale("FreezeTimeScale", 0.4f);
				OnAttackFrozenItem();
				(owner as ShrinkLevel).OnLevelElementChanged();
				break;
			case LevelItemCategory.Fire:
				line.gameObject.SetActive(false);
				OnAttackFireItem();
				(owner as ShrinkLevel).OnLevelElementChanged();
				break;
			}
		}
	}

	public override void DoExplode()
	{
		base.DoExplode();
		// A worm still on the piece is destroyed and collected.
		if (state == LevelItemState.Worm)
		{
			UnityEngine.Object.Destroy(owner.worm);
			InGameLevelController.Instance.CollectWorm(1);
		}
		if (category == LevelItemCategory.Bad)
		{
			owner.badItemList.Remove(this);
		}
		// The piece ends in the Explosion state, hidden and without its line.
		state = LevelItemState.Explosion;
		renderRoot.SetActive(false);
		line.gameObject.SetActive(false);
		(owner as ShrinkLevel).OnLevelElementChanged();
	}
}
