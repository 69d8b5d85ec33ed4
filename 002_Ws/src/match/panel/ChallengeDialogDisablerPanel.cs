/*
 * Panel whose constructor only hides the ChallengeDialog layer through MatchPanelMan and sets
 * Enable; its other methods do nothing.
 */
namespace match.panel
{
	internal class ChallengeDialogDisablerPanel : IPanel, System.IDisposable
	{
		public bool Enable { get; set; }
		public ChallengeDialogDisablerPanel(MatchPanelChallengeDialogDisablerConfig config)
		{
			MatchPanelMan.SetVisible(PanelLayer.ChallengeDialog, false);
			this.Enable = true;
		}
		public void Dispose()
		{
		}
		public void OnBeforeDisable()
		{
		}
		public void UpdateDelta(float deltaTime)
		{
		}
	}
}
