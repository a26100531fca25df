/*
 * A shelled UFO piece for levels made of rings. When hit as a UFO, it hides its shells, moves to
 * the owner's origin and launches the cloud. It sets aimPos to the cloud's local position plus the
 * aim offset for the current ring's radius. Its attack step re-aims at the ring radius each frame
 * and strikes visible, unlocked Good pieces within half a unit. After ThunderTargetCount strikes
 * it starts EscapeWait. The owner is cast with as and used directly, so it must be a
 * MultipleCircleLevel.
 */
using System;
using UnityEngine;
using PropType = InGameLevelController.PropType;

public class WalnutThunderItem : PitachioThunderItem
{
	public GameObject leftShell;

	public GameObject rightShell;

	public override void OnAttacked(BaseLevel owner, bool bombAttack)
	{
		// The base handling runs first, for every category.
		base.OnAttacked(owner, bombAttack);
		if (category == LevelItemCategory.UFO)
		{
			GameAudioManager.Instance.PlaySingleAudio("thunder");
			renderRoot.SetActive(false);
			thunerCloudPic.SetActive(true);
			leftShell.SetActive(false);
			rightShell.SetActive(false);
			base.transform.SetParent(owner.transform);
			base.transform.localPosition = Vector3.zero;
			MultipleCircleLevel multipleCircleLevel = owner as MultipleCircleLevel;
			int currentLayer = multipleCircleLevel.currentLayer;
			float layerRadius = multipleCircleLevel.layerRadius[currentLayer];
			// Dividing by the world scale makes the local offset equal the ring radius in world
			// units.
			aimPoint.localPosition = new Vector3(0f, layerRadius / aimPoint.transform.lossyScale.x, 0f);
			// Adding the aim offset pushes the cloud's target out to the current ring.
			aimPos = thunerCloudPic.transform.localPosition + aimPoint.localPosition;
			state = LevelItemState.Empty;
			InGameLevelController.Instance.ChangeBackGroundImage(ItemBg);
			InGameLevelController.Instance.AddPropEffect(PropType.UFOLaunch);
			PlayerController.Instance.Attack();
			ufoAni.SetTrigger("start");
			thunderLaunch = true;
			ThunderState = PitachioThunderItem.ThunderAttackState.Prepare;
		}
	}

	protected override void UpdateAttackState()
	{
		MultipleCircleLevel circleLevel = (owner as MultipleCircleLevel);
		int currentLayer = circleLevel.currentLayer;
		float layerRadius = circleLevel.layerRadius[currentLayer];
		base.transform.localRotation *= Quaternion.Euler(0f, 0f, -cloudMoveSpeed * Time.deltaTime);
		// Re-aimed each frame, so the aim follows a change of ring.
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
							// past; after a strike the cloud slows to 30.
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
							cloudMoveSpeed = 30f;
							thunderFadeNumber += 1f;
						}
					}
				}
			}
			i++;
		}
		// Progress falls from 1 toward 0 as strikes approach ThunderTargetCount.
		InGameLevelController.Instance.ItemProgress = 1f - thunderFadeNumber / ThunderTargetCount;
		if (thunderFadeNumber >= ThunderTargetCount)
		{
			ufoAni.SetTrigger("start");
			// Set on the field, not through ThunderState.
			thunderState = PitachioThunderItem.ThunderAttackState.EscapeWait;
		}
	}
}
