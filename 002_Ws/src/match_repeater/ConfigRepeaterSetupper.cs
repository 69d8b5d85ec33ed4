/*
 * Sets up the repeated match's MatchConfig in MatchRepeaterParam.Instance. Create must run first,
 * because ApplyAIData and ApplyConfigData both read mMatchConfig from there, and ApplyConfigData
 * fills the player model arrays that Create allocates. Both apply coroutines finish on their first
 * step.
 */
using System.Collections;
using UnityEngine;
using match.defines;

namespace match_repeater
{
	/// <summary>
	/// 繰り返し試合の設定: 試合の設定 (MatchConfig) を作り、選んだ2チームを
	/// エンジンの初期化データ・試合の表示データ・選手モデルの設定に入れる
	/// </summary>
	class ConfigRepeaterSetupper
	{
		public void Create(int playerNum)
		{
			// Every sub-config is a new ScriptableObject, with one player model per slot on each
			// side, counted by playerNum.
			var config = ScriptableObject.CreateInstance<match.MatchConfig>();
			config.BallModel = ScriptableObject.CreateInstance<model3d.BallModelConfig>();
			config.StadiumModel = ScriptableObject.CreateInstance<model3d.StadiumModelConfig>();
			config.HomePlayerModels = new model3d.PlayerModelConfig[playerNum];
			config.AwayPlayerModels = new model3d.PlayerModelConfig[playerNum];
			for (int i = 0; i < playerNum; i++)
			{
				config.HomePlayerModels[i] = ScriptableObject.CreateInstance<model3d.PlayerModelConfig>();
				config.AwayPlayerModels[i] = ScriptableObject.CreateInstance<model3d.PlayerModelConfig>();
			}
			config.PlaybackConfig = ScriptableObject.CreateInstance<match.MatchPlaybackConfig>();
			config.MatchData = new match.data.MatchData();
			MatchRepeaterParam.Instance.mMatchConfig = config;
		}

		/// <summary>
		/// チームをエンジンの初期化データに入れる. 乱数の種は試合前の画面で決めたもの
		/// </summary>
		public static IEnumerator ApplyAIData(bool isUserHome, MatchDataManager.StartInfo.TeamInfo[] teams)
		{
			MatchRepeaterParam param = MatchRepeaterParam.Instance;
			match.MatchConfig config = param.mMatchConfig;
			S2MatchInterface.s2mInitData ai = config.AI;
			// The seed comes from the previous mEditData. The AI block is copied out, changed and
			// assigned back, so config.AI carries the seed before SetUpTeams runs, and the result
			// becomes the new mEditData.
			ai.match.uRandSeed = param.mEditData.match.uRandSeed;
			config.AI = ai;
			MatchScene.MatchSceneController.SetUpTeams(config, teams, isUserHome ? Side.Home : Side.Away);
			param.mEditData = config.AI;
			yield break;
		}

		/// <summary>
		/// 選手モデルの設定: ユニフォーム、キーパー、キャプテン
		/// </summary>
		public static IEnumerator ApplyConfigData(int playerNum, MonoBehaviour owner)
		{
			MatchRepeaterParam param = MatchRepeaterParam.Instance;
			match.MatchConfig config = param.mMatchConfig;
			for (int side = 0; side < S2MatchDef.SIDE_NUM; side++)
			{
				MatchDataManager.StartInfo.TeamInfo team = param.mTeams[side];
				model3d.PlayerModelConfig[] models = side == (int)Side.Home ? config.HomePlayerModels : config.AwayPlayerModels;
				uint uniformId;
				// A missing uniformSide key leaves uniformId at 0, so UniformID becomes "u0000";
				// an id of 12 gives "u0012".
				team.uniformIds.TryGetValue(team.uniformSide, out uniformId);
				// Stops at the shortest of playerNum, the model array and the team's card list, so
				// none is indexed past its end.
				for (int i = 0; i < playerNum && i < models.Length && i < team.matchCardList.Length; i++)
				{
					models[i].UniformID = string.Format("u{0:0000}", uniformId);
					models[i].IsKeeper = team.matchCardList[i].isKeeper;
					models[i].IsCaptain = team.matchCardList[i].isCaptain;
				}
			}
			yield break;
		}
	}
}
