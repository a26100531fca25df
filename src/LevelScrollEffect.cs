using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Keeps the title bar of the centred list entry fixed while the next or previous title pushes it
/// out.
/// </summary>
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
		scrollrect.onValueChanged.AddListener(new UnityAction<Vector2>(OnScrollValueChanged));
		// Waits one frame so the layout is built before children and positions are read.
		yield return null;
		currentItem = content.GetChild(0).GetComponent<ScrollEffectItem>();
		currentItem.index = 0;
		nextItem = content.GetChild(1).GetComponent<ScrollEffectItem>();
		nextItem.index = 1;
		previousPosition = 1f;
		deltaDownHeight = center.position.y - downMost.position.y;
		deltaUpHeight = topMost.position.y - center.position.y;
		// The current title is moved out of the scrolled content so it stays in place while the
		// list moves.
		currentItem.titleBg.transform.SetParent(scrollrect.transform, true);
		yield break;
	}

	private void OnDestroy()
	{
		// A new delegate for the same method matches the one added in Start, so the listener is
		// removed.
		scrollrect.onValueChanged.RemoveListener(new UnityAction<Vector2>(OnScrollValueChanged));
	}

	private void LateUpdate()
	{
		// markDirty is never cleared, so after the first scroll this runs every frame.
		if (!markDirty)
		{
			return;
		}
		if (!upDirection && previousItem != null)
		{
			float y = previousItem.titleBg.position.y;
			if (y <= topMost.position.y && y > center.position.y)
			{
				// The previous title pushes the current one down, keeping them deltaUpHeight
				// apart.
				currentItem.titleBg.position = new Vector3(0f, -deltaUpHeight, 0f) + previousItem.titleBg.position;
			}
			else if (y <= center.position.y)
			{
				// Once the previous title reaches the centre it takes over: it is pinned, and the
				// old title goes back into its entry.
				previousItem.titleBg.transform.SetParent(scrollrect.transform, true);
				currentItem.ResumePosition();
				nextItem = currentItem;
				currentItem = previousItem;
				int num = currentItem.index - 1;
				Transform child = (num >= 0 && num < content.childCount) ? content.GetChild(num) : null;
				if (child)
				{
					previousItem = child.GetComponent<ScrollEffectItem>();
					previousItem.index = num;
				}
				else
				{
					previousItem = null;
				}
			}
		}
		else if (upDirection && nextItem != null)
		{
			float y2 = nextItem.titleBg.position.y;
			if (y2 >= downMost.position.y && y2 < center.position.y)
			{
				// The next title pushes the current one up, keeping them deltaDownHeight apart.
				currentItem.titleBg.position = new Vector3(0f, deltaDownHeight, 0f) + nextItem.titleBg.position;
			}
			else if (y2 >= center.position.y)
			{
				nextItem.titleBg.transform.SetParent(scrollrect.transform, true);
				currentItem.ResumePosition();
				previousItem = currentItem;
				currentItem = nextItem;
				int num2 = currentItem.index + 1;
				Transform child2 = (num2 >= 0 && num2 < content.childCount) ? content.GetChild(num2) : null;
				if (child2)
				{
					nextItem = child2.GetComponent<ScrollEffectItem>();
					nextItem.index = num2;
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
		// A rising normalized y means the list is scrolling back toward the top.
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
