/*
 * Lists the match panel layers. Values run consecutively from zero, so _Max equals 25, which is
 * the number of layers declared before it.
 */
namespace match.panel
{
    /// <summary>
    /// パネルレイヤー指定.
    /// </summary>
    internal enum PanelLayer
    {
		Filter,
        ExcitementPointPlayerLabel,
        PlayerLabel,
        HUD,
        ExcitementPointPanel,
        Challenge,
		ChallengeClearAnimation,
		MatchUpPanel,
		Radar,
        ExcitementPointCardLabel,
		OverlayedHUD,
        Panel,
        Fade,
        Stamp,
        OptionMenu,
        StampSender,
        PanCtrl,
        CutIn,
        Score,
        SpeedCtrl,
        ExcitementPointPanelAnchor,
        ChallengeDialog,
		PenaltyShootoutScore,
		SwitchCamera,
		LiveIcon,

        _Max,
    }
}
