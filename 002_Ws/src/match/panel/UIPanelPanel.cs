/*
 * A panel that instantiates the configured UI prefab, binds match values to it through the shared
 * value binder and registers it on its layer. Each update it hides itself when tapped, if the
 * config asks for that, or once the stop time has passed. Enable drives the object's active state,
 * and Dispose releases the object.
 */
using UnityEngine;

namespace match.panel
{
    class UIPanelPanel : MatchPanel, IPanel
    {
        private GameObject m_panel;
        private float m_stopTime;
        private float m_currentTime;
        private bool m_closeIfTapped;
        private bool m_enable;

        public UIPanelPanel(MatchPanelUIPanelConfig config)
        {
            m_stopTime = config.StopTime;
            m_closeIfTapped = config.CloseIfTapped;

            // The binder's targets are reset and set before BindValue, because the binding uses
            // whatever targets are current.
            var man = MatchPanelMan.ValueBinder;
            man.ResetAllTarget();
            man.SetTargetTeam(config.TargetTeam);
            man.SetTargetPlayer(new PlayerID(config.TargetPlayerSide, config.TargetPlayerNo));
            man.SetTargetNumber(config.TargetNumber);

            var go = GameObject.Instantiate(config.UI);
            m_panel = go;

            MatchPanelMan.ValueBinder.BindValue(go);
            MatchPanelMan.AddUI(config.Layer, this, go);

            // Goes through the setter, so the new object is activated as well.
            Enable = true;
        }

        public void Dispose()
        {
            Util.Dispose(ref m_panel);
        }

        public bool Enable
        {
            get
            {
                return m_enable;
            }
            set
            {
                m_enable = value;
                // m_panel must be assigned before any set; the constructor creates it before its
                // first use of Enable.
                m_panel.SetActive(value);
            }
        }

        public void OnBeforeDisable()
        {
            
        }

        public void UpdateDelta(float deltaTime)
        {
            if (m_closeIfTapped && MatchPanelMan.IsTapped)
            {
                Enable = false;
            }

            // A stop time of zero or less means no timeout, so only a tap can hide the panel.
            if (m_stopTime <= 0)
            {
                return;
            }

            // Time keeps adding up after the panel hides. For example, with StopTime 2 and
            // 0.5-second frames, the panel hides on the fourth update.
            m_currentTime += deltaTime;
            if (m_currentTime >= m_stopTime)
            {
                Enable = false;
            }
        }
    }
}
