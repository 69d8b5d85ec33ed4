using UnityEngine;

namespace match.panel
{
	/// <summary>
	/// オフサイドリプレイのパネルの設定
	/// </summary>
	[CreateAssetMenu(fileName = "new - MatchPanelOffsideReplayConfig", menuName = "Wscs/Match/パネルの設定/オフサイドリプレイ")]
	internal class MatchPanelOffsideReplayConfig : MatchPanelConfig
	{
		/// <summary>パネルのプレハブ</summary>
		public GameObject Panel;
	}

}
