// Replacement for NGUI's EventDelegate: an entry of a callback list (onClick, onChange, ...) that calls its method when the list is executed.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// A method of a script is kept as target and method name, so an instantiated copy calls the
	// copy's method; any other callback (a lambda, a method of a plain object) is kept as given.
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mCallback;
	[NonSerialized] MethodInfo mMethod;
	// Instantiate copies an entry field by field; a copy finds this pointing at its original and then keeps only
	// what a saved entry keeps (script and method name), as the engine's copy of a scene object would.
	[NonSerialized] EventDelegate mSelf;

	/// <summary>The entry is removed from its list after it runs once.</summary>
	public bool oneShot = false;

	public EventDelegate(Callback call)
	{
		mSelf = this;
		Set(call);
	}

	void Set(Callback call)
	{
		mCallback = call;
		mMethod = call?.Method;
		mTarget = call?.Target as MonoBehaviour;
		mMethodName = ReferenceEquals(mTarget, null) ? null : call.Method.Name;
	}

	/// <summary>Calls the method; false when there was nothing to call (for instance, its script was destroyed).</summary>
	public bool Execute()
	{
		Callback call = Resolve();
		if (call == null) return false;
		call();
		return true;
	}

	void DropIfCopied()
	{
		if (ReferenceEquals(mSelf, this)) return;
		mSelf = this;
		mCallback = null;
		mMethod = null;
	}

	Callback Resolve()
	{
		DropIfCopied();
		if (ReferenceEquals(mTarget, null)) return mCallback;
		if (mTarget == null) return null;
		if (mCallback != null && ReferenceEquals(mCallback.Target, mTarget)) return mCallback;
		MethodInfo m = mMethod != null && mMethod.DeclaringType.IsInstanceOfType(mTarget) ? mMethod : FindMethod(mTarget.GetType(), mMethodName);
		if (m == null) return null;
		mMethod = m;
		mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m);
		return mCallback;
	}

	static MethodInfo FindMethod(Type type, string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (Type t = type; t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null && m.ReturnType == typeof(void)) return m;
		}
		return null;
	}

	bool Matches(Callback call)
	{
		if (call == null) return false;
		DropIfCopied();
		if (mCallback != null && mCallback.Equals(call)) return true;
		return !ReferenceEquals(mTarget, null) && ReferenceEquals(call.Target, mTarget) && call.Method.Name == mMethodName;
	}

	public override string ToString()
	{
		if (!ReferenceEquals(mTarget, null)) return mTarget.GetType().Name + "/" + mMethodName;
		return mCallback != null ? mCallback.Method.DeclaringType?.Name + "/" + mCallback.Method.Name : "[delegate]";
	}

	/// <summary>Runs every entry of the list in order; an entry that throws is reported and the rest still run.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try { del.Execute(); }
				catch (Exception e) { Engine.Report(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
				// A callback may have changed the list: go on from the entry that is now here.
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			i++;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	/// <summary>Adds the callback to the list unless the list already calls it; returns the entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			Debug.LogWarning("Attempting to add a callback to a list that's null");
			return null;
		}
		foreach (EventDelegate existing in list)
			if (existing != null && existing.Matches(callback)) return existing;
		var del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null && list[i].Matches(callback)) { list.RemoveAt(i); return true; }
		return false;
	}
}
