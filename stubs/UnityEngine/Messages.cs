// Plain stand-in for Unity's SendMessage, BroadcastMessage and SendMessageUpwards: the method is
// found by name on the object's scripts and called by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
	internal static class Messages
	{
		internal static MethodInfo FindMethod(Type type, string name, bool withValue)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters).ToList();
				if (candidates.Count == 0) continue;
				return candidates.OrderBy(m => withValue ? -m.GetParameters().Length : m.GetParameters().Length).First();
			}
			return null;
		}

		static bool Deliver(GameObject go, string method, object value, bool hasValue)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), method, hasValue);
				if (m == null) continue;
				received = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				try { m.Invoke(mb, args); }
				catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
			}
			return received;
		}

		static void Require(bool received, GameObject go, string method, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver! (" + go.name + ")");
		}

		internal static void Send(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
		{
			Require(Deliver(go, method, value, hasValue), go, method, options);
		}

		internal static void Broadcast(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			var list = new List<GameObject>();
			Walk(go.transform, list);
			foreach (GameObject g in list) received |= Deliver(g, method, value, hasValue);
			Require(received, go, method, options);
		}

		static void Walk(Transform t, List<GameObject> list)
		{
			if (!t.gameObject.activeInHierarchy) return;
			list.Add(t.gameObject);
			foreach (Transform c in t.children.ToArray()) Walk(c, list);
		}
	}
}
