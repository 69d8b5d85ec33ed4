/*
 * A clock that Tick advances by Unity's frame delta; Pause only zeroes deltaTime, so time stands
 * still until the next Tick.
 */
namespace match
{
	/// <summary>
	/// 試合の時計. 一時停止中は進まない.
	/// </summary>
	internal static class MatchTime
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }

		public static void Tick()
		{
			deltaTime = UnityEngine.Time.deltaTime;
			time += deltaTime;
		}

		public static void Pause()
		{
			deltaTime = 0f;
		}
	}
}
