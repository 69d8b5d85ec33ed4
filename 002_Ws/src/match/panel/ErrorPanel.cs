/*
 * Fallback panel for configs that cannot become a real panel; its methods do nothing and Enable
 * only stores a value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match.panel {
	class ErrorPanel : MatchPanel, IPanel {
		#region IDisposable メンバ

		public void Dispose() {
		}

		#endregion

		#region IPanel メンバ

		public void UpdateDelta( float deltaTime ) {}
		public bool Enable {
			get;
			set;
		}

		public void OnBeforeDisable ()
		{
		  // nop
		}
		#endregion
	}
}
