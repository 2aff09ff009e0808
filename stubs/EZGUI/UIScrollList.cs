// Stand-in for EZ GUI's UIScrollList: a vertical list that keeps its items in order, stacks them
// top down under itself and scrolls them by a position from 0 (top) to 1 (end).
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	public float itemSpacing = 0f;
	public Vector2 viewableArea;

	List<UIListItemContainer> items = new List<UIListItemContainer>();
	float scrollPos;
	float contentExtents;

	// Length of all items with their spacing.
	public float ContentExtents
	{
		get { return contentExtents; }
	}

	public float ScrollPosition
	{
		get { return scrollPos; }
		set { ScrollListTo(value); }
	}

	public void AddItem(UIListItemContainer item)
	{
		item.transform.parent = transform;
		items.Add(item);
		RepositionItems();
	}

	public void ClearList(bool destroy)
	{
		foreach (UIListItemContainer item in items)
		{
			if (destroy)
				Destroy(item.gameObject);
			else
				item.transform.parent = null;
		}
		items.Clear();
		scrollPos = 0f;
		RepositionItems();
	}

	public void RepositionItems()
	{
		contentExtents = 0f;
		for (int i = 0; i < items.Count; i++)
			contentExtents += items[i].ItemHeight + (i > 0 ? itemSpacing : 0f);
		PlaceItems();
	}

	public void ScrollListTo(float pos)
	{
		scrollPos = Mathf.Clamp01(pos);
		PlaceItems();
	}

	// Brings the item to the top of the view; the toolkit's scroll animation is not played, any
	// scrollTime scrolls at once.
	public void ScrollToItem(int index, float scrollTime)
	{
		if (index < 0 || index >= items.Count)
			return;
		float offset = 0f;
		for (int i = 0; i < index; i++)
			offset += items[i].ItemHeight + itemSpacing;
		float play = AmountOfPlay();
		ScrollListTo(play > 0f ? offset / play : 0f);
	}

	// How far the content reaches past the view.
	float AmountOfPlay()
	{
		return Mathf.Max(0f, contentExtents - viewableArea.y);
	}

	void PlaceItems()
	{
		float y = scrollPos * AmountOfPlay();
		foreach (UIListItemContainer item in items)
		{
			float h = item.ItemHeight;
			item.transform.localPosition = new Vector3(0f, y - h * 0.5f, 0f);
			y -= h + itemSpacing;
		}
	}
}
