/*
 * Keeps the title background of the child nearest the centre marker pinned to the scroll view, and
 * hands over to a neighbour's title as it arrives. Start waits a frame, then takes the first two
 * children of content as current and next, measures the gaps between the three marker transforms,
 * and reparents the current title onto the scroll rect. OnScrollValueChanged records the scroll
 * direction. From the first change on, LateUpdate pushes the current title ahead of the
 * approaching neighbour. Once that neighbour's title reaches the centre, it shifts the previous,
 * current and next window by one child index.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelScrollEffect : MonoBehaviour
{
	public ScrollRect scrollrect;

	public Transform content;

	public Transform topMost;

	public Transform center;

	public Transform downMost;

	private Transform previous;

	private Transform current;

	private ScrollEffectItem previousItem;

	private ScrollEffectItem currentItem;

	private ScrollEffectItem nextItem;

	private bool markDirty;

	private float previousPosition;

	private bool upDirection;

	private float deltaDownHeight;

	private float deltaUpHeight;

	private IEnumerator Start()
	{
		scrollrect.onValueChanged.AddListener(OnScrollValueChanged);
		yield return null;
		// content needs at least two children, or GetChild(1) throws.
		currentItem = content.GetChild(0).GetComponent<ScrollEffectItem>();
		currentItem.index = 0;
		nextItem = content.GetChild(1).GetComponent<ScrollEffectItem>();
		nextItem.index = 1;
		// 1 is the top of the normalized range.
		previousPosition = 1f;
		deltaDownHeight = center.position.y - downMost.position.y;
		deltaUpHeight = topMost.position.y - center.position.y;
		currentItem.titleBg.transform.SetParent(scrollrect.transform, true);
	}

	private void OnDestroy()
	{
		scrollrect.onValueChanged.RemoveListener(OnScrollValueChanged);
	}

	private void LateUpdate()
	{
		if (!markDirty)
		{
			return;
		}
		// A larger normalized y sets upDirection false, so this branch watches the previous
		// child's title.
		if (!upDirection && previousItem != null)
		{
			float previousY = previousItem.titleBg.position.y;
			if (previousY <= topMost.position.y && previousY > center.position.y)
			{
				// Holds the current title one upper gap below the incoming title, so it is pushed
				// along in step.
				currentItem.titleBg.position = new Vector3(0f, -deltaUpHeight, 0f) + previousItem.titleBg.position;
			}
			else if (previousY <= center.position.y)
			{
				// The previous title is pinned, the current one goes back via ResumePosition, and
				// the window moves back one index. At index 0 previousItem becomes null and this
				// branch stops.
				previousItem.titleBg.transform.SetParent(scrollrect.transform, true);
				currentItem.ResumePosition();
				nextItem = currentItem;
				currentItem = previousItem;
				int previousIndex = currentItem.index - 1;
				Transform previousChild = (previousIndex >= 0 && previousIndex < content.childCount) ? content.GetChild(previousIndex) : null;
				if (previousChild)
				{
					previousItem = previousChild.GetComponent<ScrollEffectItem>();
					previousItem.index = previousIndex;
				}
				else
				{
					previousItem = null;
				}
			}
		}
		else if (upDirection && nextItem != null)
		{
			float nextY = nextItem.titleBg.position.y;
			if (nextY >= downMost.position.y && nextY < center.position.y)
			{
				// Mirror case: the current title is held one lower gap above the incoming next
				// title.
				currentItem.titleBg.position = new Vector3(0f, deltaDownHeight, 0f) + nextItem.titleBg.position;
			}
			else if (nextY >= center.position.y)
			{
				nextItem.titleBg.transform.SetParent(scrollrect.transform, true);
				currentItem.ResumePosition();
				previousItem = currentItem;
				currentItem = nextItem;
				int nextIndex = currentItem.index + 1;
				// Past the last child, nextItem becomes null and upward handovers end.
				Transform nextChild = (nextIndex >= 0 && nextIndex < content.childCount) ? content.GetChild(nextIndex) : null;
				if (nextChild)
				{
					nextItem = nextChild.GetComponent<ScrollEffectItem>();
					nextItem.index = nextIndex;
				}
				else
				{
					nextItem = null;
				}
			}
		}
	}

	private void OnScrollValueChanged(Vector2 position)
	{
		markDirty = true;
		if (position.y > previousPosition)
		{
			upDirection = false;
		}
		else
		{
			upDirection = true;
		}
		previousPosition = position.y;
	}
}
