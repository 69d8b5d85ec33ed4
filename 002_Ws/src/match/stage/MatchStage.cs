/*
 * Builds stages from their configs and defines the shared stage types. A StageID name is looked up
 * in the match's stage DB. On a miss, a default config is made for the four built-in names. The
 * config's concrete type then picks which stage class to construct, and unknown names or types are
 * logged and return null. The init stage waits on all resource setup tasks before the flow moves
 * on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace match.stage
{
	/// <summary>
	/// ステージの基底と、ステージを作る工場.
	/// 名前 (StageID) のステージは試合のステージ表 (MatchStageDB) から、無ければ名前の既定の設定から作る.
	/// </summary>
	internal abstract class MatchStage
	{
		public const string Blank = "Blank";
		public const string Playback = "MatchPlayback";
		public const string Quit = "MatchQuit";
		public const string PenaltyShootout = "PenaltyShootout";

		public static IStage CreateStage(StageID stageId)
		{
			MatchStageConfig config = null;
			MatchCommon common = MatchCommon.Common;
			if (common != null && common.StageDB != null)
			{
				// Common or its StageDB may be absent, such as outside a match, in which case only
				// the built-in defaults can be used.
				config = common.StageDB[stageId.ID];
			}
			if (config == null)
			{
				config = createDefaultConfig(stageId.ID);
			}
			if (config == null)
			{
				Debug.LogErrorFormat("MatchStage: unknown stage {0}", stageId.ID);
				return null;
			}
			return CreateStage(config);
		}

		/// <summary>
		/// Exact config types are tested in a fixed order; a config subclass with no branch here
		/// logs an error and yields no stage.
		/// </summary>
		public static IStage CreateStage(MatchStageConfig config)
		{
			if (config is MatchStageInitConfig)
			{
				return new InitStage(config as MatchStageInitConfig);
			}
			if (config is MatchStageBlankConfig)
			{
				return new BlankStage(config as MatchStageBlankConfig);
			}
			if (config is MatchStagePlaybackConfig)
			{
				return new MatchPlaybackStage(config as MatchStagePlaybackConfig);
			}
			if (config is MatchStageQuitConfig)
			{
				return new MatchQuitStage(config as MatchStageQuitConfig);
			}
			if (config is MatchStagePenaltyShootoutConfig)
			{
				return new PenaltyShootoutStage(config as MatchStagePenaltyShootoutConfig);
			}
			Debug.LogErrorFormat("MatchStage: no stage for {0}", config.GetType().Name);
			return null;
		}

		/// <summary>
		/// Unrecognised names return null instead of a config, which makes CreateStage log an
		/// unknown stage.
		/// </summary>
		private static MatchStageConfig createDefaultConfig(string name)
		{
			MatchStageConfig config;
			switch (name)
			{
			case Blank:
				config = ScriptableObject.CreateInstance<MatchStageBlankConfig>();
				break;
			case Playback:
				config = ScriptableObject.CreateInstance<MatchStagePlaybackConfig>();
				break;
			case Quit:
				config = ScriptableObject.CreateInstance<MatchStageQuitConfig>();
				break;
			case PenaltyShootout:
				config = ScriptableObject.CreateInstance<MatchStagePenaltyShootoutConfig>();
				break;
			default:
				return null;
			}
			// The generated asset gets the requested name, so it matches the name a stage DB
			// lookup would compare against.
			config.name = name;
			return config;
		}
	}

	/// <summary>ステージの設定 (アセット) の基底</summary>
	internal class MatchStageConfig : DisposableScriptableObject
	{
	}

	/// <summary>名前で引くステージの設定の表</summary>
	[CreateAssetMenu(fileName = "new - MatchStageDB", menuName = "Wscs/Match/ステージの設定/一覧")]
	internal class MatchStageDB : DisposableScriptableObject
	{
		public MatchStageConfig[] Stages = new MatchStageConfig[0];

		/// <summary>
		/// Searches linearly and returns the first config whose asset name matches, skipping null
		/// entries. Returns null when nothing matches or the array is empty.
		/// </summary>
		public MatchStageConfig this[string name]
		{
			get
			{
				foreach (MatchStageConfig config in Stages)
				{
					if (config != null && config.name == name)
					{
						return config;
					}
				}
				return null;
			}
		}
	}

	/// <summary>ステージに渡すフレームの時間. 使い残しは RemainDeltaTime で返す</summary>
	internal class MatchStageDeltaTime
	{
		public float DeltaTime;
		/// <summary>
		/// Lets a stage report frame time it did not consume.
		/// </summary>
		public float RemainDeltaTime;
	}

	/// <summary>初期化ステージの設定: 試合の共通リソースと、リタイア確認のダイアログ</summary>
	[CreateAssetMenu(fileName = "new - MatchStageInitConfig", menuName = "Wscs/Match/ステージの設定/初期化")]
	internal class MatchStageInitConfig : MatchStageConfig
	{
		[Serializable]
		public class DialogInfo
		{
			public string Title;
			public string[] Messages;
		}

		public DialogInfo RetireDialog = new DialogInfo();
		public DialogInfo WatchRetireDialog = new DialogInfo();
	}

	/// <summary>
	/// 初期化ステージ: 試合の共通リソース (DB、選手、ボール、スタジアム、再生) を用意する. 終わるとステージ管理が初期化済みになる
	/// </summary>
	internal class InitStage : MatchStage, IStage
	{
		public InitStage(MatchStageInitConfig config)
		{
		}

		public bool EnableBackKey { get; set; }

		public void Init()
		{
		}

		public IEnumerator<object> Start(MatchStageDeltaTime time)
		{
			// Every setup task is created when this array is built, before any waiting begins.
			waitable_task.Task[] tasks =
			{
				MatchResourceMan.CreateSetupDBTask(),
				MatchResourceMan.CreateSetupAnimTask(),
				MatchResourceMan.CreateSetupStadiumTask(),
				MatchResourceMan.CreateSetupBallTask(),
				MatchResourceMan.CreateSetupHomePlayersTask(),
				MatchResourceMan.CreateSetupAwayPlayersTask(),
				MatchResourceMan.CreateSetupRefereeTask(),
				MatchResourceMan.CreateSetupSoundTask(),
				MatchResourceMan.CreateSetupPlaybackManagerTask(),
			};
			// Waits on each task in array order, one frame per check. A null task counts as
			// already done.
			foreach (waitable_task.Task task in tasks)
			{
				while (task != null && !task.IsCompleted)
				{
					yield return null;
				}
			}
		}

		public void Quit()
		{
		}

		public void Dispose()
		{
		}
	}

	/// <summary>ステージが返すと、そのステージを置き換える</summary>
	internal class ReplaceStage
	{
		public IStage Stage;
	}
}
