// Plain stand-in for Unity's 2D physics: box colliders in the x-y plane, and a raycast that tests them for real.
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		/// <summary>The collider's rectangle in world x-y.</summary>
		internal virtual Rect WorldRect { get { Vector3 p = transform.position; return new Rect(p.x, p.y, 0f, 0f); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 center { get; set; }
		public Vector2 offset { get { return center; } set { center = value; } }
		internal override Rect WorldRect
		{
			get
			{
				// A box rotated about z becomes the axis-aligned rectangle of two transformed
				// corners; Unity tests the rotated box itself.
				Vector3 a = transform.TransformPoint(center - size * 0.5f), b = transform.TransformPoint(center + size * 0.5f);
				return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
			}
		}
	}

	/// <summary>
	/// Unity's RaycastHit2D also has point, normal and distance, and converts to bool; not here.
	/// </summary>
	public struct RaycastHit2D
	{
		public float fraction { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>The nearest 2D collider on the ray; a ray with no direction tests the point it starts at.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D best = default(RaycastHit2D);
			float bestT = float.MaxValue;
			Vector2 d = direction.normalized;
			foreach (GameObject go in Engine.AllObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0))
				foreach (Collider2D c in go.GetComponents<Collider2D>())
				{
					if (!c.enabled) continue;
					Rect r = c.WorldRect;
					if (!Hit(r, origin, d, out float t) || t > distance || t >= bestT) continue;
					bestT = t;
					best = new RaycastHit2D { collider = c, fraction = float.IsInfinity(distance) ? 0f : t / distance};
				}
			return best;
		}

		static bool Hit(Rect r, Vector2 o, Vector2 d, out float t)
		{
			t = 0f;
			if (o.x >= r.xMin && o.x <= r.xMax && o.y >= r.yMin && o.y <= r.yMax) return true;
			if (d.sqrMagnitude == 0f) return false;
			float tMin = 0f, tMax = float.MaxValue;
			for (int i = 0; i < 2; i++)
			{
				float lo = i == 0 ? r.xMin : r.yMin, hi = i == 0 ? r.xMax : r.yMax;
				if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < lo || o[i] > hi) return false; continue; }
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tMin = Mathf.Max(tMin, t1); tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			t = tMin;
			return true;
		}
	}
}
