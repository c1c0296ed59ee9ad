// Plain stand-ins for Unity's ParticleSystem and the legacy ParticleRenderer: settings are kept and
// a system plays for its duration on the stand-in's clock. The game's effects are art and not here,
// so a system has no duration unless a view gives one, and is done at once; nothing is drawn.
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component, IActivated
	{
		float startedAt = -1f, pausedAt = -1f;

		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startLifetime { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float startDelay { get; set; }
		public float duration { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public int particleCount { get { return isPlaying && enableEmission ? 1 : 0; } }

		float Length { get { return (startDelay + duration + startLifetime) / Mathf.Max(playbackSpeed, 0.01f); } }

		/// <summary>True from Play until its duration and particle lifetime have passed (a looping system until Stop).</summary>
		public bool isPlaying
		{
			get { return startedAt >= 0f && pausedAt < 0f && (loop || Time.time - startedAt < Length); }
		}
		public bool isPaused { get { return pausedAt >= 0f; } }
		public bool isStopped { get { return !isPlaying && !isPaused; } }
		public float time { get { return startedAt < 0f ? 0f : ((pausedAt >= 0f ? pausedAt : Time.time) - startedAt) * playbackSpeed; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (ps.pausedAt >= 0f) { ps.startedAt += Time.time - ps.pausedAt; ps.pausedAt = -1f; }
				else if (!ps.isPlaying) ps.startedAt = Time.time;
			}
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) { ps.startedAt = -1f; ps.pausedAt = -1f; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) if (ps.isPlaying) ps.pausedAt = Time.time; }
		public void Clear() { Clear(true); }
		/// <summary>Removes the particles alive; the stand-in keeps none, so only a finished system's clock is reset.</summary>
		public void Clear(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) if (!ps.isPlaying) ps.startedAt = -1f; }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) if (ps.isPlaying) return true; return false; }

		ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

		void IActivated.Activated() { if (playOnAwake && !isPlaying) startedAt = Time.time; }
	}

	public class ParticleRenderer : Renderer { }
}
