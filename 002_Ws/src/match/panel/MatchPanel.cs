/*
 * Turns a panel ID into an IPanel. It checks the panel's enable flag in the match config, fetches
 * the config asset from the panel DB, maps the config type to a panel type by naming convention,
 * and constructs that type with the config. A failed mapping or creation yields an ErrorPanel.
 */
using System.Diagnostics;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace match.panel {
	using cutscene = match.cutscene;

	class MatchPanel {
		#region Static メソッド
		/// <summary>
		/// Caches config type to panel type. A null result is cached too, so a name that failed to
		/// resolve later returns ErrorPanel straight away.
		/// </summary>
		static Dictionary<System.Type,System.Type> g_panels = new Dictionary<System.Type, System.Type>();

		private static IPanel CreatePanel( System.Type panelType, MatchPanelConfig config )
		{
			if (panelType == null)
			{
				return new ErrorPanel();
			}

			var param = new object[] { config };
			// The panel type needs a constructor that takes the config, or CreateInstance throws.
			// A created object that is not an IPanel becomes an ErrorPanel.
			var panel = System.Activator.CreateInstance( panelType, param ) as IPanel;

			if (panel == null)
			{
				return new ErrorPanel();
			}

			return panel;
		}

		private static IPanel CreatePanel (MatchPanelConfig config) {

			if( config == null )
			{
				return new ErrorPanel();
			}

			System.Type panelType;
			if ( g_panels.TryGetValue( config.GetType(), out panelType ) )
			{
				return CreatePanel( panelType, config );
			}

			var configPrefix = "MatchPanel";
			var configPostfix = "Config";

			var typeName = config.GetType().Name;

			if (!typeName.StartsWith (configPrefix) || !typeName.EndsWith ( configPostfix )) {
				return new ErrorPanel();
			}

			// The prefix and suffix are stripped: MatchPanelLiveIconConfig gives LiveIcon, which
			// resolves to match.panel.LiveIconPanel.
			var panelName = typeName.Substring (configPrefix.Length,	typeName.Length - (configPrefix.Length + configPostfix.Length) );
			
			panelType = System.Type.GetType( "match.panel." + panelName + "Panel" );
			g_panels[ config.GetType() ] = panelType;

			return CreatePanel( panelType, config );
		}

		public static IPanel CreatePanel (PanelID panelId) {

			// A disabled or missing panel returns null rather than ErrorPanel, so callers must
			// handle null.
			if( !MatchCommon.Common.Config.GetBool ( true, "match", "panel", panelId.ID, "enable" ) ) {
				return null;
			}

			var obj = MatchCommon.Common.PanelDB [panelId.ID];
			if (obj == null) {
				return null;
			}

      return CreatePanel( obj );
		}
		#endregion

		#region デバッグ
		/// <summary>
		/// Calls to this method, and the evaluation of their arguments, are dropped unless
		/// MATCH_ENABLE_LOG is defined.
		/// </summary>
		[Conditional("MATCH_ENABLE_LOG")]
		static void ERROR (string format, params object[] args) {
			D.ERROR (string.Format (format, args));
		}
		#endregion
	}
}
