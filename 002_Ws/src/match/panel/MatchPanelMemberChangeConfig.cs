using UnityEngine;

namespace match.panel
{
	/// <summary>
	/// 選手交代のパネルの設定
	/// </summary>
	[CreateAssetMenu(fileName = "new - MatchPanelMemberChangeConfig", menuName = "Wscs/Match/パネルの設定/選手交替")]
	internal class MatchPanelMemberChangeConfig : MatchPanelConfig
	{
		/// <summary>パネルのプレハブ</summary>
		public GameObject Panel;

		/// <summary>ターゲットチーム</summary>
		public defines.TeamTarget TargetTeam;

		/// <summary>選手交替のカットシーン</summary>
		public MatchPanelMemberChangeScenesConfig Scenes;

		/// <summary>簡易パネルのプレハブ</summary>
		public GameObject SimplePanel;
	}
}
