// Plain stand-in for Unity's physics: colliders are simple shapes (boxes, spheres, capsules as
// boxes), queries (Raycast, OverlapSphere) test them for real, a step each frame moves rigidbodies
// (a floor at the height a body was placed at; a character stands on a scene's static ground
// collider under it) and sends the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public struct LayerMask
	{
		// The layers of the game's project: Unity's built-in ones and the ones the scripts name.
		static readonly string[] names = new string[32];
		static LayerMask()
		{
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
			string[] user = { "Player", "PlayerUI", "Monster", "Boss", "Pet", "NPCPicking", "NonPicking", "DamageFont", "All Camera View" };
			for (int i = 0; i < user.Length; i++) names[8 + i] = user[i];
		}

		int mMask;
		public int value { get { return mMask; } set { mMask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.mMask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { mMask = intVal }; }

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	public struct Ray
	{
		Vector3 mOrigin, mDirection;
		public Ray(Vector3 origin, Vector3 direction) { mOrigin = origin; mDirection = direction.normalized; }
		public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
		public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }
		public Vector3 GetPoint(float distance) { return mOrigin + mDirection * distance; }
		public override string ToString() { return "Origin: " + mOrigin + ", Dir: " + mDirection; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	public class Collision
	{
		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		/// <summary>The world box around the collider.</summary>
		public Bounds bounds { get { Shape(out Vector3 c, out Vector3 e, out _); return new Bounds(c, e * 2f); } }

		/// <summary>The collider in world space: centre, half extents of its box, and the radius when it is a sphere (else 0).</summary>
		internal virtual void Shape(out Vector3 center, out Vector3 extents, out float sphereRadius)
		{
			center = transform.position; extents = Vector3.zero; sphereRadius = 0f;
		}

		/// <summary>
		/// Only the axis-aligned world box around a rotated box is kept, so queries treat it as
		/// larger than Unity's oriented box. For example, a 2×1×1 box turned 45° about y gets x and
		/// z half extents of about 1.06 (0.707 + 0.354).
		/// </summary>
		protected void BoxShape(Vector3 localCenter, Vector3 localSize, out Vector3 center, out Vector3 extents)
		{
			center = transform.TransformPoint(localCenter);
			Vector3 s = transform.lossyScale;
			Vector3 half = new Vector3(Mathf.Abs(localSize.x * s.x), Mathf.Abs(localSize.y * s.y), Mathf.Abs(localSize.z * s.z)) * 0.5f;
			Quaternion r = transform.rotation;
			Vector3 ax = r * new Vector3(half.x, 0f, 0f), ay = r * new Vector3(0f, half.y, 0f), az = r * new Vector3(0f, 0f, half.z);
			extents = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
		}
		protected float MaxScale { get { Vector3 s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }

		internal bool Live { get { return enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; } }

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return Vector3.Max(b.min, Vector3.Min(b.max, position));
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			// A ray that starts inside a shape hits it at distance 0, whereas Unity's raycasts do
			// not report a collider that contains the origin.
			if (!PhysicsWorld.RayTest(this, ray, out float d, out Vector3 normal) || d > maxDistance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = this };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override void Shape(out Vector3 c, out Vector3 e, out float r) { BoxShape(center, size, out c, out e); r = 0f; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override void Shape(out Vector3 c, out Vector3 e, out float r)
		{
			c = transform.TransformPoint(center); r = radius * MaxScale; e = new Vector3(r, r, r);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		/// <summary>The axis the capsule lies along: 0 x, 1 y, 2 z.</summary>
		public int direction { get; set; } = 1;
		/// <summary>
		/// With the defaults (radius 0.5, height 2, direction 1), this is a 1×2×1 box, so its
		/// corners touch things that Unity's rounded capsule ends would miss.
		/// </summary>
		internal override void Shape(out Vector3 c, out Vector3 e, out float r)
		{
			Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
			size[direction] = Mathf.Max(height, radius * 2f);
			BoxShape(center, size, out c, out e); r = 0f;
		}
	}

	public class Rigidbody : Component
	{
		internal float floorY;
		internal Vector3 lastPosition;
		internal bool placed, grounded;

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// Velocity changes at once, using Time.fixedDeltaTime, whereas Unity applies a force
		/// during the next physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += Change(force, mode); }
		/// <summary>
		/// Angular velocity is only stored: Move in this file never rotates a body, unlike Unity.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += Change(torque, mode); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode = ForceMode.Force)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 dir = transform.position - from;
			float distance = dir.magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce((distance > 0f ? dir / distance : Vector3.up) * explosionForce * falloff, mode);
		}
		public void MovePosition(Vector3 position) { transform.position = position; }

		Vector3 Change(Vector3 v, ForceMode mode)
		{
			float m = Mathf.Max(mass, 1e-4f);
			switch (mode)
			{
				case ForceMode.Force: return v * Time.fixedDeltaTime / m;
				case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
				case ForceMode.Impulse: return v / m;
				default: return v;
			}
		}
	}

	public class CharacterController : Collider
	{
		float floorY;
		Vector3 lastPosition;
		bool placed;

		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }
		public bool isGrounded { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		/// <summary>The speed of the last Move.</summary>
		public Vector3 velocity { get; private set; }

		internal override void Shape(out Vector3 c, out Vector3 e, out float r)
		{
			BoxShape(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f), out c, out e); r = 0f;
		}

		/// <summary>Moves the transform by the motion; the floor is the ground under where the character was last placed (a scene's static collider), else that height.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 pos = transform.position;
			if (!placed || pos != lastPosition) { floorY = PhysicsWorld.Floor(pos); placed = true; }
			Vector3 next = pos + motion;
			CollisionFlags flags = CollisionFlags.None;
			// Only the floor stops motion, so Below is the only flag ever set. Walls and ceilings
			// never block the move, unlike Unity's controller.
			if (next.y <= floorY) { next.y = floorY; flags |= CollisionFlags.Below; }
			if (enabled) transform.position = next;
			lastPosition = transform.position;
			velocity = Time.deltaTime > 0f ? (lastPosition - pos) / Time.deltaTime : Vector3.zero;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			collisionFlags = flags;
			return flags;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}
		/// <summary>Every collider on the ray within the distance, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in PhysicsWorld.Colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit hit, distance)) hits.Add(hit);
			// Results are sorted nearest first, whereas Unity leaves the order of RaycastAll
			// results undefined.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		/// <summary>Every collider touching the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return PhysicsWorld.Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && PhysicsWorld.SphereTouches(c, position, radius)).ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null) return;
			var key = PhysicsWorld.Pair(collider1, collider2);
			if (ignore) PhysicsWorld.ignoredPairs.Add(key); else PhysicsWorld.ignoredPairs.Remove(key);
		}
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (layer1 < 0 || layer2 < 0 || layer1 > 31 || layer2 > 31) return;
			PhysicsWorld.layerIgnored[layer1, layer2] = PhysicsWorld.layerIgnored[layer2, layer1] = ignore;
		}
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>The stand-in's physics: shape tests, and the step that moves bodies and sends trigger and collision messages.</summary>
	internal static class PhysicsWorld
	{
		internal static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();
		internal static readonly bool[,] layerIgnored = new bool[32, 32];
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static (int, int) Pair(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x, y) : (y, x);
		}

		internal static IEnumerable<Collider> Colliders()
		{
			return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToArray();
		}

		/// <summary>The top of the highest static solid collider (no body, not a trigger) under the point, at most at its height; else the point's height.</summary>
		internal static float Floor(Vector3 p)
		{
			float floor = float.NegativeInfinity;
			foreach (Collider c in Colliders())
			{
				if (c.isTrigger || c is CharacterController || c.attachedRigidbody != null) continue;
				Bounds b = c.bounds;
				if (p.x < b.min.x || p.x > b.max.x || p.z < b.min.z || p.z > b.max.z || b.max.y > p.y + 0.01f) continue;
				floor = Mathf.Max(floor, b.max.y);
			}
			return float.IsNegativeInfinity(floor) ? p.y : floor;
		}

		internal static bool SphereTouches(Collider c, Vector3 p, float radius)
		{
			c.Shape(out Vector3 center, out Vector3 e, out float r);
			if (r > 0f) return (center - p).sqrMagnitude <= (r + radius) * (r + radius);
			Vector3 closest = Vector3.Max(center - e, Vector3.Min(center + e, p));
			return (closest - p).sqrMagnitude <= radius * radius;
		}

		static bool Overlap(Collider a, Collider b)
		{
			a.Shape(out Vector3 ca, out Vector3 ea, out float ra);
			b.Shape(out Vector3 cb, out Vector3 eb, out float rb);
			if (ra > 0f && rb > 0f) return (ca - cb).sqrMagnitude <= (ra + rb) * (ra + rb);
			if (ra > 0f) return SphereTouches(b, ca, ra);
			if (rb > 0f) return SphereTouches(a, cb, rb);
			return new Bounds(ca, ea * 2f).Intersects(new Bounds(cb, eb * 2f));
		}

		internal static bool RayTest(Collider c, Ray ray, out float distance, out Vector3 normal)
		{
			c.Shape(out Vector3 center, out Vector3 e, out float r);
			Vector3 o = ray.origin, d = ray.direction;
			distance = 0f; normal = -d;
			if (r > 0f)
			{
				Vector3 m = o - center;
				float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r;
				if (cc > 0f && b > 0f) return false;
				float disc = b * b - cc;
				if (disc < 0f) return false;
				distance = Mathf.Max(0f, -b - Mathf.Sqrt(disc));
				normal = (ray.GetPoint(distance) - center).normalized;
				return true;
			}
			float tMin = 0f, tMax = float.MaxValue;
			int axis = -1; float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float lo = center[i] - e[i], hi = center[i] + e[i];
				if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < lo || o[i] > hi) return false; continue; }
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; s = 1f; }
				if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			distance = tMin;
			if (axis >= 0) { normal = Vector3.zero; Vector3 n = Vector3.zero; n[axis] = sign; normal = n; }
			return true;
		}

		static bool Ignored(Collider a, Collider b)
		{
			return layerIgnored[a.gameObject.layer & 31, b.gameObject.layer & 31] || ignoredPairs.Contains(Pair(a, b));
		}

		/// <summary>One physics step: bodies move, then trigger and collision messages go out for pairs that began, went on or ended touching.</summary>
		internal static void Step()
		{
			// Bodies move once per frame by the frame's deltaTime, not on Unity's fixed timestep,
			// so a long frame moves them farther in one jump.
			float dt = Time.deltaTime;
			var events = new List<(Collider, Collider, bool trigger, int phase, Vector3 rel)>();
			foreach (GameObject go in Engine.AllObjects().Where(g => g.activeInHierarchy).ToArray())
				foreach (Rigidbody rb in go.components.OfType<Rigidbody>().ToArray())
					if (!rb.destroyed) Move(rb, dt, events);

			Collider[] all = Colliders().ToArray();
			Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
			bool[] hasBody = all.Select((c, i) => c is CharacterController || bodies[i] != null).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					if (!hasBody[i] && !hasBody[j]) continue;
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject) continue;
					if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !(IsDynamic(bodies[i]) || IsDynamic(bodies[j]))) continue;
					if (Ignored(a, b) || !Overlap(a, b)) continue;
					now.Add((a, b));
				}
			foreach (var p in now) events.Add((p.Item1, p.Item2, p.Item1.isTrigger || p.Item2.isTrigger, touching.Contains(p) ? 1 : 0, Vector3.zero));
			foreach (var p in touching) if (!now.Contains(p) && Object.Alive(p.Item1) && Object.Alive(p.Item2)) events.Add((p.Item1, p.Item2, p.Item1.isTrigger || p.Item2.isTrigger, 2, Vector3.zero));
			touching = now;

			foreach (var ev in events)
			{
				string[] names = ev.trigger ? new[] { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" } : new[] { "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" };
				string message = names[ev.Item4];
				Collider a = ev.Item1, b = ev.Item2;
				// A landing on the floor has no other collider, so only the body's own object gets
				// OnCollisionEnter, with an empty contacts array. Unity's Collision also names the
				// collider and the relative velocity.
				if (b == null) { Send(a, message, new Collision { }); continue; }
				if (ev.trigger) { Send(a, message, b); Send(b, message, a); }
				else
				{
					// One contact, the closest point of the other collider's world box to this
					// object's position, stands in for the contact points Unity computes.
					Send(a, message, new Collision { contacts = new[] { new ContactPoint { point = b.ClosestPointOnBounds(a.transform.position)} } });
					Send(b, message, new Collision { contacts = new[] { new ContactPoint { point = a.ClosestPointOnBounds(b.transform.position)} } });
				}
			}
		}

		static bool IsDynamic(Rigidbody rb) { return !ReferenceEquals(rb, null) && !rb.isKinematic; }

		static void Send(Collider c, string message, object argument)
		{
			if (!Object.Alive(c) || c.gameObject == null || !c.gameObject.activeInHierarchy) return;
			// Only the collider's own object is told, whereas Unity also sends collision messages
			// to the object of an attached Rigidbody on a parent.
			Messages.Send(c.gameObject, message, argument, true, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Moves a dynamic body by its velocity and gravity. There is no level geometry: the floor is the height the body was last placed at, and it bounces a little on landing.</summary>
		static void Move(Rigidbody rb, float dt, List<(Collider, Collider, bool, int, Vector3)> events)
		{
			Vector3 pos = rb.transform.position;
			// Any move made outside this step, such as a teleport, MovePosition or a parent
			// moving, makes the new height the floor.
			if (!rb.placed || pos != rb.lastPosition) { rb.floorY = pos.y; rb.placed = true; rb.grounded = false; }
			if (rb.isKinematic || dt <= 0f) { rb.lastPosition = pos; return; }
			Vector3 v = rb.velocity;
			if (rb.useGravity && !rb.grounded) v += Physics.gravity * dt;
			v *= Mathf.Clamp01(1f - rb.drag * dt);
			Vector3 next = pos + v * dt;
			bool landed = false;
			if (next.y <= rb.floorY && v.y <= 0f)
			{
				next.y = rb.floorY;
				if (!rb.grounded && v.y < -1f) landed = true;
				// A landing faster than 1 m/s bounces back at 30% of that speed, whereas Unity
				// bounces only as a physic material sets. For example, -5 becomes +1.5, the return
				// at about -1.5 becomes about +0.45, and the next landing stops and sets grounded.
				v.y = v.y < -1f ? -v.y * 0.3f : 0f;
				v.x *= 0.8f; v.z *= 0.8f;
				rb.grounded = v.y == 0f;
			}
			else rb.grounded = rb.grounded && next.y <= rb.floorY;
			RigidbodyConstraints k = rb.constraints;
			if ((k & RigidbodyConstraints.FreezePositionX) != 0) { next.x = pos.x; v.x = 0f; }
			if ((k & RigidbodyConstraints.FreezePositionY) != 0) { next.y = pos.y; v.y = 0f; }
			if ((k & RigidbodyConstraints.FreezePositionZ) != 0) { next.z = pos.z; v.z = 0f; }
			rb.velocity = v;
			rb.transform.position = next;
			rb.lastPosition = rb.transform.position;
			if (landed)
			{
				Collider own = rb.GetComponentInChildren<Collider>();
				if (own != null && !own.isTrigger) events.Add((own, null, false, 0, new Vector3(0f, v.y, 0f)));
			}
		}

		internal static void Reset()
		{
			ignoredPairs.Clear();
			Array.Clear(layerIgnored, 0, layerIgnored.Length);
			touching.Clear();
		}
	}
}
