/*
 * Runs a whole match presentation. Start first builds the engine and display configuration from
 * the start info. It then walks a list of stage scenes, showing each one's prefab and waiting for
 * it to end. Before HALF and RESULT it copies the engine's results, and before RESULT it sends the
 * end-match command. The flags _isSceneChanged and _isRetired are flipped by EventManager handlers
 * and polled by the coroutines. After the sequence, or early on retirement, it plays the END stage
 * and requests the next scene chosen by match type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;
using Ws;
using Ws.WorkData;

namespace MatchScene
{
	/// <summary>
	/// シーン "MatchScene": 対戦情報から試合の設定を作り、場面 (同期、開始、前半、ハーフ、後半、結果、合計、統計) を順に見せ、
	/// 終了コマンドを送ってモードの次のシーンへ進む
	/// </summary>
	[RequireComponent(typeof(TransitionLeader), typeof(Canvas))]
	public class MatchSceneController : MonoBehaviour, ISceneInfo.BackKey
	{
		/// <summary>
		/// Used only when no sequence asset is assigned or the asset lists no scenes.
		/// </summary>
		private static readonly SCENE[] DefaultSequence =
		{
			SCENE.SYNC, SCENE.START, SCENE.PLAYBACK_1ST, SCENE.HALF, SCENE.PLAYBACK_2ND, SCENE.RESULT, SCENE.TOTAL, SCENE.STATS,
		};

		[SerializeField]
		private GameObject _root;
		[SerializeField]
		private MatchSceneSequenceConfig _sequence;

		private TransitionLeader _leader;
		/// <summary>
		/// Set by the OnSceneChanged handler and cleared by PlayScene at the start of each scene.
		/// </summary>
		private bool _isSceneChanged;
		private bool _isRetired;
		/// <summary>
		/// Set by the stage-finished callback during playback scenes only.
		/// </summary>
		private bool _isStageFinished;

		bool ISceneInfo.BackKey.Enable()
		{
			return false;
		}

		void Awake()
		{
			_leader = GetComponent<TransitionLeader>();
			// Creates a bare Camera child only when no child named "Camera" exists.
			if (transform.Find("Camera") == null)
			{
				GameObject cameraObj = new GameObject("Camera");
				cameraObj.transform.SetParent(transform, false);
				cameraObj.AddComponent<Camera>();
			}
		}

		IEnumerator Start()
		{
			_leader.IsLoading = true;
			MenuManager.Instance.SetHeaderActive(false);
			MenuManager.Instance.SetFooterActive(false);

			// 対戦情報 (開始コマンド、ルーム、再開の結果)
			if (MatchDataManager.isResume || !MatchDataManager.startInfo.isInGame)
			{
				MatchDataManager.startInfo.SetMatchInGameWork();
			}
			// A fresh result object per match, so TakeResult never mixes in an earlier match's
			// substitutes.
			MatchDataManager.resultInfo = new MatchDataManager.ResultInfo();

			// Reset は共有のインスタンスを新しくするので、購読はその後のインスタンスに
			EventManager.GetInstance().Reset();
			EventManager events = EventManager.GetInstance();
			events.OnSceneChanged += () => { _isSceneChanged = true; };
			events.OnMatchRetierd += () => { _isRetired = true; };

			// 3D の試合の設定
			yield return Match3DManager.Instance.Prefetch();
			// The config is built only after Prefetch has completed.
			SetUpMatchConfig(MatchConfigManager.Instance.GetMatchConfig());

			_leader.IsLoading = false;

			// チュートリアルの試合: 説明 (EP、スキル) の画面を試合の間ずっと重ねる
			if (MatchDataManager.matchType == CSDEF.MATCH.TYPE.TUTORIAL)
			{
				// PlayTutorial returns right after starting the overlay and does not wait for it,
				// so the sequence runs beneath it.
				yield return PlayTutorial();
			}

			foreach (SCENE scene in GetSequence())
			{
				// After a retirement, SYNC and START still play but any later scene ends the loop.
				// For example, a retirement during PLAYBACK_1ST breaks out at HALF, and the block
				// after the loop records the result and ends the match.
				if (_isRetired && scene != SCENE.SYNC && scene != SCENE.START)
				{
					break;
				}
				if (scene == SCENE.HALF || scene == SCENE.RESULT)
				{
					// The half passed in becomes the tag for substitutes first seen at this point:
					// FIRST before HALF, SECOND before RESULT.
					TakeResult(scene == SCENE.HALF ? CSDEF.MATCH.HALF.FIRST : CSDEF.MATCH.HALF.SECOND);
				}
				if (scene == SCENE.RESULT)
				{
					// The end command is sent before the RESULT screen is shown.
					yield return EndMatch();
				}
				yield return PlayScene(scene);
			}

			// Covers the early break, since the RESULT step that would have ended the match was
			// never reached.
			if (_isRetired)
			{
				TakeResult(CSDEF.MATCH.HALF.SECOND);
				yield return EndMatch();
			}

			// The END stage plays in every case, just before the scene change request.
			yield return Match3DManager.Instance.SetStage(Define.DicStage[SCENE.END]);
			Match3DManager.Instance.PlayStage();

			MatchDataManager.SceneInfo next = GetNextScene();
			SceneManager.Instance.RequestScene(next.Action, next.Name);
		}

		private IEnumerable<SCENE> GetSequence()
		{
			// An assigned, non-empty sequence replaces the default order completely.
			if (_sequence != null && _sequence.Scenes.Length > 0)
			{
				foreach (MatchSceneConfig config in _sequence.Scenes)
				{
					yield return config.Scene;
				}
				yield break;
			}
			foreach (SCENE scene in DefaultSequence)
			{
				yield return scene;
			}
		}

		private MatchSceneConfig GetConfig(SCENE scene)
		{
			if (_sequence != null)
			{
				foreach (MatchSceneConfig config in _sequence.Scenes)
				{
					if (config.Scene == scene)
					{
						return config;
					}
				}
			}
			// Scenes missing from the sequence asset get a config with only Scene set.
			return new MatchSceneConfig { Scene = scene };
		}

		/// <summary>
		/// 場面の画面を出して終わりまで待つ. 試合の再生は3Dのステージが終わるまで
		/// </summary>
		private IEnumerator PlayScene(SCENE scene)
		{
			string assetName;
			// A scene with no asset entry is skipped at once, with no waiting and no ScenePlayed
			// event.
			if (!Define.DicSceneAsset.TryGetValue(scene, out assetName))
			{
				yield break;
			}
			MatchSceneObj sceneObj = null;
			yield return LoadSceneObj(assetName, (obj) => { sceneObj = obj; });
			// The object stays null if loading failed or the prefab lacks MatchSceneObj, and the
			// scene is then skipped.
			if (sceneObj == null)
			{
				yield break;
			}

			// Cleared before Init so a flag left over from the previous scene cannot end this one
			// immediately.
			_isSceneChanged = false;
			_isStageFinished = false;
			yield return sceneObj.Init(GetConfig(scene));
			// Listeners are told after Init and before Play.
			EventManager.GetInstance().InvokeScenePlayed(scene);
			sceneObj.Play();

			// Playback scenes end when the 3D stage finishes or a scene-change event arrives,
			// whichever comes first. Other scenes wait only for the event.
			if (scene == SCENE.PLAYBACK_1ST || scene == SCENE.PLAYBACK_2ND)
			{
				yield return Match3DManager.Instance.SetStage(Define.DicStage[scene], () => { _isStageFinished = true; });
				Match3DManager.Instance.PlayStage();
				yield return new WaitUntil(() => _isStageFinished || _isSceneChanged);
			}
			else
			{
				yield return new WaitUntil(() => _isSceneChanged);
			}

			// Finish runs before the object is destroyed.
			yield return sceneObj.Finish();
			Destroy(sceneObj.gameObject);
		}

		/// <summary>
		/// 場面の画面 (MatchSceneObj) のプレハブを読んで置く
		/// </summary>
		private IEnumerator LoadSceneObj(string assetName, System.Action<MatchSceneObj> onLoaded)
		{
			// If LoadAssetAsync returns null or the prefab is missing, onLoaded is never called
			// and the caller's variable stays null.
			string bundle = Define.DicBundle[BUNDLE.MATCH_SCENE_BASE];
			AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(bundle, assetName, typeof(GameObject));
			if (asyncObj != null)
			{
				yield return asyncObj;
				GameObject prefab = asyncObj.GetAsset<GameObject>();
				if (prefab != null)
				{
					// Falls back to this object's own transform when _root is not assigned.
					GameObject go = Instantiate(prefab, _root != null ? _root.transform : transform, false);
					onLoaded(go.GetComponent<MatchSceneObj>());
				}
				AsBundleManager.UnloadAssetBundle(bundle);
			}
		}

		/// <summary>
		/// チュートリアルの説明の画面を置いて始める (EP の段階から。試合の終わりまで残る)
		/// </summary>
		private IEnumerator PlayTutorial()
		{
			MatchSceneObj tutorialObj = null;
			yield return LoadSceneObj("MatchSceneTutorialObj", (obj) => { tutorialObj = obj; });
			if (tutorialObj != null)
			{
				yield return tutorialObj.Init(GetConfig(SCENE.NONE));
				tutorialObj.Play();
			}
		}

		/// <summary>
		/// エンジンの結果 (その時点まで) と交代で出た選手を結果情報に入れる
		/// </summary>
		private void TakeResult(CSDEF.MATCH.HALF half)
		{
			match.MatchCommon common = match.MatchCommon.Common;
			// Without engine stats the result info is left unchanged.
			if (common == null || common.Stats == null)
			{
				return;
			}
			MatchDataManager.ResultInfo result = MatchDataManager.resultInfo;
			// Engine statistics are used once they carry team stats. Before that, a partial result
			// is built from the goals played so far.
			result.resultData = common.Stats.Stats.aTeamStats != null ? common.Stats.Stats : GetResultSoFar(common.Stats);
			foreach (match.stats.MatchMemberChange change in common.Stats.MemberChanges)
			{
				// Only a player's first entry is kept, so someone recorded with FIRST before HALF
				// keeps FIRST when this runs again before RESULT.
				if (!result.substitutes[(int)change.Side].ContainsKey(change.InPlayerNo))
				{
					result.substitutes[(int)change.Side].Add(change.InPlayerNo, half);
				}
			}
			result.SetInfo();
		}

		/// <summary>
		/// 試合の途中 (エンジンの結果はまだ無い): 再生した得点だけの結果
		/// </summary>
		private static S2MatchInterface.s2mResultData GetResultSoFar(match.stats.MatchStats stats)
		{
			// Arrays are sized by the interface constants. Entries not filled below keep their
			// default values.
			var data = new S2MatchInterface.s2mResultData
			{
				aTeamStats = new S2MatchInterface.s2mResultData.TeamStats[S2MatchDef.SIDE_NUM],
				aPlayerStats = new S2MatchInterface.s2mResultData.PlayerStats[S2MatchInterface.CARDPLAYER_NUM],
				aScoredPlayers = new S2MatchInterface.s2mResultData.ScoredPlayer[S2MatchInterface.SCORED_MAX],
			};
			int scored = 0;
			foreach (match.stats.MatchScoreInfo score in stats.ScoreInfos)
			{
				// Every goal adds to its side's score, but only the first SCORED_MAX goals are
				// listed as scorers.
				data.aTeamStats[(int)score.ScoreSide].uScore++;
				if (scored < data.aScoredPlayers.Length)
				{
					data.aScoredPlayers[scored++] = new S2MatchInterface.s2mResultData.ScoredPlayer
					{
						uSide = (ushort)score.PlayerID.Side,
						uNo = (ushort)score.PlayerID.No,
						uTime = (ushort)score.Time,
					};
				}
			}
			return data;
		}

		/// <summary>
		/// 終了コマンド (観戦だけのリプレイと、開始コマンドの無いチュートリアルの試合は送らない)
		/// </summary>
		private IEnumerator EndMatch()
		{
			// Replays and tutorial matches skip the end command.
			if (MatchDataManager.replayId > 0 || MatchDataManager.matchType == CSDEF.MATCH.TYPE.TUTORIAL)
			{
				yield break;
			}
			// The response callback ignores its result.
			yield return MatchDataManager.EndMatch(_isRetired, (res) => { });
		}

		/// <summary>
		/// 試合の後のシーン: 経験値の画面 (そのあと EP 抽選、モードの結果)
		/// </summary>
		private MatchDataManager.SceneInfo GetNextScene()
		{
			// Replays are checked before match type, so a replay never reaches the experience
			// screen.
			if (MatchDataManager.replayId > 0)
			{
				// リプレイは見ていた大会トップ (スタックの下の段) へ戻る
				return new MatchDataManager.SceneInfo { Action = SceneManager.Action.Follow, Name = "TMTop" };
			}
			switch (MatchDataManager.matchType)
			{
			case CSDEF.MATCH.TYPE.TUTORIAL:
				// The saved tutorial progress decides between returning to the caller and
				// restarting TutorialMain.
				if (LocalSaveData.LoadTutorialProgress() == CSDEF.TUTORIAL.PROGRESS.END)
				{
					// チュートリアルを終えたチーム (デバッグ画面から) は試合を開いた画面へ戻る
					return new MatchDataManager.SceneInfo { Action = SceneManager.Action.Back };
				}
				// 試合を見終えた: チュートリアルはチーム作成から (進行 MATCH)
				LocalSaveData.SaveTutorialProgress(CSDEF.TUTORIAL.PROGRESS.MATCH);
				return new MatchDataManager.SceneInfo { Action = SceneManager.Action.Reset, Name = "TutorialMain" };
			case CSDEF.MATCH.TYPE.PLAY22:
				return new MatchDataManager.SceneInfo { Action = SceneManager.Action.Follow, Name = "TBnxRewardReceive" };
			default:
				return new MatchDataManager.SceneInfo { Action = SceneManager.Action.Follow, Name = "MatchGetExp" };
			}
		}

		/// <summary>
		/// 対戦情報から試合の設定 (エンジンの初期化データと表示用のチーム・選手) を作る
		/// </summary>
		private static void SetUpMatchConfig(match.MatchConfig config)
		{
			MatchDataManager.StartInfo start = MatchDataManager.startInfo;
			S2MatchInterface.s2mInitData ai = config.AI;
			uint seed = Work.Result.StartMatch.Seed;
			// The seed from the start-match result wins when non-zero; otherwise the match
			// setting's seed is used.
			ai.match.uRandSeed = seed != 0 ? seed : start.matchSetting.Seed;
			ai.match.uPKMatch = start.matchSetting.PkMatchOn ? 1u : 0u;
			config.AIVersion = start.matchSetting.AiVersion;
			// ai is a local copy, so it is written back to config to keep the changes whether
			// s2mInitData is a struct or a class.
			config.AI = ai;
			// The side shown on the left is treated as our team's side.
			SetUpTeams(config, start.teamInfo, (match.defines.Side)MatchDataManager.dispLeft);
			config.MatchData.UserID = new match.UserID { ID = (long)Work.User.UserId };
		}

		/// <summary>
		/// 両チーム (ホーム、アウェイ) の陣形、交代プラン、選手を、エンジンの初期化データと試合の表示データに入れる
		/// </summary>
		internal static void SetUpTeams(match.MatchConfig config, MatchDataManager.StartInfo.TeamInfo[] teams, match.defines.Side ourSide)
		{
			S2MatchInterface.s2mInitData ai = config.AI;
			match.data.MatchData data = config.MatchData;
			data.OurTeamSide = ourSide;
			data.TeamsData = new match.data.MatchTeamData[S2MatchDef.SIDE_NUM];
			var accounts = new List<match.data.MatchAccountData>();
			var cards = new List<match.data.MatchCardData>();
			for (int side = 0; side < S2MatchDef.SIDE_NUM; side++)
			{
				MatchDataManager.StartInfo.TeamInfo team = teams[side];
				ai.SetUpFormation((int)team.formationId, side);
				// Each side has two change-plan slots, battle then aggression. For example, side 1
				// uses indices 2 and 3.
				ai.match.auMemberChangePlan[side * 2] = (ushort)team.chPlanBtl;
				ai.match.auMemberChangePlan[side * 2 + 1] = (ushort)team.chPlanAgg;

				var teamData = new match.data.MatchTeamData { TeamName = team.teamName };
				teamData.ChallengeData.ID.ID = team.vsChallenge.id;
				teamData.ChallengeData.ApBase = team.vsChallenge.apBase;
				teamData.ChallengeData.ApRate = team.vsChallenge.apRate;
				var players = new List<match.data.MatchPlayerData>();
				// Cards beyond MEMBER_MAX are ignored, and slots past the end of a short list are
				// left as they were.
				for (int no = 0; no < team.matchCardList.Length && no < S2MatchDef.MEMBER_MAX; no++)
				{
					MatchDataManager.MatchCard card = team.matchCardList[no];
					// Engine players are laid out side by side in one array: index side *
					// MEMBER_MAX + no.
					SetUpCardPlayer(ref ai.aCardPlayer[side * S2MatchDef.MEMBER_MAX + no], card);

					var userId = new match.UserID { ID = (long)card.userId };
					// Accounts are de-duplicated by user id across both teams. The first card seen
					// supplies the account name.
					if (!accounts.Exists((a) => a.ID == userId))
					{
						accounts.Add(new match.data.MatchAccountData { ID = userId, AccountName = card.userTeamName });
					}
					cards.Add(new match.data.MatchCardData
					{
						ID = new match.data.CardID { ID = card.cardId },
						CardID = card.cardId,
						PlayerName = card.name,
						PlayerShortName = card.nameShort,
						UniformNumber = (int)card.posIndex + 1,
						Grade = card.rarity,
					});
					players.Add(new match.data.MatchPlayerData
					{
						UserID = userId,
						CardID = new match.data.CardID { ID = card.cardId },
						PositionClass = card.role4Formation != CSDEF.CARD.ROLE4.NONE ? card.role4Formation : card.role4Card,
						Position = card.posRole,
						Senses = new match.SenseID[0],
						Glitter = new match.data.GlitterID { ID = card.isKira ? 1 : 0 },
						Exp = card.exp,
						LbCnt = card.lbCnt,
					});
				}
				teamData.PlayersData = players.ToArray();
				data.TeamsData[side] = teamData;
			}
			data.AccountData = accounts.ToArray();
			data.CardData = cards.ToArray();
			// Writes the formations, change plans and card players set on the local copy back to
			// config.
			config.AI = ai;
		}

		private static void SetUpCardPlayer(ref S2MatchInterface.s2mCardPlayer player, MatchDataManager.MatchCard card)
		{
			player.uCardID = card.cardId;
			player.uLevel = (ushort)card.level;
			player.eRole4 = card.role4Formation != CSDEF.CARD.ROLE4.NONE ? card.role4Formation : card.role4Card;
			player.uTeamRole = 0;
			// Each team role sets its own bit, so a card can be captain and a kicker at once.
			if (card.isCaptain) player.uTeamRole |= 1u << (int)CSDEF.CARD.TEAM_ROLE.CAPTAIN;
			if (card.isFK) player.uTeamRole |= 1u << (int)CSDEF.CARD.TEAM_ROLE.FK;
			if (card.isCK) player.uTeamRole |= 1u << (int)CSDEF.CARD.TEAM_ROLE.CK;
			if (card.isPK) player.uTeamRole |= 1u << (int)CSDEF.CARD.TEAM_ROLE.PK;
			for (int p = 0; p < CSDEF.CARD.PARAM_COUNT; p++)
			{
				// Each engine parameter is the card's base value plus its added value.
				player.auParam[p] = card.paramArr[p] + card.paramArrAdd[p];
			}
			MasterCard master = MasterData.Card[card.cardId];
			uint[] skillIds = { master.SpSkill1Id, master.SpSkill2Id, master.SpSkill3Id };
			CSDEF.CARD.SPSKILL[] skillIdx = { CSDEF.CARD.SPSKILL.IDX_1, CSDEF.CARD.SPSKILL.IDX_2, CSDEF.CARD.SPSKILL.IDX_3 };
			for (int s = 0; s < S2MatchInterface.SPSKILL_NUM; s++)
			{
				// Every skill slot is reset. A slot whose master skill id is zero keeps only that
				// reset state.
				player.aSpSkill[s].Init();
				if (skillIds[s] > 0)
				{
					player.aSpSkill[s].nID = (int)skillIds[s];
					player.aSpSkill[s].uLevel = (byte)card.spSkillLvs[skillIdx[s]];
				}
			}
			// Knacks fill slots in knackIds enumeration order, up to KNACK_NUM.
			int k = 0;
			foreach (var knack in card.knackIds)
			{
				if (k >= S2MatchInterface.KNACK_NUM)
				{
					break;
				}
				bool enable;
				// A knack id is set only when it is positive and its pre-match enable flag exists
				// and is true. Otherwise the slot gets 0.
				player.aKnack[k].nID = knack.Value > 0 && card.knackEnableMatchBefore.TryGetValue(knack.Key, out enable) && enable ? (int)knack.Value : 0;
				k++;
			}
		}
	}
}
