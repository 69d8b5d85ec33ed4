/*
 * Asset mapping string keys to panel config assets.
 */
using UnityEngine;


using static match.MatchCommon;

namespace match.panel {
  [CreateAssetMenu(fileName = "new - PanelDB", menuName = "Wscs/Match/DB/パネルDB")]
  class MatchPanelDB : KeyValueStore <string, MatchPanelConfig> {
  }
}
