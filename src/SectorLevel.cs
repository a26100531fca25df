/*
 * Builds a level of nested rings cut into mesh sectors and swings the player and the rings back
 * and forth. Initialize reads the SectorLevelConfig; GenerateItems then builds one ring per layer
 * config, outermost first, drawing each ring's slot layout from GetSectorLevelPrefabConfig. Each
 * ring's items, bad items, good count and inner radius go into parallel per-layer arrays.
 * Generation leaves currentLayer on the innermost ring, so play starts there.
 * DecreaseGoodItemCount steps outward when a ring's good items run out and ends the level once
 * layer 0 is cleared. Two context-menu methods build preview rings from testPrefab and
 * countConfig.
 */
using System.Collections.Generic;
using UnityEngine;

public class SectorLevel : BaseLevel
{
    public GameObject testPrefab;
    /// <summary>
    /// Outer radius of layer 0, the outermost ring.
    /// </summary>
    public float maxRadius;
    /// <summary>
    /// Radial thickness of every ring. Half of it lifts the player off the ring's inner edge.
    /// </summary>
    public float itemHeight;
    /// <summary>
    /// Per-ring sector counts read only by the two context-menu preview methods.
    /// </summary>
    public int[] countConfig;
    public Material[] goodMaterials;
    /// <summary>
    /// Limit on the combined swing, abs(playerAngle) plus abs(levelAngle), in degrees.
    /// </summary>
    public float angleAmplitude;

    SectorLevelConfig sectorConfig;//当前配置
    /// <summary>
    /// Inner radius of each ring, indexed like layerConfigs, so index 0 is the outermost.
    /// </summary>
    float[] layerRadius;
    int[] layerGoodCount;//每层好东西数量
    List<LevelElement>[] layerBadItems;//每层捣蛋鬼物品集合
    /// <summary>
    /// Despite the name, this holds every item of the layer, not only the good ones; GenerateItems
    /// stores the whole itemsList here.
    /// </summary>
    List<LevelElement>[] layerGoodItems;
    List<Material> materialContainer;//材质列表

    float currentPlayerSpeed;
    float currentRotateSpeed;

    float playerAngle;//当前蛐蛐角度
    float levelAngle;//当前关卡角度

    /// <summary>
    /// After generation this is the last index, the innermost ring, and it only counts down from
    /// there.
    /// </summary>
    int currentLayer = 0;//当前层

    internal bool goodMaterialFlag;
    internal bool badMaterialFlag;

    public override void Initialize(LevelConfig pConfig, Transform player)
    {
        base.Initialize(pConfig, player);

        sectorConfig = config as SectorLevelConfig;
        layerRadius = new float[sectorConfig.layerConfigs.Length];
        layerGoodCount = new int[sectorConfig.layerConfigs.Length];
        layerBadItems = new List<LevelElement>[sectorConfig.layerConfigs.Length];
        layerGoodItems = new List<LevelElement>[sectorConfig.layerConfigs.Length];
        materialContainer = new List<Material>(goodMaterials);

        // The speeds are copied so OnUpdate can flip their signs without touching the config.
        currentRotateSpeed = config.rotateSpeed;
        currentPlayerSpeed = config.playerSpeed;

        // GenerateItems leaves currentLayer at the innermost ring and the base itemsList,
        // badItemList and goodItemCount set to that ring's values. The player is placed half a
        // ring height outside that ring's inner radius.
        GenerateItems();

        //玩家定位
        PlayerController.Instance.transform.localPosition = new Vector3(0, layerRadius[currentLayer] + itemHeight / 2, 0);
    }

