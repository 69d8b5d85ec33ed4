/*
 * Builds the challenge dialog panel from its config. It copies the config, instantiates the panel
 * prefab, sets up the prefab's MatchPanelChallengeDialogPanelComponent, binds values to it and
 * registers it on the ChallengeDialog layer with this panel as owner. If the prefab has no such
 * component, the instance is destroyed at once and Enable stays false.
 */
namespace match.panel
{
	internal class ChallengeDialogPanel : MatchPanel, IPanel, System.IDisposable
	{
		private MatchPanelChallengeDialogConfig m_config;
		private UnityEngine.GameObject m_panel;
		private MatchPanelChallengeDialogPanelComponent m_component;
		public bool Enable { get; set; }
		public ChallengeDialogPanel(MatchPanelChallengeDialogConfig config)
		{
			this.m_config = UnityEngine.Object.Instantiate<MatchPanelChallengeDialogConfig>(config);
			ValueBinder valueBinder = MatchPanelMan.ValueBinder;
			valueBinder.ResetAllTarget();
			UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(config.Panel);
			this.m_component = gameObject.GetComponent<MatchPanelChallengeDialogPanelComponent>();
			if (this.m_component == null)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
			else
			{
				this.m_component.SetUp();
				valueBinder.BindValue(gameObject);
				MatchPanelMan.AddUI(PanelLayer.ChallengeDialog, this, gameObject);
				this.m_panel = gameObject;
				this.Enable = true;
			}
		}
		public void Dispose()
		{
			// Releases the panel instance and the config copy made in the constructor.
			Util.Dispose(ref this.m_panel);
			Util.Dispose<MatchPanelChallengeDialogConfig>(ref this.m_config);
		}
		public void OnBeforeDisable()
		{
		}
		public void UpdateDelta(float deltaTime)
		{
		}
	}
}
