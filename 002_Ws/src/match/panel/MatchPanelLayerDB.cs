using UnityEngine;

namespace match.panel {
  /// <summary>
  /// PanelLayerの名前とIDの関連付け
  /// </summary>
  [CreateAssetMenu(fileName = "new - PanelLayerDB", menuName = "Wscs/Match/DB/パネルレイヤDB")]
  class MatchPanelLayerDB : KeyValueStore <string, int> {
  }
}
