/*
 * Constants for commentary voice categories and conditions and for crowd cheer IDs, numbered in
 * sequence within each group. The two voice groups start at 1 and 11 and do not overlap.
 */
namespace match.panel
{
	/// <summary>
	/// 実況ボイスの分類(CategoryID)と条件(ConditionID). ボイスのマスターの番号で、そのマスターは同梱していないので順に振る.
	/// </summary>
	internal static class CSVoiceMostConditionID
	{
		public const int DRAMA_PLAYNBSTART = 1;
		public const int DRAMA_PLAYNBINDEX = 2;
		public const int DRAMA_PLAYNBEND = 3;
		public const int DRAMA_RESIST = 4;

		public const int CONTENT_Entry = 11;
		public const int CONTENT_NORMALLEAGUE = 12;
		public const int CONTENT_ROADTOGLORY_START = 13;
		public const int CONTENT_SPRING = 14;
		public const int CONTENT_AUTUMN = 15;
		public const int CONTENT_FIRSTHALF = 16;
		public const int CONTENT_HALFTIME = 17;
		public const int CONTENT_LASTHALF = 18;
	}

	/// <summary>
	/// 歓声の番号(MatchCheerID.ID). 歓声のマスターの番号で、そのマスターは同梱していないので順に振る.
	/// </summary>
	internal static class CSCheerID
	{
		public const int AISATU_1 = 1;
		public const int KAN_MEKURARE = 2;
		public const int KAN_KEN_KIN_INPLAY = 3;
		public const int KAN_UP_SCORING = 4;
	}
}