    void GenerateItems()
    {
        //最大半径
        float fullRadius = maxRadius;
        // Becomes each ring's inner radius, maxRadius minus itemHeight on the first pass.
        float radius = 0;
        float zValue = 0;
        int countNum = 0;

        //层级
        for (int i = 0; i < sectorConfig.layerConfigs.Length; i++)
        {
            // currentLayer is reused as the loop index, so it ends at the last layer.
            currentLayer = i;

            LevelConfig.PrefabConfig[] selectedConfig;
            GetSectorLevelPrefabConfig(out countNum, out selectedConfig, i);

            //一个元素占原来的比例
            float lastPercent = 2.0734513f * fullRadius;
            float rate = lastPercent / countNum;

            float ringWidth = itemHeight;
            //实心扇形固定角度
            float fixAngle = 112f / countNum;
            // Example: with countNum 8 the sector angle is 112/8 = 14, so sectors run from 56 down
            // to -56 degrees, each 14 wide.
            float startAngle = 56;

            //计算半径
            radius = fullRadius - ringWidth;

            //生成道具
            Vector3 originCorner_a = new Vector3(0, fullRadius, 0);
            Vector3 originCorner_b = new Vector3(0, radius, 0);

            // The base-class fields serve as scratch for one ring. Fresh lists per ring mean each
            // array slot keeps its own list, and after the loop the fields point at the innermost
            // ring's lists.
            goodItemCount = 0;
            badItemList = new List<LevelElement>();
            itemsList = new List<LevelElement>();

            for (int itemIndex = 0; itemIndex < countNum; itemIndex++)
            {
                // Angles decrease with the index, so slots are laid out clockwise from the start
                // angle.
                float angle = startAngle - itemIndex * fixAngle;

                GameObject itemObj = GameObject.Instantiate(selectedConfig[itemIndex].prefab, transform);
                // Centres the item at the middle of the ring's band and half a sector into its
                // span. zValue gives inner rings a larger z than outer ones.
                itemObj.transform.localPosition = Quaternion.Euler(new Vector3(0, 0, angle - 0.5f * fixAngle)) * new Vector3(0, (fullRadius - radius) * 0.5f + radius, zValue);
                Vector3 baseLocal = itemObj.transform.localPosition;
                // z is dropped here so the corners come out flat even though the item itself sits
                // at zValue.
                baseLocal.z = 0;

                Quaternion rotate = Quaternion.Euler(0, 0, angle);
                Vector3[] cornerList = new Vector3[4];
                // Corners are taken relative to the item's own position, so the mesh is built in
                // item-local space. 3 is outer and 0 is inner at the sector's leading angle; 1 is
                // outer and 2 is inner at the trailing angle.
                cornerList[3] = rotate * originCorner_a - baseLocal;
                cornerList[0] = rotate * originCorner_b - baseLocal;

                angle -= fixAngle;
                rotate = Quaternion.Euler(new Vector3(0, 0, angle));
                cornerList[1] = rotate * originCorner_a - baseLocal;
                cornerList[2] = rotate * originCorner_b - baseLocal;

                MeshElement mesh = itemObj.GetComponent<MeshElement>();
                mesh.owner = this;

                //类蛐蛐动画法线设置
                if (mesh.wormPivot)
                {
                    Vector3 dir = cornerList[1] - cornerList[3];
                    // Turns the outer-edge direction (x, y) by 90 degrees to (-y, x), so the worm
                    // pivot faces across that edge.
                    mesh.wormPivot.up = new Vector3(-dir.y, dir.x, 0).normalized;
                }

                mesh.CreateMesh(cornerList, null);
                itemsList.Add(mesh);
                totalElementsCount++;

                // Good items raise both the ring count and the level total; Bad items also go to
                // badItemList; other categories only appear in itemsList.
                if (selectedConfig[itemIndex].category == LevelItemCategory.Good)
                {
                    goodItemCount++;
                    totalGoodCount++;
                }
                else if (selectedConfig[itemIndex].category == LevelItemCategory.Bad)
                {
                    badItemList.Add(mesh);
                }
            }

            layerGoodCount[currentLayer] = goodItemCount;
            layerBadItems[currentLayer] = badItemList;
            layerGoodItems[currentLayer] = itemsList;
            layerRadius[currentLayer] = radius;

            // The next ring's outer edge is set 0.05 outside this ring's inner edge, and its z
            // rises by 0.1. Example: maxRadius 5 and itemHeight 1 give rings 5 to 4, then 4.05 to
            // 3.05, then 3.1 to 2.1.
            fullRadius = radius + 0.05f;
            zValue += 0.1f;
        }
    }

