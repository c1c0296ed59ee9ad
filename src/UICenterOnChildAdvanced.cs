using UnityEngine;

/// <summary>
/// This script, when attached to a panel containing a UIDraggablePanel, will automatically
/// center itself on the child that's closest to the center after the dragging stops.
/// You can then use the "centeredObject" to retrieve the object the panel was centered on.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Center On Child Advanced")]
public class UICenterOnChildAdvanced : MonoBehaviour
{
	/// <summary>
	/// Spring strength when interpolating the position of the dragged panel.
	/// </summary>
	public float springStrength = 8f;
	public bool IgnoreDeactiveChild = false;
	public SpringPanel.OnFinished onFinished = null;
	UIScrollView mDrag;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable() { Recenter(); }
	/// <summary>
	/// Only recentres while enabled, because the drag callbacks stay hooked after disabling.
	/// </summary>
	void OnDragFinished() { if (enabled) Recenter(); }

	/// <summary>
	/// Recenter the draggable list on the center-most child.
	/// </summary>

	public void Recenter()
	{
		// The scroll view is found once. Its drag-finished callbacks, and those of both scroll
		// bars, are pointed here so every drag end recentres. Without a scroll view the component
		// disables itself.
		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIScrollView>(gameObject);

			if (mDrag == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
				enabled = false;
				return;
			}
			else
			{
				mDrag.onDragFinished = OnDragFinished;
				if (mDrag.horizontalScrollBar != null) mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;
				if (mDrag.verticalScrollBar != null) mDrag.verticalScrollBar.onDragFinished = OnDragFinished;
			}
		}

		if (mDrag.panel == null) return;

		// Calculate the panel's center in world coordinates
		Vector4 range = mDrag.panel.baseClipRegion;
		Transform pt = mDrag.panel.cachedTransform;
		Vector3 localCenter = pt.localPosition;
		localCenter.x += range.x;
		localCenter.y += range.y;
		Vector3 worldCenter = pt.parent.TransformPoint(localCenter);

		// Offset this value by the momentum
		Vector3 offset = worldCenter - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
		mDrag.currentMomentum = Vector3.zero;

		// Starts at MaxValue so any child beats it. With no eligible child, closest stays null and
		// centeredObject is cleared.
		float min = float.MaxValue;
		Transform closest = null;
		Transform trans = transform;

		// Determine the closest child
		for (int i = 0, imax = trans.childCount; i < imax; ++i)
		{
			Transform t = trans.GetChild(i);
			// Without IgnoreDeactiveChild an inactive child can still be chosen.
			if(IgnoreDeactiveChild && !t.gameObject.activeSelf) continue;
			// Squared distances rank the same as real ones without a square root.
			float sqrDist = Vector3.SqrMagnitude(t.position - offset);

			if (sqrDist < min)
			{
				min = sqrDist;
				closest = t;
			}
		}

		// If a child was found, center on it
		if (closest != null)
		{
			mCenteredObject = closest.gameObject;

			Vector3 localOffset = closest.position;

			// Figure out the difference between the chosen child and the panel's center in local coordinates
			localOffset = pt.InverseTransformPoint(localOffset);
			Vector3 after = pt.InverseTransformPoint(worldCenter);
			Vector3 offset2 = localOffset - after;

			// Offset shouldn't occur if blocked
			if (mDrag.movement == UIScrollView.Movement.Horizontal)
			{
				// Axes the scroll view cannot move along are zeroed so the spring never shifts the
				// panel on them. z is never moved.
				offset2.y = 0f;
				offset2.z = 0f;
			}
			else if (mDrag.movement == UIScrollView.Movement.Vertical)
			{
				offset2.x = 0f;
				offset2.z = 0f;
			}
			else if (mDrag.movement == UIScrollView.Movement.Unrestricted)
			{
				offset2.z = 0f;
			}
			Vector3 v = mDrag.gameObject.transform.localPosition;
			Vector2 method = new Vector2(v.x,v.y);
			v = pt.localPosition - offset2;
			Vector2 range2 = new Vector2(v.x,v.y);
			float distance = (method - range2).magnitude;
			// Within 3 units no spring starts, but onFinished is still called directly so callers
			// always get it.
			if (distance > 3f)
			{
				SpringPanel.Begin(mDrag.gameObject, pt.localPosition - offset2, springStrength).onFinished = onFinished;
			} else {
				if(onFinished != null)  onFinished();
			}
			// Spring the panel to this calculated position
		}
		else mCenteredObject = null;
	}
}
