/*
 * Creates one cut-in panel object from the prefab in a private copy of the config and registers it
 * with MatchPanelMan on the CutIn layer; Dispose releases both the panel object and the config
 * copy.
 */
namespace match.panel
{
    using UnityEngine;

    // クートインパネル

    class CutInPanel : IPanel
    {
        MatchPanelCutInConfig m_config;
        GameObject m_panel;
        
        public CutInPanel( MatchPanelCutInConfig config)
        {
            m_config = Object.Instantiate( config);
            createPanel();
            Enable = true;
        }
        
        public void Dispose()
        {
            Util.Dispose( ref m_panel);
            Util.Dispose( ref m_config);
        }
                
        public bool Enable { get; set; }

        public void OnBeforeDisable()
        {
        }
        
        public void UpdateDelta(float deltaTime) 
        {
        }
        
        void createPanel()
        {
            // With no config, nothing is created and m_panel stays null.
            if ( m_config == null) {
                return;
            }

            var prefab = m_config.Panel;
            if ( prefab == null) {
                Enable = false;
                return;
            }

            // The instance is kept in m_panel so Dispose can release it.
            var obj = Object.Instantiate( prefab);
            m_panel = obj;
            MatchPanelMan.AddUI( PanelLayer.CutIn, this, obj);
        }
    }
}
