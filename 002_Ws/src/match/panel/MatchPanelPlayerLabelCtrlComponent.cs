/*
 * Toggles the player label type between team name and player name on each click and sends the new
 * type out through the event manager; the type starts as team name in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match.panel
{
    /// <summary>
    /// ラベル表示ボタン用Component.
    /// </summary>
    internal class MatchPanelPlayerLabelCtrlComponent : MonoBehaviour
    {
        public const CSDEF.MATCH3D.PLAYER_LABEL_TYPE Default = CSDEF.MATCH3D.PLAYER_LABEL_TYPE.TEAM_NAME;
        private CSDEF.MATCH3D.PLAYER_LABEL_TYPE m_type;

        /// <exclude/>
        private void Start()
        {
            m_type = CSDEF.MATCH3D.PLAYER_LABEL_TYPE.TEAM_NAME;
        }

        /// <summary>
        /// クリック時のイベント.
        /// </summary>
        public void OnClick()
        {
            if (this == null)
            {
                return;
            }

            // Any other stored type is left unchanged and sent out as it is.
            switch (m_type)
            {
                case CSDEF.MATCH3D.PLAYER_LABEL_TYPE.TEAM_NAME:
                    m_type = CSDEF.MATCH3D.PLAYER_LABEL_TYPE.PLAYER_NAME;
                    break;

                case CSDEF.MATCH3D.PLAYER_LABEL_TYPE.PLAYER_NAME:
                    m_type = CSDEF.MATCH3D.PLAYER_LABEL_TYPE.TEAM_NAME;
                    break;
            }

            MatchEventMan eventMan = MatchEventMan.GetInstance();
            eventMan.InvokePlayerLabelSwitched(m_type);
        }
    };
};
