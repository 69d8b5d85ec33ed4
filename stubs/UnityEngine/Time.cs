// Stand-in for the Unity engine (UnityEngine.dll): Time advances a fixed step (1/30 s) per frame of EngineLoop; a match's engine
// thread and the server polls run on the machine's clock, not on it, so matches don't repeat exactly from run to run.
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameStep = 1f / 30f;

		private static float s_timeScale = 1f;

		public static int frameCount { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float unscaledDeltaTime { get { return FrameStep; } }
		public static float deltaTime { get { return FrameStep * s_timeScale; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }

		// 1 フレーム進める (EngineLoop から呼ぶ)
		internal static void Advance()
		{
			frameCount++;
			time += deltaTime;
			unscaledTime += FrameStep;
		}

		internal static void Reset()
		{
			frameCount = 0;
			time = 0f;
			unscaledTime = 0f;
			s_timeScale = 1f;
		}
	}
}
