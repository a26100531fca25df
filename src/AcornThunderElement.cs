/*
 * Adds a UFO attack to an acorn element, run as a small state machine ticked from OnUpdate. When a
 * UFO-category acorn is attacked, it moves to the level's centre and swaps the background. Its
 * cloud then drifts out (Prepare) and circles the ring (Attack), striking each visible Good item
 * under aimPoint until five have been hit. It waits escapeWaitTime (EscapeWait), then drifts to
 * cloudOffset and shuts down (Escape, then None). timer is shared by the timed states, and the
 * ThunderState setter zeroes it on every real state change.
 */
using UnityEngine;
using PropType = InGameLevelController.PropType;

public class AcornThunderElement : AcornElement
{
    /// <summary>
    /// Number of Good items the cloud must strike before it leaves; also the divisor for the
    /// progress bar.
    /// </summary>
    const int ThunderTargetCount = 5;
    public enum ThunderAttackState
    {
        None,
        Prepare,
        Attack,
        Escape,
        EscapeWait
    }
    public Sprite ItemBg;

    public GameObject thunerCloudPic;
    public GameObject thunderFx;
    /// <summary>
    /// Delay in seconds handed to each struck item's DelayPlayDeadFx coroutine.
    /// </summary>
    public float delayFx = 0.5f;
    /// <summary>
    /// Sweep speed in degrees per second. It is raised to 90 while passing over a Bad item and set
    /// back to 40 after each Good hit.
    /// </summary>
    public float cloudMoveSpeed = 40;
    public Animator ufoAni;
    public Transform aimPoint;

    /// <summary>
    /// Local position the cloud drifts to during Escape. Escape ends once the cloud is within 0.01
    /// of it.
    /// </summary>
    public Vector3 cloudOffset;

    /// <summary>
    /// Duration of both the outward drift in Prepare and the drift to cloudOffset in Escape.
    /// </summary>
    public float prepareTime;

    public float escapeWaitTime;

    /// <summary>
    /// Cloud picture's local position captured at launch. Prepare lerps toward it from zero, and
    /// Escape lerps away from it.
    /// </summary>
    Vector3 aimPos;
    /// <summary>
    /// Hits so far, kept as a float so the progress division in UpdateAttackState is not an integer
    /// division.
    /// </summary>
    float thunderFadeNumber;
    float distanceOfAandB;
    bool thunderLaunch;
    float timer;
    ThunderAttackState thunderState;

    public ThunderAttackState ThunderState
    {
        get
        {
            return thunderState;
        }
        // Setting the current value again is ignored, so timer is only zeroed when the state
        // really changes.
        set
        {
            if (thunderState == value)
            {
                return;
            }

            thunderState = value;
            timer = 0;
        }
    }

    public override void OnAttacked(BaseLevel owner, bool bombAttack)
    {
        // The base call runs first, so a hidden acorn is uncovered before the UFO branch checks
        // category.
        base.OnAttacked(owner, bombAttack);
        if (category == LevelItemCategory.UFO)
        {
            GameAudioManager.Instance.PlaySingleAudio("thunder");
            renderRoot.SetActive(false);
            thunerCloudPic.SetActive(true);
            // The world position is read before reparenting. aimPoint is then put back on that
            // spot, so the sweep starts where the item was.
            Vector3 prepPosition = transform.position;
            // Reparenting to the level at local zero makes rotating this transform swing aimPoint
            // around the level's centre.
            transform.SetParent(owner.transform);
            transform.localPosition = Vector3.zero;

            aimPoint.position = prepPosition;

            aimPos = thunerCloudPic.transform.localPosition;

            // The element itself becomes Empty here, so the sweep in UpdateAttackState does not
            // strike it.
            state = LevelItemState.Empty;
            InGameLevelController.Instance.ChangeBackGroundImage(ItemBg);
            InGameLevelController.Instance.AddPropEffect(PropType.UFOLaunch);
            PlayerController.Instance.Attack();

            ufoAni.SetTrigger("start");
            thunderLaunch = true;

            // Going through the property zeroes timer for the Prepare lerp.
            ThunderState = ThunderAttackState.Prepare;
        }
    }

    protected override void OnUpdate()
    {
        ThunderItemWork();
    }

    void UpdatePrepareState()
    {
        timer += Time.deltaTime;
        // Example: with prepareTime 2 and timer 0.5 the ratio is 0.25, so the cloud sits a quarter
        // of the way from zero to aimPos.
        float ratio = Mathf.Clamp01(timer / prepareTime);
        thunerCloudPic.transform.localPosition = Vector3.Lerp(Vector3.zero, aimPos, ratio);
        if (timer > prepareTime)
        {
            ThunderState = ThunderAttackState.Attack;
        }
    }

