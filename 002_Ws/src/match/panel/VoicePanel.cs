/*
 * Plays the commentary and cheering tied to one voice stage, the first time the panel is updated
 * with a nonzero delta. On dispose it stops what that stage started. Which voice plays depends on
 * boolean flags read from the common config under match/sound/stats, and for NB_05 also on the
 * stadium's time of day. A stage with no case in the switch plays nothing and stops nothing.
 */
namespace match.panel
{
    class VoicePanel : IPanel
    {
        private VoiceStageType m_stage;
        /// <summary>
        /// Set on the first update with a nonzero delta; Dispose stops sounds only when this is
        /// true, so a panel that never got such an update stops nothing.
        /// </summary>
        private bool m_played;

        public VoicePanel(MatchPanelVoiceConfig config)
        {
            m_stage = config.Stage;
            Enable = true;
        }

        public void Dispose()
        {
            if (m_played == false)
                return;
            
            // Only the NB_16 stop method has a body; it stops the cheer that NB_16 may have
            // started.
            switch (m_stage)
            {
                case VoiceStageType.NB_05:
                    this.stopNB_05();
                    break;
                case VoiceStageType.NB_06:
                    this.stopNB_06();
                    break;
                case VoiceStageType.NB_07:
                    this.stopNB_07();
                    break;
                case VoiceStageType.NB_08:
                    this.stopNB_08();
                    break;
                case VoiceStageType.NB_16:
                    this.stopNB_16();
                    break;
            }
        }

        public bool Enable
        {
            get;
            set;
        }

        public void OnBeforeDisable()
        {
            
        }

        public void UpdateDelta(float deltaTime)
        {
            if (m_played)
                return;
            // A zero delta does not count as the first update, so playback waits until time moves.
            if (deltaTime == 0f)
                return;

            // Set before the switch, so a stage without a case is still marked as played and is
            // never retried.
            m_played = true;

            switch (m_stage)
            {
                case VoiceStageType.NB_05:
                    this.playNB_05();
                    break;
                case VoiceStageType.NB_06:
                    this.playNB_06();
                    break;
                case VoiceStageType.NB_07:
                    this.playNB_07();
                    break;
                case VoiceStageType.NB_08:
                    this.playNB_08();
                    break;
                case VoiceStageType.NB_16:
                    this.playNB_16();
                    break;
            }
        }

        /// <summary>
        /// Stops the BGM and the greeting cheer and starts a background cheer. It then plays one
        /// voice, chosen by the first check that matches: tutorial; then Road to Glory with a first
        /// match or a deciding match; then league match replay; and finally the stadium's day or
        /// night setting.
        /// </summary>
        private void playNB_05()
        {
            //気持ちを高めるようにBGMを停止
            match.sound.MatchSoundMan.StopBGM();
            match.sound.MatchSoundMan.StopCheer(new match.sound.MatchCheerID{ID=CSCheerID.AISATU_1});
            match.sound.MatchSoundMan.PlayBGCheer(new match.sound.MatchCheerID{ID=CSCheerID.KAN_MEKURARE});

            if (MatchCommon.Common.Config.GetBool(false, "match/sound/stats/Tutorial"))
            {
                match.sound.MatchSoundMan.PlayVoice(
                    new match.sound.MatchVoiceGroupID{CategoryID=CSVoiceMostConditionID.DRAMA_PLAYNBINDEX, ConditionID=5}
                    );
                return;
            }
            // With RoadToGlory set but neither FirstMatch nor DecidingMatch, control falls through
            // to the replay check and the stadium check.
            if (MatchCommon.Common.Config.GetBool(false, "match/sound/stats/RoadToGlory"))
            {
                //初戦
                if (MatchCommon.Common.Config.GetBool(false, "match/sound/stats/FirstMatch"))
                {
                    match.sound.MatchSoundMan.PlayVoice(
                        new match.sound.MatchVoiceGroupID{CategoryID=CSVoiceMostConditionID.DRAMA_PLAYNBINDEX, ConditionID=CSVoiceMostConditionID.CONTENT_ROADTOGLORY_START}
                        );
                    return;
                }
                //決勝
                if (MatchCommon.Common.Config.GetBool(false, "match/sound/stats/DecidingMatch"))
                {
                    match.sound.MatchSoundMan.PlayVoice(
                        new match.sound.MatchVoiceGroupID{CategoryID=CSVoiceMostConditionID.DRAMA_PLAYNBINDEX, ConditionID=4}
                        );
                    return;
                }
            }
            if (MatchCommon.Common.Config.GetBool(false, "match/sound/stats/LeagueMatchReplay"))
            {
                match.sound.MatchSoundMan.PlayVoice(
                        new match.sound.MatchVoiceGroupID{CategoryID=CSVoiceMostConditionID.DRAMA_RESIST, ConditionID=CSVoiceMostConditionID.CONTENT_Entry}
                        );
                return;
            }

            // If the stadium object or its StadiumModel is missing, no voice plays for this stage,
            // but the BGM and cheer changes above still apply.
            var stadium = MatchCommon.Common.Stats.FindNamedObject(match.defines.Stage.StadiumName);
            if (stadium == null)
            {
                return;
            }

            var model = stadium.GetComponent<model3d.StadiumModel>();
            if (model == null)
            {
                return;
            }

            // Periods other than DAY and NIGHT play no voice.
            switch (model.SelectedTime)
            {
                case CSDEF.MATCH3D.PERIOD_OF_TIME.DAY:
                    match.sound.MatchSoundMan.PlayVoice(
                        new match.sound.MatchVoiceGroupID{CategoryID=CSVoiceMostConditionID.DRAMA_PLAYNBINDEX, ConditionID=CSVoiceMostConditionID.CONTENT_SPRING}
                        );
                    break;
                case CSDEF.MATCH3D.PERIOD_OF_TIME.NIGHT:
                    match.sound.MatchSoundMan.PlayVoice(
                        new match.sound.MatchVoiceGroupID{CategoryID=CSVoiceMostConditionID.DRAMA_PLAYNBINDEX, ConditionID=CSVoiceMostConditionID.CONTENT_AUTUMN}
                        );
                    break;
            }
        }

