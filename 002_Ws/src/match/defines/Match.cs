/*
 * Per-team counts of PlayerCount 11 and TeamPlayerCount 18, a HalfMatchTime of 45 so that two
 * halves total 90, and one referee; MatchHalf then runs First, Second, Finished.
 */
namespace match.defines
{
	internal static class Match
	{
		/// <summary>選手込みの人数(1チーム).</summary>
		public const int PlayerCount = 11;

		/// <summary>選手数.</summary>
		public const int TeamPlayerCount = 18;

		/// <summary>試合時間(半分).</summary>
		public const int HalfMatchTime = 45;

		/// <summary>審判.</summary>
		public const int RefereeCount = 1;
	}

	/// <summary>
	/// 試合の進行状況の半分
	/// </summary>
	internal enum MatchHalf
	{
		First,
		Second,
		Finished,
	}
}
