// Plain stand-in for Unity's Component, Behaviour and MonoBehaviour: the owner object, component
// lookups, messages, coroutines and Invoke, all driven by the stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectRaw;

		public GameObject gameObject { get { return gameObjectRaw; } }
		public Transform transform { get { return gameObjectRaw?.transform; } }
		public override string name { get { return gameObjectRaw?.name ?? ""; } set { if (gameObjectRaw != null) gameObjectRaw.name = value; } }
		/// <summary>
		/// Any string is accepted as a tag here, both in this setter and in CompareTag; Unity
		/// reports an error for a tag that is not defined in the project's tag list.
		/// </summary>
		public string tag { get { return gameObjectRaw.tag; } set { gameObjectRaw.tag = value; } }
		public bool CompareTag(string tag) { return gameObjectRaw.tag == tag; }

		// Unity 4's component shortcuts: the first component of that kind on the object, or null.
		public Animation animation { get { return gameObjectRaw.animation; } }
		public Camera camera { get { return gameObjectRaw.camera; } }
		public Collider collider { get { return gameObjectRaw.collider; } }
		public Collider2D collider2D { get { return gameObjectRaw.collider2D; } }
		public Renderer renderer { get { return gameObjectRaw.renderer; } }
		public Rigidbody rigidbody { get { return gameObjectRaw.rigidbody; } }
		public T GetComponent<T>() { return gameObjectRaw.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObjectRaw.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectRaw.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObjectRaw.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRaw.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObjectRaw.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { gameObjectRaw.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObjectRaw.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObjectRaw.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRaw.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObjectRaw.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObjectRaw.BroadcastMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		internal bool enabledRaw = true;

		public bool enabled
		{
			get { return enabledRaw; }
			set
			{
				if (enabledRaw == value) return;
				enabledRaw = value;
				if (gameObjectRaw != null && gameObjectRaw.activeInHierarchy) Engine.EnabledChanged(this, value);
			}
		}
		public bool isActiveAndEnabled { get { return enabledRaw && gameObjectRaw != null && gameObjectRaw.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Invocation> invocations = new List<Invocation>();
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!isActiveAndEnabledForCoroutines())
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine, null);
			coroutines.Add(co);
			co.Step();
			return co;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var method = Messages.FindMethod(GetType(), methodName, value != null);
			if (method == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			Coroutine co = StartCoroutine(routine);
			if (co != null) co.methodName = methodName;
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray()) co.Stop();
		}

		public void Invoke(string methodName, float time) { invocations.Add(new Invocation(methodName, Time.time + time, -1f)); }
		public void CancelInvoke() { invocations.Clear(); }

		bool isActiveAndEnabledForCoroutines() { return gameObjectRaw != null && gameObjectRaw.activeInHierarchy && !destroyed; }
	}

	internal sealed class Invocation
	{
		public readonly string methodName;
		public float due;
		public readonly float repeat;
		public Invocation(string methodName, float due, float repeat) { this.methodName = methodName; this.due = due; this.repeat = repeat; }
	}
}
