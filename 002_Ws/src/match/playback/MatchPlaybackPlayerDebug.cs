/*
 * Debug on-screen display hooks for match playback, attached as a MonoBehaviour. Every setter
 * carries Conditional("MATCH_ENABLE_DEBUG"). Unless that symbol is defined, the compiler drops
 * each call site, including the evaluation of its arguments, so callers need no #if guards.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace match.playback {
	/*----------------------------------------------*/
	/// <summary>
	/// デバッグ用ＯＳＤ
	/// </summary>
	internal class MatchPlaybackPlayerDebug : MonoBehaviour {
		[Conditional("MATCH_ENABLE_DEBUG")]
		public void SetAction(float time, string text) {
		}

		[Conditional("MATCH_ENABLE_DEBUG")]
		public void SetRequest(float time, string text) {
		}

		[Conditional("MATCH_ENABLE_DEBUG")]
		public void SetAnim(float time, string text) {
		}
		
		[Conditional("MATCH_ENABLE_DEBUG")]
		public void SetCorrect(string text) {
		}

		[Conditional("MATCH_ENABLE_DEBUG")]
		public void SetAnimInfo(string text) {
		}
		
		[Conditional("MATCH_ENABLE_DEBUG")]
		public void SetName(string text) {
		}

		[Conditional("MATCH_ENABLE_DEBUG")]
		public void SetDebugEnable(bool enable) {
		}

		[Conditional("MATCH_ENABLE_DEBUG")]
		public void SetAnimParam(string text) {
		}
	}
	/*----------------------------------------------*/
}
