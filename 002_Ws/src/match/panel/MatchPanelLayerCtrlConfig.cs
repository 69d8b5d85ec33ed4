/*
 * Config asset for LayerCtrlPanel: the layers to hide and show when the panel is created, and
 * again when it is disposed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match.panel {
  using cutscene = match.cutscene;

  [CreateAssetMenu(fileName = "new - MatchPanelLayerCtrlConfig", menuName = "Wscs/Match/パネルの設定/レイヤ操作")]
  class MatchPanelLayerCtrlConfig : MatchPanelConfig {
    public PanelLayer[] StartVanishLayers;
    public PanelLayer[] StartDispLayers;
    public PanelLayer[] EndVanishLayers;
    public PanelLayer[] EndDispLayers;
  }
}
