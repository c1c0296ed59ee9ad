// Replacement for NGUI's UIGrid: places its children in cells of a grid, in rows or columns, when repositioned.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	/// <summary>Which corner (or side, or center) of the grid sits at this object's position.</summary>
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	/// <summary>Cells in a row (or column) before the next one starts; 0 for one line.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Inactive children take no cell.</summary>
	public bool hideInactive = false;

	public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name, StringComparison.Ordinal); }
	public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

	/// <summary>The children to place, in their order (inactive ones left out when hideInactive).</summary>
	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		if (sorting != Sorting.None && arrangement != Arrangement.CellSnap)
		{
			if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
			else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
			else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
			else Sort(list);
		}
		return list;
	}

	/// <summary>The order of a Custom sorting, for subclasses.</summary>
	protected virtual void Sort(List<Transform> list) { }

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void Update()
	{
		Reposition();
		enabled = false;
	}

	/// <summary>Places the children now.</summary>
	public virtual void Reposition()
	{
		ResetPosition(GetChildList());
	}

	protected virtual void ResetPosition(List<Transform> list)
	{
		if (arrangement == Arrangement.CellSnap)
		{
			foreach (Transform child in list)
			{
				Vector3 pos = child.localPosition;
				if (cellWidth > 0f) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0f) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
				child.localPosition = pos;
			}
			return;
		}

		int count = list.Count;
		int perLine = maxPerLine > 0 ? maxPerLine : Math.Max(count, 1);
		int lines = count == 0 ? 0 : (count + perLine - 1) / perLine;
		int cols = arrangement == Arrangement.Horizontal ? Math.Min(count, perLine) : lines;
		int rows = arrangement == Arrangement.Horizontal ? lines : Math.Min(count, perLine);

		// The grid runs right and down from the top-left cell; the pivot moves it so that corner sits at this object.
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float shiftX = -po.x * Math.Max(cols - 1, 0) * cellWidth;
		float shiftY = (1f - po.y) * Math.Max(rows - 1, 0) * cellHeight;

		for (int i = 0; i < count; i++)
		{
			int col = arrangement == Arrangement.Horizontal ? i % perLine : i / perLine;
			int row = arrangement == Arrangement.Horizontal ? i / perLine : i % perLine;
			Transform child = list[i];
			child.localPosition = new Vector3(col * cellWidth + shiftX, -row * cellHeight + shiftY, child.localPosition.z);
		}
	}
}
