// Plain stand-ins for Unity's AudioSource, AudioClip and AudioListener: they keep their settings,
// and a source plays on the stand-in's clock for its clip's length (a blank clip is done at once); no sound.
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public sealed class AudioClip : Object
	{
		public AudioClip() { }
		internal AudioClip(string name, float length) { this.name = name; this.length = length; }

		/// <summary>The length in seconds; a blank placeholder clip has none.</summary>
		public float length { get; internal set; }
	}

	public sealed class AudioSource : Behaviour, IActivated
	{
		float startedAt, pausedAt = -1f, oneShotEnd;
		bool playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }

		float Duration { get { return clip == null ? 0f : clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f); } }

		/// <summary>The play position, in seconds, on the stand-in's clock.</summary>
		public float time
		{
			get
			{
				if (!playing) return 0f;
				float t = (pausedAt >= 0f ? pausedAt : Time.time) - startedAt;
				float d = Duration;
				return d <= 0f ? 0f : loop ? t % d : Mathf.Min(t, d);
			}
			set { if (playing) startedAt = (pausedAt >= 0f ? pausedAt : Time.time) - value; }
		}

		public void Play() { playing = true; startedAt = Time.time; pausedAt = -1f; }
		public void Stop() { playing = false; pausedAt = -1f; oneShotEnd = 0f; }
		public void Pause() { if (playing && pausedAt < 0f) pausedAt = Time.time; }
		void IActivated.Activated() { if (playOnAwake && clip != null && enabled) Play(); }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length);
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
