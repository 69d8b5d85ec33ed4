/*
 * Shows the offside player on a MatchPanelMemberChangeComponent panel by giving it a single foul
 * entry of type NONE. That makes its foul text transparent, and no 3D card is created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using match.stats;

namespace match.panel
{
	/// <summary>
	/// オフサイドの場合のリプレイパネル
	/// </summary>
	internal class OffsideReplayPanel : IPanel, IDisposable
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public OffsideReplayPanel(MatchPanelOffsideReplayConfig config)
		{
			var offsidePlayer = MatchCommon.Common.Stats.OffsidePlayer;

			var data = new List<MatchFoulCard>();
			data.Add(new MatchFoulCard() {
				PlayerID = offsidePlayer,
				CardType = CSDEF.PLAYER.WARNING.NONE,
			});

			var binder = MatchPanelMan.ValueBinder;

			// パネル
			binder.ResetAllTarget();
			var panel = GameObject.Instantiate(config.Panel);
			m_panel = panel;
			binder.BindValue(panel);

			var comp = panel.GetComponent<MatchPanelMemberChangeComponent>();
			comp.FoulCards = data;
			// The target is Our when the player's side equals Our's side, and Their otherwise.
			comp.TargetTeam = ((offsidePlayer.Side == defines.TeamTarget.Our.GetSide()) ? defines.TeamTarget.Our : defines.TeamTarget.Their);
			// float.MaxValue keeps the index at 0 and stops the component's timeout from firing,
			// so the panel stays until Dispose.
			comp.DemoLength = float.MaxValue;
			comp.ShowCard = false;

			MatchPanelMan.AddUI(PanelLayer.Panel, this, panel);

			this.Enable = true;
		}

		public void Dispose()
		{
			// Disposing removes the panel, since the component never ends it on its own.
			Util.Dispose(ref m_panel);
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

		private GameObject m_panel;
	}
}
