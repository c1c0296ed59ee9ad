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
		public float startLifetime { get; set; }
		public float startDelay { get; set; }
		public float duration { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;

		float Length { get { return (startDelay + duration + startLifetime) / Mathf.Max(playbackSpeed, 0.01f); } }

		/// <summary>True from Play until its duration and particle lifetime have passed (a looping system until Stop).</summary>
		public bool isPlaying
		{
			get { return startedAt >= 0f && pausedAt < 0f && (loop || Time.time - startedAt < Length); }
		}
		public float time { get { return startedAt < 0f ? 0f : ((pausedAt >= 0f ? pausedAt : Time.time) - startedAt) * playbackSpeed; } }

		void IActivated.Activated() { if (playOnAwake && !isPlaying) startedAt = Time.time; }
	}

	public class ParticleRenderer : Renderer { }
}
