/*
 * A shell that, when hit as a UFO piece, turns into a thunder cloud that circles the level and
 * strikes good pieces. After the base shell hit runs, the piece moves to the owner's origin, shows
 * the cloud, and runs a per-frame state machine. Prepare slides the cloud out, Attack turns the
 * piece and strikes good pieces under aimPoint, and EscapeWait pauses. Escape then slides the
 * cloud to cloudOffset and hides it. Five strikes end the attack, and progress on the shared bar
 * falls with each strike.
 */
using UnityEngine;
using System;
using PropType = InGameLevelController.PropType;

public class PitachioThunderItem : PitachioLevelElement
{
    public enum ThunderAttackState
    {
        None,

        Prepare,

        Attack,

        Escape,

        EscapeWait,

    }

    /// <summary>
    /// UFO thunder targeting how much number
    /// </summary>
    protected const int ThunderTargetCount = 5;

    /// <summary>
    /// The background shown while the thunder runs.
    /// </summary>
    public Sprite ItemBg;

    public GameObject thunerCloudPic;

    /// <summary>
    /// Target item will instantiate this Fx under the cloud
    /// </summary>
    public GameObject thunderFx;

    public Animator ufoAni;

    public Transform aimPoint;

    public Vector3 cloudOffset;

    public float prepareTime;

    public float escapeWaitTime;

    /// <summary>
    /// Attack writes this field directly when it finishes, which skips the timer reset in
    /// ThunderState.
    /// </summary>
    protected PitachioThunderItem.ThunderAttackState thunderState;

    /// <summary>
    /// The cloud's starting local position, which it slides to in Prepare and away from in Escape.
    /// </summary>
    protected Vector3 aimPos;

    /// <summary>
    /// Seconds between a strike and the struck piece's art hiding.
    /// </summary>
    public float delayFx = 0.5f;

    protected float thunderFadeNumber = 0;

    private float distanceOfAandB;
    protected bool thunderLaunch = false;

    /// <summary>
    /// Degrees per second the piece turns in Attack and Escape: 90 while a non-good piece is under
    /// the aim, and 40 again after a strike.
    /// </summary>
    public float cloudMoveSpeed = 40f;
    private float thunderTimer;
    public PitachioThunderItem.ThunderAttackState ThunderState
    {
        get { return thunderState; }
        set
        {
            // Setting the same state again keeps the timer running; a new state restarts it at
            // zero.
            if (thunderState == value)
                return;
            thunderState = value;
            thunderTimer = 0f;
        }
    }

    public override void OnAttacked(BaseLevel owner, bool bombAttack)
    {
        // The base shell hit runs first and fails the game if the shell is closed; the UFO block
        // below runs in either case.
        base.OnAttacked(owner, bombAttack);

        if (category == LevelItemCategory.UFO)
        {
            GameAudioManager.Instance.PlaySingleAudio("thunder");

            renderRoot.SetActive(false);
            thunerCloudPic.SetActive(true);
            // original aimPos
            Vector3 cloudfatherPos = transform.position;
            // Moving to the owner's origin makes the piece the pivot the cloud circles, and
            // aimPoint starts at the piece's old world position.
            transform.SetParent(owner.transform);
            transform.localPosition = Vector3.zero;

            aimPoint.position = cloudfatherPos;

            // Stored before Prepare, which starts the cloud at the center.
            aimPos = thunerCloudPic.transform.localPosition;


            state = LevelItemState.Empty;
            InGameLevelController.Instance.ChangeBackGroundImage(ItemBg);
            InGameLevelController.Instance.AddPropEffect(PropType.UFOLaunch);
            PlayerController.Instance.Attack();

            ufoAni.SetTrigger("start");

            thunderLaunch = true;

            ThunderState = PitachioThunderItem.ThunderAttackState.Prepare;

        }
    }
    protected override void OnUpdate()
    {
        base.OnUpdate();
        ThunderItemWork();
    }



    void UpdatePrepareState()
    {
        thunderTimer += Time.deltaTime;

        // Example: with prepareTime 1 and 0.25 s elapsed, the cloud is a quarter of the way out.
        float alpha = Mathf.Clamp01(thunderTimer / prepareTime);

        thunerCloudPic.transform.localPosition = Vector3.Lerp(Vector3.zero, aimPos, alpha);
        if (thunderTimer > prepareTime)
        {
            ThunderState = PitachioThunderItem.ThunderAttackState.Attack;
        }

    }

