/*
 * Runs one round of a rotating ring level. It shuffles the configured prefabs into ring slots with
 * balanced random scales, spins the level, player and insect holders each frame, resolves player
 * strikes against the insect and the nearest item, and counts the good items left so it can
 * declare success. A subclass's Initialize calls base.Initialize first, then a slot-shuffling step
 * such as GetRandomPrefabConfig, which also creates itemsList and badItemList, before it spawns
 * items. OnUpdate then advances the worm cycle and the shake. The worm moves through Init,
 * Visible, Back and Invisible, hopping between bad items, and its side effects live in the
 * WormLifecycle setter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BaseLevel : MonoBehaviour
{
    /// <summary>
    /// Upper bound on how many of the nearest valid items one bomb sets exploding in
    /// DoExplosionCheck; farther candidates inside the radius are left alone.
    /// </summary>
    protected const int BombTargetCount = 4;

    /// <summary>
    /// Stages of the worm cycle. Only None, Visible and Invisible trigger work in the WormLifecycle
    /// setter; Init and Back are waiting stages timed by UpdateWormTimer.
    /// </summary>
    public enum WormLiftcycle
    {
        None,
        Init,
        Visible,
        Back,
        Invisible,
    }

    // UI
    public Sprite background;
    /// <summary>
    /// When set, this transform receives the level spin in OnUpdate instead of the level's own
    /// transform.
    /// </summary>
    public Transform overrideRotateRoot;

    // rotation holders.
    public Transform playerHolder;
    public Transform itemHolder;

    /// <summary>
    /// Replaced in Initialize only when a non-null config is passed, so an inspector-assigned
    /// config is kept otherwise.
    /// </summary>
    public LevelConfig config;
    public float radius;

    /// <summary>
    /// Single worm instance created in Initialize from config.wormPrefab; it stays null when the
    /// config has none, which makes the worm methods return early.
    /// </summary>
    internal GameObject worm;
    public Transform middleBg;

    /// <summary>
    /// Seconds spent in each worm stage before UpdateWormTimer moves on: Init, Visible (idle), Back
    /// and Invisible.
    /// </summary>
    public float wormInitTime;
    public float wormIdleTime;
    public float wormBackTime;
    public float wormInvisibleTime;

    public Vector3 playerOffset;    // position

    /// <summary>
    /// Half-width of the offset added to 1 to get a bad or good item's scale; for example, 0.2
    /// gives scales between 0.8 and 1.2.
    /// </summary>
    public float randomSize;        // random range for size (use for bad items).
    /// <summary>
    /// itemsList holds every spawned element in spawn order; badItemList holds only the Bad ones
    /// and is the pool the worm picks hosts from. The slot-shuffling step recreates both, so they
    /// are null until a subclass runs it.
    /// </summary>
    internal List<LevelElement> itemsList;
    internal List<LevelElement> badItemList;

    public float itemWidth;        // for the hit detection.

    /// <summary>
    /// Good items still to clear; when it reaches zero the level ends in success. The color effect
    /// temporarily raises it.
    /// </summary>
    internal int goodItemCount;

    /// <summary>
    /// Bombs tallied while the config entries are shuffled.
    /// </summary>
    internal int bombItemCount;

    /// <summary>
    /// Totals set at spawn time. totalGoodCount also drops on each good hit, and both feed
    /// CalculateGoodRatio.
    /// </summary>
    protected int totalElementsCount;
    protected int totalGoodCount;

    public bool enableMissHit;

    public Color missPrefabColor;

    /// <summary>
    /// Objects hidden when the game-over explosion plays.
    /// </summary>
    public GameObject[] centerRender;

    /// <summary>
    /// Shake state: StartShake sets startShake on a miss, and UpdateShake clears it once shakeTimer
    /// passes the controller's shake duration.
    /// </summary>
    float shakeTimer;
    bool startShake;

    /// <summary>
    /// Insect currently in play. It is null once it has been hit or when the config has none;
    /// OnAttack tests it before any item.
    /// </summary>
    GameObject currentInsect;

    /// <summary>
    /// Backing field. Initialize writes Init into it directly, which bypasses the setter and its
    /// side effects.
    /// </summary>
    BaseLevel.WormLiftcycle wormLifecycle = BaseLevel.WormLiftcycle.None;

    /// <summary>
    /// Bad item the worm was last attached to; it is read when the worm goes Invisible.
    /// </summary>
    LevelElement currentWormOwner;
    float wormTimer;

    /// <summary>
    /// Worms left in the level, seeded from config.maxWormCount; the worm object is destroyed when
    /// this drops to zero.
    /// </summary>
    int wormCount = 0;

    /// <summary>
    /// Setting a new stage applies that stage's side effect once; assigning the current stage again
    /// does nothing.
    /// </summary>
    public WormLiftcycle WormLifecycle {
        get { return wormLifecycle; }
        set {
            if (wormLifecycle == value)
            {
                return;
            }
            wormLifecycle = value;
            switch(wormLifecycle)
            {
                case WormLiftcycle.None:
                    worm.SetActive(false);
                    break;
                // UpdateWormTimer only picks Visible when badItemList is non-empty. The worm is
                // shown only if AttachWorm reports success; otherwise it stays hidden for this
                // cycle.
                case WormLiftcycle.Visible:
                    {
                        // select the badItemList instead of itemList.
                        int iSelectedOwner = UnityEngine.Random.Range(0, badItemList.Count);
                        currentWormOwner = badItemList[iSelectedOwner];
                        bool attachWorm = currentWormOwner.AttachWorm(worm);
                        worm.SetActive(attachWorm);
                    }
                    break;
                case WormLiftcycle.Invisible:
                {
                        // An owner that is hidden, empty or exploded is skipped, so the worm is
                        // left where it is rather than detached.
                        if (currentWormOwner.state == LevelItemState.Hide ||
                            currentWormOwner.state == LevelItemState.Empty ||
                            currentWormOwner.state == LevelItemState.Explosion)
                        {
                            break;
                        }
                        // Moves the worm off its host and back under the level's own transform.
                        currentWormOwner.DettachWorm(worm, transform);
                    }
                    break;
            }
        }
    }

    public Animator wormAniController;

    /// <summary>
    /// Called once per frame from OnUpdate. Each stage adds Time.deltaTime to wormTimer; when the
    /// stage's time is exceeded, the timer resets and the stage advances: Init to Visible, Visible
    /// to Back (firing the animator's "end" trigger), Back to Invisible, and Invisible back to
    /// Visible. From Init or Invisible it goes to None instead when no bad items exist. For
    /// example, times of 1, 3, 0.5 and 2 give a first appearance after 1 s and then a 5.5 s loop.
    /// </summary>
    protected void UpdateWormTimer()
    {
        // Also covers a worm destroyed by DecreaseWormCount, since Unity's null comparison treats
        // destroyed objects as null.
        if (worm == null)
        {
            return;
        }
        // If the worm's current host is no longer valid, the worm is forced to Invisible.
        // Otherwise the stage is reassigned unchanged, which the setter ignores.
        var owner = worm.GetComponentInParent<LevelElement>();
        if (owner != null)
        {
            WormLifecycle = owner.ValidState() ? WormLifecycle : WormLiftcycle.Invisible;
        }
        // The animator is looked up every frame, which keeps it matching the current worm
        // instance; a worm left inactive (no owner took it) still has one.
        wormAniController = worm.GetComponentInChildren<Animator>(true);
        switch (wormLifecycle)
        {
            case WormLiftcycle.Init:
                {
                    wormTimer += Time.deltaTime;
                    if (wormTimer > wormInitTime)
                    {
                        wormTimer = 0;
                        WormLifecycle = badItemList.Count > 0 ? WormLiftcycle.Visible : WormLiftcycle.None;
                    }
                }
                break;
            case WormLiftcycle.Visible:
                {
                    wormTimer += Time.deltaTime;
                    if (wormTimer > wormIdleTime)
                    {
                        wormTimer = 0;
                        wormAniController.SetTrigger("end");
                        WormLifecycle = WormLiftcycle.Back;
                    }
                }
                break;
            case WormLiftcycle.Back:
                {
                    wormTimer += Time.deltaTime;
                    if (wormTimer > wormBackTime)
                    {
                        wormTimer = 0;
                        WormLifecycle = WormLiftcycle.Invisible;
                    }
                }
                break;
            case WormLiftcycle.Invisible:
                {
                    wormTimer += Time.deltaTime;
                    if (wormTimer > wormInvisibleTime)
                    {
                        wormTimer = 0;
                        WormLifecycle = badItemList.Count > 0 ? WormLiftcycle.Visible : WormLiftcycle.None;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Gives every configured element a random ring slot and a scale. Step 1 counts the slots: each
    /// Color entry takes one slot whatever its count, other entries take count slots, bombs are
    /// tallied into bombItemCount, and the last Good prefab is remembered. Step 2 walks the entries
    /// in the same order and draws a random free slot for each element, so selectedConfig ends up
    /// indexed by slot with every slot filled. It also creates fresh itemsList and badItemList, so
    /// it must run before any item is spawned.
    /// </summary>
    protected void GetRandomPrefabConfig(out int count, out LevelConfig.PrefabConfig[] selectedConfig)
    {
        itemsList = new List<LevelElement>();
        badItemList = new List<LevelElement>();

        var allSelected = new List<int>();
        var positions = new List<int>();
        var currentRemains = new List<int>();

        // Reseeds Unity's shared random generator from the current clock second, so every later
        // Random call follows from that seed.
        UnityEngine.Random.InitState(Mathf.RoundToInt((DateTime.Now.Second * 1000)));   // just for safe.

        // Step 1: Generate Elements to fill <positions> array.

        int currentIndex = 0;
        GameObject goodPrefab = null;
        foreach(var item in config.configItems)
        {
            if (item.category == LevelItemCategory.Color)
            {
                currentRemains.Add(currentIndex);
                currentIndex++;
            }
            else
            {
                for(var i = 0; i < item.count; i++)
                {
                    if(item.category == LevelItemCategory.Bomb)
                    {
                        bombItemCount++;
                    }

                    if(item.category == LevelItemCategory.Good)
                    {
                        goodPrefab = item.prefab;
                    }
                    currentRemains.Add(currentIndex);
                    currentIndex++;
                }
            }
        }

        // count is the number of slots and the length of selectedConfig.
        count = currentIndex;
        selectedConfig = new LevelConfig.PrefabConfig[currentIndex];

        // Step 2: Generate Elements.
        float totalRandomScale = 0.0f;
        int configItemIndex = 0;
        foreach(var item in config.configItems)
        {
            configItemIndex++;
            if (item.category == LevelItemCategory.Color)
            {
                int iselected = UnityEngine.Random.Range(0, currentRemains.Count);
                LevelConfig.PrefabConfig colorItem = new LevelConfig.PrefabConfig();
                colorItem.prefab = item.prefab;
                colorItem.category = item.category;
                colorItem.selectedIndex = currentRemains[iselected];
				colorItem.randomScale = 1.0f;

                // For Color entries the count works as a percentage. Range(0, 100) gives 0 to 99,
                // and the item becomes the Good prefab when the roll exceeds count. With count 30
                // it stays Color for rolls 0 to 30 (31 in 100) and converts otherwise.
                int decideConvertToGood = UnityEngine.Random.Range(0, 100);
                if (decideConvertToGood > item.count)
                {
                    colorItem.prefab = goodPrefab;
                    colorItem.category = LevelItemCategory.Good;
                }

                selectedConfig[colorItem.selectedIndex] = colorItem;

                currentRemains.RemoveAt(iselected);
            }
            else
            {
                for (var i = 0; i < item.count; i++)
                {
                    int iselected = UnityEngine.Random.Range(0, currentRemains.Count);
                    LevelConfig.PrefabConfig selectedItem = new LevelConfig.PrefabConfig();
                    selectedItem.prefab = item.prefab;
                    selectedItem.category = item.category;
                    selectedItem.selectedIndex = currentRemains[iselected];
                    selectedConfig[selectedItem.selectedIndex] = selectedItem;

                    // 随机
                    float tmpNegativeRandomSize = totalRandomScale < 0 ? 0 : -randomSize;
                    // While the running sum is positive the draw is limited to [-randomSize, 0],
                    // while it is negative to [0, randomSize], and at zero the full range is
                    // allowed. For example, with randomSize 0.2, a first draw of 0.15 gives scale
                    // 1.15, so the next draw must lie in [-0.2, 0].
                    float tmpPositiveRandomSize = totalRandomScale > 0 ? 0 : randomSize;

                    if (item.category == LevelItemCategory.Bad || item.category == LevelItemCategory.Good)
                    {
                        var selectedScale = UnityEngine.Random.Range(tmpNegativeRandomSize, tmpPositiveRandomSize);
                        selectedItem.randomScale = selectedScale + 1.0f;
                        // 特殊情况直接设置为大小为原始的刚刚好
                        if (configItemIndex == config.configItems.Length && i == item.count - 1)
                        {
                            // This applies when the last element of the final entry is Bad or
                            // Good: it takes whatever scale cancels the accumulated offset.
                            // Continuing the example, offsets of 0.15 and -0.1 leave 0.05, so the
                            // last element gets 0.95 and the offsets sum to zero.
                            selectedItem.randomScale = (-totalRandomScale + 1);
                        }
                        else
                        {
                            totalRandomScale += selectedScale;
                        }
                    }
                    else
                    {
                        // Bombs and other categories keep their prefab size and do not affect the
                        // running sum.
                        selectedItem.randomScale = 1.0f;
                    }
                    currentRemains.RemoveAt(iselected);
                }
            }
        }
    }

    /// <summary>
    /// Restarts the shake from time zero. It is called on every miss, so repeated misses extend the
    /// shake.
    /// </summary>
    void StartShake()
    {
        startShake = true;
        shakeTimer = 0;
    }

    /// <summary>
    /// Each frame while active, moves the controller's levelPivot to a random XY offset within
    /// shakeFactor of the origin. Once shakeTimer exceeds shakeDuration it snaps the pivot back to
    /// zero.
    /// </summary>
    protected void UpdateShake()
    {
        if (!startShake)
        {
            return;
        }

        shakeTimer += Time.deltaTime;

        // if game is pausing, just return.
        if (MathUtility.Approximately(Time.timeScale, 0, 0.001f))
        {
            return;
        }

        float currentMagnitude = InGameLevelController.Instance.shakeFactor;
        var vec3 = UnityEngine.Random.insideUnitSphere * currentMagnitude;
        // Z is dropped so the shake stays in the screen plane.
        InGameLevelController.Instance.levelPivot.localPosition = new Vector3(vec3.x, vec3.y, 0);

        if (shakeTimer > InGameLevelController.Instance.shakeDuration)
        {
            startShake = false;
            InGameLevelController.Instance.levelPivot.localPosition = Vector3.zero;
        }
    }

    // Good items is more than bad item. we need to explode the attack always
    public void IncreaseGoodItemCount()
    {
        goodItemCount++;
    }

    /// <summary>
    /// Retires the current worm: it hides the worm, restarts the cycle at Init with a zero timer,
    /// and destroys the object when no worms remain. Setting Init goes through the setter but
    /// triggers nothing there.
    /// </summary>
    public void DecreaseWormCount()
    {
        if(worm == null)
        {
            return;
        }
        worm.SetActive(false);
        WormLifecycle = WormLiftcycle.Init;
        wormCount--;
        wormTimer = 0;
        if (wormCount <= 0)
        {
            Destroy(worm);
        }
    }

    /// <summary>
    /// Returns the planar distance from point to element, normalized so that values of 1 or less
    /// count as a hit. The divisor is half the element's width (lossyScale.x times itemWidth), and
    /// the 0.9 factor widens the hit zone by about 11%. With scale 2 and width 1 the divisor is 1,
    /// so a point 1.1 units away scores 0.99 and hits.
    /// </summary>
    public float HowIsPointIn(Transform element, Vector3 point, float itemWidth)
    {
        var delta = element.position - point;
        delta.z = 0;
        return 0.9f * delta.magnitude / (element.lossyScale.x * 0.5f * itemWidth);
    }

    /// <summary>
    /// Turns the chosen level root, the player holder and the insect holder around Z by their
    /// configured degrees per second, then advances the worm cycle and the shake.
    /// </summary>
    public virtual void OnUpdate()
    {
        var holderTransform = overrideRotateRoot != null ? overrideRotateRoot : transform;
        holderTransform.localRotation *= Quaternion.Euler(0, 0, config.rotateSpeed * Time.deltaTime);
        playerHolder.localRotation *= Quaternion.Euler(0, 0, config.playerSpeed * Time.deltaTime);
		//insect speed need to be relative with the game rotate speed
		InGameLevelController.Instance.insectHolder.localRotation *= Quaternion.Euler(0, 0, config.insectSpeedScale * config.rotateSpeed * Time.deltaTime);

        UpdateWormTimer();
        UpdateShake();
    }

    /// <summary>
    /// Must run before a subclass spawns items. It replaces config only when one is passed, stores
    /// the player's rotation holder, and creates the hidden worm with its count if the config has a
    /// prefab. It shows only the insect that matches config.insectState and keeps a reference to it
    /// for hit tests; with InsectState.None both insects are hidden and currentInsect is not
    /// assigned.
    /// </summary>
    public virtual void Initialize(LevelConfig pConfig, Transform player)
    {
        if (pConfig != null)
        {
            config = pConfig;
        }

        playerHolder = player;

        // init worm if need.
        wormLifecycle = WormLiftcycle.Init;
        if (config.wormPrefab)
        {
            worm = Instantiate(config.wormPrefab, transform);
            worm.SetActive(false);
            wormCount = config.maxWormCount;
        }

        InGameLevelController.Instance.flyInsect.SetActive(config.insectState == LevelConfig.InsectState.Fly);
        InGameLevelController.Instance.beeInsect.SetActive(config.insectState == LevelConfig.InsectState.Bee);
        switch (config.insectState)
        {
            case LevelConfig.InsectState.None:
                break;
            case LevelConfig.InsectState.Fly:
                currentInsect = InGameLevelController.Instance.flyInsect;
                break;
            case LevelConfig.InsectState.Bee:
                currentInsect = InGameLevelController.Instance.beeInsect;
                break;
        }
    }

    /// <summary>
    /// Resolves one player strike. A live insect is tested first, and a hit on it ends the attack:
    /// a good insect triggers AttackFly and CollectWorm with its reward, and a bad one calls
    /// OnGameFlyFail. Otherwise the valid item with the smallest normalized distance at or below 1
    /// receives OnAttacked. With no such item the strike is a miss, which plays the miss effect and
    /// sound, shakes the level and animates the player.
    /// </summary>
    public virtual void OnAttack()
    {
        var up = PlayerController.Instance.transform.up;
        int hitIndex = -1;
        float minDistance = float.MaxValue;
        int totalCount = itemsList.Count;

        //Check Bonus first.
        if (currentInsect != null)
        {
            var distance = HowIsPointIn(InGameLevelController.Instance.insectRoot.transform, PlayerController.Instance.transform.position, itemWidth);
            var be = currentInsect.GetComponent<BonusElement>();
            if (distance <= 1)
            {
                // The insect is cleared before its effects play, so a later strike cannot hit it
                // again.
                currentInsect.SetActive(false);
                currentInsect = null;
                be.PlayDeadFx();
                if (be.isGood)
                {
                    PlayerController.Instance.AttackFly();
                    InGameLevelController.Instance.CollectWorm(be.rewardNumber);
                }
                else
                {
                    GameAudioManager.Instance.PlaySingleAudio("eatbee");
                    InGameLevelController.Instance.OnGameFlyFail();
                }
                return;
            }
        }


        //Check normal items.
        for (var i = 0; i < totalCount; ++i)
        {
            var elementItem = itemsList[i];

            if (!elementItem.ValidState())
            {
                continue;
            }

            float distance = HowIsPointIn(
              elementItem.transform, PlayerController.Instance.transform.position, this.itemWidth
            );

            if (distance > 1)
            {
                continue;
            }
            // Strict less-than keeps the earlier item when two distances tie exactly.
            if (distance < minDistance)
            {
                hitIndex = i;
                minDistance = distance;
            }
        }
             
        if (hitIndex == -1)
        {
            PlayMissFx();
            GameAudioManager.Instance.PlaySingleAudio("kernel");
            StartShake();
            PlayerController.Instance.Attack();
        }
        else
        {
          
            var closestItem = itemsList[hitIndex];
            closestItem.OnAttacked(this, false);
        }
    }

    /// <summary>
    /// Only when enableMissHit is set: spawns the controller's miss effect at the player, turned
    /// 180 degrees around Z from the player's facing, and tints every child particle system with
    /// missPrefabColor.
    /// </summary>
    public void PlayMissFx()
    {
        if (enableMissHit)
        {
            var pos = PlayerController.Instance.transform.position;
            var rotation = PlayerController.Instance.transform.rotation;
            var fx = ParticlePool.Instance.CreateFx(
              InGameLevelController.Instance.missFxPrefab, pos, rotation * Quaternion.Euler(0, 0, 180), false
            );

            var pss = fx.GetComponentsInChildren<ParticleSystem>();
            foreach (var ps in pss)
            {
                var main = ps.main;
                main.startColor = missPrefabColor;
            }
        }
    }

    // ****************** Called when a bad item is hited. *************************
    public virtual void DecreaseGoodItemCount(bool explode, LevelElement item)
    {
        // the "if" block is aimed to fix bag game
        if (explode == false)
        {
            GameAudioManager.Instance.PlaySingleAudio("fruitblasted");
        }

        // Both counters drop by one per call. Success is declared, with the level paused first, as
        // soon as goodItemCount reaches zero or below.
        goodItemCount--;
        totalGoodCount--;

        if (goodItemCount <= 0)
        {
            InGameLevelController.Instance.PauseLevel = true;
            InGameLevelController.Instance.OnGameSuccess();
        }
    }

    // ******* Called when a bomb is hit. Check all items to bomb distance and play animation. ***************
    public virtual void DoExplosionCheck(Vector3 bombPosition, float radiusSqr)
    {
        // Distances are compared squared, so radiusSqr is the squared blast radius. Valid items
        // inside it become candidates, and each one stores its squared distance and current up
        // direction.
        var bombHitCandidates = new List<LevelElement>();

        for (int i = 0; i < itemsList.Count; ++i)
        {
            var item = itemsList[i];
            if (item == this || !item.ValidState())
            {
                continue;
            }

            var pos = item.transform.position;
            pos.z = 0;
            // Only the item's Z is zeroed, so the test is planar only when bombPosition already
            // lies at z = 0.
            item.distanceToBomb = (bombPosition - pos).sqrMagnitude;

            if (item.distanceToBomb < radiusSqr)
            {
                item.bombDirection = item.transform.up;
                bombHitCandidates.Add(item);
            }
        }

        // Sorting by ascending squared distance lets the loop below explode the closest items
        // first.
        bombHitCandidates.Sort((lhs, rhs) =>
        {
            if (lhs.distanceToBomb > rhs.distanceToBomb)
            {
                return 1;
            }
            else if (lhs.distanceToBomb < rhs.distanceToBomb)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        });

        // For example, with six candidates in range only the four nearest start exploding.
        for (int i = 0; i < bombHitCandidates.Count && i < BombTargetCount; ++i)
        {
            bombHitCandidates[i].StartExplodeFalling(false);
        }

        // Must execut this function after event send.
        if (goodItemCount == 0)
        {
            InGameLevelController.Instance.PauseLevel = true;
            InGameLevelController.Instance.OnGameSuccess();
        }
    }

    /// <summary>
    /// Fraction of all spawned elements that are still good. With no elements, the float division
    /// yields NaN instead of throwing.
    /// </summary>
    public float CalculateGoodRatio()
    {
        return totalGoodCount / (float)totalElementsCount;
    }

    // Called when game over. Playing all items of explode animation instead of playing bubble animation.
    public virtual void DoGameOverExplode()
    {
        // Hides the center renderers, then starts the explode-and-fall, with true, on every item
        // still present, using its current up as the direction. Null entries and destroyed items
        // are skipped.
        foreach (var item in centerRender)
        {
            item.SetActive(false);
        }
        foreach (var i in itemsList)
        {
            if (i == null || i.gameObject == null)
            {
                continue;
            }
            i.bombDirection = i.transform.up;
            i.StartExplodeFalling(true);
        }
    }

    /// <summary>
    /// While the color effect is on, every valid bad item is switched over and counted as good, so
    /// goodItemCount rises by their number and they must also be cleared. For example, 3 good items
    /// left and 2 valid bad items give 5.
    /// </summary>
    public virtual void OnColorEffectEnable()
    {
        int effectedCount = 0;

        foreach (var e in badItemList)
        {
            if (!e.ValidState())
            {
                continue;
            }
            effectedCount++;
            e.OnColorItemEffected(true);
        }

        goodItemCount += effectedCount;
    }

    /// <summary>
    /// Reverses the effect for the bad items that are valid now, lowering goodItemCount by one for
    /// each, then declares success if nothing good remains. Items that became invalid in the
    /// meantime are skipped here.
    /// </summary>
    public virtual void OnColorEffectDisable()
    {
        foreach (var e in badItemList)
        {
            if (!e.ValidState())
            {
                continue;
            }
            goodItemCount--;
            e.OnColorItemEffected(false);
        }

        if(goodItemCount > 0)
        {
            return;
        }

        InGameLevelController.Instance.PauseLevel = true;
        InGameLevelController.Instance.OnGameSuccess();
    }
}
