/*
 * Launches a thunder cloud when a UFO piece is hit, then drives it each frame through a small
 * state machine. Prepare glides the cloud out over prepareTime. Attack swings it around and
 * strikes Good pieces under aimPoint. EscapeWait pauses for escapeWaitTime, Escape glides the
 * cloud to cloudOffset, and None stops it. The ThunderState setter zeroes the shared timer on each
 * real change, so every timed state starts from 0. UpdateAttackState is virtual, so subclasses can
 * change how targets are struck.
 */
using System;
using UnityEngine;
using PropType = InGameLevelController.PropType;

public class ThunderLevelItem : LevelElement
{
	public enum ThunderAttackState
	{
		None,
		Prepare,
		Attack,
		Escape,
		EscapeWait
	}

	/// <summary>
	/// Strikes needed to end an attack.
	/// </summary>
	protected const int ThunderTargetCount = 5;

	public Sprite ItemBg;

	public GameObject thunerCloudPic;

	public GameObject thunderFx;

	public Animator ufoAni;

	public Transform aimPoint;

	public Vector3 cloudOffset;

	public float prepareTime;

	public float escapeWaitTime;

	/// <summary>
	/// Kept as a float so that progress divides without integer truncation.
	/// </summary>
	protected float thunderFadeNumber;

	protected ThunderLevelItem.ThunderAttackState thunderState;

	private Vector3 aimPos;

	private float distanceOfAandB;

	private bool thunderLaunch;

	private float timer;

	public float delayFx = 0.5f;

	public float cloudMoveSpeed = 40f;

	public ThunderLevelItem.ThunderAttackState ThunderState
	{
		get
		{
			return thunderState;
		}
		set
		{
			if (thunderState != value)
			{
				thunderState = value;
				this.timer = 0f;
			}
		}
	}

	public override void OnAttacked(BaseLevel owner, bool bombAttack)
	{
		base.OnAttacked(owner, bombAttack);
		if (category == LevelItemCategory.UFO)
		{
			GameAudioManager.Instance.PlaySingleAudio("thunder");
			renderRoot.SetActive(false);
			thunerCloudPic.SetActive(true);
			// The piece's world position is kept before the piece moves, so aimPoint starts where
			// the piece was.
			Vector3 piecePosition = base.transform.position;
			base.transform.SetParent(owner.transform);
			// Placed on the owner's origin, so rotating this transform swings the cloud around
			// that point.
			base.transform.localPosition = Vector3.zero;
			aimPoint.position = piecePosition;
			// The cloud's current local position becomes the Prepare destination.
			aimPos = thunerCloudPic.transform.localPosition;
			state = LevelItemState.Empty;
			InGameLevelController.Instance.ChangeBackGroundImage(ItemBg);
			InGameLevelController.Instance.AddPropEffect(PropType.UFOLaunch);
			PlayerController.Instance.Attack();
			ufoAni.SetTrigger("start");
			thunderLaunch = true;
			ThunderState = ThunderLevelItem.ThunderAttackState.Prepare;
		}
	}

	protected override void OnUpdate()
	{
		this.ThunderItemWork();
	}

	protected virtual void UpdateAttackState()
	{
		base.transform.localRotation *= Quaternion.Euler(0f, 0f, -cloudMoveSpeed * Time.deltaTime);
		int i = 0;
		// The count is read once, before the loop.
		int count = owner.itemsList.Count;
		while (i < count)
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
							Vector3 direction = levelElement.transform.position - thunerCloudPic.transform.position;
							direction.Normalize();
							if (thunderFx)
							{
								GameObject fxObj = ParticlePool.Instance.CreateFx(thunderFx, thunerCloudPic.transform.position, Quaternion.identity, false);
								fxObj.transform.up = direction * -1f;
								// The effect's z is set to 1.5 before it is parented to the cloud.
								fxObj.transform.position = new Vector3(fxObj.transform.position.x, fxObj.transform.position.y, 1.5f);
								fxObj.transform.SetParent(thunerCloudPic.transform);
							}
							ufoAni.SetTrigger("attack");
							levelElement.StartCoroutine(levelElement.DelayPlayDeadFx(delayFx));
							levelElement.state = LevelItemState.Empty;
							owner.DecreaseGoodItemCount(false, levelElement);
							// After a strike the aim moves to owner.radius along local y, divided
							// by the world scale to match world distance, and the speed goes back
							// to 40.
							aimPoint.localPosition = new Vector3(0f, owner.radius / aimPoint.transform.lossyScale.x, 0f);
							cloudMoveSpeed = 40f;
							thunderFadeNumber += 1f;
						}
					}
				}
			}
			i++;
		}
		// Example: three strikes give 1 - 3/5 = 0.4.
		InGameLevelController.Instance.ItemProgress = 1f - thunderFadeNumber / ThunderTargetCount;
		if (thunderFadeNumber >= ThunderTargetCount)
		{
			ufoAni.SetTrigger("start");
			// Set on the field. The timer is still 0, since the attack step never advances it.
			thunderState = ThunderLevelItem.ThunderAttackState.EscapeWait;
		}
	}

	private void UpdatePrepareState()
	{
		this.timer += Time.deltaTime;
		// Example: with prepareTime 2 and timer 1, the cloud is halfway. Clamp01 holds the last
		// frame at aimPos.
		float ratio = Mathf.Clamp01(this.timer / this.prepareTime);
		thunerCloudPic.transform.localPosition = Vector3.Lerp(Vector3.zero, aimPos, ratio);
		if (this.timer > this.prepareTime)
		{
			ThunderState = ThunderLevelItem.ThunderAttackState.Attack;
		}
	}

	private void UpdateEscapeState()
	{
		this.timer += Time.deltaTime;
		// Escape reuses prepareTime as its glide time.
		float ratio = Mathf.Clamp01(this.timer / this.prepareTime);
		thunerCloudPic.transform.localPosition = Vector3.Lerp(aimPos, cloudOffset, ratio);
		base.transform.localRotation *= Quaternion.Euler(0f, 0f, -cloudMoveSpeed * Time.deltaTime);
		// Ends once the cloud is within 0.01 of cloudOffset, which happens as the ratio reaches 1.
		if (Vector3.Distance(thunerCloudPic.transform.localPosition, cloudOffset) < 0.01)
		{
			InGameLevelController.Instance.RemovePropEffect(PropType.UFOLaunch);
			thunerCloudPic.SetActive(false);
			// In None, ThunderItemWork does nothing until the next launch.
			ThunderState = ThunderLevelItem.ThunderAttackState.None;
		}
	}

	private void ThunderItemWork()
	{
		switch (thunderState)
		{
		case ThunderLevelItem.ThunderAttackState.None:
			break;
		case ThunderLevelItem.ThunderAttackState.Prepare:
			this.UpdatePrepareState();
			break;
		case ThunderLevelItem.ThunderAttackState.Attack:
			this.UpdateAttackState();
			break;
		case ThunderLevelItem.ThunderAttackState.Escape:
			this.UpdateEscapeState();
			break;
		case ThunderLevelItem.ThunderAttackState.EscapeWait:
			// EscapeWait only counts time before handing over to Escape.
			this.timer += Time.deltaTime;
			if (this.timer > this.escapeWaitTime)
			{
				ThunderState = ThunderLevelItem.ThunderAttackState.Escape;
			}
			break;
		}
	}
}