    protected virtual void UpdateAttackState()
    {
        // Turns by cloudMoveSpeed degrees per second about z.
        transform.localRotation *= Quaternion.Euler(0, 0, -cloudMoveSpeed * Time.deltaTime);

        for (int i = 0, n = owner.itemsList.Count; i < n; i++)
        {
            LevelElement item = owner.itemsList[i];

            if (!item.ValidState())
                continue;
            if (item.IsLocked())
                continue;

            float distance = owner.HowIsPointIn(item.transform, aimPoint.position, owner.itemWidth);

            // A threshold of 0.5 is tighter than the target run's threshold of 1.
            if (distance > 0.5f)
                continue;

            if (item.renderRoot.activeSelf)
            {
                // Any non-good piece under the aim speeds the turn to 90 degrees per second until
                // the next strike.
                if (item.category != LevelItemCategory.Good)
                {
                    // speed up
                    cloudMoveSpeed = 90f;
                }
                else
                {
                    Vector3 direction = item.transform.position - thunerCloudPic.transform.position;
                    direction.Normalize();

                    if (thunderFx)
                    {
                        GameObject effectFx = ParticlePool.Instance.CreateFx(thunderFx, thunerCloudPic.transform.position, Quaternion.identity);
                        // The effect's up axis points away from the target, back toward the cloud.
                        effectFx.transform.up = direction * -1;
                        // The z position is fixed at 1.5.
                        effectFx.transform.position = new Vector3(effectFx.transform.position.x, effectFx.transform.position.y, 1.5f);
                        effectFx.transform.SetParent(thunerCloudPic.transform); // destroy with the clound
                    }

                    ufoAni.SetTrigger("attack");

                    item.StartCoroutine(item.DelayPlayDeadFx(delayFx));
                    item.state = LevelItemState.Empty;
                    // The piece is marked Empty in the same frame, so later frames skip it, and
                    // the good count drops as for a direct hit. The aim then moves to the world
                    // radius divided by its scale; a radius of 3 at scale 0.5 puts it 6 local
                    // units out.
                    owner.DecreaseGoodItemCount(false, item);

                    // aim will be far from item own before
                    aimPoint.localPosition = new Vector3(0, owner.radius / aimPoint.transform.lossyScale.x, 0);
                    // recover move speed
                    cloudMoveSpeed = 40;
                    thunderFadeNumber++;
                }
            }


        }

        // Three strikes give 1 - 3 / 5 = 0.4.
        InGameLevelController.Instance.ItemProgress = 1f - thunderFadeNumber / ThunderTargetCount;
        if (thunderFadeNumber >= ThunderTargetCount)
        {
            // The timer was reset on entering Attack and Attack never advances it, so EscapeWait
            // counts from zero.
            ufoAni.SetTrigger("start");
            thunderState = PitachioThunderItem.ThunderAttackState.EscapeWait;
        }
    }

    void UpdateEscapeState()
    {
        thunderTimer += Time.deltaTime;
        // Escape reuses prepareTime, so the slide back takes as long as the slide out.
        float alpha = Mathf.Clamp01(thunderTimer / prepareTime);

        thunerCloudPic.transform.localPosition = Vector3.Lerp(aimPos, cloudOffset, alpha);

        transform.localRotation *= Quaternion.Euler(0, 0, -cloudMoveSpeed * Time.deltaTime);
        // Ends once alpha reaches 1 and the cloud sits on cloudOffset.
        if (Vector3.Distance(thunerCloudPic.transform.localPosition, cloudOffset) < 0.01)
        {
            InGameLevelController.Instance.RemovePropEffect(PropType.UFOLaunch);
            thunerCloudPic.SetActive(false);
            ThunderState = ThunderAttackState.None;
        }
    }

    private void ThunderItemWork()
    {
        switch (thunderState)
        {
            case ThunderAttackState.None:
                break;

            case ThunderAttackState.Prepare:
                UpdatePrepareState();
                break;

            case ThunderAttackState.Attack:
                {
                    UpdateAttackState();

                }

                break;

            case ThunderAttackState.Escape:
                UpdateEscapeState();
                break;

            case ThunderAttackState.EscapeWait:
                // Waits escapeWaitTime seconds before sliding out.
                thunderTimer += Time.deltaTime;

                if (thunderTimer > escapeWaitTime)
                {
                    ThunderState = ThunderAttackState.Escape;
                }
                break;

            default:
                break;
        }
    }

}
