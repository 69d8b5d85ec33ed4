/*
 * Defines two stages of the match stage flow. The playback stage starts the engine if needed, then
 * advances the playback manager each frame until it reports finished. The quit stage disposes the
 * engine and halts stage management. Both read the shared MatchCommon.Common state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace match.stage
{
	using playback;

	[CreateAssetMenu(fileName = "new - MatchStagePlaybackConfig", menuName = "Wscs/Match/ステージの設定/試合再生")]
	internal class MatchStagePlaybackConfig : MatchStageConfig
	{
	}

	/// <summary>
	/// 試合再生のステージ: エンジンを動かし (最初の回)、その出力を再生する. 前半は前半終了まで、後半は試合終了まで
	/// </summary>
	internal class MatchPlaybackStage : MatchStage, IStage
	{
		public MatchPlaybackStage(MatchStagePlaybackConfig config)
		{
		}

		public bool EnableBackKey { get; set; }

		public void Init()
		{
			EnableBackKey = true;
		}

		public IEnumerator<object> Start(MatchStageDeltaTime time)
		{
			MatchCommon common = MatchCommon.Common;
			MatchPlaybackManager playback = common.PlaybackManager;
			// The playback manager is set up by another stage's task, so this waits frame by frame
			// until it appears.
			while (playback == null)
			{
				yield return null;
				playback = common.PlaybackManager;
			}

			// The engine is created only when none exists yet, so a later playback stage, such as
			// the second half, reuses the running engine.
			if (common.AI == null)
			{
				// 試合開始: エンジンを別スレッドで動かす. 出力は再生側のキューに入る
				common.AI = new ai.AI();
				common.AI.Start(MatchResourceMan.AIParser, MatchResourceMan.AIAnimationDB, common.MatchConfig.AI, common.MatchConfig.AIVersion);
			}

			MatchStageMan.IsPlaying = true;
			playback.IsFinished = false;
			while (!playback.IsFinished)
			{
				// Playback advances before demo requests are drained, so any demo raised by this
				// frame's update is popped in the same frame.
				playback.UpdateDelta(time.DeltaTime);
				while (playback.IsDemoStageRequested())
				{
					// 演出 (ゴール、交代...) は絵が無いので飛ばす. 前半終了はここで IsFinished になる
					playback.PopDemoStage();
				}
				// On failure the whole stage flow is halted, and the coroutine ends without
				// clearing IsPlaying.
				if (playback.IsFailed)
				{
					MatchStageMan.Halt();
					yield break;
				}
				yield return null;
			}
			MatchStageMan.IsPlaying = false;
		}

		public void Quit()
		{
		}

		public void Dispose()
		{
		}
	}

	[CreateAssetMenu(fileName = "new - MatchStageQuitConfig", menuName = "Wscs/Match/ステージの設定/試合終了")]
	internal class MatchStageQuitConfig : MatchStageConfig
	{
	}

	/// <summary>
	/// 試合終了のステージ: エンジンを止め、ステージ管理を終える (MatchComponent が破棄される)
	/// </summary>
	internal class MatchQuitStage : MatchStage, IStage
	{
		public MatchQuitStage(MatchStageQuitConfig config)
		{
		}

		public bool EnableBackKey { get; set; }

		public void Init()
		{
		}

		public IEnumerator<object> Start(MatchStageDeltaTime time)
		{
			MatchCommon common = MatchCommon.Common;
			if (common != null)
			{
				// Disposal goes through a ref so the shared AI field itself is handed over,
				// letting the next playback stage see no engine.
				Util.Dispose(ref common.AI);
			}
			MatchStageMan.Halt();
			yield break;
		}

		public void Quit()
		{
		}

		public void Dispose()
		{
		}
	}
}
