/*
 * Asset config for one cut-in panel: its prefab plus BeforeTime and EndTime values.
 */
using UnityEngine;

namespace match.panel
{
	[CreateAssetMenu(fileName = "new - MatchPanelCutInConfig", menuName = "Wscs/Match/パネルの設定/カットイン")]
	internal class MatchPanelCutInConfig : MatchPanelConfig
	{
		public GameObject Panel;
		public float BeforeTime;
		public float EndTime;
	}
}
