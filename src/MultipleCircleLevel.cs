/*
 * Runs a level made of several rings of items, played one ring at a time from the highest layer
 * index down to layer 0. Initialize builds every ring at once and stores each ring's items, Bad
 * items, Good count and radius in per-layer arrays, while the inherited itemsList, badItemList and
 * goodItemCount hold the live data of the active ring. When the active ring runs out of Good
 * items, CheckForShrink drops its items, loads the next lower ring and moves the player in;
 * emptying layer 0 wins. The color effect, bomb and count overrides adjust these counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultipleCircleLevel : CircleLevel
{
    /// <summary>
    /// One optional background per layer, by index; a null entry or a layer past the end of the
    /// array has none.
    /// </summary>
    public Transform[] splitBg;
    public float[] layerRadius;
    /// <summary>
    /// The active layer; GenerateItems leaves it at the last index and CheckForShrink counts it
    /// down to 0.
    /// </summary>
    public int currentLayer;
    public int currentBgIndex;
    MultipleLayerConfig layerConfig;
    /// <summary>
    /// Stored Good counts per layer; for the active layer, goodItemCount is the live value and this
    /// entry is not updated.
    /// </summary>
    int[] layerGoodCount;
    private List<LevelElement>[] layerBadItems;
    /// <summary>
    /// Every element placed in each layer, not only Good ones; the active layer's list is the same
    /// object as itemsList.
    /// </summary>
    private List<LevelElement>[] layerGoodItems;

    /// <summary>
    /// Builds all layers in index order. The inherited goodItemCount, badItemList and itemsList are
    /// reset for each layer and then stored in the per-layer arrays, so afterwards they, like
    /// currentLayer, describe the last layer, where play starts. totalElementsCount and
    /// totalGoodCount keep adding up across layers. scaleConfig needs an entry for every layer.
    /// </summary>
    void GenerateItems()
    {
        int layerCount = layerConfig.layerConfigs.Length;
        float radius = maxRadius;
        for (int j = 0; j < splitBg.Length; j++)
        {
            Transform bgLayer = splitBg[j];
            if (bgLayer == null)
                continue;
            bgLayer.gameObject.SetActive(false);
        }
        int count = 0;
        LevelConfig.PrefabConfig[] selectedConfig;
        float extraScale = 1f;
        for (int i = 0; i < layerCount; i++)
        {
            currentLayer = i;
            if (splitBg.Length > i && splitBg[i] != null)
            {
                splitBg[i].gameObject.SetActive(true);
                splitBg[i].transform.localScale = layerConfig.scaleConfig[i].splitBgScale * Vector3.one;
            }
            GetSectorLevelPrefabConfig(out count, out selectedConfig, i);
            extraScale = layerConfig.scaleConfig[i].itemScale;
            radius = layerConfig.scaleConfig[i].radius;
            goodItemCount = 0;
            badItemList = new List<LevelElement>();
            itemsList = new List<LevelElement>();
            // Slots are spread evenly: with 8 slots, slot j turns to j * 45 degrees and sits along
            // its up direction at the layer radius plus elementOffset.
            float angle = 360f / count;
            for (int j = 0; j < count; j++)
            {
                var itemConfig = selectedConfig[j];
                GameObject item = Instantiate(itemConfig.prefab);
                item.transform.SetParent(itemHolder);
                item.transform.localRotation = Quaternion.Euler(0, 0, j * angle);
                item.transform.localPosition = item.transform.up * (radius + elementOffset);
                Vector3 extraSize = Vector3.one * itemConfig.randomScale * extraScale;
                item.transform.localScale = extraSize;
                LevelElement element = item.GetComponent<LevelElement>();
                element.owner = this;
                // With a uniform item scale of 0.88, the render root gets y = 1 / 0.88, so the
                // drawn height stays at 1 while the width keeps the scale.
                if (element.overrideYScale)
                {
                    extraSize = Vector3.one;
                    extraSize.y = 1 / item.transform.localScale.y;
                    element.renderRoot.transform.localScale = extraSize;
                }
                itemsList.Add(element);
                totalElementsCount++;
                if (element.category == LevelItemCategory.Good)
                {
                    goodItemCount++;
                    totalGoodCount++;
                }
                else if (element.category == LevelItemCategory.Bad)
                {
                    badItemList.Add(element);
                }
                if (element is IResizableElement)
                {
                    (element as IResizableElement).ApplyScale(extraScale);
                }
            }
            layerGoodCount[i] = goodItemCount;
            layerBadItems[i] = badItemList;
            layerGoodItems[i] = itemsList;
            layerRadius[i] = radius;
        }
        currentBgIndex = 0;
    }

    /// <summary>
    /// An element outside the active layer, such as one reached by a bomb, only lowers the stored
    /// count of the other layer that holds it, and totalGoodCount is left alone. An element of the
    /// active layer lowers both live counters and may clear the layer.
    /// </summary>
    public override void DecreaseGoodItemCount(bool explode, LevelElement target)//not in current layer,like bombed explode
    {
        if (!itemsList.Contains(target))
        {
            int layerIndex = 0;
            for (layerIndex = 0; layerIndex < layerGoodItems.Length; layerIndex++)
            {
                List<LevelElement> items = layerGoodItems[layerIndex];
                if (items == itemsList)
                    continue;
                if (items.Contains(target))
                    break;
            }
            layerGoodCount[layerIndex]--;
        }
        else
        {
            goodItemCount--;
            totalGoodCount--;
            CheckForShrink();
        }
    }

    /// <summary>
    /// Checks elements of every layer, comparing squared distances with z flattened to 0, so
    /// radiusSqr 4 reaches 2 units. Each element in range takes its up direction as its blast
    /// direction; the hits are sorted nearest first, and at most BombTargetCount of them explode.
    /// </summary>
    public override void DoExplosionCheck(Vector3 bombPosition, float radiusSqr)
    {
        Debug.Break();
        List<LevelElement> bombElements = new List<LevelElement>();
        foreach (var list in layerGoodItems)
        {
            for (int i = 0; i < list.Count; i++)
            {
                LevelElement element = list[i];
                if (element == this || !element.ValidState())
                    continue;
                Vector3 elementPos = element.transform.position;
                elementPos.z = 0;
                element.distanceToBomb = Vector3.SqrMagnitude(bombPosition - elementPos);
                if (element.distanceToBomb < radiusSqr)
                {
                    element.bombDirection = element.transform.up;
                    bombElements.Add(element);
                }
            }
        }
        bombElements.Sort(delegate (LevelElement lhs, LevelElement rhs) {
            if (lhs.distanceToBomb > rhs.distanceToBomb)
                return 1;
            else if (lhs.distanceToBomb < rhs.distanceToBomb)
                return -1;
            else
                return 0;
        });//sort by distance    
        for (int i = 0; i < bombElements.Count && i < BombTargetCount; i++)
        {
            bombElements[i].StartExplodeFalling(false);
        }
        // Only the active layer's live count decides the win here, whatever the other layers still
        // hold.
        if (goodItemCount == 0)
        {
            InGameLevelController.Instance.PauseLevel = true;
            InGameLevelController.Instance.OnGameSuccess();
        }
    }

    /// <summary>
    /// A first pass counts slots: a Color entry takes one slot whatever its count, and any other
    /// entry takes count slots. This pass also adds bombs to bombItemCount and remembers the last
    /// Good prefab. prefabConfigList then holds the free slot indices, and the second pass puts
    /// each entry into a random free index and removes that index, so every slot is filled once.
    /// </summary>
    void GetSectorLevelPrefabConfig(out int count, out LevelConfig.PrefabConfig[] selectedConfig, int layerIndex)
    {
        List<int> prefabConfigList = new List<int>();
        // Reseeds from the current second plus the layer index, so layers built within the same
        // second use different sequences.
        UnityEngine.Random.InitState(Mathf.RoundToInt(DateTime.Now.Second*1000) + layerIndex);
        LevelConfig.MultipleLayerConfig layerConfigItem = layerConfig.layerConfigs[layerIndex];
        int totalForSector = 0;
        GameObject goodPrefab = null;
        foreach (var i in layerConfigItem.configItems)
        {
            if (i.category == LevelItemCategory.Color)
            {
                prefabConfigList.Add(totalForSector);
                totalForSector++;
            }
            else
            {
                for (int j = 0; j < i.count; j++)
                {
                    if (i.category == LevelItemCategory.Bomb)
                    {
                        bombItemCount++;
                    }
                    if (i.category == LevelItemCategory.Good)
                    {
                        goodPrefab = i.prefab;
                    }
                    prefabConfigList.Add(totalForSector);
                    totalForSector++;
                }
            }
        }
        count = totalForSector;
        selectedConfig = new LevelConfig.PrefabConfig[totalForSector];
        float totalRandomScale = 0;
        int typeCounter = 0;
        foreach (var i in layerConfigItem.configItems)
        {
            typeCounter++;
            if (i.category == LevelItemCategory.Color)
            {
                int randomIndex = UnityEngine.Random.Range(0, prefabConfigList.Count);
                LevelConfig.PrefabConfig config = new LevelConfig.PrefabConfig();
                config.prefab = i.prefab;
                config.category = i.category;
                config.selectedIndex = prefabConfigList[randomIndex];
                config.randomScale = 1;
                // For Color, count works as a percent: with count 30, rolls 0 to 30 keep Color (31
                // chances in 100). Any higher roll turns the item into a Good item with the
                // remembered Good prefab, which is null if the layer lists no Good entry.
                int convertRoll = UnityEngine.Random.Range(0, 100);
                if (convertRoll > i.count)
                {
                    config.prefab = goodPrefab;
                    config.category = LevelItemCategory.Good;
                }
                selectedConfig[config.selectedIndex] = config;
                prefabConfigList.RemoveAt(randomIndex);
            }
            else
            {
                for (int j = 0; j < i.count; j++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, prefabConfigList.Count);
                    LevelConfig.PrefabConfig config = new LevelConfig.PrefabConfig();
                    config.prefab = i.prefab;
                    config.category = i.category;
                    config.selectedIndex = prefabConfigList[randomIndex];
                    selectedConfig[config.selectedIndex] = config;

                    // Keeps sizes balanced around 1. When the running total of offsets is
                    // negative, the next offset is drawn from 0 to randomSize; when it is
                    // positive, from -randomSize to 0; at zero, from either side. With randomSize
                    // 0.2, a first Good at +0.15 (scale 1.15) makes the next Good or Bad 1 or
                    // smaller.
                    float min = totalRandomScale < 0 ? 0 : -randomSize;
                    float max = totalRandomScale > 0 ? 0 : randomSize;
                    if (i.category == LevelItemCategory.Bad || i.category == LevelItemCategory.Good)
                    {
                        float size = UnityEngine.Random.Range(min, max);
                        config.randomScale = size + 1;
                        // The last slot of the last entry takes the negated total, so the offsets
                        // sum to zero; for example, a total of 0.1 gives 0.9. This happens only
                        // when that last entry is Good or Bad.
                        if (typeCounter == layerConfigItem.configItems.Length && j == i.count - 1)
                        {
                            config.randomScale = -totalRandomScale + 1;
                        }
                        else
                        {
                            totalRandomScale += size;
                        }
                    }
                    else
                    {
                        config.randomScale = 1;
                    }
                    prefabConfigList.RemoveAt(randomIndex);
                }
            }
        }
    }

    /// <summary>
    /// Turns the level and the player holder and runs the worm timer; unlike MovingCircleLevel and
    /// PingPongRotatorLevel, it does not turn the insect holder.
    /// </summary>
    public override void OnUpdate()
    {
        var target = overrideRotateRoot != null ? overrideRotateRoot : transform;
        target.localRotation *= Quaternion.Euler(0, 0, config.rotateSpeed * Time.deltaTime);
        playerHolder.localRotation *= Quaternion.Euler(0, 0, config.playerSpeed * Time.deltaTime);
        UpdateWormTimer();
    }

    /// <summary>
    /// config must be a MultipleLayerConfig. The per-layer arrays are sized before GenerateItems
    /// writes to them. levelScale is applied before the player is placed at the active layer's
    /// radius times the world x scale, so radius 3 at scale 0.5 gives y = -1.5.
    /// </summary>
    public override void Initialize(LevelConfig pConfig, Transform player)
    {
        base.Initialize(pConfig, player);
        layerConfig = config as MultipleLayerConfig;
        layerRadius = new float[layerConfig.layerConfigs.Length];
        layerGoodCount = new int[layerConfig.layerConfigs.Length];
        layerBadItems = new List<LevelElement>[layerConfig.layerConfigs.Length];
        layerGoodItems = new List<LevelElement>[layerConfig.layerConfigs.Length];
        GenerateItems();
        transform.localScale = Vector3.one * layerConfig.levelScale;
        PlayerController.Instance.transform.localPosition = new Vector3(0, -layerRadius[currentLayer] * base.transform.lossyScale.x, 0);
    }

    public override void DoGameOverExplode()
    {
        base.DoGameOverExplode();
        foreach (var item in splitBg)
        {
            if (item == null)
                continue;
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Acts only on the active layer: each valid Bad item is turned and counted as Good, so 3 valid
    /// Bad items add 3 to goodItemCount and to totalGoodCount.
    /// </summary>
    public override void OnColorEffectEnable()
    {
        int count = 0;
        for (int i = 0; i < layerBadItems.Length; i++)
        {
            if (i != currentLayer)
                continue;
            foreach (var element in layerBadItems[i])
            {
                if (!element.ValidState())
                    continue;
                element.OnColorItemEffected(true);
                count++;
            }
            totalGoodCount += count;
            goodItemCount += count;
            count = 0;
        }
    }

    public override void OnColorEffectDisable()
    {
        int count = 0;
        for (int i = 0; i < layerBadItems.Length; i++)
        {
            if (i != currentLayer)
                continue;
            foreach (var element in layerBadItems[i])
            {
                // Only pieces the rainbow's start turned are taken back; a ring cleared under the
                // rainbow leaves the next ring's pieces and counts as they were.
                if (!element.ValidState() || !element.colorEffected)
                    continue;
                element.OnColorItemEffected(false);
                count++;
            }
            goodItemCount -= count;
            totalGoodCount -= count;
            count = 0;
        }
        // An emptied active layer goes through the shrink check; otherwise the level still wins
        // once totalGoodCount reaches zero.
        if (goodItemCount == 0)
        {
            CheckForShrink();
        }
        else if(totalGoodCount == 0)
        {
            InGameLevelController.Instance.PauseLevel = true;
            InGameLevelController.Instance.OnGameSuccess();
        }
    }

    /// <summary>
    /// Loops instead of checking once, so a next layer whose stored count is already 0, for example
    /// after bombs, is passed straight through. The next lower layer's stored lists and count
    /// become the live set, and the player moves to that layer's radius.
    /// </summary>
    void CheckForShrink()
    {
        while (goodItemCount == 0)//this layer meet the end
        {
            if (currentLayer == 0)
            {
                InGameLevelController.Instance.PauseLevel = true;
                InGameLevelController.Instance.OnGameSuccess();
                break;
            }
            // Good and Bad items always fall (those already hit or exploded are cleared away),
            // while other items fall only if still valid, so a hit power-up runs on into the next
            // layer.
            foreach (var i in itemsList)
            {
                bool isPowerUp = i.category != LevelItemCategory.Bad && i.category != LevelItemCategory.Good;
                if (!isPowerUp)
                    i.StartFalling();
                else
                {
                    if (!i.ValidState())
                        continue;
                    i.StartFalling();
                }
            }
            // The finished layer's background is hidden; a layer may have none.
            if (splitBg.Length > currentLayer && splitBg[currentLayer] != null)
                splitBg[currentLayer].gameObject.SetActive(false);
            currentLayer--;
            currentBgIndex++;
            badItemList = layerBadItems[currentLayer];
            goodItemCount = layerGoodCount[currentLayer];
            itemsList = layerGoodItems[currentLayer];
            PlayerController.Instance.transform.localPosition = new Vector3(0, -layerRadius[currentLayer] * base.transform.lossyScale.x, 0);
        }
    }
}
