/*
 * Asset config mapping each match situation, from kick-off and fouls through time-up and penalty
 * shootout, to a PanelID.
 */
using UnityEngine;

namespace match.panel
{
	[CreateAssetMenu(fileName = "new - MatchPanelCutInManConfig", menuName = "Wscs/Match/パネルの設定/カットインマネジャ")]
	internal class MatchPanelCutInManConfig : MatchPanelConfig
	{
		public PanelID KickOff;
		public PanelID Foul;
		public PanelID Offside;
		public PanelID ThrowIn;
		public PanelID CornerKick;
		public PanelID FreeKick;
		public PanelID PenaltyKick;
		public PanelID HalfTime;
		public PanelID TimeUp;
		public PanelID AdditionalTime;
		public PanelID PenaltyShootout;
		public PanelID GoalKick;
	}
}
