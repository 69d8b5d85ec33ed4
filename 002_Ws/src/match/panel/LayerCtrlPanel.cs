/*
 * Toggles layer visibility over the panel's lifetime: the constructor applies the config's start
 * hide and show lists, and Dispose applies the end lists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match.panel {
  using cutscene = match.cutscene;

  class LayerCtrlPanel : IPanel {
    PanelLayer[] m_vanishLayers;
    PanelLayer[] m_dispLayers;

    public LayerCtrlPanel (MatchPanelLayerCtrlConfig config) {
      foreach (var l in config.StartVanishLayers) MatchPanelMan.SetVisible (l, false);
      // Show calls run after hide calls, so a layer listed in both start arrays gets its visible
      // call last.
      foreach (var l in config.StartDispLayers) MatchPanelMan.SetVisible (l, true);

      // Only the array references are kept, and they are read when Dispose runs.
      m_vanishLayers = config.EndVanishLayers;
      m_dispLayers = config.EndDispLayers;

      Enable = true;
    }

    #region IDisposable メンバ
    public void Dispose () {
      foreach (var l in m_vanishLayers) MatchPanelMan.SetVisible (l, false);
      foreach (var l in m_dispLayers) MatchPanelMan.SetVisible (l, true);
    }
    #endregion

    #region IPanel メンバ
    public bool Enable { get; set; }
    public void OnBeforeDisable () {}
    public void UpdateDelta (float deltaTime) {}
    #endregion
  }
}
