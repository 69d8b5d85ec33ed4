/*
 * Creates the option menu from MenuPanel at Start, binds it to panel values, hides it, and adds it
 * on the OptionMenu layer. OnOpenClicked shows the menu unless a formation dialog or an open
 * challenge dialog exists, or clicks are blocked. First-half time-up and match end cancel the menu
 * and block opening; the start of a set play allows it again. A back action on the overlay HUD
 * layer cancels the menu while it is showing. OnDestroy unsubscribes these handlers and disposes
 * the menu.
 */
using UnityEngine;
using match.stage;

namespace match.panel
{
	/// <summary>
	/// オプションボタンパネル
	/// </summary>
	internal class MatchPanelOptionButtonComponent : MonoBehaviour
	{
		/// <summary>メニューパネル</summary>
		public GameObject MenuPanel;

		private void OnDestroy()
		{
			var events = MatchEventMan.GetInstance();
			if (events != null)
			{
				events.OnOutOfPlayStarted -= this.onOutOfPlayStarted;
				events.OnSetplayStarted -= this.onSetplayStarted;
			}

			var panelEvents = MatchPanelMan.GetEvents(PanelLayer.OverlayedHUD);
			if (panelEvents != null)
			{
				panelEvents.OnBack -= this.onBack;
			}

			Util.Dispose(ref m_panel);
		}

		private void Start()
		{
			// オプションパネル
			var panel = GameObject.Instantiate(this.MenuPanel);
			m_panel = panel;
			var panelComponent = panel.GetComponent<MatchPanelOptionComponent>();
			// Returning here skips every subscription and leaves m_allowClick false, so
			// OnOpenClicked never opens the menu.
			if (panelComponent == null)
			{
				return;
			}

			panelComponent.Init();
			m_optionMenu = panelComponent;
			panel.SetActive(false);

			var binder = MatchPanelMan.ValueBinder;
			binder.ResetAllTarget();
			binder.BindValue(panel);

            // パネルを追加
            MatchPanelMan.AddUI(PanelLayer.OptionMenu, null, panel);

            MatchEventMan events = MatchEventMan.GetInstance();
            events.OnOutOfPlayStarted += this.onOutOfPlayStarted;
            events.OnSetplayStarted += this.onSetplayStarted;
            MatchPanelMan.Events panelEvents = MatchPanelMan.GetEvents(PanelLayer.OverlayedHUD);
            if (panelEvents != null)
            {
                panelEvents.OnBack += this.onBack;
            }

            // Opening is allowed only after setup has completed.
            m_allowClick = true;
        }

        public void OnPlaySE(string label)
        {
            match.sound.MatchSoundMan.PlaySystemSE(label);
        }

		public void OnOpenClicked()
		{
			// Unity's overloaded equality makes a destroyed component compare equal to null; the
			// same guard protects each event handler.
			if (this == null)
			{
				return;
			}

			// 交代が開いていたらなにもしない
			if (GameObject.FindObjectOfType<MatchScene.MatchSceneDialogFormationDialogObj>() != null)
			{
				return;
			}

			var challengePanel = GameObject.FindObjectOfType<MatchPanelChallengeDialogPanelComponent>();
			if (challengePanel != null && challengePanel.IsOpen())
            {
                return;
            }

            if (m_allowClick == false)
            {
                return;
            }

			m_panel.SetActive(true);
		}

		public bool IsOpen()
		{
			// Reports whether the menu is actually visible in the scene, including its parents'
			// state.
			return m_panel.activeInHierarchy;
		}

		private void onSetplayStarted(PlayerID playerId, CSDEF.MATCH.SETPLAY cause)
		{
			if (this == null)
			{
				return;
			}

			m_allowClick = true;
		}

		private void onOutOfPlayStarted(playback.OutOfPlayCause cause)
		{
			if (this == null)
			{
				return;
			}

			// Only these two causes cancel and lock the menu; other out-of-play causes leave it as
			// it is.
			if (cause == playback.OutOfPlayCause.Timeup1stHalf ||
				cause == playback.OutOfPlayCause.MatchEnd)
			{
				if (m_optionMenu != null)
				{
					m_optionMenu.OnCancelClicked();
				}

				m_allowClick = false;
			}
		}

		private bool onBack()
		{
			if (this == null)
			{
				return false;
			}

			if (m_panel == null ||
				!m_panel.activeSelf == true ||
				m_optionMenu == null)
			{
				return false;
			}

			// While the retire dialog is shown, back is not consumed here.
			if (MatchStageMan.IsRetireDialogShown == true)
			{
				return false;
			}

			// Returning true reports that the back action closed the menu.
			m_optionMenu.OnCancelClicked();
			return true;
		}

		private GameObject m_panel;
        private bool m_allowClick;
		private MatchPanelOptionComponent m_optionMenu;
	}
}
