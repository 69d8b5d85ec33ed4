/*
 * Builds the radar. A config asset names the field, marker and ball prefabs. The panel creates the
 * field, one marker per player found in the scene and a ball marker, binds them to values and
 * registers the field with the radar panel layer. Each UpdateDelta maps player and ball positions
 * from playback onto the field rectangle and hides markers of missing or inactive players. When a
 * penalty shootout starts, the field and its markers are destroyed, and UpdateDelta returns early
 * from then on.
 */
using UnityEngine;

namespace match.panel
{
    /// <summary>
    /// レーダーの設定.
    /// </summary>
    [CreateAssetMenu(fileName = "new - MatchPanelRadarConfig",
                     menuName = "Wscs/Match/パネルの設定/レーダー")]
    internal class MatchPanelRadarConfig : MatchPanelConfig
    {
        /// <summary>
        /// フィールド表示用Prefab.
        /// </summary>
        public GameObject FieldPanel;

        /// <summary>
        /// 自チーム用プレイヤーマーカ.
        /// </summary>
        public GameObject OurTeamPlayerMarker;
        
        /// <summary>
        /// 敵チーム用プレイヤーマーカ.
        /// </summary>
        public GameObject TheirTeamPlayerMarker;
        
        /// <summary>
        /// 自キャラ用プレイヤーマーカ.
        /// </summary>
        public GameObject MyPlayerMarker;

        /// <summary>
        /// ボールマーカー.
        /// </summary>
        public GameObject BallMarker;
    };

    /// <summary>
    /// レーダーパネル.
    /// </summary>
    internal class RadarPanel : MatchPanel, IPanel
    {
        private GameObject m_panel;
        private GameObject m_ballMarker;
        /// <summary>
        /// Indexed [side, player number] like m_players; an empty slot means that player was not
        /// found, and updates skip it.
        /// </summary>
        private GameObject[,] m_playerMarkers;
        private GameObject[,] m_players;

        /// <summary>
        /// Scale from playback coordinates to field rect units, set once from the field rect in the
        /// constructor.
        /// </summary>
        private float m_match2RaderX;
        private float m_match2RaderY;

        private bool m_enable;
        
        /// <summary>
        /// RadarPanel のインスタンスを初期化.
        /// </summary>
        /// <param name="config">レーダーパネルのコンフィグ.</param>
        public RadarPanel(MatchPanelRadarConfig config)
        {
            ValueBinder valueBindMan = MatchPanelMan.ValueBinder;
            valueBindMan.ResetAllTarget();

            GameObject panel = (GameObject)Object.Instantiate(config.FieldPanel);
            m_panel = panel;
            valueBindMan.BindValue(panel);
            
            // Markers go under a child named _Field when one exists, otherwise under the panel
            // root.
            Transform field = panel.transform.FindChildDFS("_Field");
            if (field == null)
            {
                field = panel.transform;
            }
            
            RectTransform fieldRect = field.GetComponent<RectTransform>();
            // Example: a field 340 wide and 526.3 high gives 340/68.1 ≈ 4.99 and -526.3/105.26 =
            // -5.0; the negative Y factor flips the sign of the vertical axis.
            m_match2RaderX = fieldRect.rect.width / 68.1f;
            m_match2RaderY = -fieldRect.rect.height / 105.26f;
            
            m_players = new GameObject[2, 18];
            m_playerMarkers = new GameObject[2, 18];

            GameObject myPlayerMarker = null;
            for (int side = 0; side < 2; ++side)
            {
                for (int playerno = 0; playerno < 18; ++playerno)
                {
                    PlayerID pid = new PlayerID((match.defines.Side)side, playerno);

                    Transform player = MatchCommon.Common.Stats.FindNamedObject(Util.PlayerName(pid));
                    if (player == null)
                    {
                        continue;
                    }
                    
                    m_players[side, playerno] = player.gameObject;

                    GameObject marker;
                    bool isMyPlayer = false;
                    if ((int)match.defines.TeamTarget.Their.GetSide() == side)
                    {
                        marker = config.TheirTeamPlayerMarker;
                    }
                    else 
                    {
                        marker = config.OurTeamPlayerMarker;
                        // isMyPlayer is set whether or not the own-player prefab is enabled, so
                        // the own marker is moved to the top either way.
                        if (pid == MatchCommon.Common.Data.MyAccountData.PlayerID)
                        {
                            isMyPlayer = true;

                            // 自キャラを判別できるなら 敵味方より優先して表示
                            if (MatchCommon.Common.Config.GetBool(true, "match/panel/Rader/EnableMyPlayerMarker"))
                            {
                                marker = config.MyPlayerMarker;
                            }
                        }
                    }
                    
                    // The prefab reference is replaced by its copy.
                    marker = (GameObject)Object.Instantiate(marker);
                    if (isMyPlayer)
                    {
                        myPlayerMarker = marker;
                    }
                    m_playerMarkers[side, playerno] = marker;
                    
                    valueBindMan.BindValue(marker);
                    marker.transform.SetParent(field.transform, false);
                }
            }
            if (myPlayerMarker != null)
            {
                // The last sibling draws after the other markers, so the own player's marker shows
                // on top.
                myPlayerMarker.transform.SetAsLastSibling();
            }

            panel = (GameObject)Object.Instantiate(config.BallMarker);
            m_ballMarker = panel;
            valueBindMan.BindValue(panel);
            // The ball marker sits under the panel root, not under _Field.
            panel.transform.SetParent(m_panel.transform, false);

            // Registers the field object under PanelLayer.Radar, the layer the radar switch button
            // toggles.
            MatchPanelMan.AddUI(PanelLayer.Radar, this, m_panel);

            MatchEventMan eventMan = MatchEventMan.GetInstance();
            eventMan.OnPenaltyShootoutStarted += this.onPenaltyShootoutStarted;

            Enable = true;
        }
        
