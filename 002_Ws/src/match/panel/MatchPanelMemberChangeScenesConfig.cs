using UnityEngine;
using model3d;

namespace match.panel
{
	/// <summary>
	/// 選手交替
	/// </summary>
	[CreateAssetMenu(fileName = "new - MatchPanelMemberChangeScenesConfig", menuName = "Wscs/Match/パネルの設定/選手交替のカットシーン")]
	internal class MatchPanelMemberChangeScenesConfig : DisposableScriptableObject
	{

		/// <summary>ホーム</summary>
		public MatchPanelMemberChangeScenes Home;

		/// <summary>アウェイ</summary>
		public MatchPanelMemberChangeScenes Away;
	}
}
