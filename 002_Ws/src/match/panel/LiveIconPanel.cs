/*
 * Builds the live icon panel: it copies the config asset, instantiates the config's prefab, sets
 * up its icon component, binds values to it and registers it on the LiveIcon layer. Dispose
 * releases both the instance and the copied config.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match.panel {
  class LiveIconPanel : MatchPanel, IPanel {
    MatchPanelLiveIconConfig        m_config;
    GameObject                      m_panel;
    MatchPanelLiveIconComponent     m_component;

    public LiveIconPanel (MatchPanelLiveIconConfig config) {
      m_config = Object.Instantiate (config) as MatchPanelLiveIconConfig;

      var binder = MatchPanelMan.ValueBinder;
      binder.ResetAllTarget ();

      var panel = Object.Instantiate (config.Panel) as GameObject;
      m_component = panel.GetComponent <MatchPanelLiveIconComponent> ();

      // Without the icon component, the instance is destroyed and the constructor returns early.
      // m_panel stays null and Enable stays false.
      if (m_component == null) {
        Object.Destroy (panel);
        return;
      }

      // SetUp may call Destroy on this same object. Unity defers that destruction, so the binding
      // and registration below still run.
      m_component.SetUp ();

      binder.BindValue (panel);
      MatchPanelMan.AddUI (PanelLayer.LiveIcon, this, panel);

      m_panel = panel;

      Enable = true;
    }

    #region IDisposable メンバ
    public void Dispose () {
      Util.Dispose (ref m_panel);
      Util.Dispose (ref m_config);
    }
    #endregion

    #region IPanel メンバ
    public bool Enable { get; set; }
    public void OnBeforeDisable () {}
    public void UpdateDelta (float deltaTime) {}
    #endregion
  }
}