    /// <summary>
    /// Works in two passes over the layer's config entries. The first pass counts slots: a Color
    /// entry takes one slot whatever its count, any other entry takes count slots. It also adds
    /// bombs to bombItemCount and remembers a Good prefab. The second pass walks the entries in the
    /// same order and gives each unit a random free slot, removing it from the free list. Both
    /// passes make the same number of picks, so every slot of selectedConfig is filled exactly
    /// once.
    /// </summary>
    void GetSectorLevelPrefabConfig(out int count, out LevelConfig.PrefabConfig[] selectedConfig, int layerIndex)
    {
        List<int> freeSlots = new List<int>();
        // The seed comes from the current second plus the layer index, so layers built within the
        // same second get different layouts.
        Random.InitState(Mathf.RoundToInt(System.DateTime.Now.Second * 1000) + layerIndex);

        LevelConfig.MultipleLayerConfig layerConfig = sectorConfig.layerConfigs[layerIndex];
        int slotCount = 0;
        // Ends as the prefab of the last Good entry with a positive count, and stays null if the
        // layer has none.
        GameObject goodPrefab = null;

        foreach (var singleItem in layerConfig.configItems)
        {
            if (singleItem.category == LevelItemCategory.Color)
            {
                freeSlots.Add(slotCount);
                slotCount++;
            }
            else
            {
                for (int itemNum = 0; itemNum < singleItem.count; itemNum++)
                {
                    if (singleItem.category == LevelItemCategory.Bomb)
                    {
                        // bombItemCount is not reset here, so it adds up over all layers.
                        bombItemCount++;
                    }
                    if (singleItem.category == LevelItemCategory.Good)
                    {
                        goodPrefab = singleItem.prefab;
                    }
                    freeSlots.Add(slotCount);
                    slotCount++;
                }
            }
        }

        count = slotCount;
        selectedConfig = new LevelConfig.PrefabConfig[slotCount];

        //大小修正
        float totalRandomScale = 0f;
        // Counts entries seen so far so the last entry of the layer can be recognised below.
        int configLength = 0;
        foreach (var singleItem in layerConfig.configItems)
        {
            configLength++;
            if (singleItem.category == LevelItemCategory.Color)
            {
                // randomIndex indexes the shrinking free list, not the slot numbers, so the value
                // stored is freeSlots[randomIndex].
                int randomIndex = Random.Range(0, freeSlots.Count);
                LevelConfig.PrefabConfig config = new LevelConfig.PrefabConfig();
                config.prefab = singleItem.prefab;
                config.category = singleItem.category;
                config.selectedIndex = freeSlots[randomIndex];
                config.randomScale = 1f;

                int goodRandom = Random.Range(0, 100);
                // For Color entries count is used as a threshold out of 100. Example: count 30
                // turns the slot into the layer's Good prefab when the draw is 31 to 99, 69 draws
                // in 100.
                if (goodRandom > singleItem.count)
                {
                    config.prefab = goodPrefab;
                    config.category = LevelItemCategory.Good;
                }

                selectedConfig[config.selectedIndex] = config;

                freeSlots.RemoveAt(randomIndex);
            }
            else
            {
                for (int itemNum = 0; itemNum < singleItem.count; itemNum++)
                {
                    int randomNumber = Random.Range(0, freeSlots.Count);
                    LevelConfig.PrefabConfig config = new LevelConfig.PrefabConfig();
                    config.prefab = singleItem.prefab;
                    config.category = singleItem.category;
                    config.selectedIndex = freeSlots[randomNumber];
                    selectedConfig[config.selectedIndex] = config;


                    // The range leans against the running total. A negative total allows only 0 to
                    // randomSize, a positive one only -randomSize to 0, and zero allows both ways.
                    // Example: randomSize 0.2 and total +0.15 give a draw in -0.2 to 0.
                    float startRandom = totalRandomScale < 0 ? 0 : -randomSize;
                    float endRandom = totalRandomScale > 0 ? 0 : randomSize;

                    if (singleItem.category == LevelItemCategory.Bad || singleItem.category == LevelItemCategory.Good)
                    {
                        float scaleOffset = Random.Range(startRandom, endRandom);
                        config.randomScale = scaleOffset + 1;
                        // The last unit of the last entry takes the negated total, so the size
                        // offsets of the layer sum to zero. Example: earlier offsets +0.1 and
                        // -0.04 leave 0.06, so the last scale is 0.94. This applies only when that
                        // last entry is Bad or Good.
                        if (configLength == layerConfig.configItems.Length && itemNum == singleItem.count - 1)
                        {
                            config.randomScale = -totalRandomScale + 1;
                        }
                        else
                        {
                            totalRandomScale += scaleOffset;
                        }
                    }
                    else
                    {
                        // Items that are neither Bad nor Good keep their normal size.
                        config.randomScale = 1;
                    }
                    freeSlots.RemoveAt(randomNumber);
                }
            }
        }
        
    }

