/*
 * Stage with no 3D content used to sync the match start: Start restores disabled match objects
 * once, then yields null every frame forever, and Dispose sets MatchStageMan.IsPlaying so the
 * match screen is shown.
 */
using UnityEngine;

namespace match.stage
{
	/// <summary>
	/// 3D要素のないステージ
	/// 試合開始同期用
	/// </summary>
	class BlankStage : MatchStage, IStage, System.IDisposable
	{
		public BlankStage(MatchStageBlankConfig config) : base()
		{
		}

		public void Dispose()
		{
			// 試合画面を表示
			MatchStageMan.IsPlaying = true;
		}

		public void Quit()
		{
		}

		public void Init()
		{
		}

		public bool EnableBackKey { get; set; }

		public System.Collections.Generic.IEnumerator<object> Start(MatchStageDeltaTime time)
		{
			MatchResourceMan.RestoreDisabledMatchObjects();

			while (true)
			{
				// do nothing

				yield return null;
			}
		}
	}

	[CreateAssetMenu(fileName = "new - MatchStageBlankConfig", menuName = "Wscs/Match/ステージの設定/試合開始同期")]
	class MatchStageBlankConfig : MatchStageConfig
	{
	}
}
