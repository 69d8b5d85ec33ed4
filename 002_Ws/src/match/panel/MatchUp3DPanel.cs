/*
 * Creates the match-up panel from config.Panel, binds its texts and images with the binder's
 * default targets, and registers it on the MatchUpPanel layer. Enable stays false when the panel
 * has no MatchPanelMatchUp3DComponent, and that component's cards are cleared before the panel is
 * disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace match.panel
{
	internal class MatchUp3DPanel : IPanel
	{
		private MatchPanelMatchUp3DComponent m_component;
		private GameObject m_panel;

		public MatchUp3DPanel(MatchPanelMatchUp3DConfig config)
		{
			var valueBinder = MatchPanelMan.ValueBinder;
			valueBinder.ResetAllTarget();

			var created = UnityEngine.Object.Instantiate<GameObject>(config.Panel);
			m_panel = created;

			valueBinder.BindValue(created);

			MatchPanelMan.AddUI(PanelLayer.MatchUpPanel, this, created);

			m_component = m_panel.GetComponent<MatchPanelMatchUp3DComponent>();
			if (m_component == null)
			{
				return;
			}

			Enable = true;
		}
		public void Dispose()
		{
			Util.Dispose(ref m_panel);
		}
		public bool Enable { get; set; }

		public void OnBeforeDisable()
		{
			if (m_component != null)
			{
				m_component.ClearCards();
			}
		}
		public void UpdateDelta(float deltaTime)
		{
		}
	}
}