    private void UpdateAttackState()
    {
        // Rotates this transform, which sits at the level's centre, by cloudMoveSpeed degrees per
        // second about negative z, carrying aimPoint around the ring.
        base.transform.localRotation *= Quaternion.Euler(0, 0, -cloudMoveSpeed * Time.deltaTime);
        var itemCount = owner.itemsList.Count;
        for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
        {
            var item = owner.itemsList[itemIndex];
            // Items skipped: those failing ValidState, locked items, those farther than 0.5 by
            // HowIsPointIn, and those whose renderRoot is inactive.
            if (!item.ValidState())
            {
                continue;
            }
            if (item.IsLocked())
            {
                continue;
            }
            float distance = owner.HowIsPointIn(item.transform, aimPoint.position, owner.itemWidth);

            if (distance > 0.5f)
            {
                continue;
            }
            if (item.renderRoot.activeSelf)
            {
                if (item.category == LevelItemCategory.Bad)
                {
                    // Bad items are not struck; the sweep only speeds up to 90 while over them.
                    cloudMoveSpeed = 90;
                }
                else if (item.category == LevelItemCategory.Good)
                {
                    Vector3 dir = item.transform.position - thunerCloudPic.transform.position;
                    dir.Normalize();
                    if (thunderFx)
                    {
                        GameObject fxObj = ParticlePool.Instance.CreateFx(thunderFx, thunerCloudPic.transform.position, Quaternion.identity);
                        // The effect's up axis points from the item back toward the cloud. It is
                        // pushed to z 1.5 and parented to the cloud so it follows the cloud as it
                        // moves.
                        fxObj.transform.up = dir * -1;
                        fxObj.transform.position = new Vector3(fxObj.transform.position.x, fxObj.transform.position.y, 1.5f);
                        fxObj.transform.SetParent(thunerCloudPic.transform);
                    }
                    ufoAni.SetTrigger("attack");
                    item.StartCoroutine(item.DelayPlayDeadFx(delayFx));
                    // The item is marked Empty in the same frame it is struck, before the owner's
                    // good count is decreased.
                    item.state = LevelItemState.Empty;
                    owner.DecreaseGoodItemCount(false, item);
                    // Puts aimPoint back at the level radius along local y, divided by
                    // lossyScale.x to cancel the transform's scale. Example: radius 4 and
                    // lossyScale 2 give local y 2.
                    aimPoint.localPosition = new Vector3(0, owner.radius / aimPoint.transform.lossyScale.x, 0);
                    cloudMoveSpeed = 40;
                    thunderFadeNumber += 1;
                }
            }
        }
        // Example: after 2 hits the progress is 1 - 2/5 = 0.6; after 5 it is 0.
        InGameLevelController.Instance.ItemProgress = 1 - thunderFadeNumber / ThunderTargetCount;
        if (thunderFadeNumber >= ThunderTargetCount)
        {
            ufoAni.SetTrigger("start");
            // Assigning the field skips the setter's timer reset, but timer is still zero because
            // the Attack state never advances it.
            thunderState = ThunderAttackState.EscapeWait;
        }
    }

    void UpdateEscapeState()
    {
        timer += Time.deltaTime;
        float ratio = Mathf.Clamp01(timer / prepareTime);
        // Reuses prepareTime, so the drift to cloudOffset takes as long as the drift out. The
        // sweep keeps turning while it happens.
        thunerCloudPic.transform.localPosition = Vector3.Lerp(aimPos, cloudOffset, ratio);
        base.transform.localRotation *= Quaternion.Euler(0, 0, -cloudMoveSpeed * Time.deltaTime);
        // The 0.01 tolerance ends Escape once the lerp ratio reaches 1. Only then is the UFO
        // effect removed and the cloud hidden.
        if (Vector3.Distance(thunerCloudPic.transform.localPosition, cloudOffset) < 0.01)
        {
            InGameLevelController.Instance.RemovePropEffect(PropType.UFOLaunch);
            thunerCloudPic.SetActive(false);
            ThunderState = ThunderAttackState.None;
        }
    }

    void ThunderItemWork()
    {
        switch (thunderState)
        {
            case ThunderAttackState.None:
                break;
            case ThunderAttackState.Prepare:
                UpdatePrepareState();
                break;
            case ThunderAttackState.Attack:
                UpdateAttackState();
                break;
            case ThunderAttackState.Escape:
                UpdateEscapeState();
                break;
            case ThunderAttackState.EscapeWait:
                {
                    // Counts up from the zero left by the Attack state until escapeWaitTime
                    // passes. Then the setter zeroes timer again for the Escape lerp.
                    timer += Time.deltaTime;
                    if (timer > escapeWaitTime)
                    {
                        ThunderState = ThunderAttackState.Escape;
                    }
                }
                break;
        }
    }
}