        private void stopNB_05()
        {

        }


        /// <summary>
        /// Starts the in-play cheer, then plays the tutorial voice, or otherwise one of two voices
        /// picked at random.
        /// </summary>
        private void playNB_06()
        {
            match.sound.MatchSoundMan.PlayCheer(new match.sound.MatchCheerID{ ID=CSCheerID.KAN_KEN_KIN_INPLAY });
            if( MatchCommon.Common.Config.GetBool(false, "match/sound/stats/Tutorial") ) {
                match.sound.MatchSoundMan.PlayVoice(
                    new match.sound.MatchVoiceGroupID{CategoryID=CSVoiceMostConditionID.DRAMA_PLAYNBSTART, ConditionID=2}
                );
                return;
            }
            
            // A result of 0 picks the normal league line; any other result picks the first-half
            // line.
            if( Util.Rnd(Util.RndType.Demo,2) == 0 ) {
                match.sound.MatchSoundMan.PlayVoice(
                    new match.sound.MatchVoiceGroupID{CategoryID=CSVoiceMostConditionID.DRAMA_PLAYNBSTART, ConditionID=CSVoiceMostConditionID.CONTENT_NORMALLEAGUE} );
            } else {
                match.sound.MatchSoundMan.PlayVoice(
                    new match.sound.MatchVoiceGroupID{CategoryID=CSVoiceMostConditionID.DRAMA_PLAYNBSTART, ConditionID=CSVoiceMostConditionID.CONTENT_FIRSTHALF} );
            }
        }

        private void stopNB_06()
        {
            
        }


        private void playNB_07()
        {
            match.sound.MatchSoundMan.PlayVoice(
                new match.sound.MatchVoiceGroupID{CategoryID=CSVoiceMostConditionID.DRAMA_PLAYNBSTART, ConditionID=CSVoiceMostConditionID.CONTENT_HALFTIME}
                );
        }

        private void stopNB_07()
        {
            
        }


        private void playNB_08()
        {
            match.sound.MatchSoundMan.PlayVoice(
                new match.sound.MatchVoiceGroupID{CategoryID=CSVoiceMostConditionID.DRAMA_PLAYNBSTART, ConditionID=CSVoiceMostConditionID.CONTENT_LASTHALF}
                );
        }

        private void stopNB_08()
        {
            
        }


        /// <summary>
        /// Acts only on a win. Promotion, relegation or deciding matches start the scoring cheer,
        /// and a deciding match also plays its closing voice.
        /// </summary>
        private void playNB_16()
        {
            //勝利時のみ再生
            if (MatchCommon.Common.Stats.MatchResult != match.defines.MatchWinLose.WIN)
            {
                return;
            }

            if (MatchCommon.Common.Config.GetBool(false, "match/sound/stats/PromotionMatch")
           || MatchCommon.Common.Config.GetBool(false, "match/sound/stats/RelegationMatch")
           || MatchCommon.Common.Config.GetBool(false, "match/sound/stats/DecidingMatch")) {
                match.sound.MatchSoundMan.PlayCheer(new match.sound.MatchCheerID{ ID=CSCheerID.KAN_UP_SCORING } );
            }
            if (MatchCommon.Common.Config.GetBool(false, "match/sound/stats/DecidingMatch")) {
                match.sound.MatchSoundMan.PlayVoice(
                    new match.sound.MatchVoiceGroupID{CategoryID=CSVoiceMostConditionID.DRAMA_PLAYNBEND, ConditionID=1}
                );
                return;
            }
        }

        /// <summary>
        /// Stops the scoring cheer from playNB_16; Dispose calls this for NB_16 even when the match
        /// was not a win and no cheer was started.
        /// </summary>
        private void stopNB_16()
        {
            match.sound.MatchSoundMan.StopCheer(new match.sound.MatchCheerID{ ID=CSCheerID.KAN_UP_SCORING } );
        }
    }
}