        /// <summary>
        /// 破棄.
        /// </summary>
        public void Dispose()
        {
            Util.Dispose(ref m_panel);
            Util.Dispose(ref m_ballMarker);
            Util.Dispose(ref m_playerMarkers);

            MatchEventMan eventMan = MatchEventMan.GetInstance();
            if (eventMan != null)
            {
                eventMan.OnPenaltyShootoutStarted -= this.onPenaltyShootoutStarted;
            }
        }
        
        /// <summary>
        /// フレーム毎の更新.
        /// </summary>
        /// <param name="deltaTime">更新した秒数.</param>
        public void UpdateDelta(float deltaTime)
        {
            if (m_panel == null)
            {
                return;
            }

            match.playback.MatchPlaybackManager playbackMan = MatchCommon.Common.PlaybackManager;

            // Example: an OffenseDir().x of 1 gives dir -1, so every position is negated before it
            // is mapped.
            float dir = -1.0f * match.defines.TeamTarget.Our.GetSide().OffenseDir().x;

            for (int side = 0; side < 2; ++side)
            {
                for (int playerno = 0; playerno < 18; ++playerno)
                {
                    GameObject obj = m_playerMarkers[side, playerno];
                    if (obj == null)
                    {
                        continue;
                    }
                    
                    // A destroyed player compares equal to null and, like an inactive one, has its
                    // marker hidden.
                    if (m_players[side, playerno] == null || !m_players[side, playerno].activeSelf)
                    {
                        obj.SetActive(false);
                    }
                    else
                    {
                        obj.SetActive(true);
                        setMarker(m_playerMarkers[side, playerno],
                                  playbackMan.GetPlayerPos(new PlayerID((match.defines.Side)side, playerno)) * dir);
                    }
                }
            }
            setMarker(m_ballMarker, playbackMan.GetBallPos() * dir);
        }
        
        /// <summary>
        /// 表示/非表示状態フラグ.
        /// </summary>
        public bool Enable
        {
            get
            {
                return m_enable;
            }
            set
            {
                // The flag is stored even after the panel is gone; only an existing panel is shown
                // or hidden.
                m_enable = value;
                if (m_panel != null) 
                {
                    m_panel.SetActive(value);
                }
            }
        }
        
        /// <exclude/>
        public void OnBeforeDisable()
        {
        }

        private void setMarker(GameObject obj, Vector3 pos)
        {
            // Playback z drives radar x and playback x drives radar y. Example: position (10, 0,
            // 20) with dir -1 becomes (-10, 0, -20); with factors 4.99 and -5.0 the marker lands
            // at (-99.8, 50, 0).
            obj.transform.localPosition = new Vector3(m_match2RaderX * pos.z, m_match2RaderY * pos.x, 0.0f);
        }

        private void onPenaltyShootoutStarted()
        {
            // PK開始したら破棄して再レンダリングしない
            m_enable = false;
            // Sets the flag directly rather than through Enable. Destroying the panel also
            // destroys the markers under it, and m_panel then reads as null, so UpdateDelta
            // returns early.
            Object.Destroy(m_panel);
        }
    };
};
