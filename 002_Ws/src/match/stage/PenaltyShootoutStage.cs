/*
 * Configures and runs the penalty-shootout stage: it fades the screen out and waits 0.05 s of
 * stage time, then adds the configured HUD panels, announces the shootout start and switches to
 * the configured camera. After that its coroutine ends and the stage manager pops it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace match.stage
{
	using data;
	using panel;

	[CreateAssetMenu(fileName="new - MatchStagePenaltyShootoutConfig", menuName="Dralerix/Match/ステージの設定/PK戦")]
	internal class MatchStagePenaltyShootoutConfig : MatchStageConfig
	{
		public PanelID[] HUD;
		public camera.MatchCameraID Camera;
	}

	// PK戦演出のステージ
	internal class PenaltyShootoutStage : MatchStage, IStage
	{
		public PenaltyShootoutStage(MatchStagePenaltyShootoutConfig config)
		{
			// Works on its own copy of the config asset, which is disposed along with the stage.
			m_config = GameObject.Instantiate(config);
		}

		public void Dispose()
		{
			Util.Dispose(ref m_config);
		}

		public void Quit()
		{
		}

		MatchStagePenaltyShootoutConfig m_config;

		public void Init()
		{
		}

		public bool EnableBackKey { get; set; }

		public IEnumerator<object> Start(MatchStageDeltaTime time)
		{
			MatchPanelMan.FadeOut(0.05f);

			// 少しだけ待つ (暗幕中に途中参加するキャラなどのため)
			var dt = 0.0f;
			// Time past 0.05 s is handed back as RemainDeltaTime: frames of 0.03 and 0.03 give
			// 0.06 and return 0.01. Reaching exactly 0.05 yields one more frame and returns
			// nothing.
			while (dt < 0.05f)
			{
				dt += time.DeltaTime;

				if (dt > 0.05f)
				{
					time.RemainDeltaTime = dt - 0.05f;
					break;
				}

				yield return null;
			}
			
			// HUD の追加
			MatchCommon.Common.PlaybackManager.AddHUD(m_config.HUD, null);
			
			// PKスタート通知
			MatchEventMan.GetInstance().InvokePenaltyShootoutStarted();
			
			// ここからカメラを変更したいので差し込みたかったが、
			// カメラを切り替えてもいいものか検討が必要なのと、
			// 全システムが初期化された後の通知点がステージの作り（実行順序）的にここくらいなのかもしれない。
			
			MatchCommon.Common.PlaybackManager.ReplaceCamera(m_config.Camera);
		}
	}
}
