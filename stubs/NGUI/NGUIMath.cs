// Replacement for NGUI's NGUIMath: the rectangle and spring helpers this replacement's widgets use.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>Where the pivot sits in a rectangle, from (0,0) bottom-left to (1,1) top-right.</summary>
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		float x = pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.BottomLeft ? 0f
			: pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight ? 1f : 0.5f;
		float y = pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight ? 1f
			: pv == UIWidget.Pivot.BottomLeft || pv == UIWidget.Pivot.Bottom || pv == UIWidget.Pivot.BottomRight ? 0f : 0.5f;
		return new Vector2(x, y);
	}

	/// <summary>The bounds of every active widget under root, in the space of relativeTo; empty at its origin when there are none.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform root)
	{
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		if (root == null) return b;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>(false))
		{
			if (!w.enabled) continue;
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 p = relativeTo != null ? relativeTo.InverseTransformPoint(corner) : corner;
				if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}

	/// <summary>The offset that moves a content rectangle so it covers the view area as far as it can:
	/// a content smaller than the area is brought inside it, a larger one is brought over it.</summary>
	public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		return new Vector2(ConstrainAxis(minRect.x, maxRect.x, minArea.x, maxArea.x), ConstrainAxis(minRect.y, maxRect.y, minArea.y, maxArea.y));
	}

	static float ConstrainAxis(float min, float max, float areaMin, float areaMax)
	{
		if (max - min <= areaMax - areaMin)
		{
			if (min < areaMin) return areaMin - min;
			if (max > areaMax) return areaMax - max;
		}
		else
		{
			if (min > areaMin) return areaMin - min;
			if (max < areaMax) return areaMax - max;
		}
		return 0f;
	}

	/// <summary>Moves from toward to by a spring of the given strength over deltaTime seconds.</summary>
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.LerpUnclamped(from, to, SpringFactor(strength, deltaTime));
	}

	static float SpringFactor(float strength, float deltaTime)
	{
		if (deltaTime <= 0f) return 0f;
		return 1f - Mathf.Exp(-Mathf.Max(strength, 0f) * deltaTime);
	}

	/// <summary>Lets momentum fade with the given strength; returns the distance it carries over deltaTime.</summary>
	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		Vector3 offset = velocity * deltaTime;
		velocity *= Mathf.Exp(-Mathf.Max(strength, 0f) * deltaTime);
		return offset;
	}
}
