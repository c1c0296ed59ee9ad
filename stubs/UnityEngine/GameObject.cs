// Plain stand-in for Unity's GameObject: components, active state, tags and layers, Find,
// SendMessage/BroadcastMessage. AddComponent runs Awake (and OnEnable) at once on an active object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Keeps its components in a list that starts with its Transform, adds itself to the engine's
	/// roots unless built detached, and passes activation changes to Engine and SendMessage or
	/// BroadcastMessage calls to Messages.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfRaw = true;
		internal bool keepOnLoad;
		Transform mTransform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool detached)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.gameObjectRaw = this;
			components.Add(mTransform);
			if (!detached) Engine.AddRoot(this);
		}
		public Transform transform { get { return mTransform; } }
		/// <summary>
		/// Any string is accepted here, unlike Unity, which rejects a tag that is not defined in
		/// the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept here, unlike Unity, which requires a layer from 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfRaw; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = mTransform; t != null; t = t.parent)
					if (!t.gameObject.activeSelfRaw || t.gameObject.destroyed) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfRaw == value) return;
			bool wasActive = activeInHierarchy;
			activeSelfRaw = value;
			if (!wasActive && activeInHierarchy) Engine.Activate(this);
			else if (wasActive && !activeInHierarchy) Engine.Deactivate(this);
		}

		// Unity 4's component shortcuts: the first component of that kind on the object, or null.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObjectRaw = this;
			components.Add(c);
			foreach (object attr in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in ((RequireComponent)attr).Types)
					if (req != null && GetComponent(req) == null) AddComponent(req);
			Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && Alive(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && Alive(c)).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Walk(mTransform, type, includeInactive, list);
			return list;
		}
		static void Walk(Transform t, Type type, bool includeInactive, List<Component> list)
		{
			GameObject go = t.gameObject;
			if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			list.AddRange(go.components.Where(c => type.IsInstanceOfType(c) && Alive(c)));
			foreach (Transform child in t.children.ToArray()) Walk(child, type, includeInactive, list);
		}
		IEnumerable<Component> InParents(Type type, bool includeInactive)
		{
			for (Transform t = mTransform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components.ToArray())
						if (type.IsInstanceOfType(c) && Alive(c)) yield return c;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)InChildren(typeof(T), includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return InChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public T GetComponentInParent<T>() { return (T)(object)InParents(typeof(T), false).FirstOrDefault(); }

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }
		public void BroadcastMessage(string methodName) { Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Broadcast(this, methodName, null, false, options); }

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject root in Engine.Roots())
				{
					if (root.name != rootName || !root.activeInHierarchy) continue;
					if (slash < 0) return root;
					Transform t = root.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
