// Replacement for NGUI's UIScrollView: moves a clipped panel's content (the panel and its clip offset together) under a dragging finger, with momentum, spring back and scroll bars.
using System;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	/// <summary>Content that fits in the view does not move.</summary>
	public bool disableDragIfFits = false;
	public float momentumAmount = 35f;
	public float dampenStrength = 9f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	/// <summary>Called when the player stops dragging the content.</summary>
	[NonSerialized] public OnDragNotification onDragFinished;

	[NonSerialized] protected Vector3 mMomentum = Vector3.zero;
	[NonSerialized] protected Bounds mBounds;
	[NonSerialized] protected bool mCalculatedBounds = false;
	[NonSerialized] bool mMoving = false;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	/// <summary>The bounds of the content (the widgets under this object) in this object's space.</summary>
	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
			}
			return mBounds;
		}
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		set { mMomentum = value; mMoving = mMomentum.sqrMagnitude > 0.0001f; }
	}

	public void InvalidateBounds() { mCalculatedBounds = false; }

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	/// <summary>Moves the content by the offset (in this object's space): the panel moves and its clip region moves back, so the view stays.</summary>
	public virtual void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null)
		{
			Vector2 co = p.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			p.clipOffset = co;
		}
		UpdateScrollbars(false);
	}

	/// <summary>A finger pressed on the view stops it; let go, the content is brought back over the view where it went past an end.</summary>
	public void Press(bool pressed)
	{
		mCalculatedBounds = false;
		if (pressed)
		{
			mMomentum = Vector3.zero;
			mMoving = false;
			DisableSpring();
			return;
		}
		UIPanel p = panel;
		if (restrictWithinPanel && p != null && p.clipping != UIDrawCall.Clipping.None)
			RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
		if (onDragFinished != null) onDragFinished();
	}

	/// <summary>The content follows the finger along the directions the view moves in.</summary>
	public void Drag(Vector2 delta)
	{
		Vector3 offset = movement == Movement.Custom ? new Vector3(delta.x * customMovement.x, delta.y * customMovement.y, 0f)
			: new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
		MoveRelative(offset);
	}

	void OnPress(bool pressed) { Press(pressed); }

	void OnDrag(Vector2 delta) { Drag(delta); }

	/// <summary>Brings the content back over the view when it went past its end: at once, or by a spring. True when it had to move.</summary>
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		UIPanel p = panel;
		if (p == null) return false;
		Bounds b = bounds;
		Vector3 constraint = p.CalculateConstrainOffset(b.min, b.max);
		if (!horizontal) constraint.x = 0f;
		if (!vertical) constraint.y = 0f;
		if (constraint.sqrMagnitude <= 0.1f) return false;
		if (!instant && dragEffect == DragEffect.MomentumAndSpring)
		{
			Vector3 pos = transform.localPosition + constraint;
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			SpringPanel.Begin(p.gameObject, pos, 8f);
		}
		else
		{
			MoveRelative(constraint);
			if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0f;
			if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0f;
		}
		return true;
	}

	/// <summary>
	/// Scrolls to a place given as fractions of the scrollable range: x from 0 (left end) to 1 (right end), y from 0 (top) to 1 (bottom).
	/// updateScrollbars also sets the scroll bars to match.
	/// </summary>
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null) return;
		DisableSpring();
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;

		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = b.min.x + hx, right = b.max.x - hx;
		float bottom = b.min.y + hy, top = b.max.y - hy;
		if (p.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= p.clipSoftness.x;
			right += p.clipSoftness.x;
			bottom -= p.clipSoftness.y;
			top += p.clipSoftness.y;
		}

		// The view's center goes to that fraction of the way between its first and its last place.
		float cx = Mathf.Lerp(left, right, x);
		float cy = Mathf.Lerp(top, bottom, y);
		var move = new Vector3(canMoveHorizontally ? clip.x - cx : 0f, canMoveVertically ? clip.y - cy : 0f, 0f);
		transform.localPosition += move;
		Vector2 co = p.clipOffset;
		p.clipOffset = new Vector2(co.x - move.x, co.y - move.y);
		if (updateScrollbars) UpdateScrollbars(true);
	}

	/// <summary>Scrolls back to where the content starts (its pivot corner).</summary>
	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this)) return;
		mCalculatedBounds = false;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y, false);
		SetDragAmount(pv.x, 1f - pv.y, true);
	}

	/// <summary>Sets the scroll bars to how far the view is along the content.</summary>
	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		UIPanel p = panel;
		if (p == null) return;
		if (recalculateBounds) mCalculatedBounds = false;
		Bounds b = bounds;
		Vector4 clip = p.finalClipRegion;
		if (horizontalScrollBar != null)
			horizontalScrollBar.value = Fraction(b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f, false);
		if (verticalScrollBar != null)
			verticalScrollBar.value = Fraction(b.min.y, b.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f, true);
	}

	/// <summary>How far the view (viewMin..viewMax) is along the content (min..max), from 0 at its start.</summary>
	static float Fraction(float min, float max, float viewMin, float viewMax, bool fromTop)
	{
		float before = viewMin - min, after = max - viewMax;
		float total = before + after;
		if (Mathf.Abs(total) < 0.001f) return 0f;
		float f = Mathf.Clamp01(before / total);
		return fromTop ? 1f - f : f;
	}

	void LateUpdate()
	{
		if (!mMoving) return;
		float delta = Time.unscaledDeltaTime;
		Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, dampenStrength, delta);
		if (!canMoveHorizontally) offset.x = 0f;
		if (!canMoveVertically) offset.y = 0f;
		MoveRelative(offset);
		UIPanel p = panel;
		if (restrictWithinPanel && p != null && p.clipping != UIDrawCall.Clipping.None)
			RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
		if (mMomentum.sqrMagnitude < 0.0001f)
		{
			mMomentum = Vector3.zero;
			mMoving = false;
		}
	}
}
