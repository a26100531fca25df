/*
 * Replaces the thunder cloud's attack step for levels made of rings. Each frame it turns the cloud
 * and puts the aim point at the current ring's radius. It then strikes any unlocked, visible Good
 * piece within half a unit of the aim point. Five strikes bring progress to zero and start
 * EscapeWait. The owner is cast with as and used at once, so it must be a MultipleCircleLevel.
 */
using UnityEngine;

public class PitayaThunderItem : ThunderLevelItem
{
	protected override void UpdateAttackState()
	{
		MultipleCircleLevel circleLevel = (owner as MultipleCircleLevel);
		int currentLayer = circleLevel.currentLayer;
		float layerRadius = circleLevel.layerRadius[currentLayer];
		base.transform.localRotation *= Quaternion.Euler(0f, 0f, -cloudMoveSpeed * Time.deltaTime);
		// Dividing by the world scale makes the local offset equal the ring radius in world units.
		aimPoint.localPosition = new Vector3(0f, layerRadius / aimPoint.transform.lossyScale.x, 0f);
		int i = 0;
		// A strike can drop the ring and swap itemsList for the next ring's, so the end is read
		// from the list on each pass.
		while (i < owner.itemsList.Count)
		{
			LevelElement levelElement = owner.itemsList[i];
			if (levelElement.ValidState() && !levelElement.IsLocked())
			{
				float distance = owner.HowIsPointIn(levelElement.transform, aimPoint.position, owner.itemWidth);
				if (distance <= 0.5f)
				{
					if (levelElement.renderRoot.activeSelf)
					{
						if (levelElement.category != LevelItemCategory.Good)
						{
							// A non-Good piece under the aim speeds the cloud to 90 so it moves
							// past.
							cloudMoveSpeed = 90f;
						}
						else if (levelElement.category == LevelItemCategory.Good)
						{
							Vector3 direction = base.transform.position - thunerCloudPic.transform.position;
							direction.Normalize();
							if (thunderFx)
							{
								GameObject fxObj = ParticlePool.Instance.CreateFx(thunderFx, thunerCloudPic.transform.position, Quaternion.identity, false);
								fxObj.transform.up = direction * -1f;
								fxObj.transform.SetParent(thunerCloudPic.transform);
								fxObj.transform.localPosition = Vector3.zero;
							}
							ufoAni.SetTrigger("attack");
							levelElement.StartCoroutine(levelElement.DelayPlayDeadFx(delayFx));
							levelElement.state = LevelItemState.Empty;
							circleLevel.DecreaseGoodItemCount(true, levelElement);
							// After a strike the cloud slows to 30.
							cloudMoveSpeed = 30f;
							thunderFadeNumber += 1f;
						}
					}
				}
			}
			i++;
		}
		// Example: after two strikes progress is 1 - 2/5 = 0.6.
		InGameLevelController.Instance.ItemProgress = 1f - thunderFadeNumber / ThunderTargetCount;
		if (thunderFadeNumber >= ThunderTargetCount)
		{
			ufoAni.SetTrigger("start");
			// Set on the field, skipping the setter's reset. The timer is still 0, since the
			// attack step never advances it.
			thunderState = ThunderLevelItem.ThunderAttackState.EscapeWait;
		}
	}
}
