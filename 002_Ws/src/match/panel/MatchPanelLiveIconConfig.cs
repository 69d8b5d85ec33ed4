/*
 * Config asset for LiveIconPanel, holding the prefab that the panel instantiates and registers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match.panel {
	using cutscene = match.cutscene;

	[CreateAssetMenu(fileName = "new - MatchPanelLiveIconConfig", menuName = "Wscs/Match/パネルの設定/ライブアイコン")]
	class MatchPanelLiveIconConfig : MatchPanelConfig {
		public GameObject      Panel;
	}
}
