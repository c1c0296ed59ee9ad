// Plain stand-in for Unity's coroutines and yield instructions, stepped by the stand-in's frame
// loop: null, WaitForSeconds (on the stand-in's clock), WaitForEndOfFrame, WaitForFixedUpdate,
// nested IEnumerator/Coroutine, AsyncOperation and CustomYieldInstruction.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	/// <summary>
	/// Ready treats this like a yield of null, so the routine resumes on the next frame's normal
	/// step; Unity instead resumes it after the next FixedUpdate.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		float resumeAt;
		int steppedFrame = -1;
		internal bool done;
		internal string methodName;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}
		internal void Stop() { done = true; stack.Clear(); owner.coroutines.Remove(this); }

		internal bool Ready(bool endOfFrame)
		{
			if (!endOfFrame && steppedFrame == Time.frameCount && !(waitingOn is WaitForEndOfFrame)) return false;
			switch (waitingOn)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= resumeAt;
				case Coroutine other: return !endOfFrame && other.done;
				case AsyncOperation op: return !endOfFrame && op.isDone;
				case CustomYieldInstruction custom: return !endOfFrame && !custom.keepWaiting;
				default: return !endOfFrame;
			}
		}

		/// <summary>Runs the routine until its next yield.</summary>
		internal void Step()
		{
			waitingOn = null;
			steppedFrame = Time.frameCount;
			while (stack.Count > 0 && !done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (System.Exception e)
				{
					Engine.Report(e);
					Stop();
					return;
				}
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object current = top.Current;
				if (current is CustomYieldInstruction custom)
				{
					if (!custom.keepWaiting) continue;
					waitingOn = custom;
					return;
				}
				if (current is IEnumerator nested) { stack.Push(nested); continue; }
				if (current is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
				if (current is Coroutine co && co.done) continue;
				waitingOn = current;
				return;
			}
			done = true;
		}
	}
}
