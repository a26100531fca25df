/*
 * Builds a polygon-shaped level by cloning the middle background into sideCount sides spaced
 * evenly around the parent, filling each side with a shuffled row of item prefabs, and driving the
 * player and the insect around the ring. Initialize runs GenerateBackground after base setup.
 * GenerateBackground lays out the sides, builds a looping queue of timed MoveAction segments for
 * the player, then calls InitializeInsectMoveAction and GenerateItems, which need the
 * backgroundList and adjusted radius it leaves behind. Each frame OnUpdate spins the level, moves
 * both movers along their queues and slides movable items to close gaps left by emptied or
 * exploded items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PolygonLevel : BaseLevel
{
    /// <summary>
    /// One timed segment of a path: either a straight move along one side or a turn from one side's
    /// frame to the next. Its positions are offsets in the start and end transforms and are read
    /// again every frame, so the path follows those transforms as they rotate.
    /// </summary>
    public class MoveAction
    {
        /// <summary>
        /// Seconds elapsed in this segment; Reset sets it to zero and UpdateTarget adds each
        /// frame's time.
        /// </summary>
        public float timer;
        public float duration;
        public Vector3 startPosition;
        public Transform startRelative;
        public Vector3 endPosition;
        public Transform endRelative;
        public bool splineMove;
        public int groupIndex;

        /// <summary>
        /// True only once timer is strictly greater than duration, so the frame that lands exactly
        /// on duration still counts as running.
        /// </summary>
        public bool IsEnd
        {
            get
            {
                return timer > duration;
            }
        }

        public void Reset()
        {
            timer = 0;
        }

        /// <summary>
        /// Advances timer and places target at fraction ratio of the segment, clamped to 1 so a
        /// long frame stops at the end point. TransformVector applies each relative transform's
        /// rotation and scale but not its position, so the points are measured from the world
        /// origin.
        /// </summary>
        public void UpdateTarget(Transform target, bool clockWise = true)
        {
            timer += Time.deltaTime;
            float ratio = Mathf.Min(1.0f, timer / duration);
            if (!splineMove)
            {
                var startWP = startRelative.TransformVector(startPosition);
                var endWP = endRelative.TransformVector(endPosition);
                
                target.position = Vector3.Lerp(startWP, endWP, ratio);
                // Straight segments keep the side's own rotation, turned half a revolution about
                // z.
                target.rotation = startRelative.rotation * Quaternion.Euler(0, 0, 180);
            }
            else
            {
                var startWP = startRelative.TransformVector(startPosition);
                var endWP = endRelative.TransformVector(endPosition);

                float startA = startRelative.rotation.eulerAngles.z % 360f;
                float endA = endRelative.rotation.eulerAngles.z % 360f;
                // For clockwise turns, when the two z angles are more than 179 degrees apart and
                // start is the smaller, start is raised by 360 so the angle decreases: start 10,
                // end 300 becomes 370 to 300. In the other direction an end below start is raised
                // by 360 so the angle increases: start 300, end 10 becomes 300 to 370.
                if (clockWise && Mathf.Abs(endA - startA) > 179 && startA < endA)
                    startA += 360;
                else if (!clockWise && endA < startA)
                    endA += 360;
                float angle = Mathf.Lerp(startA, endA, ratio);
                // Slerp swings the point along an arc between the two offsets, blending both
                // direction and length, while the rotation follows the lerped angle plus 180
                // degrees.
                target.position = Vector3.Slerp(startWP, endWP, ratio);
                target.rotation = Quaternion.Euler(new Vector3(0, 0, angle+180));
            }
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares the same start and end Transform
        /// references.
        /// </summary>
        public MoveAction Clone()
        {
            return this.MemberwiseClone() as MoveAction;
        }
    }

    /// <summary>
    /// Local x bounds of a side's item row. Items are laid out from x down toward y, and the movers
    /// travel between these two x values at height radius.
    /// </summary>
    public Vector2 backgroundRange;

    public float linearDuration;
    public float turnDuration;

    List<GameObject> backgroundList;

    /// <summary>
    /// Holds every player segment in cycle order, including the one in currentAction. That one sits
    /// at the tail, so the next Dequeue returns the following segment.
    /// </summary>
    Queue<MoveAction> playerMoveAction;
    internal MoveAction currentAction;

    Queue<MoveAction> insectMoveAction;
    internal MoveAction insectAction;

    PolygonLevelConfig polygonConfig;

    /// <summary>
    /// Speed in local units per second at which movable items slide along a side; itemRotateSpeed
    /// is the degrees per second they spin while sliding.
    /// </summary>
    public float itemMoveSpeed = 1f;
    public float itemRotateSpeed = 50f;

    /// <summary>
    /// Builds the insect's loop. It runs the sides in reverse order and each side from x to y, the
    /// opposite way to the player. The loop is a straight segment on middleBg, then for each clone
    /// from the last down to index 1 a turn onto it and a straight run along it, then a turn back
    /// to middleBg, 2 × sideCount segments in all. No playerOffset is added to these points.
    /// </summary>
    void InitializeInsectMoveAction()
    {
        insectMoveAction = new Queue<MoveAction>();
        MoveAction action;
        action = new MoveAction()
        {
            timer = 0,
            endPosition = new Vector3(backgroundRange.y, radius, 0),
            startPosition = new Vector3(backgroundRange.x, radius, 0),
            startRelative = middleBg,
            endRelative = middleBg,
            duration = polygonConfig.insectLinearDuration,
            groupIndex = 1,
        };

        insectMoveAction.Enqueue(action);

        Transform lastBackground = middleBg;
        for (int i = backgroundList.Count - 1; i > 0; i--)
        {
            GameObject go = backgroundList[i];

            // A turn onto side i carries the bits of both sides it joins: for i = 3 that is 4 | 8
            // = 12.
            action = new MoveAction()
            {
                timer = 0,
                startPosition = new Vector3(backgroundRange.y, radius, 0),
                endPosition = new Vector3(backgroundRange.x, radius, 0),
                startRelative = lastBackground,
                endRelative = go.transform,
                splineMove = true,
                duration = polygonConfig.insectTurnDuration,
                groupIndex = (1 << (i - 1)) | (1 << i)
            };

            insectMoveAction.Enqueue(action);

            action = new MoveAction()
            {
                timer = 0,
                startPosition = new Vector3(backgroundRange.x, radius, 0),
                endPosition = new Vector3(backgroundRange.y, radius, 0),
                startRelative = go.transform,
                endRelative = go.transform,
                duration = polygonConfig.insectLinearDuration,
                groupIndex = i
            };

            insectMoveAction.Enqueue(action);

            lastBackground = go.transform;
        }

        action = new MoveAction()
        {
            timer = 0,
            startPosition = new Vector3(backgroundRange.y, radius, 0),
            endPosition = new Vector3(backgroundRange.x, radius, 0),
            startRelative = lastBackground,
            endRelative = middleBg,
            splineMove = true,
            duration = polygonConfig.insectTurnDuration,
            groupIndex = polygonConfig.sideCount - 1
        };

        insectMoveAction.Enqueue(action);


        // Takes the first segment as current and puts it back at the tail, so the queue keeps
        // cycling; Reset zeroes its timer.
        insectAction = insectMoveAction.Dequeue();

        insectAction.Reset();

        insectMoveAction.Enqueue(insectAction);

        // Places the insect at the first segment's start, using the side's rotation without the
        // 180-degree turn the player gets.
        InGameLevelController.Instance.insectRoot.position = insectAction.startRelative.TransformVector(insectAction.startPosition);
        InGameLevelController.Instance.insectRoot.rotation = insectAction.startRelative.rotation;
    }
    /// <summary>
    /// Lays out the sides, then builds the player path, the insect path and the items. All three
    /// depend on the backgroundList, radius and side transforms set here. Index 0 of backgroundList
    /// is middleBg and index i is the clone rotated by i steps.
    /// </summary>
    void GenerateBackground()
    {
        backgroundList = new List<GameObject>();

        backgroundList.Add(middleBg.gameObject);
        playerMoveAction = new Queue<MoveAction>();

        // Each side is turned one more step around z: with 4 sides the step is -90 degrees, so the
        // clones sit at -90, -180 and -270.
        float rotateAngle = -360f / polygonConfig.sideCount;

        // radius is changed in place for two and three sides, so every later use sees the reduced
        // value, including the insect path and the player position set in Initialize. A radius of
        // 6 becomes 1.5 for two sides and about 3.46 for three.
        if(polygonConfig.sideCount == 2)
        {
            radius /= 4;
        }else if(polygonConfig.sideCount == 3)
        {
            radius = radius / Mathf.Sqrt(3);
        }

        Vector3 startPos = new Vector3(0, radius, 0);

        middleBg.transform.localPosition = startPos;
        middleBg.transform.localRotation = Quaternion.identity;

        MoveAction moveAction;

        moveAction = new MoveAction()
        {
            timer = 0,
            startPosition = new Vector3(backgroundRange.y, radius, 0) + playerOffset,
            endPosition = new Vector3(backgroundRange.x, radius, 0) + playerOffset,
            startRelative = middleBg,
            endRelative = middleBg,
            duration = linearDuration,
            groupIndex = 1
        };

        playerMoveAction.Enqueue(moveAction);

        Transform lastBackground = middleBg;

        for (int i = 1; i < polygonConfig.sideCount; i++)
        {
            Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, i * rotateAngle));

            // Clones share middleBg's parent, so the whole ring rotates with it.
            GameObject copy = Object.Instantiate<GameObject>(middleBg.gameObject, middleBg.transform.parent);

            copy.transform.localRotation = rotation;

            // Rotating the start offset by the side's own rotation keeps every side at the same
            // distance from the parent origin.
            copy.transform.localPosition = rotation * startPos;

            // Player turns start at x on the previous side and end at y on this one, and its
            // straight segments run from y to x, so the player visits sides in index order.
            moveAction = new MoveAction()
            {
                timer = 0,
                startPosition = new Vector3(backgroundRange.x, radius, 0) + playerOffset,
                endPosition = new Vector3(backgroundRange.y, radius, 0) + playerOffset,
                startRelative = lastBackground,
                endRelative = copy.transform,
                splineMove = true,
                duration = turnDuration,
                groupIndex = (1 << (i - 1)) | (1 << i)
            };

            playerMoveAction.Enqueue(moveAction);

            moveAction = new MoveAction()
            {
                timer = 0,
                startPosition = new Vector3(backgroundRange.y, radius, 0) + playerOffset,
                endPosition = new Vector3(backgroundRange.x, radius, 0) + playerOffset,
                startRelative = copy.transform,
                endRelative = copy.transform,
                duration = linearDuration,
                groupIndex = i
            };

            playerMoveAction.Enqueue(moveAction);

            lastBackground = copy.transform;

            backgroundList.Add(copy);
        }

        // Closing turn from the last clone back to middleBg, which makes the loop 2 × sideCount
        // segments long.
        moveAction = new MoveAction()
        {
            timer = 0,
            startPosition = new Vector3(backgroundRange.x, radius, 0) + playerOffset,
            endPosition = new Vector3(backgroundRange.y, radius, 0) + playerOffset,
            startRelative = lastBackground,
            endRelative = middleBg,
            splineMove = true,
            duration = turnDuration,
            groupIndex = polygonConfig.sideCount - 1
        };

        playerMoveAction.Enqueue(moveAction);


        // Same queue rotation as for the insect: the current segment also stays at the tail.
        currentAction = playerMoveAction.Dequeue();

        currentAction.Reset();

        playerMoveAction.Enqueue(currentAction);

        // Initialize overwrites this position with a local offset afterwards; the rotation set
        // here stays.
        PlayerController.Instance.transform.position = currentAction.startRelative.TransformVector(currentAction.startPosition);
        PlayerController.Instance.transform.rotation = currentAction.startRelative.rotation * Quaternion.Euler(0, 0, 180);

        InitializeInsectMoveAction();

        GenerateItems();
    }


    /// <summary>
    /// Sets up one item list per side and fills the sides in index order. elementScale is computed
    /// once, from side 0, so that its row exactly spans backgroundRange. Every other side reuses it
    /// even if its slot count differs.
    /// </summary>
    void GenerateItems()
    {
        int pCount = 0;
        LevelConfig.PrefabConfig[] pConfig;
        float elementScale = 1;

        itemsList = new List<LevelElement>();
        badItemList = new List<LevelElement>();

        elementsContainer = new List<LevelElement>[polygonConfig.sideCount];
        for (int i = 0; i < polygonConfig.sideCount; i++)
        {
            GetPolygonPrefabConfig(out pCount, out pConfig, i);
            if (i == 0)
            {
                // Range x 5, y -5, itemWidth 1 and 5 slots give (5 - -5) / 5 = scale 2.
                elementScale = (backgroundRange.x - backgroundRange.y) / (itemWidth * pCount) ;
            }
            GenerateItems(pCount,pConfig, elementScale, backgroundList[i].transform, i);
        }
    }

    List<LevelElement>[] elementsContainer;
    
    /// <summary>
    /// Places one side's prefabs from backgroundRange.x toward y, parented to that side and
    /// registered in the shared lists and counters. Each item is centred half its own width below
    /// the previous edge. With scale 2, itemWidth 1 and randomScale 1.1 the half width is 1.1:
    /// starting at 5 the centre lands at 3.9 and the next edge at 2.8.
    /// </summary>
    void GenerateItems(int count, LevelConfig.PrefabConfig[] selectedConfig, float elementScale, Transform parent, int containerIndex)
    {
        elementsContainer[containerIndex] = new List<LevelElement>();

        float currentStartPosition = backgroundRange.x;
        int i = 0;
        foreach (LevelConfig.PrefabConfig config in selectedConfig)
        {
            float halfWidth = config.randomScale * elementScale * itemWidth / 2;
            currentStartPosition -= halfWidth;
            var go = GameObject.Instantiate<GameObject>(config.prefab);

            go.transform.SetParent(parent);
            go.transform.localRotation = Quaternion.identity;
            go.transform.localPosition = new Vector3(currentStartPosition, 0, 0);
            go.transform.localScale = Vector3.one * elementScale * config.randomScale;

            LevelElement e = go.GetComponent<LevelElement>();

            // groupIndex has one bit per slot within its side, so the same values repeat on every
            // side.
            e.groupIndex = 1 << i;
            e.owner = this;

            if (e is MovableLevelElement)
                (e as MovableLevelElement).halfWidth = halfWidth;

            
            itemsList.Add(e);
            elementsContainer[containerIndex].Add(e);
            i++;
            totalElementsCount++;

            if (e.category == LevelItemCategory.Good)
            {
                goodItemCount++;
                totalGoodCount++;
            }
            else if (e.category == LevelItemCategory.Bad)
            {
                badItemList.Add(e);
            }

            // Resizable elements receive elementScale only, without the item's randomScale.
            if (e is IResizableElement)
            {
                (e as IResizableElement).ApplyScale(elementScale);
            }

            currentStartPosition -= halfWidth;
        }

    }

    /// <summary>
    /// Builds one side's shuffled slot list from sideConfig[sideIndex]. The first pass counts
    /// slots: a Color entry takes one slot whatever its count, and every other entry takes count
    /// slots. It also adds bombs to bombItemCount and keeps the Good prefab of the last Good entry
    /// with a nonzero count. The second pass gives each slot a random free index, so every index
    /// from 0 to count - 1 is filled exactly once.
    /// </summary>
    void GetPolygonPrefabConfig(out int count, out LevelConfig.PrefabConfig[] selectedConfig, int sideIndex)
    {
        List<int> indexList = new List<int>();
        List<int> selectedIndexList = new List<int>();
        List<int> itemTmpIndexList = new List<int>();

        // Reseeds the shared UnityEngine.Random once per side from the wall-clock second (0 to
        // 59000 in steps of 1000) plus the side index, so sides built within the same second draw
        // different sequences.
        Random.InitState((Mathf.RoundToInt(System.DateTime.Now.Second * 1000)) + sideIndex);

        //generate indexlist
        LevelConfig.MultipleLayerConfig sideConfig = polygonConfig.sideConfig[sideIndex];
        int pCount = 0;
        GameObject goodItem = null;

        foreach (var item in sideConfig.configItems)
        {
            if(item.category == LevelItemCategory.Color)
            {
                itemTmpIndexList.Add(pCount);
                pCount++;
            }
            else
            {
                for (int i = 0; i < item.count; i++)
                {
                    if(item.category == LevelItemCategory.Bomb)
                    {
                        bombItemCount++;
                    }
                    if(item.category == LevelItemCategory.Good)
                    {
                        goodItem = item.prefab;
                    }
                    
                    itemTmpIndexList.Add(pCount);
                    pCount++;
                }
            }
        }

        //get configs
        count = pCount;
        selectedConfig = new LevelConfig.PrefabConfig[pCount];

        float offset = 0;
        int id = 0;
        foreach (var item in sideConfig.configItems)
        {
            id++;
            if(item.category == LevelItemCategory.Color)
            {
                int index = Random.Range(0, itemTmpIndexList.Count);
                LevelConfig.PrefabConfig prefab = new LevelConfig.PrefabConfig();
                prefab.prefab = item.prefab;
                prefab.category = item.category;
                prefab.selectedIndex = itemTmpIndexList[index];
                prefab.randomScale = 1;
                // For Color entries count works as a percentage. The color stays only when the
                // roll from 0 to 99 is at most count, so count 30 keeps it 31 times in 100;
                // otherwise the slot becomes the Good prefab.
                int r = Random.Range(0, 100);
                if(r > item.count)
                {
                    prefab.prefab = goodItem;
                    prefab.category = LevelItemCategory.Good;
                }
                selectedConfig[prefab.selectedIndex] = prefab;
                itemTmpIndexList.RemoveAt(index);
            }
            else
            {
                for (int i = 0; i < item.count; i++)
                {
                    int index = Random.Range(0, itemTmpIndexList.Count);
                    LevelConfig.PrefabConfig prefab = new LevelConfig.PrefabConfig();
                    prefab.prefab = item.prefab;
                    prefab.category = item.category;
                    prefab.selectedIndex = itemTmpIndexList[index];
                    selectedConfig[prefab.selectedIndex] = prefab;

                    // offset is the running sum of size changes. When it is negative only growth
                    // from 0 to randomSize is drawn, when positive only shrinkage from -randomSize
                    // to 0, so the row width drifts back toward its nominal size.
                    float xMin = offset < 0 ? 0 : -randomSize;
                    float xMax = offset > 0 ? 0 : randomSize;
                    if (item.category == LevelItemCategory.Bad || item.category == LevelItemCategory.Good)
                    {
                        float scale = Random.Range(xMin, xMax);
                        prefab.randomScale = scale + 1;

                        // The final slot of the final entry absorbs the remaining drift, so the
                        // Bad and Good changes sum to zero and the row still fits the scale from
                        // GenerateItems. With randomSize 0.2, draws of 0.15 then -0.05 leave
                        // offset 0.1, and the last slot gets 0.9. This holds only when that last
                        // entry is Bad or Good.
                        if (id == sideConfig.configItems.Length && i == item.count - 1)
                        {
                            prefab.randomScale = -offset + 1;
                        }
                        else
                        {
                            offset += scale;
                        }
                    }
                    else
                    {
                        prefab.randomScale = 1;
                    }

                    itemTmpIndexList.RemoveAt(index);
                }
            }
            
        }

    }

    /// <summary>
    /// Steps both movers by one frame and, when a segment finishes, rotates its queue to the next
    /// one. Reset drops any time past duration, so each segment starts from zero. The insect turns
    /// with clockWise false.
    /// </summary>
    void UpdateMoveAction()
    {
        currentAction.UpdateTarget(PlayerController.Instance.transform);

        if(currentAction.IsEnd)
        {
            currentAction = playerMoveAction.Dequeue();
            currentAction.Reset();
            playerMoveAction.Enqueue(currentAction);
        }

        insectAction.UpdateTarget(InGameLevelController.Instance.insectRoot, false);
        if(insectAction.IsEnd)
        {
            insectAction = insectMoveAction.Dequeue();
            insectAction.Reset();
            insectMoveAction.Enqueue(insectAction);
        }
    }

    /// <summary>
    /// Works only on sides with at least one Empty or Explosion element; other sides are left
    /// untouched that frame. It walks the live elements from the x end, keeping positionX as the
    /// edge where the next element would sit if packed tightly, and slides each movable element one
    /// step toward closing the gap.
    /// </summary>
    void UpdateElementsMovement()
    {
        int containerCount = elementsContainer.Length;
        for (int n = 0; n < containerCount; n++)
        {
            List<LevelElement> elementsList = elementsContainer[n];

            int elementsCount = elementsList.Count;
            bool hasGap = false;

            for (int j = 0; j < elementsCount; j++)
            {
                var item = elementsList[j];
                if (item.state == LevelItemState.Empty || item.state == LevelItemState.Explosion)
                {
                    hasGap = true;
                    break;
                }
            }

            if (!hasGap)
                continue;

            
            float positionX = backgroundRange.x;

            for (int i = 0; i < elementsCount; i++)
            {
                LevelElement item = elementsList[i];
                if (item.state == LevelItemState.Empty || item.state == LevelItemState.Explosion)
                    continue;

                // Half width from the current local scale, the same width used when the row was
                // generated.
                float halfWidth = item.transform.localScale.x * itemWidth / 2;
                positionX -= halfWidth;

                // Worm-state and non-movable elements stay put; the running edge jumps to their
                // lower side so the next element packs against them.
                if(item.state == LevelItemState.Worm)
                {
                    positionX = item.transform.localPosition.x - halfWidth;
                    continue;
                }

                if (!(item is MovableLevelElement) && item.state != LevelItemState.Empty && item.state != LevelItemState.Explosion)
                {
                    positionX = item.transform.localPosition.x - halfWidth;
                    continue;
                }

                //item moved!
                int nextIndex = i + 1;
                // leftMove records the last direction. An element last moving toward higher x
                // tries that direction first and only then lower x, and the reverse otherwise.
                // renderRoot spins one way or the other to match.
                if (item.leftMove)
                {
                    if (DoLeftMove(ref positionX, halfWidth, item))
                    {
                        item.leftMove = true;
                        item.renderRoot.transform.localRotation *= Quaternion.Euler(0, 0, itemRotateSpeed * Time.deltaTime);
                    }
                    else
                    {
                        item.leftMove = !DoRightMove(ref positionX, ref nextIndex, halfWidth, elementsCount, elementsList, item);
                        if(!item.leftMove)
                            item.renderRoot.transform.localRotation *= Quaternion.Euler(0, 0, -itemRotateSpeed * Time.deltaTime);
                    }
                }
                else
                {

                    // A failed lower-x attempt has already moved positionX to the element's own
                    // edge, so the saved value is restored before trying higher x.
                    float oldPositionX = positionX;
                    if (DoRightMove(ref positionX, ref nextIndex, halfWidth, elementsCount, elementsList, item))
                    {
                        item.leftMove = false;
                        item.renderRoot.transform.localRotation *= Quaternion.Euler(0, 0, -itemRotateSpeed * Time.deltaTime);
                    }
                    else
                    {
                        positionX = oldPositionX;
                        item.leftMove = DoLeftMove(ref positionX, halfWidth, item);
                        if(item.leftMove)
                            item.renderRoot.transform.localRotation *= Quaternion.Euler(0, 0, itemRotateSpeed * Time.deltaTime);
                        continue;
                    }
                }

                // nextIndex is i + 1 unless DoRightMove scanned past empty slots; the loop resumes
                // at that element.
                i = nextIndex - 1;
            }
        }

    }

    /// <summary>
    /// Moves the element one speed step toward higher x while its centre is below the packed
    /// position, then sets positionX to its new lower edge. It returns false without changing
    /// anything when the element is already at or past that position.
    /// </summary>
    bool DoLeftMove(ref float positionX, float halfWidth, LevelElement item)
    {
        if (item.transform.localPosition.x < positionX)
        {
            item.transform.localPosition += new Vector3(itemMoveSpeed, 0, 0) * Time.deltaTime;
            positionX = item.transform.localPosition.x - halfWidth;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the next live element after item and steps item toward lower x if there is a gap
    /// between item's lower edge and that element's upper edge. With no live element left, it steps
    /// down until its lower edge reaches backgroundRange.y. Either way positionX ends at item's
    /// lower edge.
    /// </summary>
    bool DoRightMove(ref float positionX, ref int nextIndex, float halfWidth, int elementsCount, List<LevelElement> elementsList, LevelElement item)
    {
        float itemRightPosition = positionX - halfWidth;

        while (nextIndex < elementsCount)
        {
            var next = elementsList[nextIndex];
            if (next.state == LevelItemState.Empty || next.state == LevelItemState.Explosion)
            {
                nextIndex++;
            }
            else
            {
                float nextWidth = next.transform.localScale.x * itemWidth / 2;
                
                if (item.transform.localPosition.x - halfWidth > next.transform.localPosition.x + nextWidth)
                {
                    //moveright
                    item.transform.localPosition -= new Vector3(itemMoveSpeed, 0, 0) * Time.deltaTime;
                    positionX = item.transform.localPosition.x - halfWidth;

                    return true;
                }
                else
                {
                    positionX = item.transform.localPosition.x - halfWidth;
                    return false;
                }
            }
        }
        if (nextIndex == elementsCount)
        {
            if (item.transform.localPosition.x - halfWidth > backgroundRange.y)
            {

                item.transform.localPosition -= new Vector3(itemMoveSpeed, 0, 0) * Time.deltaTime;
                positionX = item.transform.localPosition.x - halfWidth;

                return true;
            }
        }
        positionX = item.transform.localPosition.x - halfWidth;
        return false;
    }

    /// <summary>
    /// Base setup runs first, and polygonConfig must be set before GenerateBackground reads
    /// sideCount, sideConfig and the insect durations.
    /// </summary>
    public override void Initialize(LevelConfig pConfig, Transform player)
    {
        base.Initialize(pConfig, player);
        polygonConfig = pConfig as PolygonLevelConfig;
        GenerateBackground();

        // Replaces the player position placed by GenerateBackground with a local offset below the
        // centre, using the adjusted radius.
        PlayerController.Instance.transform.localPosition = new Vector3(0, -radius, 0);
    }

    /// <summary>
    /// Each frame it spins the whole level by rotateSpeed, then moves the player and insect,
    /// updates worms and slides items, in that order.
    /// </summary>
    public override void OnUpdate()
    {
        transform.localRotation *= Quaternion.Euler(0, 0, config.rotateSpeed * Time.deltaTime);

        UpdateMoveAction();

        UpdateWormTimer();

        UpdateElementsMovement();
    }

    /// <summary>
    /// Hides every side, middleBg included, after the base explosion.
    /// </summary>
    public override void DoGameOverExplode()
    {
        base.DoGameOverExplode();
        foreach (var bg in backgroundList)
        {
            bg.SetActive(false);
        }
    }


    /// <summary>
    /// Evaluates a cubic Bézier in Horner form, per axis in double precision, with end points P0
    /// and P1 and inner control points T0 and T1. f = 0 gives P0 and f = 1 gives P1.
    /// </summary>
    public static Vector3 Bezier(Vector3 T0, Vector3 P0, Vector3 P1, Vector3 T1, float f)
    {
        double A = 3;
        double B = -3;
        double C = 3;
        double D = -6;
        double E = 3;
        double F = -3;
        double G = 3;

        // X 分量
        double fX1 = -P0.x + A * T0.x + B * T1.x + P1.x;
        double fX2 = C * P0.x + D * T0.x + E * T1.x;
        double fX3 = F * P0.x + G * T0.x;
        double fX4 = P0.x;

        // Y 分量
        double fY1 = -P0.y + A * T0.y + B * T1.y + P1.y;
        double fY2 = C * P0.y + D * T0.y + E * T1.y;
        double fY3 = F * P0.y + G * T0.y;
        double fY4 = P0.y;

        // Z 分量
        double fZ1 = -P0.z + A * T0.z + B * T1.z + P1.z;
        double fZ2 = C * P0.z + D * T0.z + E * T1.z;
        double fZ3 = F * P0.z + G * T0.z;
        double fZ4 = P0.z;

        float x = (float)(((fX1 * f + fX2) * f + fX3) * f + fX4);
        float y = (float)(((fY1 * f + fY2) * f + fY3) * f + fY4);
        float z = (float)(((fZ1 * f + fZ2) * f + fZ3) * f + fZ4);


        return new Vector3(x, y, z);
    }

}
