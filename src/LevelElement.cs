/*
 * A single piece on a level, which reacts to hits according to its category, runs the timed
 * power-up that a hit starts, and leaves the level by laser, explosion or falling. A hit enters
 * through OnAttacked, which settles the worm, good and bad counts on the owning level and then
 * either fails the game or starts a power-up. Each unpaused frame, Update advances that power-up
 * through OnUpdate, which subclasses extend. The state field is shared with other pieces' sweeps:
 * lasers, target runs and thunder pick only Default and Worm pieces, and they skip any piece set
 * to Empty or Explosion. The owner must be set before any hit, because nearly every path reads its
 * lists and counts.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using PropType = InGameLevelController.PropType;

public class LevelElement : MonoBehaviour
{
    /// <summary>
    /// The number of hits the acceleration run must land before it ends, and also the divisor of
    /// its progress bar.
    /// </summary>
    private const int TargetItemCount = 5;
    private const float LaserMaxDiameter = 4;
    /// <summary>
    /// Seconds a laser-marked piece waits before it explodes.
    /// </summary>
    private const float LaserDelay = 0.6f;
    /// <summary>
    /// World units per second that a piece thrown by a bomb travels along bombDirection.
    /// </summary>
    private const float BombSpeed = 20f;

    /// <summary>
    /// The absolute Time.time at which the running rainbow or freeze ends; both countdowns read
    /// this one field.
    /// </summary>
    protected float itemTimeNext;
    /// <summary>
    /// True while this piece's rainbow runs; ColorItemWork polls it on every unpaused frame.
    /// </summary>
    protected bool startCountColor = false;

    public Sprite good;
    public Sprite bad;
    public Sprite colorBg;
    /// <summary>
    /// Chooses the OnAttacked branch, but a colorEffected piece is handled as Good whatever this
    /// field says.
    /// </summary>
    public LevelItemCategory category;

    // Render root is item, if item is empty, render will change to the "Empty"                
    public GameObject renderRoot;
    public GameObject deadFx;
    public GameObject laserFx;
    public Color deadFxColor;
    public ParticleSystem emptyFx;
    /// <summary>
    /// The local position a worm takes once it is parented to this piece.
    /// </summary>
    public Vector3 wormOffset;
    public bool overrideYScale = false;
    /// <summary>
    /// When set, a bomb throw outside game over moves only renderRoot and leaves the piece itself
    /// in place.
    /// </summary>
    public bool onlyRenderFalling = false;

    /// <summary>
    /// Seconds that both falling coroutines run.
    /// </summary>
    public float fallDuration = 1f;

    /// <summary>
    /// Vertical speed in units per second; a negative value moves the piece down.
    /// </summary>
    public float fallSpeed = -15f;

    /// <summary>
    /// Seconds a rainbow lasts from the moment of the hit.
    /// </summary>
    protected float colorEffectInterval = 4f;
    private float freezeTimeInterval = 2f;

    /// <summary>
    /// A scratch copy of Time.time, rewritten by each countdown before it is compared with
    /// itemTimeNext.
    /// </summary>
    protected float timeCounter = 0f;

    private bool startCountFreeze = false;

    private bool startAcceleration = false;

    private bool ufoLaunch = false;

    /// <summary>
    /// The count of pieces the acceleration run has hit, kept as a float, so two hits give a
    /// progress of 1 - 2/5 = 0.6.
    /// </summary>
    private float fadeNumberTarget = 0f;

    /// <summary>
    /// How many pieces the last laser picked: 4 or 5, unless fewer pieces are still standing.
    /// </summary>
    private int laserFadeNumber = 0;
    /// <summary>
    /// Indices into owner.itemsList of the pieces the last laser marked.
    /// </summary>
    private List<int> laserFadeObjectIndex;

    // current state of this item
    public LevelItemState state = LevelItemState.Default;
    internal BaseLevel owner = null;
    internal int groupIndex;
    internal bool leftMove = false;
    internal float distanceToBomb = 0f;
    /// <summary>
    /// The direction DoExplodeFalling throws the piece in; the thrown transform's up axis is turned
    /// to face it.
    /// </summary>
    internal Vector3 bombDirection = Vector3.zero;
    /// <summary>
    /// Set while the rainbow turns this piece good; hits and explosions then count it as good, and
    /// it refuses worms.
    /// </summary>
    internal bool colorEffected = false;

    /// <summary>
    /// Default and Worm pieces are still standing, so lasers, target runs and thunder may pick
    /// them.
    /// </summary>
    public virtual bool ValidState()
    {
        return (state == LevelItemState.Default) || (state == LevelItemState.Worm);
    }

    /// <summary>
    /// Base pieces are never locked; shells override this so that sweeps pass over them while they
    /// are closed.
    /// </summary>
    public virtual bool IsLocked() { return false; }
    // Change state to worm, need a worm game object that can attach on item 
    public virtual bool AttachWorm(GameObject worm)
    {
        // A piece that the rainbow has turned good takes no worm, and the caller gets false.
        if (worm == null || colorEffected)
            return false;

        // The worm is parented first so that the offset, rotation and scale below are local to
        // this piece.
        worm.transform.SetParent(transform);
        worm.transform.localPosition = wormOffset;
        worm.transform.localRotation = Quaternion.identity;
        worm.transform.localScale = Vector3.one;
        GameAudioManager.Instance.PlaySingleAudio("worm");

        state = LevelItemState.Worm;

        return true;
    }

    /// <summary>
    /// Puts the worm under parent and hides it; the piece returns to Default even if it was not
    /// carrying a worm.
    /// </summary>
    public virtual void DettachWorm(GameObject worm, Transform parent)
    {
        if (worm == null)
            return;

        worm.transform.SetParent(parent);
        worm.SetActive(false);

        state = LevelItemState.Default;
    }

    public virtual void OnAttacked(BaseLevel owner, bool bombAttack)
    {
        if (state == LevelItemState.Empty) // already attack
        {
            PlayerController.Instance.Attack();
            ParticleHelper.PlayFx(emptyFx);
            return;
        }

        // Only the worm is lost here and the fruit stays standing, so a second hit on it is
        // handled by category.
        if (state == LevelItemState.Worm)
        {
            owner.DecreaseWormCount();

            BonusElement bonus = owner.worm.GetComponent<BonusElement>();
            bonus.PlayDeadFx();
            InGameLevelController.Instance.CollectWorm(1); // call worm collect method
            PlayerController.Instance.Attack();

            state = LevelItemState.Default;

            return;
        }
        // Example: a Bad piece with colorEffected true goes to the Good branch and lowers the good
        // count instead of failing the game.
        switch (colorEffected ? LevelItemCategory.Good : category)
        {
            case LevelItemCategory.Good:
                // The state change to Empty below sends any later hit on this piece to the empty
                // branch.
                renderRoot.SetActive(false);
                GameAudioManager.Instance.PlaySingleAudio("fruitblasted");
                PlayDeadFx();
                state = LevelItemState.Empty;
                PlayerController.Instance.Attack();

               
                // A bad piece broken under the rainbow was counted as good when the rainbow began,
                // so it lowers the good count as a good piece does.
                owner.DecreaseGoodItemCount(false,this);
                break;
            case LevelItemCategory.Bad:
                // The piece leaves the bad list before the game fails and the level pauses; from
                // then on Update skips every countdown.
                owner.badItemList.Remove(this);
                renderRoot.SetActive(false);
                state = LevelItemState.Empty;
                // fail
             
                InGameLevelController.Instance.OnGameFail();
                InGameLevelController.Instance.PauseLevel = true;
                GameAudioManager.Instance.PlaySingleAudio("fruitblasted");
                PlayDeadFx();
                break;
            case LevelItemCategory.Laser:
                {
                    OnAttackLaserItem();
                  }
                break;
            case LevelItemCategory.Respawn:
                break;
            case LevelItemCategory.Color:
                {
                    OnAttackColorItem();
                  }
                break;
            case LevelItemCategory.UFO:
                break;
            case LevelItemCategory.Freeze:
                {
                    // Slows time to 0.4 under the FreezeTimeScale key; FreezeItemWork or
                    // StartFalling sets it back to 1.
                    TimeController.GetInstance().SetTimeScale("FreezeTimeScale", 0.4f);
                    OnAttackFrozenItem();
                }
                break;
            case LevelItemCategory.Fire:
                {
                    OnAttackFireItem();
                }
                break;
            default:
                break;
        }
    }

    public void PlayDeadFx()
    {
        // Unity's object-to-bool test, which skips the effect when no prefab is assigned or the
        // prefab was destroyed.
        if(!!deadFx)
        {
            GameObject deadFxObj = ParticlePool.Instance.CreateFx(deadFx, transform.position, transform.rotation, true);
            ParticleSystem[] list = deadFxObj.GetComponentsInChildren<ParticleSystem>();
            foreach (var item in list)
            {
                // main is a module handle, so writing startColor through it tints the live
                // particle system.
                var main = item.main;
                main.startColor = deadFxColor;
            }
        }
    }

    protected virtual void OnAttackLaserItem()
    {
        GameAudioManager.Instance.PlaySingleAudio("laser");
        renderRoot.SetActive(false);
        state = LevelItemState.Empty;

        PlayerController.Instance.Attack();

        LaserItemWork();
    }

    /// <summary>
    /// Only removes the Color prop effect; ColorItemWork makes the owner's disable call itself.
    /// </summary>
    protected virtual void OnColorItemEnd()
    {
        InGameLevelController.Instance.RemovePropEffect(PropType.Color);
    }

    protected virtual void OnAttackColorItem()
    {
        GameAudioManager.Instance.PlaySingleAudio("rainbow");

        renderRoot.SetActive(false);
        state = LevelItemState.Empty;

        PlayerController.Instance.Attack();

        // The deadline is an absolute time, so a 4 s rainbow hit at t=10 ends at t=14.
        itemTimeNext = (Time.time + colorEffectInterval);
        startCountColor = true;

        InGameLevelController.Instance.AddPropEffect(PropType.Color);
        owner.OnColorEffectEnable();

    }

    protected virtual void OnAttackFrozenItem()
    {
        GameAudioManager.Instance.PlaySingleAudio("frozen");

        renderRoot.SetActive(false);
        state = LevelItemState.Empty;

        PlayerController.Instance.Attack();

        // The countdown starts here, but OnAttacked has already slowed time before calling this
        // method.
        startCountFreeze = true;
        itemTimeNext = (Time.time + freezeTimeInterval);
        InGameLevelController.Instance.AddPropEffect(PropType.Frozen);
    }

    protected virtual void OnAttackFireItem()
    {
        GameAudioManager.Instance.PlaySingleAudio("target");

        renderRoot.SetActive(false);
        state = LevelItemState.Empty;

        PlayerController.Instance.Attack();

        // TargetItemWork polls this flag on every unpaused frame until five hits are counted.
        startAcceleration = true;

        InGameLevelController.Instance.AddPropEffect(PropType.Acceleration);
    }

    /// <summary>
    /// laser will at the center, will fried number from [4-5]
    /// </summary>
    private void LaserItemWork()
    {
        // This piece is already Empty at this point, so it is never among the candidates.
        List<int> laserFadeObjectIndexTemp = new List<int>();

        laserFadeObjectIndex = new List<int>();

        // The integer Range excludes its maximum, so this yields 4 or 5.
        laserFadeNumber = UnityEngine.Random.Range(4, 6);

        int count = owner.itemsList.Count;

        int index = -1;

        // Add all valided index to temp list
        for (int i = 0; i < count; i++)
        {
            LevelElement item = owner.itemsList[i];

            if (!item.ValidState())
                continue;

            laserFadeObjectIndexTemp.Add(i);
        }

        // Temp list have less then laserFade Count

        if (laserFadeNumber > laserFadeObjectIndexTemp.Count)
        {
            // Example: with only 3 standing pieces, the count is capped at 3.
            laserFadeNumber = laserFadeObjectIndexTemp.Count;
        }

        // Randomly choose need destory item index from temp list
        // Add index to laserFadeObjectIndex List and remode from Temp list

        for (int i = 0; i < laserFadeNumber; i++)
        {
            // Picks without repeats: each chosen index is removed from the candidates, so with 5
            // candidates the draws come from 5, then 4, then 3 entries.
            index = UnityEngine.Random.Range(0, laserFadeObjectIndexTemp.Count);

            if (!laserFadeObjectIndex.Contains(laserFadeObjectIndexTemp[index]))
            {
                laserFadeObjectIndex.Add(laserFadeObjectIndexTemp[index]);
                laserFadeObjectIndexTemp.Remove(laserFadeObjectIndexTemp[index]);
            }
        }

        for (int i = 0; i < laserFadeNumber; i++)
        {
            // The explosion coroutine is started on the target, so it stops if that piece is
            // destroyed or disabled first.
            LevelElement levelElement = owner.itemsList[laserFadeObjectIndex[i]];

            // Create a laser Fx

            float laserDistance = Vector2.Distance(levelElement.transform.position, transform.position) / 4;

            Vector3 endPosition = levelElement.transform.position - transform.position;

            endPosition.Normalize();

            if (laserFx)
            {
                GameObject laserFxObj = ParticlePool.Instance.CreateFx(laserFx, transform.position, Quaternion.identity);
                // Pointing the effect's up axis at the target aims the beam.
                laserFxObj.transform.up = endPosition;
                laserFxObj.transform.localScale = new Vector3(laserFxObj.transform.localScale.x, laserDistance, laserFxObj.transform.localScale.y);
                // The beam is parented beside renderRoot rather than under it, so hiding
                // renderRoot does not hide the beam.
                laserFxObj.transform.SetParent(renderRoot.transform.parent);
            }

            if (deadFx)
            {
                GameObject deadFxObj = ParticlePool.Instance.CreateFx(deadFx, levelElement.transform.position, levelElement.transform.rotation);
                // The dead effect is parented to its target, so it follows that piece.
                deadFxObj.transform.SetParent(levelElement.transform);
            }
            // hold
            levelElement.StartCoroutine(levelElement.DoLaserExplode());
        }
    }

    public virtual IEnumerator DoLaserExplode()
    {
        // Set to Empty at once so later sweeps in the same delay skip this piece before it
        // explodes; a worm it carries is collected when it explodes.
        bool carriesWorm = state == LevelItemState.Worm;
        state = LevelItemState.Empty;

        yield return new WaitForSeconds(LaserDelay);

        if (carriesWorm)
            state = LevelItemState.Worm;
        DoExplode();
    }

    /// <summary>
    /// Settles counts for a piece removed without a direct hit: a worm is collected, a bad piece
    /// leaves the bad list, and a good piece counts as lost by explosion (true). A bad piece under
    /// the rainbow counts as good, as in OnAttacked.
    /// </summary>
    public virtual void DoExplode()
    {
        if (state == LevelItemState.Worm)
        {
            Destroy(owner.worm);
            InGameLevelController.Instance.CollectWorm(1); // call worm collect method
        }
        if (category == LevelItemCategory.Bad && !colorEffected) {
            owner.badItemList.Remove(this);
        }
        else if (category == LevelItemCategory.Good || colorEffected){
            owner.DecreaseGoodItemCount(true,this);
        }
        // Explosion keeps the piece out of every ValidState sweep.
        state = LevelItemState.Explosion;
        renderRoot.SetActive(false);
    }

    protected virtual void OnUpdate()
    {
        // Each work method returns at once unless its own flag is set, so a piece advances only
        // the power-up it started.
        ColorItemWork();
        FreezeItemWork();
        TargetItemWork();
    }
    private void Update()
    {
        // While the level is paused no progress is shown, but the deadlines in itemTimeNext are
        // absolute, so a long pause can let them lapse by the next unpaused frame.
        if (InGameLevelController.Instance.PauseLevel)
        {
            return;
        }
        OnUpdate();
    }

    IEnumerator DoFalling()
    {
        // Unparenting with world position kept leaves the piece where it was, and the rotation is
        // saved and put back explicitly.
        Quaternion rotation = transform.rotation;
        // don't destroy parent
        transform.SetParent(null, true);
        transform.rotation = rotation;

        float time = Time.time;
        // Moves by fallSpeed per second; the default values drop the piece 15 units in 1 s before
        // it is destroyed.
        while (Time.time - time < fallDuration)
        {
            transform.position += new Vector3(0f, fallSpeed * Time.deltaTime, 0f);

            yield return null;
        }

        Destroy(gameObject);
    }
    IEnumerator DoExplodeFalling(bool gameOver)
    {
        // Counts are settled when the throw starts, not when it ends, so the level sees the loss
        // at once.
        if (state == LevelItemState.Worm)
        {
            Destroy(owner.worm);
            InGameLevelController.Instance.CollectWorm(1);
        }

        state = LevelItemState.Explosion;
        // As in DoExplode, a bad piece under the rainbow counts as good.
        if (category == LevelItemCategory.Bad && !colorEffected)
        {
            owner.badItemList.Remove(this);

        }
        else if (category == LevelItemCategory.Good || colorEffected)
        {
            owner.DecreaseGoodItemCount(true, this);
        }

        // don't destroy parent
        var root = transform;
        // Example: with onlyRenderFalling set and gameOver false, only the art is thrown;
        // otherwise the whole piece flies.
        if (onlyRenderFalling && !gameOver)
        {
            root = renderRoot.transform;
        }

        root.SetParent(null, true);
        root.up = bombDirection;

        float time = Time.time;
        while (Time.time - time < fallDuration)
        {
            // With BombSpeed 20 and the default fallDuration of 1, the piece travels about 20
            // units.
            Vector3 motion = bombDirection * Time.deltaTime * BombSpeed;

            root.position += motion;

            yield return null;
        }

        // The piece is not destroyed: thrown art returns under the piece hidden, and a thrown
        // piece is reparented under the owner with its art hidden.
        renderRoot.SetActive(false);
        if (root != transform)
        {
            root.SetParent(transform);
        }
        else
        {
            transform.SetParent(owner.transform);
        }
    }

    /// <summary>
    /// The acceleration power-up, which spins the player holder and hits every standing, unlocked,
    /// non-Bad piece the player overlaps until five hits are counted.
    /// </summary>
    private void TargetItemWork()
    {
        if (fadeNumberTarget < TargetItemCount)
        {
            if (startAcceleration)
            {
                // Turns the holder -30 degrees per second about z.
                owner.playerHolder.localRotation *= Quaternion.Euler(0, 0, -30f * Time.deltaTime);
                int allItemCount = owner.itemsList.Count;
                for (int i = 0; i < allItemCount; i++)
                {
                    LevelElement item = owner.itemsList[i];

                    if (!item.ValidState())
                        continue;
                    if (item.IsLocked())
                        continue;

                    // The result is compared with 1 below, and any larger value skips the piece.
                    float distance = owner.HowIsPointIn(item.transform, PlayerController.Instance.transform.position, owner.itemWidth);

                    if (distance > 1)
                        continue;

                    // Pieces whose art is hidden were already hit, so they are passed over.
                    if (item.renderRoot.activeSelf)
                    {
                        // Checks the raw category, so even a Bad piece that the rainbow turned
                        // good is skipped and the run never fails the game.
                        if (item.category == LevelItemCategory.Bad)
                            continue;

                        PlayerController.Instance.Attack();
                        item.OnAttacked(owner,false);
                        fadeNumberTarget++;
                    }
                }

                // Progress falls by 0.2 for each hit.
                InGameLevelController.Instance.ItemProgress = 1f - fadeNumberTarget / TargetItemCount;
            }
        }
        else if (startAcceleration)
        {
            startAcceleration = false;
            InGameLevelController.Instance.RemovePropEffect(PropType.Acceleration);
        }
    }

    private void FreezeItemWork()
    {
        if (!startCountFreeze)
            return;

        timeCounter = Time.time;

        // Progress counts down from 1 to 0 over the 2 s freeze; 0.5 s in, it is (2 - 0.5) / 2 =
        // 0.75.
        if (timeCounter < itemTimeNext)
        {
            // time fading
            InGameLevelController.Instance.ItemProgress = (itemTimeNext - timeCounter) / freezeTimeInterval;
        }
        else
        {
            TimeController.GetInstance().SetTimeScale("FreezeTimeScale", 1f);
            startCountFreeze = false;
            InGameLevelController.Instance.RemovePropEffect(PropType.Frozen);
        }
    }

    protected virtual void ColorItemWork()
    {
        if (!startCountColor)
            return;

        // The rainbow background is reapplied on every frame while the rainbow runs.
        InGameLevelController.Instance.ChangeBackGroundImage(colorBg);

        timeCounter = Time.time;

        if (timeCounter < itemTimeNext)
        {
            // Example: 1 s into a 4 s rainbow, progress is 3 / 4 = 0.75.
            InGameLevelController.Instance.ItemProgress = (itemTimeNext - timeCounter) / colorEffectInterval;
        }
        else
        {
            startCountColor = false;
            owner.OnColorEffectDisable();
            OnColorItemEnd();
        }
    }

    /// <summary>
    /// Thunder strikes use this: the caller marks the piece Empty at once, and the art and effect
    /// go only after the delay.
    /// </summary>
    public IEnumerator DelayPlayDeadFx(float duration)
    {
        yield return new WaitForSeconds(duration);
        renderRoot.SetActive(false);

        if (owner is ShrinkLevel)
            (owner as ShrinkLevel).OnLevelElementChanged();

        PlayDeadFx();
    }

    public void StartFalling()
    {
        // A piece whose rainbow is running ends its countdown and the Color prop effect before it
        // falls.
        if (startCountColor)
        {
            startCountColor = false;
            OnColorItemEnd();
        }

        // Likewise a falling piece ends its own freeze, which its Update would end no more.
        if (startCountFreeze)
        {
            startCountFreeze = false;
            TimeController.GetInstance().SetTimeScale("FreezeTimeScale", 1f);
            InGameLevelController.Instance.RemovePropEffect(PropType.Frozen);
        }

        // A piece that was already hit skips the fall and is destroyed at once.
        if (state == LevelItemState.Empty)
        {
            Destroy(gameObject);
            return;
        }
        // A carried worm is moved under the owner and hidden, and the piece returns to Default
        // before it leaves.
        if (state == LevelItemState.Worm)
        {
            DettachWorm(owner.worm, owner.transform);
        }
        StartCoroutine(DoFalling());
    }

    /// <summary>
    /// Like StartFalling, except that the piece is thrown along bombDirection and counted as
    /// exploded.
    /// </summary>
    public void StartExplodeFalling(bool gameOver)
    {
        if (state == LevelItemState.Empty)
        {
            Destroy(gameObject);
            return;
        }
        if (state == LevelItemState.Worm)
        {
            DettachWorm(owner.worm, owner.transform);
        }
        StartCoroutine(DoExplodeFalling(gameOver));
    }

    public virtual void OnColorItemEffected(bool effected)
    {
        // Unity's overloaded == is true for a destroyed component, so a call on a destroyed piece
        // returns quietly.
        if (null == this) return;
        if (effected)
        {
            // Only the sprite changes; the category stays the same, and colorEffected alone
            // changes how hits count.
            renderRoot.GetComponent<SpriteRenderer>().sprite = good;
            colorEffected = true;
        }
        else
        {
            renderRoot.GetComponent<SpriteRenderer>().sprite = bad;
            colorEffected = false;
        }
    }
}
