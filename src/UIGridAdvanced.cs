using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grid-based widget positioner. It's advisable to use this script together with UIDraggablePanel.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Grid Advanced")]
public class UIGridAdvanced : UIGrid
{
	/// <summary>
	/// Negated text comparison orders names Z to A. It compares text, not numbers, so "Item2" comes
	/// before "Item10".
	/// </summary>
	static public int SortByNameReverse (Transform a, Transform b) { return -string.Compare(a.name, b.name); }
	/// <summary>
	/// You can provide a custom sort function for the grid's elements.
	/// </summary>

	protected override void Sort (List<Transform> list)
	{
		list.Sort(SortByNameReverse);
	}
}
