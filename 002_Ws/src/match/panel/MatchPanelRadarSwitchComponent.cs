/*
 * Toggles radar visibility: the flag starts true in Start, and each click flips it and applies it
 * to the radar panel layer.
 */
using UnityEngine;

namespace match.panel
{
    /// <summary>
    /// レーダ切替用Component.
    /// </summary>
    internal class MatchPanelRadarSwitchComponent : MonoBehaviour
    {
        /// <summary>レーダーを表示するかどうか</summary>
        private bool m_disp;


        /// <exclude/>
        private void Start()
        {
            m_disp = true;
        }

        /// <summary>
        /// ボタンクリック時のイベント（レーダー表示 or 非表示）.
        /// </summary>
        public void OnClick()
        {
            if (this == null)
            {
                return;
            }

            // The first click after Start hides the radar.
            m_disp = !m_disp;
            MatchPanelMan.SetVisible(PanelLayer.Radar, m_disp);
        }
    };
};
