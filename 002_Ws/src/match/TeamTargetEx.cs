/*
 * Turns a team target into a concrete side. Our and Their are read from a shared our-team side,
 * which SetOurTeamSide sets and which starts as Home.
 */
using System;
using match.defines;

namespace match
{
	/// <summary>
	/// チーム指定型拡張
	/// </summary>
	static class TeamTargetEx
	{
		private static Side g_ourTeamSide = Side.Home;
		public static void SetOurTeamSide(Side side)
		{
			g_ourTeamSide = side;
		}
		public static Side GetSide(this TeamTarget target)
		{
			switch (target)
			{
				case TeamTarget.Home: return Side.Home;
				case TeamTarget.Away: return Side.Away;
			  	case TeamTarget.Our: return g_ourTeamSide;
				case TeamTarget.Their: return g_ourTeamSide.Reverse();
				default:
					// Any target other than the four handled values throws.
					throw new Exception();
			}
		}
	}
}
