// Plain stand-in for the touch-gesture library: only the swipe-direction helper the game calls,
// computed for real. The stand-in has no touch input, so no gesture ever starts.
using UnityEngine;

public static class FingerGestures
{
	[System.Flags]
	public enum SwipeDirection
	{
		None = 0,
		Right = 1 << 0,
		Left = 1 << 1,
		Up = 1 << 2,
		Down = 1 << 3,
	}

	/// <summary>Tolerance of the one-argument form: the direction may be about 37 degrees off an axis.</summary>
	const float DefaultTolerance = 0.2f;

	public static SwipeDirection GetSwipeDirection(Vector2 dir)
	{
		return GetSwipeDirection(dir, DefaultTolerance);
	}

	/// <summary>
	/// The axis (right, left, up, down) whose dot product with the normalized direction is at
	/// least 1 - tolerance (the closest one); None if no axis is close enough.
	/// </summary>
	public static SwipeDirection GetSwipeDirection(Vector2 dir, float tolerance)
	{
		if (dir.sqrMagnitude < 1e-12f) return SwipeDirection.None;
		Vector2 d = dir.normalized;
		float min = Mathf.Clamp01(1f - tolerance);
		SwipeDirection best = SwipeDirection.None;
		float bestDot = min;
		Check(Vector2.Dot(d, Vector2.right), SwipeDirection.Right, ref best, ref bestDot);
		Check(Vector2.Dot(d, -Vector2.right), SwipeDirection.Left, ref best, ref bestDot);
		Check(Vector2.Dot(d, Vector2.up), SwipeDirection.Up, ref best, ref bestDot);
		Check(Vector2.Dot(d, -Vector2.up), SwipeDirection.Down, ref best, ref bestDot);
		return best;
	}

	static void Check(float dot, SwipeDirection direction, ref SwipeDirection best, ref float bestDot)
	{
		if (dot >= bestDot)
		{
			best = direction;
			bestDot = dot;
		}
	}
}
