/*
 * Base asset type for panel configs. MatchPanel maps each subclass name to a panel class.
 */
using UnityEngine;
using UnityEngine.UI;
namespace match.panel {
  class MatchPanelConfig : DisposableScriptableObject {
  }
}
