// Plain stand-ins for Unity's legacy Animation (states, clips, play/cross-fade/queue on the
// stand-in's clock) and for Animator (parameters and state). The game's clips are art and not
// here: a clip asked for by name is a blank one of no length, so it is done once its frame is over; nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

	public sealed class AnimationClip : Object
	{
		public AnimationClip() { }
		internal AnimationClip(string name, float length) { this.name = name; this.length = length; }

		/// <summary>The length in seconds; a blank placeholder clip has none.</summary>
		public float length { get; internal set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal readonly Animation owner;
		float baseTime, startClock;
		bool mEnabled;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner; this.clip = clip; this.name = name;
		}

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float speed { get { return mSpeed; } set { baseTime = time; startClock = Time.time; mSpeed = value; } }
		float mSpeed = 1f;
		public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
		public WrapMode wrapMode { get; set; }
		public float weight { get; set; }
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }

		internal WrapMode EffectiveWrap
		{
			get
			{
				WrapMode w = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
				return w == WrapMode.Default ? WrapMode.Once : w;
			}
		}

		/// <summary>Whether the state plays; setting it starts or pauses it where it is.</summary>
		public bool enabled
		{
			get { owner.Refresh(); return mEnabled; }
			set { if (value != mEnabled) { baseTime = RawTime; startClock = Time.time; mEnabled = value; } }
		}
		internal bool RawEnabled { get { return mEnabled; } }

		float RawTime { get { return mEnabled ? baseTime + (Time.time - startClock) * mSpeed : baseTime; } }

		/// <summary>The play position in seconds, on the stand-in's clock.</summary>
		public float time
		{
			get
			{
				owner.Refresh();
				float t = RawTime;
				return EffectiveWrap == WrapMode.ClampForever ? Mathf.Clamp(t, 0f, length) : t;
			}
			set { baseTime = value; startClock = Time.time; }
		}
		public float normalizedTime
		{
			get { float l = length; return l > 0f ? time / l : (mEnabled ? 0f : 1f); }
			set { time = value * length; }
		}

		internal void Start(float clock)
		{
			mEnabled = true;
			startClock = clock;
			if (weight <= 0f) weight = 1f;
		}
		internal void Halt() { mEnabled = false; baseTime = 0f; weight = 0f; }

		/// <summary>The clock time at which a once-through state ends, or null if it does not end.</summary>
		internal float? EndClock()
		{
			if (!mEnabled) return null;
			WrapMode w = EffectiveWrap;
			if (w != WrapMode.Once) return null;
			if (mSpeed == 0f) return null;
			float remaining = mSpeed > 0f ? length - baseTime : -baseTime;
			return startClock + Mathf.Max(0f, remaining / mSpeed);
		}

		internal AnimationState Copy(Animation to)
		{
			var s = new AnimationState(to, clip, name) { mSpeed = mSpeed, wrapMode = wrapMode, weight = weight, layer = layer, blendMode = blendMode };
			s.baseTime = baseTime; s.startClock = startClock; s.mEnabled = mEnabled;
			return s;
		}
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
	}

	public sealed class Animation : Behaviour, IEnumerable, IClonedComponent, IActivated
	{
		List<AnimationState> states = new List<AnimationState>();
		List<AnimationState> queue = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }

		/// <summary>The state of the named clip. The game's clips are not here, so a name not yet known gets a blank clip.</summary>
		public AnimationState this[string name] { get { return State(name); } }

		AnimationState Find(string name) { return states.FirstOrDefault(s => s.name == name); }
		AnimationState State(string name)
		{
			if (name == null) return null;
			AnimationState s = Find(name);
			if (s == null)
			{
				AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip(name, 0f);
				s = new AnimationState(this, c, name);
				states.Add(s);
			}
			return s;
		}

		/// <summary>Ends the once-through states whose time is up and starts what was queued behind them.</summary>
		internal void Refresh()
		{
			for (int guard = 0; guard < 64; guard++)
			{
				float? firstEnd = null;
				foreach (AnimationState s in states)
				{
					float? e = s.EndClock();
					if (e.HasValue && e.Value < Time.time && (!firstEnd.HasValue || e.Value < firstEnd.Value)) firstEnd = e;
				}
				if (!firstEnd.HasValue) return;
				foreach (AnimationState s in states)
				{
					float? e = s.EndClock();
					if (e.HasValue && e.Value <= firstEnd.Value) s.Halt();
				}
				if (queue.Count > 0 && !states.Any(s => s.RawEnabled))
				{
					AnimationState next = queue[0];
					queue.RemoveAt(0);
					next.Start(firstEnd.Value);
				}
			}
		}

		public bool isPlaying { get { Refresh(); return states.Any(s => s.RawEnabled); } }
		public bool IsPlaying(string name) { Refresh(); AnimationState s = Find(name); return s != null && s.RawEnabled; }

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		/// <summary>Plays the named state and stops the others (all, or those of its layer); a state already playing goes on where it is.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			Refresh();
			AnimationState s = State(animation);
			if (s == null) return false;
			foreach (AnimationState other in states)
				if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer)) other.Halt();
			queue.Clear();
			if (!s.RawEnabled) s.Start(Time.time);
			s.weight = 1f;
			return true;
		}
		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		/// <summary>Like Play; the stand-in has no poses to blend, so the others stop at once instead of fading.</summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
		/// <summary>Plays the state once the others are done (CompleteOthers) or at once beside them (PlayNow).</summary>
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			Refresh();
			AnimationState s = State(animation);
			if (s == null) return null;
			if (queue == QueueMode.PlayNow || !states.Any(x => x.RawEnabled)) s.Start(Time.time);
			else if (!this.queue.Contains(s)) this.queue.Add(s);
			return s;
		}
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return CrossFadeQueued(animation, fadeLength, queue, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { return PlayQueued(animation, queue, mode); }

		public void Stop() { foreach (AnimationState s in states) s.Halt(); queue.Clear(); }
		public void Stop(string name) { AnimationState s = Find(name); if (s != null) { s.Halt(); queue.Remove(s); } }
		/// <summary>Keeps the playing states of a layer in step: they all take the normalized time of the first of them.</summary>
		public void SyncLayer(int layer)
		{
			Refresh();
			AnimationState[] playing = states.Where(s => s.layer == layer && s.RawEnabled).ToArray();
			if (playing.Length < 2) return;
			float t = playing[0].normalizedTime;
			foreach (AnimationState s in playing.Skip(1)) s.normalizedTime = t;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) throw new NullReferenceException("The clip is null.");
			AnimationState s = Find(newName);
			if (s != null) s.clip = clip;
			else states.Add(new AnimationState(this, clip, newName));
		}
		public void RemoveClip(string clipName)
		{
			AnimationState s = Find(clipName);
			if (s == null) return;
			states.Remove(s);
			queue.Remove(s);
		}
		/// <summary>The clip of the named state (a blank one for a name not yet known, as the game's clips are not here).</summary>
		public AnimationClip GetClip(string name) { return State(name)?.clip; }

		void IActivated.Activated() { if (playAutomatically && clip != null && enabled) Play(); }

		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		void IClonedComponent.CopyTo(Component target, Func<Object, Object> remap)
		{
			var a = (Animation)target;
			a.states = states.Select(s => s.Copy(a)).ToList();
			a.queue = queue.Select(q => a.states[states.IndexOf(q)]).ToList();
		}
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;
		public int nameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool IsName(string name) { return stateName != null && (stateName == name || stateName.EndsWith("." + name)); }
	}

	public class Animator : Behaviour, IClonedComponent
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state;

		/// <summary>The controller's entry state. The controller is art and not here; a view may name the entry state.</summary>
		[SerializeField] string defaultState = "";

		public float speed { get; set; } = 1f;

		public static int StringToHash(string name) { return name == null ? 0 : name.Aggregate(17, (h, c) => unchecked(h * 31 + c)); }

		public void SetFloat(string name, float value) { parameters[name] = value; }
		/// <summary>Sets a trigger; with no controller to consume it, it stays set until ResetTrigger.</summary>
		public void SetTrigger(string name) { parameters[name] = true; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			string name = state ?? defaultState;
			return new AnimatorStateInfo { stateName = name, nameHash = StringToHash(name), length = 0f, normalizedTime = string.IsNullOrEmpty(name) ? 0f : 1f };
		}

		void IClonedComponent.CopyTo(Component target, Func<Object, Object> remap)
		{
			((Animator)target).parameters = new Dictionary<string, object>(parameters);
		}
	}
}
