/*
 * Listens to match events and shows a cut-in picked from this panel's config for set plays, some
 * out-of-play causes and one time value. The constructor subscribes four handlers on the
 * MatchEventMan instance, and Dispose unsubscribes them when that instance still exists. Each
 * handler maps its event value to a PanelID in a private config copy. It then sends that PanelID
 * through start, which passes it to MatchPanelMan.ShowCutIn unless skipping has switched cut-ins
 * off. The penalty shootout cut-in is shown at most once per panel instance.
 */
namespace match.panel
{
    using System.Diagnostics;
    using UnityEngine;
    using CSDEF = global::CSDEF;

    // クートイン（人物）パネル

    class CutInManPanel : IPanel
    {
        MatchPanelCutInManConfig m_config;
        bool m_showCutIn; // true:パス成功時の演出を表示する
        bool m_penaltyShootoutShwon;

        public CutInManPanel( MatchPanelCutInManConfig config)
        {
            // Instantiating the config gives this panel its own copy, which Dispose releases
            // through Util.Dispose.
            m_config = Object.Instantiate( config);
            // Cut-ins start switched on; only a skip-state event changes this flag.
            m_showCutIn = true;

            var matchEventMan = MatchEventMan.GetInstance(); // NOTE:先にリスナを登録する為にローカルに定義した
            matchEventMan.OnSetplayStarted += onSetplayStarted;
            matchEventMan.OnOutOfPlayStarted += onOutOfPlayStarted;
            matchEventMan.OnTimeChanged += onTimeChanged;
            matchEventMan.OnSkipStateChanged += onSkipStateChanged;

            Enable = true;
        }
        
        public void Dispose()
        {
            var matchEventMan = MatchEventMan.GetInstance();
            if ( matchEventMan != null) {
                matchEventMan.OnSetplayStarted -= onSetplayStarted;
                matchEventMan.OnOutOfPlayStarted -= onOutOfPlayStarted;
                matchEventMan.OnTimeChanged -= onTimeChanged;
                matchEventMan.OnSkipStateChanged -= onSkipStateChanged;
            }
            
            Util.Dispose( ref m_config);
        }
                
        public bool Enable { get; set; }

        public void OnBeforeDisable()
        {
        }
        
        public void UpdateDelta(float deltaTime) 
        {
        }
        
        /// <summary>
        /// Set-play causes with no case here fall out of the switch and show nothing.
        /// </summary>
        void onSetplayStarted( PlayerID playerId, CSDEF.MATCH.SETPLAY cause)
        {
            switch( cause) {
            case CSDEF.MATCH.SETPLAY.CK:
                start( m_config.CornerKick);
                break;
            case CSDEF.MATCH.SETPLAY.FK_DIRECT:
            case CSDEF.MATCH.SETPLAY.FK_INDIRECT:
                start( m_config.FreeKick);
                break;
            case CSDEF.MATCH.SETPLAY.KICKOFF:
                start( m_config.KickOff);
                break;
            case CSDEF.MATCH.SETPLAY.PK:
                start( m_config.PenaltyKick);
                break;
            case CSDEF.MATCH.SETPLAY.PK_MATCH: // ペナルティ戦では一度だけ表示する
                // The flag is never cleared in this class, so every later PK_MATCH set play on the
                // same instance shows nothing.
                if ( !m_penaltyShootoutShwon) {
                    start( m_config.PenaltyShootout);
                    m_penaltyShootoutShwon = true;
                }
                break;
            case CSDEF.MATCH.SETPLAY.THROWIN:
                start( m_config.ThrowIn);
                break;
            case CSDEF.MATCH.SETPLAY.GK:
                start( m_config.GoalKick);
                break;
            }
        }

        void onOutOfPlayStarted( match.playback.OutOfPlayCause cause)
        {
            // Only these four causes show a cut-in; any other cause is ignored.
            switch( cause) {
            case match.playback.OutOfPlayCause.Foul:
                start( m_config.Foul);
                break;
            case match.playback.OutOfPlayCause.Offside:
                start( m_config.Offside);
                break;
            case match.playback.OutOfPlayCause.Timeup1stHalf:
                start( m_config.HalfTime);
                break;
            case match.playback.OutOfPlayCause.Timeup2ndHalf:
                start( m_config.TimeUp);
                break;
            }
        }

        void onTimeChanged( match.defines.MatchHalf matchHalf, int time)
        {
            // Only a time exactly equal to 2700 shows the cut-in, and the half argument is not
            // checked, so it fires in whichever half reports that value.
            if ( time == 2700) {
                start( m_config.AdditionalTime);
            }
        }

        void start( PanelID panelId)
        {
            // While skipping, requests are dropped, not queued, so a cut-in suppressed during a
            // skip is not shown once skipping ends.
            if ( !m_showCutIn) {
                return;
            }
            
            MatchPanelMan.ShowCutIn( panelId);
        }

        /// <summary>
        /// スキップ状態の変更
        /// </summary>
        void onSkipStateChanged( bool enable)
        {
	        // Skip enabled means cut-ins off, and skip disabled means on.
	        m_showCutIn = !enable;
        }
        
        [Conditional( "MATCH_ENABLE_LOG")]
        static void LOG( string format, params object[] args)
        {
        }
    }
}
