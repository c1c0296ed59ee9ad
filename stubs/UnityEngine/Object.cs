// Plain stand-in for Unity's Object: names, instance ids, Unity's null comparison for destroyed
// objects, Destroy at the end of the frame, DontDestroyOnLoad, Instantiate and FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// DontSaveInBuild (16) and DontUnloadUnusedAsset (32) have no names here, though DontSave and
	/// HideAndDontSave include those bits as in Unity.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		internal static int nextId = 1;
		internal int instanceId = nextId++;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return instanceId; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = Alive(a), bAlive = Alive(b);
			if (!aAlive || !bAlive) return !aAlive && !bAlive;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// allowDestroyingAssets is ignored and any live object is destroyed, whereas Unity refuses
		/// to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (Alive(obj)) Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child object or its component marks its whole root tree to be kept, whereas Unity
			// accepts only root objects and warns about others.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Cloner.Clone(original, null);
			Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return clone;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				// Object or GameObject as the type yields only active GameObjects and none of
				// their components or any asset, whereas Unity lists every loaded object of that
				// type.
				if (type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && Alive(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
			}
			return found.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}

	/// <summary>Copies a GameObject tree with its components' serialized fields, pointing references inside the tree at the copies.</summary>
	static class Cloner
	{
		public static Object Clone(Object original, Transform parent)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component comp)
			{
				GameObject copy = (GameObject)Clone(comp.gameObject, parent);
				int index = comp.gameObject.components.IndexOf(comp);
				return copy.components[index];
			}
			if (!(original is GameObject go))
				return (Object)CopyPlain(original);
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CopyTree(go, map);
			clone.name = go.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
			clone.transform.SetParentRaw(parent);
			if (parent == null) Engine.AddRoot(clone);
			clone.transform.position = go.transform.position;
			clone.transform.rotation = go.transform.rotation;
			clone.transform.localScale = go.transform.localScale;
			if (parent != null) clone.transform.localPosition = go.transform.localPosition;
			Engine.Activate(clone);
			return clone;
		}

		static GameObject CopyTree(GameObject go, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(go.name, true);
			copy.tag = go.tag;
			copy.layer = go.layer;
			copy.activeSelfRaw = go.activeSelf;
			map[go] = copy;
			map[go.transform] = copy.transform;
			copy.transform.CopyLocal(go.transform);
			foreach (Component c in go.components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObjectRaw = copy;
				if (c is Behaviour b) ((Behaviour)cc).enabledRaw = b.enabled;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.SetParentRaw(copy.transform);
				cc.transform.CopyLocal(child);
			}
			return copy;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				if (t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine") { CopyAll(t, src, dst, map); continue; }
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) f.SetValue(dst, Remap(f.GetValue(src), map));
			}
			if (src is IClonedComponent hook) hook.CopyTo(dst, o => (Object)Remap(o, map));
		}

		static void CopyAll(Type t, Component src, Component dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsInitOnly) f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (value is Array arr && !(value is string))
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			if (!type.IsPrimitive && !type.IsEnum && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type))
			{
				// A [Serializable] struct comes back as it is, so Object references inside it
				// still point at the original tree, whereas Unity remaps them.
				object copy = type.IsValueType ? value : CopyPlain(value);
				if (!type.IsValueType)
					foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (IsSerialized(f)) f.SetValue(copy, Remap(f.GetValue(value), map));
				return copy;
			}
			// Anything else, such as a dictionary or a class without [Serializable], is handed
			// over as the same reference, so clone and original share it. Unity skips such fields,
			// and the clone keeps what its constructor set.
			return value;
		}

		static object CopyPlain(object value)
		{
			MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			object copy = clone.Invoke(value, null);
			if (copy is Object o) o.instanceId = Object.nextId++;
			if (copy is IPlainCopy own) own.AfterCopy();
			return copy;
		}
	}

	/// <summary>Lets a stand-in asset (material, mesh, texture...) take its own copy of its state after Instantiate copied it field by field.</summary>
	internal interface IPlainCopy
	{
		void AfterCopy();
	}

	/// <summary>Lets a stand-in component copy state that is not in serialized fields when its object is instantiated.</summary>
	internal interface IClonedComponent
	{
		void CopyTo(Component target, Func<Object, Object> remap);
	}
}
