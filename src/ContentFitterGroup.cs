/*
 * Fits a RectTransform to its content like ContentSizeFitter, but when it holds a list of nested
 * fitters of the same type it runs their horizontal and vertical passes first and its own last.
 * SortGroupItems, run from the context menu, fills that list from active descendants, records each
 * one's depth below this object, disables them so the layout system skips them, and sorts them
 * deepest first. OnEnable runs both passes at once and then marks the layout dirty. SetDirty
 * queues a rebuild for each child before this object's own.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Gravity;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class ContentFitterGroup : ContentSizeFitter
{
    [Serializable]
    public class GroupItem
    {
        public ContentFitterGroup childFitter;
        public int level;
    }
    /// <summary>
    /// Null keeps plain ContentSizeFitter behaviour in every pass; SortGroupItems replaces the
    /// whole list.
    /// </summary>
    public List<GroupItem> groupItemsContainer;
    public RectTransform layoutRoot;

    private RectTransform m_targetTransform;

    /// <summary>
    /// Looked up on first use and cached, so ForceRebuild and SetDirty work before any other setup.
    /// </summary>
    public RectTransform targetTransform
    {
        get
        {
            if (m_targetTransform == null)
            {
                m_targetTransform = GetComponent<RectTransform>();
            }
            return m_targetTransform;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SetLayoutHorizontal();
        SetLayoutVertical();
        SetDirty();
    }

    /// <summary>
    /// Children resize first, in list order (deepest first after sorting), so the base pass
    /// measures content that has already settled.
    /// </summary>
    public override void SetLayoutHorizontal()
    {
        if (groupItemsContainer == null)
        {
            base.SetLayoutHorizontal();
            return;
        }

        // UGUI_RESIZE
        for (int i = 0; i < groupItemsContainer.Count; ++i)
        {
            groupItemsContainer[i].childFitter.SetLayoutHorizontal();
        }
        base.SetLayoutHorizontal();
    }
    public override void SetLayoutVertical()
    {
        if (groupItemsContainer == null)
        {
            base.SetLayoutVertical();
            return;
        }

        // UGUI_RESIZE
        for (int i = 0; i < groupItemsContainer.Count; ++i)
        {
            groupItemsContainer[i].childFitter.SetLayoutVertical();
        }
        base.SetLayoutVertical();
    }

    public void ForceRebuild()
    {
        LayoutRebuilder.MarkLayoutForRebuild(targetTransform);
    }

    /// <summary>
    /// This hides the inherited SetDirty; calls made from inside base ContentSizeFitter methods
    /// still reach the base version, not this one.
    /// </summary>
    protected void SetDirty()
    {
        if (!IsActive())
        {
            return;
        }
        // UGUI_RESIZE
        if (groupItemsContainer == null)
        {
            LayoutRebuilder.MarkLayoutForRebuild(targetTransform);
            return;
        }

        for (int i = 0; i < groupItemsContainer.Count; ++i)
        {
            groupItemsContainer[i].childFitter.ForceRebuild();
        }
        LayoutRebuilder.MarkLayoutForRebuild(targetTransform);
    }

    [ContextMenu("SortGroupItems")]
    public void SortGroupItems()
    {
        groupItemsContainer = new List<GroupItem>();
        // GetComponentsInChildren also returns this component and skips inactive GameObjects, so
        // hidden fitters are not grouped.
        var fitters = GetComponentsInChildren<ContentFitterGroup>();
        foreach (var f in fitters)
        {
            if (f == this)
            {
                continue;
            }
            var node = f.transform;
            int level = 0;
            // Level counts the steps above the direct child: a direct child gets 0 and a
            // grandchild's fitter gets 1.
            while (node.parent != transform)
            {
                node = node.parent;
                ++level;
            }
            var item = new GroupItem()
            {
                childFitter = f,
                level = level
            };
            // Disabled behaviours are stripped from automatic layout, so each child is sized only
            // when this group calls it.
            f.enabled = false;
            groupItemsContainer.Add(item);
        }
        // Sorts by level in descending order; List.Sort is unstable, so fitters at the same level
        // have no fixed relative order.
        groupItemsContainer.Sort((lhs, rhs) =>
        {
            if (lhs.level > rhs.level)
            {
                return -1;
            }
            else if (lhs.level < rhs.level)
            {
                return 1;
            }
            return 0;
        });
    }
}
