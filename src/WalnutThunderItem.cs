using System;
using UnityEngine;
using PropType = InGameLevelController.PropType;

/// <summary>
/// Shelled thunder piece for multi-ring levels, aiming at the radius of the current ring.
/// </summary>
public class WalnutThunderItem : PitachioThunderItem
{
	public GameObject leftShell;

	public GameObject rightShell;

	public override void OnAttacked(BaseLevel owner, bool bombAttack)
	{
		// The base may already have handled the hit; the UFO steps below then run again on top of
		// it.
		base.OnAttacked(owner, bombAttack);
		if (category == LevelItemCategory.UFO)
		{
			GameAudioManager.Instance.PlaySingleAudio("thunder");
			renderRoot.SetActive(false);
			thunerCloudPic.SetActive(true);
			leftShell.SetActive(false);
			rightShell.SetActive(false);
			Vector3 position = base.transform.position;
			Vector3 position2 = base.transform.TransformPoint(cloudOffset);
			base.transform.SetParent(owner.transform);
			base.transform.localPosition = Vector3.zero;
			// The owner must be a MultipleCircleLevel, or the cast gives null and the next line
			// throws.
			MultipleCircleLevel multipleCircleLevel = owner as MultipleCircleLevel;
			int num = multipleCircleLevel.currentLayer;
			float num2 = multipleCircleLevel.layerRadius[num];
			aimPoint.localPosition = new Vector3(0f, num2 / aimPoint.transform.lossyScale.x, 0f);
			// The cloud goes out to its own offset plus the ring radius, not only to the offset.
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
		float num = circleLevel.layerRadius[currentLayer];
		base.transform.localRotation *= Quaternion.Euler(0f, 0f, -cloudMoveSpeed * Time.deltaTime);
		// Re-placed every frame so the aim follows the current layer.
		aimPoint.localPosition = new Vector3(0f, num / aimPoint.transform.lossyScale.x, 0f);
		int i = 0;
		// A strike can drop the ring and swap itemsList for the next ring's, so the end is read
		// from the list on each pass.
		while (i < owner.itemsList.Count)
		{
			LevelElement levelElement = owner.itemsList[i];
			if (levelElement.ValidState() && !levelElement.IsLocked())
			{
				float num2 = owner.HowIsPointIn(levelElement.transform, aimPoint.position, owner.itemWidth);
				if (num2 <= 0.5f)
				{
					LevelElement levelElement2 = owner.itemsList[i];
					if (levelElement2.renderRoot.activeSelf)
					{
						if (levelElement2.category != LevelItemCategory.Good)
						{
							cloudMoveSpeed = 90f;
						}
						else if (levelElement2.category == LevelItemCategory.Good)
						{
							Vector3 vector = base.transform.position - thunerCloudPic.transform.position;
							vector.Normalize();
							if (thunderFx)
							{
								GameObject gameObject = ParticlePool.Instance.CreateFx(thunderFx, thunerCloudPic.transform.position, Quaternion.identity, false);
								gameObject.transform.up = vector * -1f;
								gameObject.transform.SetParent(thunerCloudPic.transform);
								gameObject.transform.localPosition = Vector3.zero;
							}
							ufoAni.SetTrigger("attack");
							levelElement2.StartCoroutine(levelElement2.DelayPlayDeadFx(delayFx));
							levelElement2.state = LevelItemState.Empty;
							// Passes true, unlike the single-ring version, which passes false.
							circleLevel.DecreaseGoodItemCount(true, levelElement2);
							cloudMoveSpeed = 30f;
							thunderFadeNumber += 1f;
						}
					}
				}
			}
			i++;
		}
		InGameLevelController.Instance.ItemProgress = 1f - thunderFadeNumber / 5f;
		if (thunderFadeNumber >= 5f)
		{
			ufoAni.SetTrigger("start");
			thunderState = PitachioThunderItem.ThunderAttackState.EscapeWait;
		}
	}
}
