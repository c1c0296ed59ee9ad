// Replacement for NGUI's UIWidget: a rectangle of the UI with color, alpha, depth, size, pivot and anchors; it draws nothing.
using System;
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	/// <summary>Keeps a box collider on the object the size of the widget.</summary>
	public bool autoResizeBoxCollider = false;
	/// <summary>The part of the rectangle that is drawn: x0, y0, x1, y1 from 0 to 1.</summary>
	public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } }
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } }
	}

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	/// <summary>Changing the pivot keeps the rectangle where it is on screen and moves the object instead.</summary>
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector3 before = worldCorners[0];
			mPivot = value;
			Vector3 after = worldCorners[0];
			Transform t = cachedTransform;
			t.position += before - after;
			MarkAsChanged();
		}
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	/// <summary>The panel this widget belongs to: the nearest one above it.</summary>
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(cachedTransform); } }

	public override Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	/// <summary>The drawn area in local space: x0, y0, x1, y1, the rectangle cut down to its draw region.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			return new Vector4(
				x0 + drawRegion.x * mWidth, y0 + drawRegion.y * mHeight,
				x0 + drawRegion.z * mWidth, y0 + drawRegion.w * mHeight);
		}
	}

	public void SetDimensions(int w, int h)
	{
		w = Mathf.Max(w, minWidth);
		h = Mathf.Max(h, minHeight);
		if (mWidth == w && mHeight == h) return;
		mWidth = w;
		mHeight = h;
		MarkAsChanged();
		if (autoResizeBoxCollider) ResizeCollider();
	}

	/// <summary>Records that the widget changed, so its panel brings it up to date.</summary>
	public virtual void MarkAsChanged()
	{
		UIPanel p = panel;
		if (p != null) p.SetDirty();
	}

	internal void ClearChanged() { }

	/// <summary>Sizes the object's box collider to the widget's rectangle.</summary>
	public void ResizeCollider()
	{
		Vector3[] c = localCorners;
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null)
		{
			box.center = Vector3.Lerp(c[0], c[2], 0.5f);
			box.size = new Vector3(c[2].x - c[0].x, c[2].y - c[0].y, box.size.z);
			return;
		}
		BoxCollider2D box2 = GetComponent<BoxCollider2D>();
		if (box2 != null)
		{
			box2.offset = Vector3.Lerp(c[0], c[2], 0.5f);
			box2.size = new Vector2(c[2].x - c[0].x, c[2].y - c[0].y);
		}
	}

	/// <summary>Snaps the widget to whole pixels and, for even sizes, keeps its center on a pixel edge.</summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		t.localPosition = pos;
		Vector3 ls = t.localScale;
		t.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}

	protected override void OnAnchor()
	{
		Transform t = cachedTransform;
		Transform space = t.parent;
		Vector3 pos = t.localPosition;
		Vector3 scale = t.localScale;
		Vector3[] c = localCorners;
		float left = pos.x + c[0].x * scale.x, right = pos.x + c[2].x * scale.x;
		float bottom = pos.y + c[0].y * scale.y, top = pos.y + c[1].y * scale.y;

		left = AnchorSide(leftAnchor, true, space, left);
		right = AnchorSide(rightAnchor, true, space, right);
		bottom = AnchorSide(bottomAnchor, false, space, bottom);
		top = AnchorSide(topAnchor, false, space, top);

		Vector2 po = pivotOffset;
		var newPos = new Vector3(Mathf.LerpUnclamped(left, right, po.x), Mathf.LerpUnclamped(bottom, top, po.y), pos.z);
		if (newPos != pos) t.localPosition = newPos;
		int w = scale.x != 0f ? Mathf.RoundToInt((right - left) / scale.x) : mWidth;
		int h = scale.y != 0f ? Mathf.RoundToInt((top - bottom) / scale.y) : mHeight;
		SetDimensions(w, h);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		MarkAsChanged();
	}

	protected virtual void OnDisable() { MarkAsChanged(); }
}
