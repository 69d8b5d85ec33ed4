/*
 * Destroys its GameObject once the playback manager's current time reaches the time recorded at
 * Start plus Timeout, so the countdown follows the playback clock.
 */
using UnityEngine;
using static match.MatchCommon;

namespace match.panel {
	/// <summary>
	/// 指定時間（Timeout）になったら、ゲームオブジェクトを削除します。
	/// </summary>
	internal class MatchPanelTimeoutComponent : MonoBehaviour {
		public float Timeout;
		private float m_startTime;

		void Start() {
			m_startTime = Common.PlaybackManager.CurrentTime;
		}

		void Update() {
			var time = Common.PlaybackManager.CurrentTime;
			if (time >= m_startTime + Timeout) {
				Destroy(gameObject);
			}
		}
	}
}
