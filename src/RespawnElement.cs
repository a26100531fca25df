/*
 * A piece that regrows after being cleared instead of staying empty. OnAttacked and DoExplode put
 * it in the Respawn state with the timer at 0. Update then scales it from 0 to half size over
 * respawnDuration, and afterwards restores full size and Default. Nothing advances while the level
 * is paused.
 */
using UnityEngine;

public class RespawnElement : LevelElement
{
	public float respawnDuration;
	private float respawnTimer;

	private void Update()
	{
		if (InGameLevelController.Instance.PauseLevel)
		{
			return;
		}
		if (state != LevelItemState.Respawn)
		{
			return;
		}
		respawnTimer += Time.deltaTime;
		// At the end a Good piece counts again (its clear lowered the count; a Bad or colour-affected
		// one never did) and the timer is reset for its next clear.
		if (respawnTimer > respawnDuration)
		{
			if (category == LevelItemCategory.Good)
			{
				owner.IncreaseGoodItemCount();
			}
			// Once the time is up, the piece jumps from half to full size.
			renderRoot.transform.localScale = Vector3.one;
			state = LevelItemState.Default;
			respawnTimer = 0f;
		}
		else
		{
			float ratio = respawnTimer / respawnDuration;
			// Example: with respawnDuration 2 and respawnTimer 1, ratio 0.5 gives scale 0.25.
			renderRoot.transform.localScale = Vector3.one * ((ratio <= 1f) ? ratio : 1f) * 0.5f;
		}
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
			// A worm hit lowers the worm count, plays the worm's effect, collects one worm and
			// leaves the piece in Default.
			owner.DecreaseWormCount();
			BonusElement bonus = owner.worm.GetComponent<BonusElement>();
			bonus.PlayDeadFx();
			InGameLevelController.Instance.CollectWorm(1);
			PlayerController.Instance.Attack();
			state = LevelItemState.Default;
		}
		else
		{
			// A colour-affected piece is handled as Good, whatever its category.
			switch ((!colorEffected) ? category : LevelItemCategory.Good)
			{
			case LevelItemCategory.Good:
				ParticleHelper.PlayFx(deadFx);
				state = LevelItemState.Respawn;
				respawnTimer = 0f;
				PlayerController.Instance.Attack();
				if (category == LevelItemCategory.Good)
				{
					owner.DecreaseGoodItemCount(false, this);
				}
				GameAudioManager.Instance.PlaySingleAudio("fruitblasted");
				PlayDeadFx();
				break;
			// Hitting a Bad piece fails the level and pauses it.
			case LevelItemCategory.Bad:
				renderRoot.SetActive(false);
				owner.badItemList.Remove(this);
				InGameLevelController.Instance.OnGameFail();
				InGameLevelController.Instance.PauseLevel = true;
				GameAudioManager.Instance.PlaySingleAudio("fruitblasted");
				PlayDeadFx();
				break;
			case LevelItemCategory.Laser:
				OnAttackLaserItem();
				break;
			case LevelItemCategory.Color:
				OnAttackColorItem();
				break;
			case LevelItemCategory.Freeze:
				OnAttackFrozenItem();
				break;
			case LevelItemCategory.Fire:
				OnAttackFireItem();
				break;
			}
		}
	}

	public override void DoExplode()
	{
		base.DoExplode();
		if (category == LevelItemCategory.Bad)
		{
			owner.badItemList.Remove(this);
		}
		// Every explosion starts a respawn, whatever the category.
		state = LevelItemState.Respawn;
		respawnTimer = 0f;
	}
}
