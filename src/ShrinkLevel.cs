/*
 * Spreads items evenly around a circle sized by how many there are, and shrinks that circle as
 * items are removed. Initialize picks the radius and one uniform element scale from the total item
 * length, places the player at the bottom, then builds the items. OnLevelElementChanged, called
 * after a bomb explodes, recounts the live items and spreads them over a smaller circle. Every
 * item must implement IShrinkElement, because both paths use that cast without a null check.
 */
using UnityEngine;

public class ShrinkLevel : BaseLevel
{
    public float maxRadius;

    /// <summary>
    /// The radius the base class set up, kept as the lower bound the circle never shrinks below.
    /// </summary>
    float startRadius;
    float elementScale;
    const float lineCenterOffset = 0.5f;

    public override void Initialize(LevelConfig pConfig, Transform player)
    {
        base.Initialize(pConfig, player);

        float circumference = 2 * Mathf.PI * maxRadius;
        startRadius = radius;

        int randomCount = 0;
        LevelConfig.PrefabConfig[] selectedConfig;
        GetRandomPrefabConfig(out randomCount, out selectedConfig);
        float generateLength = randomCount * itemWidth;

        // Example: itemWidth 1 and 20 items give a length of 20, which fits inside maxRadius 5
        // (circumference 31.4). The radius becomes 20 / (2π) = 3.18, or startRadius if that is
        // larger.
        if (generateLength < circumference)
        {
            elementScale = 1f;
            radius = generateLength / (2 * Mathf.PI);
            if (radius < startRadius)
            {
                radius = startRadius;
            }
        }
        else
        {
            // Example: 40 items of width 1 against circumference 31.4 give a scale of 0.785, with
            // the radius held at maxRadius.
            elementScale = circumference / generateLength;
            radius = maxRadius;
        }
        PlayerController.Instance.transform.localPosition = new Vector3(0, -radius, 0);

        GenerateItems(randomCount, selectedConfig);
    }

    public void OnLevelElementChanged()
    {
        // The counters are rebuilt from scratch, skipping Empty and Explosion items, so the bomb
        // that just went off is not counted.
        int totalCount = 0;
        totalGoodCount = 0;
        goodItemCount = 0;

        foreach (var item in itemsList)
        {
            if (item.state == LevelItemState.Empty
                || item.state == LevelItemState.Explosion)
            {
                continue;
            }
            if (item.category == LevelItemCategory.Good)
            {
                totalGoodCount++;
                goodItemCount++;
            }
            totalCount++;
        }

        float circumference = 2 * Mathf.PI * radius;
        // One scaled item width is taken off per call. Example: radius 4 and scale 1 give 25.13 -
        // 1 = 24.13, a new radius of 3.84, floored at startRadius.
        float leftCircumference = circumference - itemWidth * elementScale;
        radius = Mathf.Max(leftCircumference * 0.5f / Mathf.PI, startRadius);

        // The spacing uses only the live count, so the remaining items close the gaps left by
        // removed ones.
        float rotateAngle = 360f / totalCount;
        int currentIndex = 0;
        foreach (var item in itemsList)
        {
            if (item.state == LevelItemState.Empty
                || item.state == LevelItemState.Explosion)
            {
                continue;
            }

            item.transform.localRotation = Quaternion.Euler(0, 0, currentIndex * rotateAngle);
            // The item's world up is turned into this level's local space so the offset points out
            // from the centre.
            item.transform.localPosition = transform.InverseTransformDirection(item.transform.up) * radius;

            IShrinkElement shrinkItem = item as IShrinkElement;
            // The line offset is divided by elementScale. Example: radius 5 and scale 0.5 give (5
            // - 0.5) / 0.5 = 9.
            shrinkItem.ApplyLinePosition(new Vector3(0, (radius - lineCenterOffset) / elementScale, 0));

            currentIndex++;
        }

        // The player and the insect root both follow the new radius at the bottom of the circle.
        PlayerController.Instance.transform.localPosition = new Vector3(0, -radius, 0);
        InGameLevelController.Instance.insectRoot.localPosition = new Vector3(0, -radius, 0);
    }

    void GenerateItems(int count, LevelConfig.PrefabConfig[] selectedConfig)
    {
        // Uses the count from GetRandomPrefabConfig, so it must match selectedConfig's length to
        // close the circle evenly.
        float rotateAngle = 360f / count;
        int index = 0;
        foreach (LevelConfig.PrefabConfig config in selectedConfig)
        {
            GameObject itemObj = GameObject.Instantiate(config.prefab);
            itemObj.transform.SetParent(itemHolder);
            itemObj.transform.localRotation = Quaternion.Euler(0, 0, index * rotateAngle);
            // Each item sits radius units out along its own rotated up axis.
            itemObj.transform.localPosition = itemObj.transform.up * radius;
            itemObj.transform.localScale = Vector3.one * elementScale;
            LevelElement itemElement = itemObj.GetComponent<LevelElement>();
            itemElement.owner = this;
            itemsList.Add(itemElement);

            index++;
            totalElementsCount++;
            if (itemElement.category == LevelItemCategory.Good)
            {
                goodItemCount++;
                totalGoodCount++;
            }
            else if (itemElement.category == LevelItemCategory.Bad)
            {
                badItemList.Add(itemElement);
            }

            // Each item gets its line turned on and placed to match its current scale. Items that
            // can resize also get their blast radius scaled.
            IShrinkElement shrinkItem = itemElement as IShrinkElement;
            shrinkItem.ActiveShrinkLine();
            shrinkItem.ApplyLinePosition(new Vector3(0, (radius - lineCenterOffset) / elementScale, 0));
            if (itemElement is IResizableElement)
            {
                (itemElement as IResizableElement).ApplyScale(elementScale);
            }
        }
    }
}
