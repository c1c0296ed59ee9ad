// Replacement for NGUI's UIPanel: a group of widgets with its own alpha, depth and clip region; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	/// <summary>Every enabled panel, lowest depth first.</summary>
	public static List<UIPanel> list = new List<UIPanel>();

	[SerializeField] float mAlpha = 1f;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] int mDepth = 0;

	/// <summary>Called when the clip offset moves (as a scroll view scrolls).</summary>
	[NonSerialized] public OnClippingMoved onClipMove;

	[NonSerialized] readonly List<UIWidget> mWidgets = new List<UIWidget>();
	[NonSerialized] bool mDirty = true;

	public override float alpha
	{
		get { return mAlpha; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mAlpha != val) { mAlpha = val; SetDirty(); }
		}
	}

	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth == value) return;
			mDepth = value;
			SortList();
			SetDirty();
		}
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { if (mClipping != value) { mClipping = value; SetDirty(); } }
	}

	/// <summary>The clip region as set: center x, y and size w, h in the panel's space.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set
		{
			if (mClipRange == value) return;
			mClipRange = value;
			SetDirty();
		}
	}

	/// <summary>Moves the clip region; scrolling moves the panel and this the other way, so the region stays put on screen.</summary>
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (Mathf.Abs(mClipOffset.x - value.x) <= 0.001f && Mathf.Abs(mClipOffset.y - value.y) <= 0.001f) return;
			mClipOffset = value;
			SetDirty();
			onClipMove?.Invoke(this);
		}
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { if (mClipSoftness != value) { mClipSoftness = value; SetDirty(); } }
	}

	/// <summary>The region that shows: the clip region moved by the offset, or the whole view when the panel does not clip.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping == UIDrawCall.Clipping.None)
			{
				Vector2 size = GetViewSize();
				return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
			}
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	/// <summary>The size of the view: the clip region's size, or the screen's in the UI's pixels.</summary>
	public Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		UIRoot r = root;
		float adjust = r != null ? r.pixelSizeAdjustment : 1f;
		return new Vector2(Screen.width * adjust, Screen.height * adjust);
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f, y0 = cr.y - cr.w * 0.5f;
			float x1 = x0 + cr.z, y1 = y0 + cr.w;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	/// <summary>Marks the panel as needing a refresh.</summary>
	public void SetDirty() { mDirty = true; }

	/// <summary>Brings the panel up to date at once: gathers its widgets again, in drawing (depth) order, and marks them up to date.</summary>
	public void Refresh()
	{
		mDirty = false;
		mWidgets.Clear();
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			if (w.panel == this) mWidgets.Add(w);
		mWidgets.Sort((a, b) => a.depth.CompareTo(b.depth));
		foreach (UIWidget w in mWidgets) w.ClearChanged();
	}

	/// <summary>The offset that keeps content (given by its min and max in the panel's space) over the region that shows.</summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		if (mClipping == UIDrawCall.Clipping.SoftClip)
		{
			hx -= mClipSoftness.x;
			hy -= mClipSoftness.y;
		}
		return NGUIMath.ConstrainRect(min, max, new Vector2(cr.x - hx, cr.y - hy), new Vector2(cr.x + hx, cr.y + hy));
	}

	protected override void OnAnchor()
	{
		if (mClipping == UIDrawCall.Clipping.None) return;
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		float cx = pos.x + mClipOffset.x + mClipRange.x, cy = pos.y + mClipOffset.y + mClipRange.y;
		float left = cx - mClipRange.z * 0.5f, right = cx + mClipRange.z * 0.5f;
		float bottom = cy - mClipRange.w * 0.5f, top = cy + mClipRange.w * 0.5f;

		left = AnchorSide(leftAnchor, true, t.parent, left);
		right = AnchorSide(rightAnchor, true, t.parent, right);
		bottom = AnchorSide(bottomAnchor, false, t.parent, bottom);
		top = AnchorSide(topAnchor, false, t.parent, top);

		baseClipRegion = new Vector4(
			(left + right) * 0.5f - pos.x - mClipOffset.x, (bottom + top) * 0.5f - pos.y - mClipOffset.y,
			right - left, top - bottom);
	}

	static void SortList() { list.Sort((a, b) => a.mDepth.CompareTo(b.mDepth)); }

	protected override void OnEnable()
	{
		base.OnEnable();
		if (!list.Contains(this)) list.Add(this);
		SortList();
		SetDirty();
	}

	void OnDisable() { list.Remove(this); }

	/// <summary>At the end of a frame in which something changed, the panel brings itself up to date.</summary>
	void LateUpdate() { if (mDirty) Refresh(); }
}
