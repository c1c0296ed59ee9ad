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
		public string tag { get { return gameObjectRaw.tag; } set { gameObjectRaw.tag = value; } }
		public bool CompareTag(string tag) { return gameObjectRaw.tag == tag; }

		// Unity 4's component shortcuts: the first component of that kind on the object, or null.
		public Animation animation { get { return gameObjectRaw.animation; } }
		public AudioSource audio { get { return gameObjectRaw.audio; } }
		public Camera camera { get { return gameObjectRaw.camera; } }
		public Collider collider { get { return gameObjectRaw.collider; } }
		public Collider2D collider2D { get { return gameObjectRaw.collider2D; } }
		public ParticleSystem particleSystem { get { return gameObjectRaw.particleSystem; } }
		public Renderer renderer { get { return gameObjectRaw.renderer; } }
		public Rigidbody rigidbody { get { return gameObjectRaw.rigidbody; } }

		public Component GetComponent(Type type) { return gameObjectRaw.GetComponent(type); }
		public T GetComponent<T>() { return gameObjectRaw.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObjectRaw.GetComponent(type); }
		public Component[] GetComponents(Type type) { return gameObjectRaw.GetComponents(type); }
		public T[] GetComponents<T>() { return gameObjectRaw.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { gameObjectRaw.GetComponents(results); }
		public Component GetComponentInChildren(Type t) { return gameObjectRaw.GetComponentInChildren(t); }
		public T GetComponentInChildren<T>() { return gameObjectRaw.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectRaw.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return gameObjectRaw.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObjectRaw.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRaw.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { gameObjectRaw.GetComponentsInChildren(includeInactive, results); }
		public Component GetComponentInParent(Type t) { return gameObjectRaw.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return gameObjectRaw.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObjectRaw.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { gameObjectRaw.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObjectRaw.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObjectRaw.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRaw.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObjectRaw.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { gameObjectRaw.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObjectRaw.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObjectRaw.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectRaw.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectRaw.SendMessageUpwards(methodName, value, options); }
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

		public bool useGUILayout { get; set; } = true;

		public static void print(object message) { Debug.Log(message); }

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
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop();
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in coroutines.ToArray()) if (co.Runs(routine)) co.Stop();
		}
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray()) co.Stop();
		}

		public void Invoke(string methodName, float time) { invocations.Add(new Invocation(methodName, Time.time + time, -1f)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { invocations.Add(new Invocation(methodName, Time.time + time, repeatRate)); }
		public void CancelInvoke() { invocations.Clear(); }
		public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.methodName == methodName); }
		public bool IsInvoking() { return invocations.Count > 0; }
		public bool IsInvoking(string methodName) { return invocations.Exists(i => i.methodName == methodName); }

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
