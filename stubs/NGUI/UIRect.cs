// Replacement for NGUI's UIRect: the base of widgets and panels, with alpha and the four anchors that tie a side to another object.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>One side's anchor: the side sits at relative (0 = the target's left/bottom, 1 = its right/top) plus absolute pixels.</summary>
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			Set(relative, absolute);
		}
	}

	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	[NonSerialized] bool mAnchorsPending = true;

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	/// <summary>This object's own alpha.</summary>
	public abstract float alpha { get; set; }

	/// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
	public abstract Vector3[] localCorners { get; }

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			Transform t = cachedTransform;
			for (int i = 0; i < c.Length; i++) c[i] = t.TransformPoint(c[i]);
			return c;
		}
	}

	public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(cachedTransform); } }

	public bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}

	/// <summary>Midpoints of the left, top, right and bottom sides, in the space of relativeTo (world space when null).</summary>
	public virtual Vector3[] GetSides(Transform relativeTo)
	{
		Vector3[] c = worldCorners;
		var sides = new Vector3[]
		{
			Vector3.Lerp(c[0], c[1], 0.5f),
			Vector3.Lerp(c[1], c[2], 0.5f),
			Vector3.Lerp(c[2], c[3], 0.5f),
			Vector3.Lerp(c[3], c[0], 0.5f),
		};
		if (relativeTo != null)
			for (int i = 0; i < 4; i++) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		return sides;
	}

	/// <summary>Anchors all four sides to the target's own sides (a null target removes the anchors).</summary>
	public void SetAnchor(Transform t)
	{
		leftAnchor.target = t;
		rightAnchor.target = t;
		bottomAnchor.target = t;
		topAnchor.target = t;
		ResetAnchors();
		UpdateAnchors();
	}

	public void SetAnchor(GameObject go) { SetAnchor(go != null ? go.transform : null); }

	/// <summary>Anchors the sides to the target's matching sides, each moved by the given pixels.</summary>
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
		ResetAnchors();
		UpdateAnchors();
	}

	public void ResetAnchors() { mAnchorsPending = true; }

	/// <summary>Moves and sizes this rectangle to its anchors now.</summary>
	public void UpdateAnchors()
	{
		mAnchorsPending = false;
		if (isAnchored) OnAnchor();
	}

	/// <summary>Applies the anchors: each subclass moves what it owns (a widget its rectangle, a panel its clip region).</summary>
	protected abstract void OnAnchor();

	/// <summary>Where an anchored side lands in the given space; current when the side has no target.</summary>
	protected static float AnchorSide(AnchorPoint ap, bool horizontal, Transform space, float current)
	{
		if (ap.target == null) return current;
		Vector3[] sides;
		UIRect rect = ap.target.GetComponent<UIRect>();
		if (rect != null) sides = rect.GetSides(space);
		else
		{
			Vector3 p = space != null ? space.InverseTransformPoint(ap.target.position) : ap.target.position;
			sides = new[] { p, p, p, p };
		}
		return horizontal
			? Mathf.LerpUnclamped(sides[0].x, sides[2].x, ap.relative) + ap.absolute
			: Mathf.LerpUnclamped(sides[3].y, sides[1].y, ap.relative) + ap.absolute;
	}

	protected virtual void OnEnable() { mAnchorsPending = true; }

	protected virtual void Start()
	{
		if (updateAnchors == AnchorUpdate.OnStart) UpdateAnchors();
	}

	/// <summary>Once a frame: keeps the anchors applied (every frame, or once after enabling).</summary>
	public virtual void Update()
	{
		if (updateAnchors == AnchorUpdate.OnUpdate || (mAnchorsPending && updateAnchors == AnchorUpdate.OnEnable)) UpdateAnchors();
	}
}
