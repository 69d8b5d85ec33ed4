/*
 * Config asset for an injury panel: a prefab, two arrays of cut scene IDs, and a second, simpler
 * prefab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match.panel {
  using cutscene = match.cutscene;
  
  [CreateAssetMenu(fileName = "new - MatchPanelMemberChangeConfig", menuName = "Wscs/Match/パネルの設定/怪我")]
  class MatchPanelInjuryConfig : MatchPanelConfig {
    public GameObject      Panel;

    public cutscene.CutSceneID[] Injury1;
    public cutscene.CutSceneID[] Injury2;

    public GameObject SimplePanel;
  }
}
