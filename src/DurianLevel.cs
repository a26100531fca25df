/*
 * Plays a two-phase ring level. First comes a shell of bombs on a ring at bombRadius, with the
 * fruit ring and center background hidden; once every bomb is gone, the fruit ring appears.
 * Initialize splits bomb entries off from the slot shuffle, spawns the bombs on distinct random
 * positions out of maxBombCount, spawns the rest in the circle layout, and puts the player on the
 * bomb ring. While bombs remain, a strike that misses every valid item fails the game, and a
 * progress bar grows as bombs are cleared. When the count reaches zero the shell breaks once, the
 * player moves to the fruit ring, and the worm cycle starts running.
 */
using System.Collections.Generic;
using UnityEngine;

public class DurianLevel : BaseLevel {

    /// <summary>
    /// Parent of the bomb ring; hidden when the shell breaks.
    /// </summary>
    public GameObject bigBombHolder;

    /// <summary>
    /// Width used instead of itemWidth for the full-miss test while bombs remain.
    /// </summary>
    public float bombWidth = 1;

    /// <summary>
    /// Radius of the bomb ring, where the player and insect root stand until the shell breaks.
    /// </summary>
    public float bombRadius;

    public float elementOffset;

    /// <summary>
    /// Number of evenly spaced bomb positions. Bombs fill a random subset, so the configured bomb
    /// count must not exceed this.
    /// </summary>
    public int maxBombCount;

    // do animation to show the remain bomb count
    public Transform progressBar;

    public GameObject centerBg;

    /// <summary>
    /// Full scale of the progress bar, captured before the bar is collapsed to zero width.
    /// </summary>
    Vector3 startScale;

    float elementScale;

    /// <summary>
    /// Prefab of the last Bomb entry read by GetDurianPrefabConfig; every bomb is spawned from it.
    /// </summary>
    GameObject bombPrefab;

    /// <summary>
    /// Bomb count at the start, used as the denominator of the progress fraction.
    /// </summary>
    int totalBombCount;

    /// <summary>
    /// Set when the shell breaks, so the breaking steps run only once and the progress bar stops
    /// updating.
    /// </summary>
    bool shellBroken;

    public override void Initialize(LevelConfig pConfig, Transform player)
    {
        base.Initialize(pConfig, player);

        // The same fit rule as the circle layout, but measured at radius, the fruit ring.
        float outerLayer = Mathf.PI * 2 * radius;

        int count;
        LevelConfig.PrefabConfig[] selectedConfig;
        GetDurianPrefabConfig(out count, out selectedConfig);

        float totalWidth = count * itemWidth;

        if (totalWidth < outerLayer)
        {
            elementScale = 1;
        }
        else
        {
            elementScale = outerLayer / totalWidth;
        }

        //big bombs. That should be built after reading config so that we can calculate the element scale.
        //Be caution that the bigBombHolder should be built before badItemList. Because we need to get good item first... maybe we can reconsider the algorithm.
        GenerateBombItems();

        GenerateItems(count, selectedConfig);

        PlayerController.Instance.transform.localPosition = new Vector3(0, -bombRadius, 0);
        InGameLevelController.Instance.insectRoot.localPosition = new Vector3(0, -bombRadius, 0);

        // Copied after GetDurianPrefabConfig has added every bomb entry's count.
        totalBombCount = bombItemCount;
        startScale = progressBar.localScale;
        // The bar starts at zero width; OnAttack widens it as bombs go.
        progressBar.localScale = new Vector3(0, startScale.y, startScale.z);

        // Center hide bg at start.
        centerBg.SetActive(false);
        itemHolder.gameObject.SetActive(false);
    }

    /// <summary>
    /// Draws bombItemCount distinct indices from 0 to maxBombCount - 1 by removing each pick from
    /// the pool, then spawns the bomb prefab at each index's angle on the bomb ring at full scale.
    /// For example, maxBombCount 6 with 2 bombs might give indices 4 and 1, at 240 and 60 degrees.
    /// Bombs join itemsList and the element total but never the good or bad lists.
    /// </summary>
    void GenerateBombItems()
    {
        // generat bomb spec
        var tmpSpec = new List<int>();
        for(int i = 0; i < maxBombCount; i ++)
        {
            tmpSpec.Add(i);
        }

        var bombSpec = new List<int>();
        for (var i = 0; i < bombItemCount; i++)
        {
            int iselected = Random.Range(0, tmpSpec.Count);
            bombSpec.Add(tmpSpec[iselected]);
            tmpSpec.RemoveAt(iselected);
        }

        // Update definitions of bomb items.
        float elementPerAngle = 360.0f / maxBombCount;     // Generate For items.

        foreach (var index in bombSpec)
        {
            // Create elements now.
            GameObject go = Instantiate(bombPrefab);
            go.transform.SetParent(bigBombHolder.transform);
            go.transform.localRotation = Quaternion.Euler(0, 0, index * elementPerAngle);
            go.transform.localPosition = go.transform.up * this.bombRadius;
            go.transform.localScale = Vector3.one;
            LevelElement levelElement = go.GetComponent<LevelElement>();
            levelElement.owner = this;
            itemsList.Add(levelElement);

            ++totalElementsCount;

            if (levelElement is IResizableElement)
            {
                (levelElement as IResizableElement).ApplyScale(elementScale);
            }
        }
    }

