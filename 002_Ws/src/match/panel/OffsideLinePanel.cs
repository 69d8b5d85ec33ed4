/*
 * Builds the offside-line replay. It creates an object under the match root with an
 * OffsideLinePanelComponent, set up from the config and from the offside data in match stats, and
 * adds an overlay HUD panel when the config has one. It also answers the replay timing interfaces:
 * the replay spans ReplayTime seconds up to the offside kick. Dispose removes the line object and
 * the panel.
 */
using System;
using UnityEngine;
using stats = match.stats;

namespace match.panel
{
	/// <summary>
	/// オフサイドラインパネル
	/// </summary>
	internal class OffsideLinePanel : IPanel, stage.IReplayTime, stage.IReplayOffsideStopTime, IDisposable
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public OffsideLinePanel(MatchPanelOffsideLineConfig config)
		{
			// オフサイドラインを作成
			var offsideLine = new GameObject("offsideline");
			m_offsideLine = offsideLine;
			offsideLine.transform.SetParent(MatchCommon.Common.RootTransform, false);
			// The line object takes the match root's layer, which OffsideLinePanelComponent then
			// uses to draw its meshes.
			offsideLine.SetLayerRecurcively(MatchCommon.Common.RootTransform.gameObject.layer);

			var comp = offsideLine.AddComponent<OffsideLinePanelComponent>();
			comp.LineMaterial = config.LineMaterial;
			comp.AreaMaterial = config.AreaMaterial;
			// The materials are references to the config's own, so replacing the shader here
			// changes the config materials themselves.
			comp.LineMaterial.shader = Util.GetShader(comp.LineMaterial.shader.name);
			comp.AreaMaterial.shader = Util.GetShader(comp.AreaMaterial.shader.name);
			comp.MarkerPrefab = config.Marker;
			comp.LineWidth = config.LineWidth;
			comp.LineHeight = config.LineHeight;
			comp.LineX = MatchCommon.Common.Stats.OffsideLineX;
			comp.Side = MatchCommon.Common.Stats.OffsidePlayer.Side;

			m_replayTime = config.ReplayTime;
			// For example, LookAtKickerTime 1.5 and PanToOffsideLineTime 2 give a stop time of
			// 3.5.
			m_stopTime = config.LookAtKickerTime + config.PanToOffsideLineTime;

			// パネル
			if (config.Panel != null)
			{
				var panel = GameObject.Instantiate(config.Panel);
				m_panel = panel;
				var binder = MatchPanelMan.ValueBinder;
				binder.ResetAllTarget();
				binder.BindValue(panel);
				MatchPanelMan.AddUI(PanelLayer.OverlayedHUD, this, panel);
			}

			this.Enable = true;
		}

		public void Dispose()
		{
			Util.Dispose(ref m_offsideLine);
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

		public float ReplayStartTime
		{
			get
			{
				// For example, a kick at 120 with ReplayTime 5 gives a replay from 115 to 120.
				return MatchCommon.Common.Stats.OffsideKickTime - m_replayTime;
			}
		}

		public float ReplayEndTime
		{
			get
			{
				return MatchCommon.Common.Stats.OffsideKickTime;
			}
		}

		public float OffsideStopTime
		{
			get
			{
				return m_stopTime;
			}
		}

		private GameObject m_offsideLine;
		private GameObject m_panel;
		private float m_replayTime;
		private float m_stopTime;
	}
}
