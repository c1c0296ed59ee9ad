// Replacement for NGUI's UIEventListener: receives an object's UI event messages and calls the delegates set on it.
using System;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	[NonSerialized] public VoidDelegate onClick;
	[NonSerialized] public BoolDelegate onPress;
	[NonSerialized] public BoolDelegate onSelect;

	/// <summary>Events come through the object's collider; an object without one takes them, one whose collider is off does not.</summary>
	bool isColliderEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			if (col != null) return col.enabled;
			Collider2D col2 = GetComponent<Collider2D>();
			return col2 == null || col2.enabled;
		}
	}

	void OnClick() { if (isColliderEnabled && onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (isColliderEnabled && onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (isColliderEnabled && onSelect != null) onSelect(gameObject, selected); }

	/// <summary>The object's listener, added when it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
