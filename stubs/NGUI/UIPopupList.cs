// Replacement for NGUI's UIPopupList: a list of choices with one chosen; choosing one shows it on its label (textLabel)
// and fires onChange. A touch opens the list beside it ("Drop-down List", a label per item named by its text); touching
// an item chooses it and closes it.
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
	/// <summary>The label that shows the chosen item, if any.</summary>
	public UILabel textLabel;

	[SerializeField] protected string mSelectedItem;
	[NonSerialized] bool mExecuting = false;

	/// <summary>The chosen item. Setting one (even the same again) runs onChange.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			mSelectedItem = value;
			if (mSelectedItem == null) return;
			if (textLabel != null) textLabel.text = mSelectedItem;
			TriggerCallbacks();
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

	/// <summary>The open list of choices; null while it is closed.</summary>
	[NonSerialized] GameObject mChild;

	public bool isOpen { get { return mChild != null; } }

	/// <summary>A touch opens the list, or closes it when it is open.</summary>
	void OnClick()
	{
		if (mChild == null) Show();
		else Close();
	}

	/// <summary>Opens the list beside the popup: a label for each item, which chooses that item when touched.</summary>
	public void Show()
	{
		if (mChild != null || items.Count == 0) return;
		mChild = new GameObject("Drop-down List");
		mChild.layer = gameObject.layer;
		mChild.transform.parent = transform.parent != null ? transform.parent : transform;
		foreach (string item in items)
		{
			GameObject go = new GameObject(item);
			go.layer = mChild.layer;
			go.transform.parent = mChild.transform;
			go.AddComponent<UILabel>().text = item;
			UIEventListener.Get(go).onClick = onItemClick;
		}
	}

	public void Close()
	{
		if (mChild == null) return;
		Destroy(mChild);
		mChild = null;
	}

	void onItemClick(GameObject go)
	{
		value = go.GetComponent<UILabel>().text;
		Close();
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
