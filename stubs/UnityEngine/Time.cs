// Plain stand-in for Unity's Time: a fixed step per frame of the stand-in's loop, so runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>The length of one frame of the stand-in's loop, in seconds.</summary>
		public const float FrameStep = 1f / 60f;
		static float scale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
		static float levelLoadTime;

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = FrameStep;
			unscaledTime += FrameStep;
			realtimeSinceStartup += FrameStep;
			deltaTime = FrameStep * scale;
			time += deltaTime;
		}
		internal static void LevelLoaded() { levelLoadTime = time; }
		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = levelLoadTime = 0f;
			frameCount = 0;
			scale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