    /// <summary>
    /// The same slot shuffle as GetRandomPrefabConfig, except for Bomb entries: they take no slot,
    /// only add their count to bombItemCount and set bombPrefab, and are skipped in step two.
    /// configItemIndex counts only non-bomb entries, and the closing scale adjustment fires only
    /// when that count equals configItems.Length.
    /// </summary>
    protected void GetDurianPrefabConfig(out int count, out LevelConfig.PrefabConfig[] selectedConfig)
    {
        itemsList = new List<LevelElement>();
        badItemList = new List<LevelElement>();

        var allSelected = new List<int>();
        var positions = new List<int>();
        var currentRemains = new List<int>();

        UnityEngine.Random.InitState(Mathf.RoundToInt((System.DateTime.Now.Second * 1000)));   // just for safe.

        // Step 1: Generate Elements to fill <positions> array.

        int currentIndex = 0;
        GameObject goodPrefab = null;
        foreach (var item in config.configItems)
        {
            if (item.category == LevelItemCategory.Color)
            {
                currentRemains.Add(currentIndex);
                currentIndex++;
            }
            else if (item.category == LevelItemCategory.Bomb)
            {
                // Just cache it for generating them all and don't care about it is bad or good effect.
                bombPrefab = item.prefab;
                // The whole count is added at once, and the entry gets no slot.
                bombItemCount += item.count;
                continue;
            }
            else
            {
                for (var i = 0; i < item.count; i++)
                {
                    if (item.category == LevelItemCategory.Good)
                    {
                        goodPrefab = item.prefab;
                    }
                    currentRemains.Add(currentIndex);
                    currentIndex++;
                }
            }
        }

        count = currentIndex;
        selectedConfig = new LevelConfig.PrefabConfig[currentIndex];

        // Step 2: Generate Elements.
        float totalRandomScale = 0.0f;
        int configItemIndex = 0;
        foreach (var item in config.configItems)
        {
            if (item.category == LevelItemCategory.Bomb)
            {
                // Just cache it for generating them all and don't care about it is bad or good effect.
                continue;
            }
            configItemIndex++;
            if (item.category == LevelItemCategory.Color)
            {
                int iselected = UnityEngine.Random.Range(0, currentRemains.Count);
                LevelConfig.PrefabConfig colorItem = new LevelConfig.PrefabConfig();
                colorItem.prefab = item.prefab;
                colorItem.category = item.category;
                colorItem.selectedIndex = currentRemains[iselected];
                colorItem.randomScale = 1.0f;

                int decideConvertToGood = UnityEngine.Random.Range(0, 100);
                // The same percentage rule as in the base: the item stays Color only for rolls 0
                // to count.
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
                    float tmpPositiveRandomSize = totalRandomScale > 0 ? 0 : randomSize;

                    if (item.category == LevelItemCategory.Bad || item.category == LevelItemCategory.Good)
                    {
                        var selectedScale = UnityEngine.Random.Range(tmpNegativeRandomSize, tmpPositiveRandomSize);
                        selectedItem.randomScale = selectedScale + 1.0f;
                        // 特殊情况直接设置为大小为原始的刚刚好
                        if (configItemIndex == config.configItems.Length && i == item.count - 1)
                        {
                            selectedItem.randomScale = (-totalRandomScale + 1);
                        }
                        else
                        {
                            totalRandomScale += selectedScale;
                        }
                    }
                    else
                    {
                        selectedItem.randomScale = 1.0f;
                    }
                    currentRemains.RemoveAt(iselected);
                }
            }
        }
    }

    /**
     * Generate Items!!!
     */
    void GenerateItems(int count, LevelConfig.PrefabConfig[] selectedConfig)
    {
        // Angles are spaced over count slots, and elementsIndex advances only for placed items.
        float elementPerAngle = 360.0f / count;     // Generate For items.
        int elementsIndex = 0;
        foreach (var item in selectedConfig)
        {
            // Create elements now.
            GameObject go = Instantiate(item.prefab);
            go.transform.SetParent(itemHolder);

            // bomb item is generated already. don't handle it.
            if (item.category == LevelItemCategory.Bomb)
            {
                continue;
            }

            go.transform.localRotation = Quaternion.Euler(0, 0, elementsIndex * elementPerAngle);
            go.transform.localPosition = go.transform.up * (this.radius + this.elementOffset);
            ++elementsIndex;
            Vector3 scale = Vector3.one * item.randomScale * elementScale;
            go.transform.localScale = scale;
            LevelElement le = go.GetComponent<LevelElement>();
            le.owner = this;
            if (le.overrideYScale)
            {
                scale = Vector3.one;
                scale.y = 1.0f / go.transform.localScale.y;
                le.renderRoot.transform.localScale = scale;
            }
            itemsList.Add(le);
            ++totalElementsCount;
            if (le.category == LevelItemCategory.Good)
            {
                ++totalGoodCount;
                ++goodItemCount;
            }
            else if (le.category == LevelItemCategory.Bad)
            {
                badItemList.Add(le);
            }

            if (le is IResizableElement) {
                (le as IResizableElement).ApplyScale(elementScale);
            }
        }
    }

    /// <summary>
    /// The same normalized distance as HowIsPointIn, but the divisor uses bombWidth rather than the
    /// width passed in.
    /// </summary>
    private float HowIsBombPointIn(Transform element, Vector3 point, float itemWidth)
    {
        var delta = element.position - point;
        delta.z = 0;
        return 0.9f * delta.magnitude / (element.lossyScale.x * 0.5f * this.bombWidth);
    }

    /// <summary>
    /// The same spinning as the base OnUpdate, but the worm cycle only advances once all bombs are
    /// gone.
    /// </summary>
    public override void OnUpdate()
    {
        var holderTransform = overrideRotateRoot != null ? overrideRotateRoot : transform;
        holderTransform.localRotation *= Quaternion.Euler(0, 0, config.rotateSpeed * Time.deltaTime);

        playerHolder.localRotation *= Quaternion.Euler(0, 0, config.playerSpeed * Time.deltaTime);
		InGameLevelController.Instance.insectHolder.localRotation *= Quaternion.Euler(0, 0, config.insectSpeedScale * config.rotateSpeed * Time.deltaTime);

        UpdateShake();

        if (bombItemCount == 0)
        {
            UpdateWormTimer();
        }
    }

    /// <summary>
    /// While bombs remain, every valid item is tested with the bomb width. If the strike lies
    /// farther than 1 from all of them, the game fails and the level pauses. The base attack then
    /// runs in every case.
    /// </summary>
    public override void OnAttack()
    {
        // Game Over: the player try to hit the bomb. May upgrade the detection algorithm......
        int total = itemsList.Count;
        int activeCount = 0;
        int hitCount = 0;
        if (bombItemCount > 0)
        {
            for (var i = 0; i < total; ++i)
            {
                var elementItem = itemsList[i];

                if (!elementItem.ValidState())
                {
                    continue;
                }
                ++activeCount;
                float distance = HowIsBombPointIn(
                  elementItem.transform, PlayerController.Instance.transform.position, itemWidth
                );
                if (distance > 1)
                {
                    ++hitCount;
                }
            }
            // Not use state
            if (activeCount == hitCount)
            {
                // With no valid items both counts are zero, which also counts as a full miss.
                InGameLevelController.Instance.OnGameFail();
                InGameLevelController.Instance.PauseLevel = true;
            }
        }

        // Runs even after a fail, so the nearest hit or the miss effects still play.
        base.OnAttack();

        // if no bomb items, we dont attached element to bag holder. Instead we change its color(done in owner).
        if (bombItemCount <= 0 && !shellBroken)
        {
            // Shell breaking: the player and insect root drop to the fruit ring at radius, the
            // bomb ring hides, the center background and fruit ring appear, and the end effect
            // plays.
            shellBroken = true;
            InGameLevelController.Instance.insectRoot.localPosition = new Vector3(0, -radius, 0);
            PlayerController.Instance.transform.localPosition = new Vector3(0, -radius, 0);
            bigBombHolder.SetActive(false);
            centerBg.SetActive(true);
            itemHolder.gameObject.SetActive(true);
            ParticleHelper.PlayFx(InGameLevelController.Instance.endFx);
        }

        // Robust fill progress bar.
        if (!shellBroken)
        {
            // For example, with 4 bombs and 1 remaining, progress is 0.25 and the bar's x is 0.75
            // of full. A start count of zero never reaches here, because that case breaks the
            // shell on the first strike.
            float progress = (float)bombItemCount / totalBombCount;
            var localScale = startScale;
            localScale.x = Mathf.Lerp(startScale.x, 0, progress);
            progressBar.localScale = localScale;
        }
    }
}
