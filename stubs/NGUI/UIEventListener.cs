// Replacement for NGUI's UIEventListener: receives an object's UI event messages and calls the delegates set on it.
using System;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void FloatDelegate(GameObject go, float delta);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);

	/// <summary>Any value the caller wants to keep with the listener.</summary>
	public object parameter;

	[NonSerialized] public VoidDelegate onSubmit;
	[NonSerialized] public VoidDelegate onClick;
	[NonSerialized] public VoidDelegate onDoubleClick;
	[NonSerialized] public BoolDelegate onHover;
	[NonSerialized] public BoolDelegate onPress;
	[NonSerialized] public BoolDelegate onSelect;
	[NonSerialized] public FloatDelegate onScroll;
	[NonSerialized] public VoidDelegate onDragStart;
	[NonSerialized] public VectorDelegate onDrag;
	[NonSerialized] public VoidDelegate onDragOver;
	[NonSerialized] public VoidDelegate onDragOut;
	[NonSerialized] public VoidDelegate onDragEnd;
	[NonSerialized] public ObjectDelegate onDrop;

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

	void OnSubmit() { if (isColliderEnabled && onSubmit != null) onSubmit(gameObject); }
	void OnClick() { if (isColliderEnabled && onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (isColliderEnabled && onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover(bool isOver) { if (isColliderEnabled && onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (isColliderEnabled && onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (isColliderEnabled && onSelect != null) onSelect(gameObject, selected); }
	void OnScroll(float delta) { if (isColliderEnabled && onScroll != null) onScroll(gameObject, delta); }
	void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDragOver() { if (isColliderEnabled && onDragOver != null) onDragOver(gameObject); }
	void OnDragOut() { if (isColliderEnabled && onDragOut != null) onDragOut(gameObject); }
	void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
	void OnDrop(GameObject go) { if (isColliderEnabled && onDrop != null) onDrop(gameObject, go); }

	/// <summary>The object's listener, added when it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
