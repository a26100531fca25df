/*
 * Lays out a single-ring level. After the base setup it shuffles the configured elements into
 * slots, shrinks them uniformly when their combined width exceeds the circumference at maxRadius,
 * and spawns one element per slot at equal angles under itemHolder. The player and the insect root
 * are then moved to the bottom of the ring at radius.
 */
using UnityEngine;

public class CircleLevel : BaseLevel
{
    // Circle only
    public float elementOffset;
    /// <summary>
    /// Used only for the circumference that decides elementScale; placement uses radius plus
    /// elementOffset.
    /// </summary>
    public float maxRadius;     // Layer radius

    float elementScale;

    // Use this for initialization
    public override void Initialize(LevelConfig pConfig, Transform player)
    {
        base.Initialize(pConfig, player);

        float outerLayer = Mathf.PI * 2 * maxRadius;

        int count;
        LevelConfig.PrefabConfig[] selectedConfig;
        GetRandomPrefabConfig(out count, out selectedConfig);

        float totalWidth = count * itemWidth;

        // For example, 20 items of width 1 on maxRadius 2: the circumference of 12.57 is below 20,
        // so elementScale is 12.57 / 20 ≈ 0.63.
        if (totalWidth < outerLayer)
        {
            elementScale = 1;
        }
        else
        {
            elementScale = outerLayer / totalWidth;
        }

        GenerateItems(count, selectedConfig);

        // The player's offset is multiplied by the level's world scale; the insect root's offset
        // is not.
        PlayerController.Instance.transform.localPosition = new Vector3(0, -radius * transform.lossyScale.x, 0);
        InGameLevelController.Instance.insectRoot.localPosition = new Vector3(0, -radius, 0);
    }

    /**
     * Generate Items!!!
     */
    void GenerateItems(int count, LevelConfig.PrefabConfig[] selectedConfig)
    {
        // Slot i sits at i × 360 / count degrees, so 8 slots are 45 degrees apart. An empty
        // selectedConfig spawns nothing.
        float elementPerAngle = 360.0f / count;     // Generate For items.
        int elementsIndex = 0;
        foreach (var item in selectedConfig)
        {
            // Create elements now.
            GameObject go = Instantiate(item.prefab);
            go.transform.SetParent(itemHolder);
            go.transform.localRotation = Quaternion.Euler(0, 0, elementsIndex * elementPerAngle);
            go.transform.localPosition = go.transform.up * (this.radius + this.elementOffset);
            Vector3 scale = Vector3.one * item.randomScale * elementScale;
            go.transform.localScale = scale;
            LevelElement le = go.GetComponent<LevelElement>();
            le.owner = this;
            // Cancels the item's vertical scale on its render root; a y scale of 0.8 sets the
            // render root's y to 1.25.
            if(le.overrideYScale)
            {
                scale = Vector3.one;
                scale.y = 1.0f / go.transform.localScale.y;
                le.renderRoot.transform.localScale = scale;
            }
            itemsList.Add(le);

            elementsIndex++;

            ++totalElementsCount;
            if (le.category == LevelItemCategory.Good)
            {
                ++goodItemCount;
                ++totalGoodCount;
            }
            else if(le.category == LevelItemCategory.Bad)
            {
                badItemList.Add(le);
            }

            if (le is IResizableElement) {
                (le as IResizableElement).ApplyScale(elementScale);
            }
        }
    }
}
