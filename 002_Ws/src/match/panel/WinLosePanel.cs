/*
 * Chooses a cut scene for the end of the match. On a win it uses the Win list and starts the win
 * BGM; for any other result it uses the Lose list. One ID is picked at random from that list and
 * looked up in the cut scene database. The panel exposes that cut scene through the cut scene
 * selector interface without mirroring, and its panel methods do nothing.
 */
namespace match.panel
{
    class WinLosePanel : IPanel, stage.ICutSceneSelector
    {
        private cutscene.CutScene m_cutScene;

        public WinLosePanel(MatchPanelWinLoseConfig config)
        {
            cutscene.CutSceneID[] ids;
            // Any result other than WIN uses the Lose list.
            if (MatchCommon.Common.Stats.MatchResult != match.defines.MatchWinLose.WIN)
            {
                ids = config.Lose;
            }
            else
            {
                ids = config.Win;
                match.sound.MatchSoundMan.PlayBGM(MatchCommon.Common.MatchConfig.BGMData.WinBGMType);
            }

            // The pick and lookup happen once, in the constructor, so CutScene stays the same for
            // the whole life of the panel.
            m_cutScene = MatchCommon.Common.CutSceneDB[Util.Rnd<cutscene.CutSceneID>(Util.RndType.Demo, ids).ID];
            Enable = true;
        }

        public void Dispose()
        {
            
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
            
        }

        public cutscene.CutScene CutScene
        {
            get
            {
                return m_cutScene;
            }
        }

        public bool IsMirrorLeftRight
        {
            get
            {
                return false;
            }
        }

        public bool IsMirrorHomeAway
        {
            get
            {
                return false;
            }
        }
    }
}
