/*
 * Singleton render manager. Init creates the instance and stores it in the static field that
 * GetInstance returns, so GetInstance yields null before Init, and Quit passes that field by
 * reference to Util.Dispose.
 */
using UnityEngine;
using System;
namespace match.render {
	/*----------------------------------------------*/
	/// <summary>
	/// レンダリングマネージャー
	/// </summary>
	internal class MatchRenderMan : IDisposable {
		private static MatchRenderMan g_instance;
		private MatchRenderMan() {
		}
		public static MatchRenderMan GetInstance() {
			return g_instance;
		}

		public void Dispose() {
		}

		/// <summary>
		/// 終了
		/// </summary>
		public void Quit() {
			Util.Dispose(ref g_instance);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public static MatchRenderMan Init() {
			MatchRenderMan self = new MatchRenderMan();
			g_instance = self;
			return self;
		}
		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="deltaTime">デルタ時間</param>
		public void UpdateDelta(float deltaTime) {
		}

		/// <summary>
		/// Write-only; the value is accepted and not stored.
		/// </summary>
		public float RenderDeltaTime {
			set {
			}
		}

	}
	/*----------------------------------------------*/
}
