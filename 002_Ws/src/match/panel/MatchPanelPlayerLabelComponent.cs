/*
 * Creates a floating label for each player found in the scene and keeps it above that player on
 * screen. Start reads the label type from config and picks the team-name, player-name or plain
 * label prefab for our side or the other. It binds each copy to its player's values and turns the
 * label control off in config unless the type is the plain label. LateUpdate then moves each label
 * to the projected position, hiding it when the player is inactive or out of view and destroying
 * it when the player object is gone.
 */
using UnityEngine;

namespace match.panel
{
    // プレイヤーラベル用Component.
    internal class MatchPanelPlayerLabelComponent : MonoBehaviour
    {
        /// <summary>
        /// Pairs a created label with the player object it follows; either may be null.
        /// </summary>
        private struct Panel
        {
            public GameObject Obj;
            public GameObject Player;
        };
        /// <summary>
        /// World-space height added to the player's position before the label is projected.
        /// </summary>
        public float Height;
        public GameObject OurTeamNameLabel;
        public GameObject OurPlayerNameLabel;
        public GameObject OurLabel;
        public GameObject TheirTeamNameLabel;
        public GameObject TheirPlayerNameLabel;
        public GameObject TheirLabel;

        private Panel[,] m_panels;

        /// <exclude/>
        void Start()
        {
            ValueBinder valueBindMan = MatchPanelMan.ValueBinder;
            valueBindMan.ResetAllTarget();

            MatchCommon common = MatchCommon.Common;

            // Two sides of up to 18 players each; slots for players that are not found stay empty.
            m_panels = new Panel[2, 18];

            // デフォルトラベル変更のConfig値を取得それに応じてConfig初期値を設定
            CSDEF.MATCH3D.PLAYER_LABEL_TYPE defaultLabelType = CSDEF.MATCH3D.PLAYER_LABEL_TYPE.NONE;
            int configDefaultLabelType = MatchCommon.Common.Config.GetInt((int)defaultLabelType, "match/panel/PlayerLabel/LabelType");
            // With the default NONE, or any type other than LABEL, the player label control is
            // switched off in config.
            if (configDefaultLabelType != (int)CSDEF.MATCH3D.PLAYER_LABEL_TYPE.LABEL)
            {
                MatchCommon.Common.Config.Set(false, "match/panel/PlayerLabelCtrl/enable");
            }

            for (int side = 0; side < 2; ++side)
            {
                for (int playerno = 0; playerno < 18; ++playerno)
                {
                    PlayerID pid = new PlayerID((match.defines.Side)side, playerno);

                    Transform player = common.Stats.FindNamedObject(Util.PlayerName(pid));
                    if (player == null)
                    {
                        continue;
                    }
                    m_panels[side, playerno].Player = player.gameObject;

                    // obj stays null for NONE or unlisted types, so no label is made for that
                    // player.
                    GameObject obj = null;
                    if ((int)match.defines.TeamTarget.Their.GetSide() == side)
                    {
                        switch (configDefaultLabelType)
                        {
                            case (int)CSDEF.MATCH3D.PLAYER_LABEL_TYPE.TEAM_NAME:
                            // TEAM_NAME_2 uses the same prefab as TEAM_NAME.
                            case (int)CSDEF.MATCH3D.PLAYER_LABEL_TYPE.TEAM_NAME_2:
                                obj = TheirTeamNameLabel;
                                break;

                            case (int)CSDEF.MATCH3D.PLAYER_LABEL_TYPE.PLAYER_NAME:
                                obj = TheirPlayerNameLabel;
                                break;

                            case (int)CSDEF.MATCH3D.PLAYER_LABEL_TYPE.LABEL:
                                obj = TheirLabel;
                                break;
                        }
                    }
                    else 
                    {
                        switch (configDefaultLabelType)
                        {
                            case (int)CSDEF.MATCH3D.PLAYER_LABEL_TYPE.TEAM_NAME:
                            case (int)CSDEF.MATCH3D.PLAYER_LABEL_TYPE.TEAM_NAME_2:
                                obj = OurTeamNameLabel;
                                break;

                            case (int)CSDEF.MATCH3D.PLAYER_LABEL_TYPE.PLAYER_NAME:
                                obj = OurPlayerNameLabel;
                                break;

                            case (int)CSDEF.MATCH3D.PLAYER_LABEL_TYPE.LABEL:
                                obj = OurLabel;
                                break;
                        }
                    }

                    if (obj != null)
                    {
                        obj = (GameObject)Instantiate(obj);
                        m_panels[side, playerno].Obj = obj;
                        obj.transform.SetParent(transform, false);
                        // The binder target must be set to this player before BindValue so the
                        // copy shows that player's values.
                        valueBindMan.SetTargetPlayer(pid);
                        valueBindMan.BindValue(obj);
                    }
                }
            }
        }

        /// <exclude/>
        void LateUpdate()
        {
            // Running in LateUpdate reads player positions after this frame's Update calls have
            // moved them.
            match.playback.MatchPlaybackManager playlbackMan = MatchCommon.Common.PlaybackManager;
            foreach (Panel panel in m_panels)
            {
                GameObject obj = panel.Obj;
                GameObject player = panel.Player;
                if (obj == null)
                {
                    continue;
                }
                // A destroyed player compares equal to null and its label is destroyed; the stored
                // label reference then also reads as null, so later frames skip it at the first
                // check.
                if (player == null)
                {
                    if (obj != null)
                    {
                        Destroy(obj);
                    }
                    continue;
                }
                if (!player.gameObject.activeSelf)
                {
                    obj.SetActive(false);
                    continue;
                }

                Vector3 worldPos = player.transform.position;
                worldPos.y += Height;
                Vector3 screenPos = MatchPanelMan.WorldToUIScreenPoint(worldPos);
                // A z of 0 or less is treated as not in front of the view, so the label is hidden.
                if (screenPos.z <= 0.0f)
                {
                    obj.SetActive(false);
                    continue;
                }
                obj.SetActive(true);
                obj.transform.position = screenPos;
            }
        }
    };
};
