// Replacement for the reactive-extensions library's MainThreadDispatcher: Post queues an action
// from any thread and a hidden kept-alive object runs the queue in its Update on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public sealed class MainThreadDispatcher : MonoBehaviour
	{
		static readonly object gate = new object();
		static readonly Queue<Action> queue = new Queue<Action>();
		static MainThreadDispatcher instance;

		/// <summary>Runs the action on the main thread in the next frame's Update.</summary>
		public static void Post(Action action)
		{
			if (action == null) return;
			lock (gate) queue.Enqueue(action);
			EnsureInstance();
		}

		static void EnsureInstance()
		{
			if (instance != null) return;
			var go = new GameObject("MainThreadDispatcher");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<MainThreadDispatcher>();
		}

		void Awake()
		{
			if (instance != null && instance != this) { Destroy(gameObject); return; }
			instance = this;
		}

		void Update()
		{
			Action[] actions;
			lock (gate)
			{
				if (queue.Count == 0) return;
				actions = queue.ToArray();
				queue.Clear();
			}
			foreach (Action action in actions)
			{
				try { action(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		void OnDestroy()
		{
			if (instance == this) instance = null;
		}
	}
}
