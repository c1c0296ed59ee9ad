// Replacement for NGUI's UIPopupList: a list of choices with one chosen; choosing one fires onChange. It opens no list of its own.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
	/// <summary>The list whose onChange list is running; null otherwise.</summary>
	public static UIPopupList current;

	/// <summary>The choices, as shown.</summary>
	public List<string> items = new List<string>();
	/// <summary>The data of each choice, by index.</summary>
	public List<object> itemData = new List<object>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mSelectedItem;
	[NonSerialized] bool mExecuting = false;

	/// <summary>The chosen item. Setting one (even the same again) runs onChange.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			mSelectedItem = value;
			if (mSelectedItem != null) TriggerCallbacks();
		}
	}

	/// <summary>The data of the chosen item; null when it has none.</summary>
	public object data
	{
		get
		{
			int index = items.IndexOf(mSelectedItem);
			return index >= 0 && index < itemData.Count ? itemData[index] : null;
		}
	}

	public void Clear()
	{
		items.Clear();
		itemData.Clear();
	}

	public void AddItem(string text, object data)
	{
		items.Add(text);
		itemData.Add(data);
	}

	protected void TriggerCallbacks()
	{
		if (mExecuting) return;
		mExecuting = true;
		UIPopupList before = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally
		{
			current = before;
			mExecuting = false;
		}
	}

	/// <summary>At start the list shows its first item when none is chosen, and announces the choice.</summary>
	protected virtual void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem))
		{
			if (items.Count > 0) value = items[0];
		}
		else value = mSelectedItem;
	}
}