    public override void OnUpdate()
    {
        playerAngle += Time.deltaTime * currentPlayerSpeed;
        levelAngle += Time.deltaTime * currentRotateSpeed;

        // Both speeds flip together once the combined swing passes angleAmplitude while it still
        // moves outward. Because the check runs after the step, the swing can overshoot by one
        // frame; it flips once and swings back however long that frame was.
        if (Mathf.Abs(playerAngle) + Mathf.Abs(levelAngle) > angleAmplitude &&
            playerAngle * currentPlayerSpeed + levelAngle * currentRotateSpeed > 0)
        {
            currentRotateSpeed = -currentRotateSpeed;
            currentPlayerSpeed = -currentPlayerSpeed;
        }
        // The rotations are applied after any flip, so the frame that crossed the limit still
        // shows the overshoot.
        playerHolder.localRotation = Quaternion.Euler(new Vector3(0, 0, playerAngle));
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, levelAngle));

        // The insect holder turns by insectSpeedScale times the current rotate speed, so it
        // reverses whenever the level's swing does.
        InGameLevelController.Instance.insectHolder.localRotation *= Quaternion.Euler(0, 0, config.insectSpeedScale * currentRotateSpeed * Time.deltaTime);

        UpdateWormTimer();
    }

    public override void DecreaseGoodItemCount(bool explode, LevelElement target)
    {
        //是否在当前层
        if (!itemsList.Contains(target))
        {
            // The search skips the current ring's list, which was already ruled out, and stops at
            // the first stored ring that holds the target.
            int findIndex = 0;
            for (findIndex = 0; findIndex < layerGoodItems.Length; findIndex++)
            {
                List<LevelElement> levelElements = layerGoodItems[findIndex];
                if (levelElements == itemsList)
                {
                    continue;
                }
                if (levelElements.Contains(target))
                {
                    break;
                }
            }
            // Only the stored count of that ring drops; it is read back once play reaches that
            // ring.
            layerGoodCount[findIndex]--;
        }
        else
        {
            goodItemCount--;
            totalGoodCount--;
            // A loop rather than an if: a ring whose good items were all cleared while it was not
            // current already has a count of zero, so several rings can drop in one call. Example:
            // clearing ring 2 while ring 1's count is 0 drops rings 2 and 1 and lands on ring 0.
            while (goodItemCount == 0)
            {
                if (currentLayer == 0)
                {
                    // The level is paused before the success call is made.
                    InGameLevelController.Instance.PauseLevel = true;
                    InGameLevelController.Instance.OnGameSuccess();
                    break;
                }
                else
                {
                    foreach (var item in itemsList)
                    {
                        // Every item of the cleared ring falls, whatever its category.
                        item.StartFalling();
                    }
                    currentLayer--;

                    // The base fields are swapped to the stored lists of the next ring outward, so
                    // later calls and checks work on that ring.
                    badItemList = layerBadItems[currentLayer];
                    goodItemCount = layerGoodCount[currentLayer];
                    itemsList = layerGoodItems[currentLayer];

                    // The player moves out to sit on the new ring's inner edge.
                    PlayerController.Instance.transform.localPosition = new Vector3(0, layerRadius[currentLayer] + itemHeight / 2, 0);
                }
            }
        }
    }

    public override void DoExplosionCheck(Vector3 bombPosition, float radiusSqr)
    {
        base.DoExplosionCheck(bombPosition, radiusSqr);
    }

    /// <summary>
    /// Builds one preview ring from countConfig[0] with testPrefab. Unlike GenerateItems, sectors
    /// run from 112 down to 0 degrees and nothing is added to the level's lists or counts.
    /// </summary>
    [ContextMenu("GenerateTestItems")]
    public void GenerateTestItems()
    {
        int count = countConfig[0];
        float fullRadius = 2.0734513f * maxRadius;
        float oneDir = fullRadius / count;
        float selfWidth = itemHeight;
        float generateAngle = 112f / count;
        float angle = 112f;

        float new_a = maxRadius;
        float new_b = maxRadius - selfWidth;

        Vector3 originCorner_a = new Vector3(0, new_a, 0);
        Vector3 originCorner_b = new Vector3(0, new_b, 0);

        for (int i = 0; i < count; i++)
        {
            float rotAngle = angle - i * generateAngle;
            //生成元素
            GameObject renderObj = GameObject.Instantiate(testPrefab, transform);
            // The preview ring sits at z 0, so subtracting the full local position here matches
            // the flattened offset used in GenerateItems.
            renderObj.transform.localPosition = Quaternion.Euler(new Vector3(0, 0, rotAngle - 0.5f * generateAngle)) * new Vector3(0, (new_a - new_b) * 0.5f + new_b, 0);

            Quaternion rotate = Quaternion.Euler(0, 0, rotAngle);
            Vector3[] cornerList = new Vector3[4];
            cornerList[3] = rotate * originCorner_a - renderObj.transform.localPosition;
            cornerList[0] = rotate * originCorner_b - renderObj.transform.localPosition;

            rotAngle -= generateAngle;
            rotate = Quaternion.Euler(new Vector3(0, 0, rotAngle));
            cornerList[1] = rotate * originCorner_a - renderObj.transform.localPosition;
            cornerList[2] = rotate * originCorner_b - renderObj.transform.localPosition;

            renderObj.GetComponent<MeshElement>().owner = this;
            renderObj.GetComponent<MeshElement>().CreateMesh(cornerList, null);
        }
    }

    /// <summary>
    /// Builds preview rings with the same radius and depth spacing as GenerateItems, one per
    /// countConfig value. Sectors span 112 to 0 degrees, and no items, lists or counts are
    /// recorded.
    /// </summary>
    [ContextMenu("GenerateMultipleLayer")]
    public void GenerateMultipleLayer()
    {
        float tNewRadius = maxRadius;
        float tOldRadius = 0;
        float tOldZ = 0;
        foreach (var item in countConfig)
        {
            int count = item;
            float tFullRadius = 2.0734513f * tNewRadius;
            float oneDir = tFullRadius / count;
            float selfWidth = itemHeight;
            float generateAngle = 112f / count;
            float angle = 112f;
            tOldRadius = tNewRadius - selfWidth;

            Vector3 originCorner_a = new Vector3(0, tNewRadius, 0);
            Vector3 originCorner_b = new Vector3(0, tOldRadius, 0);

            for (int i = 0; i < count; i++)
            {
                float rotAngle = angle - i * generateAngle;
                //生成元素
                GameObject renderObj = GameObject.Instantiate(testPrefab, transform);
                renderObj.transform.localPosition = Quaternion.Euler(new Vector3(0, 0, rotAngle - 0.5f * generateAngle)) * new Vector3(0, (tNewRadius - tOldRadius) * 0.5f + tOldRadius, tOldZ);
                Vector3 tBaseLocal = renderObj.transform.localPosition;
                tBaseLocal.z = 0;

                Quaternion rotate = Quaternion.Euler(0, 0, rotAngle);
                Vector3[] cornerList = new Vector3[4];
                cornerList[3] = rotate * originCorner_a - tBaseLocal;
                cornerList[0] = rotate * originCorner_b - tBaseLocal;

                rotAngle -= generateAngle;
                rotate = Quaternion.Euler(new Vector3(0, 0, rotAngle));
                cornerList[1] = rotate * originCorner_a - tBaseLocal;
                cornerList[2] = rotate * originCorner_b - tBaseLocal;

                renderObj.GetComponent<MeshElement>().owner = this;
                renderObj.GetComponent<MeshElement>().CreateMesh(cornerList, null);
            }

            // Same step as in GenerateItems: the next ring starts 0.05 outside this ring's inner
            // edge and 0.1 deeper in z.
            tNewRadius = tOldRadius + 0.05f;
            tOldZ += 0.1f;
        }
    }
}
