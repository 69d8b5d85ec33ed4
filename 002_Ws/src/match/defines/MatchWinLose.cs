namespace match.defines
{
	/// <summary>
	/// 自チームから見た試合の勝敗.
	/// </summary>
	internal enum MatchWinLose
	{
		WIN,
		LOSE,
		DRAW,
	}
}
