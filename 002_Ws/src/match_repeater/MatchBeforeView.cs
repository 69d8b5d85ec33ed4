/*
 * Runs a series of sets of matches between the user ids in the shared parameters, one match per
 * call to OnChange. OnChange saves progress to PlayerPrefs, then either ends the run and resets
 * all state, or starts a coroutine that prepares the next home/away pairing and switches to the
 * MATCH view. Team data for each user is requested once per run, turned into TeamInfo with card
 * parameters filled in, and cached per side by user id. Before each match, the cached TeamInfo
 * goes into the shared team slots and pre-match knack flags are recomputed against that opponent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static CSDEF.CARD;
using System;

namespace match_repeater
{
	public class MatchBeforeView : ViewBase
	{
		/// <summary>
		/// One pairing: the user ids playing home and away, where -1 means no user is set.
		/// </summary>
		[System.Serializable]
		class Content
		{
			public int mHomeUser = -1;
			public int mAwayUser = -1;
		}

		[SerializeField]
		MatchRepeaterLoading mLoading;
		MatchRepeaterParam mSharedParam;
		List<Content> mContents = new List<Content>();
		/// <summary>
		/// Per-user team caches for each side, keyed by user id and filled by CreateTeamDataList.
		/// An empty home cache is what makes StartMatch fetch team data.
		/// </summary>
		Dictionary<int, MatchTeamData> mHomeTeams = new Dictionary<int, MatchTeamData>();
		Dictionary<int, MatchTeamData> mAwayTeams = new Dictionary<int, MatchTeamData>();

		class MatchTeamData
		{
			public Ws.WorkData.Result.StartMatch.MatchTeamWork mTeamWork;
			public MatchDataManager.StartInfo.TeamInfo mTeamInfo;
		}

		/// <summary>
		/// Index into mContents of the pairing being played, or -1 before the first one. StartMatch
		/// increments it before reading Next.
		/// </summary>
		int mContentIndex = -1;
		/// <summary>
		/// True until the first OnChange of a run, which is when a saved log may be restored. It is
		/// set back to true when the run ends.
		/// </summary>
		bool mIsFirst = true;
		Content Next
		{
			get
			{
				// Valid only after StartMatch has moved mContentIndex onto an existing pairing; at
				// -1 or past the end, this indexer throws.
				return mContents[mContentIndex];
			}
		}
		MatchLog mMatchLog = new MatchLog();
		/// <summary>
		/// The log key is written on every OnChange and deleted only when a run ends. Finding it on
		/// the first call therefore means an earlier run stopped partway and can resume.
		/// </summary>
		bool IsPause { get { return PlayerPrefs.HasKey(MatchRepeaterParam.MATCHVIEWER_MATCHLOG_KEY); } }
		public override void OnChange()
		{
			mSharedParam = MatchRepeaterParam.Instance;

			bool end = false;
			if (mIsFirst)
			{
				mIsFirst = false;
				// Resume: copy the saved progress back into the shared parameters, then rebuild
				// the same pairing list from the restored user list.
				if (IsPause)
				{
					MatchLog log = JsonUtility.FromJson<MatchLog>(PlayerPrefs.GetString(MatchRepeaterParam.MATCHVIEWER_MATCHLOG_KEY));
					mSharedParam.mSetCount = log.mSetCount;
					mSharedParam.mCurrentSetId = log.mCurrentSetId;
					mSharedParam.mCurrentMatchId = log.mCurrentMatchId;
					mSharedParam.mMatchDate = log.mMatchDate;
					mSharedParam.mUsers = log.mUsers.ToList();

					// The saved index is that of the last pairing already played, or -1, so
					// StartMatch's increment picks the pairing that was interrupted. The team
					// caches are empty at this point, so teams are requested again.
					mContentIndex = log.mCurrentIndex;
					mContents = CreateSetHomeAndAway();
				}
			}

			// Saved before the end checks and before the next match starts, so an interruption
			// during that match resumes at it.
			LogMatch();

			if (mSharedParam.mHalt)
			{
				end = true;
			}
			// Reached when the current set is used up, and also on the first call of a fresh run,
			// where the list is empty and -1 equals Count - 1. Example with mSetCount 2: the first
			// pass builds set 1, set 2 is built after set 1's last pairing, and then mCurrentSetId
			// 2 >= 2 ends the run. An mSetCount of 0 ends the run at once.
			if (mContentIndex == mContents.Count - 1)
			{
				if (mSharedParam.mCurrentSetId >= mSharedParam.mSetCount)
				{
					end = true;
				}
				else
				{
					mContents = CreateSetHomeAndAway();
					// With fewer than two users no pairing exists, while two users already give
					// two pairings, so Count < 2 means the run cannot go on.
					if (mContents.Count < 2)
					{
						end = true;
					}
					else
					{
						// Set to -1 so that StartMatch's increment lands on the first pairing of
						// the new set.
						mContentIndex = -1;
						mSharedParam.mCurrentSetId++;
					}
				}
			}
			if (end)
			{
				Debug.Log("終了..");
				end = false;
				mContents.Clear();
				mContentIndex = -1;
				mIsFirst = true;
				mSharedParam.mCurrentMatchId = 0;
				mSharedParam.mCurrentSetId = 0;
				mSharedParam.mHalt = false;
				mHomeTeams.Clear();
				mAwayTeams.Clear();
				mSharedParam.mResult.Clear();
				mMatchLog.Init();
				if (PlayerPrefs.HasKey(MatchRepeaterParam.MATCHVIEWER_MATCHLOG_KEY))
				{
					PlayerPrefs.DeleteKey(MatchRepeaterParam.MATCHVIEWER_MATCHLOG_KEY);
					PlayerPrefs.Save();
				}
				mLoading.gameObject.SetActive(false);
				Views.ChangeView(Views.ViewName.USER_SETTING);
			}
			else
			{
				StartCoroutine(StartMatch());
			}
		}

		void LogMatch()
		{
			// Snapshot of the shared progress plus the current pairing index. ToList makes a new
			// list, so later edits to the shared user list do not change the log.
			mMatchLog.mUsers = mSharedParam.mUsers.ToList();
			mMatchLog.mSetCount = mSharedParam.mSetCount;
			mMatchLog.mCurrentMatchId = mSharedParam.mCurrentMatchId;
			mMatchLog.mCurrentSetId = mSharedParam.mCurrentSetId;
			mMatchLog.mMatchDate = mSharedParam.mMatchDate;
			mMatchLog.mCurrentIndex = mContentIndex;

			string json = JsonUtility.ToJson(mMatchLog);
			PlayerPrefs.SetString(MatchRepeaterParam.MATCHVIEWER_MATCHLOG_KEY, json);
			// Save flushes right away so the log survives if the app stops during the following
			// match.
			PlayerPrefs.Save();
		}

		IEnumerator StartMatch()
		{
			// Shows the overlay with a half-transparent black background while team data loads and
			// the match is set up.
			mLoading.gameObject.SetActive(true);
			mLoading.BgColor = new Color(0, 0, 0, 0.5f);
			// Team data is fetched only once per run; the caches stay filled across sets until the
			// run ends.
			if (mHomeTeams.Count == 0)
			{
				yield return StartCoroutine(CreateTeamDataList());
			}
			mContentIndex++;
			// mCurrentMatchId counts matches across the whole run, not per set, and is reset only
			// when the run ends.
			mSharedParam.mCurrentMatchId++;
			
			// Not awaited: SetMatch runs on its own and finishes by switching to the MATCH view.
			StartCoroutine(SetMatch(Next));
		}

		IEnumerator CreateTeamDataList()
		{
			// Each user needs two sequential requests, one per side. Each result is taken right
			// away because every RequestTeamInfo call writes its TeamInfo into an mTeams slot, and
			// the work data is deep-copied so the cached entry keeps this user's cards.
			List<int> users = mSharedParam.mUsers;
			for (int i = 0; i < users.Count; i++)
			{
				int userId = users[i];
				// Every user is loaded with deck 1, uniform side 1 for home and uniform side 2 for
				// away.
				int deckId = 1;
				int homeUniform = 1;
				int awayUniform = 2;
				yield return StartCoroutine(RequestTeamInfo(true, deckId, homeUniform, userId));
				MatchTeamData homeTeamData = new MatchTeamData
				{
					mTeamInfo = mSharedParam.mTeams[0],
					mTeamWork = Ws.WorkData.Work.Result.StartMatch.HomeTeam.DeepCopy()
				};
				// Dictionary.Add throws if the same user id appears twice in the user list.
				mHomeTeams.Add(userId, homeTeamData);
				// Fills card parameters and team totals into the TeamInfo just cached. It adds
				// into paramTeam, so it runs once per cached TeamInfo.
				ApplyCardParameter(true, homeTeamData);

				yield return StartCoroutine(RequestTeamInfo(false, deckId, awayUniform, userId));
				MatchTeamData awayTeamData = new MatchTeamData
				{
					mTeamInfo = mSharedParam.mTeams[1],
					mTeamWork = Ws.WorkData.Work.Result.StartMatch.HomeTeam.DeepCopy()
				};
				mAwayTeams.Add(userId, awayTeamData);
				ApplyCardParameter(false, awayTeamData);
				Debug.Log("userid : " + userId);
			}
			yield return null;
		}

		IEnumerator SetMatch(Content content)
		{
			yield return null;
			var homeUserId = content.mHomeUser;
			var awayUserId = content.mAwayUser;

			// Both ids must be in the caches, otherwise the dictionary indexers throw
			// KeyNotFoundException.
			mSharedParam.mTeams[0] = mHomeTeams[homeUserId].mTeamInfo;
			mSharedParam.mTeams[1] = mAwayTeams[awayUserId].mTeamInfo;

			// Each side is judged as owner against the other, so the same cached TeamInfo gets its
			// knack flags recomputed for every new opponent.
			ApplyKnack(true, mHomeTeams[homeUserId], mAwayTeams[awayUserId]);
			ApplyKnack(false, mAwayTeams[awayUserId], mHomeTeams[homeUserId]);

			// Random.Range with int bounds excludes the upper bound, so the seed lies between 1
			// and int.MaxValue - 1 and is never 0.
			mSharedParam.mEditData.match.uRandSeed = (uint)UnityEngine.Random.Range(1, int.MaxValue);

			mSharedParam.mMatchHomeUserId = homeUserId;
			mSharedParam.mMatchAwayUserId = awayUserId;

			yield return null;
			Views.ChangeView(Views.ViewName.MATCH);

		}


		/// <summary>
		/// 次に行うマッチ情報セットを作る
		/// (例) Users(0,1,2,3) => (0,1) (0,2) (0,3) (1,0) (1,2) (1,3) (2,0) (2,1) ...
		/// </summary>
		/// <returns>次に行うマッチ情報</returns>
		List<Content> CreateSetHomeAndAway()
		{
			List<Content> contents = new List<Content>();

			int userCount = mSharedParam.mUsers.Count;
			// Zero or one user yields an empty list, which OnChange treats as the end of the run.
			if (userCount <= 1)
			{
				return contents;
			}
			// Loops over list positions, skips equal positions and stores the user ids found
			// there. So n users give n*(n-1) ordered pairings, with each pair appearing once with
			// each side at home; for example, 4 users give 12.
			for (int homeUserId = 0; homeUserId < mSharedParam.mUsers.Count; homeUserId++)
			{
				for (int awayUserId = 0; awayUserId < mSharedParam.mUsers.Count; awayUserId++)
				{
					if (homeUserId == awayUserId)
					{
						continue;
					}
					Content content = new Content();
					content.mHomeUser = mSharedParam.mUsers[homeUserId];
					content.mAwayUser = mSharedParam.mUsers[awayUserId];
					contents.Add(content);
				}
			}
			return contents;
		}

		// チーム情報
		IEnumerator RequestTeamInfo(bool isHome, int deckId, int uniformSide, int userId)
		{
			Ws.Net.CommandResult res = null;
			// Both sides send the same GetHomeTeamInfo request for the user; only uniformSide, the
			// TeamInfo side and its mTeams slot differ.
			Ws.Net.WebApiManager.Request(
					new Ws.Net.DebugWscs2.Match.GetHomeTeamInfo
					{
						DeckId = deckId,
						UniformSide = uniformSide,
						UserId = userId,
					},
					(Ws.Net.CommandResult result) => { res = result; },
					true,
					true
					);

			// Waits until the callback has set res; the contents of the result are not checked.
			yield return new WaitWhile(() => (res == null));

			yield return 1; // GetHomeTeamInfo後、すぐにGetAwayTeamInfoを要求すると、Leader側でapi中判定されて、エラーになるため
	        
			// Built from the shared start-match work data, not from res.
			MatchDataManager.StartInfo.TeamInfo homeTeam = CreateTeamInfo(isHome, (uint)deckId);

			int side = isHome ? 0 : 1;
			// Slot 0 holds home and slot 1 holds away.
			mSharedParam.mTeams[side] = homeTeam;
		}

		/// <summary>
		/// MatchDataManager.StartInfo.TeamInfoのインスタンスを生成して返す
		/// </summary>
		/// <param name="isHome">ホームチームならtrue、アウェイチームならfalse</param>
		/// <param name="deckId">DeckID</param>
		/// <returns>MatchDataManager.StartInfo.TeamInfo</returns>
		private MatchDataManager.StartInfo.TeamInfo CreateTeamInfo(bool isHome, uint deckId)
		{
			// Reads only the start-match HomeTeam work, whatever isHome is; isHome just picks
			// uniformSide and which uniform work is attached.
			Ws.WorkData.Result.StartMatch.StartMatchWork StartMatch = Ws.WorkData.Work.Result.StartMatch;
			Ws.WorkData.Result.StartMatch.MatchTeamWork HomeTeam = StartMatch.HomeTeam;

			uint[] team_param = new uint[0];
			List<uint[]> team_param_arr = new List<uint[]>();
			List<uint[]> team_param_arr_add = new List<uint[]>();
			List<byte[]> team_param_arr_ex = new List<byte[]>();

			// All parameter arrays start as zeros: 6 team values, and per card 7 base, 7 added and
			// 38 extra values, which ApplyCardParameter fills in later.
			team_param = new uint[6];

			for (int i = 0; i < 18; i++)
			{
				team_param_arr.Add(new uint[7]);
				team_param_arr_add.Add(new uint[7]);
				team_param_arr_ex.Add(new byte[38]);
			}

			Ws.WorkData.Result.StartMatch.MatchTeamWork work = StartMatch.HomeTeam;
			// The work's CP, CK, FK and PK positions are 1-based, hence the - 1 in the idx fields
			// and in the card flag checks below.
			MatchDataManager.StartInfo.TeamInfo t = new MatchDataManager.StartInfo.TeamInfo
			{
				teamName = work.TeamName,
				teamNameShort = work.TeamName,
				uniformSide = isHome ? CSDEF.UNIFORM.SIDE.HOME : CSDEF.UNIFORM.SIDE.AWAY,
				uniformIds = new Dictionary<CSDEF.UNIFORM.SIDE, uint> {
                    {CSDEF.UNIFORM.SIDE.HOME, work.HomeUniform.UniformId},
                    {CSDEF.UNIFORM.SIDE.AWAY, work.AwayUniform.UniformId}
                },
				socksUniformIds = new Dictionary<CSDEF.UNIFORM.SIDE, uint> {
                    {CSDEF.UNIFORM.SIDE.HOME, work.HomeUniform.SocksUniformId},
                    {CSDEF.UNIFORM.SIDE.AWAY, work.AwayUniform.SocksUniformId}
                },
				mainColorIds = new Dictionary<CSDEF.UNIFORM.SIDE, uint> {
                    {CSDEF.UNIFORM.SIDE.HOME, work.HomeUniform.MainColorId},
                    {CSDEF.UNIFORM.SIDE.AWAY, work.AwayUniform.MainColorId}
                },
				subColorIds = new Dictionary<CSDEF.UNIFORM.SIDE, uint> {
                    {CSDEF.UNIFORM.SIDE.HOME, work.HomeUniform.SubColorId},
                    {CSDEF.UNIFORM.SIDE.AWAY, work.AwayUniform.SubColorId}
                },

				uniformWork = isHome ? work.HomeUniform : work.AwayUniform,

				emblemId = work.EmblemId,
				countryId = work.CountryId,

				paramTeam = team_param,
				paramTeamTotal = Ws.Util.Sum(team_param),
				formationId = work.FormationId,
				tacticsId = 0,

				chPlanBtl = work.ChPlanBtl,
				chPlanAgg = work.ChPlanAgg,
				idxCP = work.CpPosIndex - 1,
				idxCK = work.CkPosIndex - 1,
				idxFK = work.FkPosIndex - 1,
				idxPK = work.PkPosIndex - 1,
				supporterNum = 0,
				matchCardList = new MatchDataManager.MatchCard[18],
			};

			// Roles come from the team's formation; cards past the end of the role list get
			// ROLE.NONE.
			var posRoles = Ws.MasterData.Formation[HomeTeam.FormationId].GetPosRoles();

			for (int i = 0; i < 18; i++)
			{
				// Work cards are keyed 1 to 18 while the list runs 0 to 17, hence i + 1.
				Ws.WorkData.Result.StartMatch.MatchCardWork mcWork = HomeTeam.Cards[i + 1];
				Ws.WorkData.Common.CardWork user_card = mcWork.Card;
				Ws.MasterCard master_card = Ws.MasterData.Card[user_card.CardId];
				CSDEF.CARD.ROLE posRole = i < posRoles.Count ? posRoles[i] : CSDEF.CARD.ROLE.NONE;

				Dictionary<CSDEF.CARD.KNACK, uint> knack_ids = Ws.CardUtil.GetKnackIds(user_card);
				Dictionary<CSDEF.CARD.KNACK, bool> knack_enable_before_match = new Dictionary<CSDEF.CARD.KNACK, bool>();

				// A card is a keeper when its formation role is GK, or when it has no formation
				// role and its master position category is GK. The user's short team name is cut
				// to its first three characters.
				MatchDataManager.MatchCard card = new MatchDataManager.MatchCard
				{
					// ユーザー情報
					userId = mcWork.User.UserId,
					userTeamName = mcWork.User.TeamName,
					userTeamNameShort = !string.IsNullOrEmpty(mcWork.User.ShortTeamName) ? mcWork.User.ShortTeamName.Substring(0, Math.Min(3, mcWork.User.ShortTeamName.Length)) : string.Empty,

					// カード情報
					userCardId = user_card.UserCardId,
					cardId = user_card.CardId,
					posIndex = (uint)i,
					role4Card = master_card.PosCatId,
					role4Formation = Ws.CardUtil.TransRoleToRole4(posRole),
					posRole = posRole,
					posApts = MatchDataManager.StartInfo.GetPosApts(user_card.CardId),
					exp = mcWork.Card.Exp,
					level = mcWork.Card.Level,
					paramArr = team_param_arr[i],
					paramArrAdd = team_param_arr_add[i],
					paramArrEx = team_param_arr_ex[i],

					lbCnt = mcWork.Card.LbCnt,
					spSkillLvs = Ws.CardUtil.GetSPSkillLvs(user_card),

					knackIds = knack_ids,
					knackEnableMatchBefore = knack_enable_before_match,

					isKira = user_card.IsKira,
					name = master_card.CardFullName,
					nameShort = master_card.CardNickName,
					rarity = master_card.CardRarityId,

					isKeeper = posRole == CSDEF.CARD.ROLE.GK || (posRole == CSDEF.CARD.ROLE.NONE && master_card.PosCatId == CSDEF.CARD.ROLE4.GK) ? true : false,
					isCaptain = i == HomeTeam.CpPosIndex - 1 ? true : false,
					isFK = i == HomeTeam.FkPosIndex - 1 ? true : false,
					isCK = i == HomeTeam.CkPosIndex - 1 ? true : false,
					isPK = i == HomeTeam.PkPosIndex - 1 ? true : false,
				};
				t.matchCardList[i] = card;
			}
			return t;
		}
		private void ApplyCardParameter(bool isHome, MatchTeamData teamData)
		{
			var teamInfo = teamData.mTeamInfo;
			var teamWork = teamData.mTeamWork;
			var ids = new List<UInt64>();
			for (var i = 1; i <= 18; i++)
			{
				ids.Add((UInt64)i);
			}
			// LocalCardData is a shared store. It is cleared, loaded with this side's 18 cards
			// under ids 1 to 18, used for position skill values, and cleared again at the end.
			LocalCardData.LocalCardData.Clear();
			foreach (var id in ids)
			{
				LocalCardData.DATA_TYPE type = isHome ? LocalCardData.DATA_TYPE.HOME_TEAM : LocalCardData.DATA_TYPE.AY_TEAM;
				LocalCardData.LocalCardData.AddDebug(teamWork.Cards[id].Card, id, type);
			}
			for (var i = 0; i < 18; i++)
			{
				// Index 0 of paramArr, paramArrAdd and paramArrEx is left at 0; base values 1 to 6
				// come from the card's Params.
				for (var j = 0; j != 7; j++)
				{
					uint value = 0;
					if (j != 0)
					{
						value = teamWork.Cards[i + 1].Params[j].Value;
					}
					teamInfo.matchCardList[i].paramArr[j] = value;
				}
				// Position skill values are computed with ROLE.NONE, the whole 18-card id list and
				// the team's formation.
				var posSkill = LocalCardData.LocalCardData.getPosSkillParamData(ids[i], CSDEF.CARD.ROLE.NONE, ids, (int)teamInfo.formationId);
				for (var j = 0; j < 7; j++)
				{
					uint value = 0;
					if (j != 0)
					{
						value = posSkill[j - 1];   // 戦術ポジはgrwを含まない配列なのでインデックスが-1
					}
					teamInfo.matchCardList[i].paramArrAdd[j] = value;
				}
				for (var j = 0; j < 38; j++)
				{
					byte value = 0;
					if (j != 0)
					{
						// Extra values 1 to 37 come from the AI parameter set of the card's play
						// style, cast to byte.
						uint ai_param_id = Ws.MasterData.Card[(int)teamInfo.matchCardList[i].cardId].PlayStyleId;
						value = (byte)Ws.MasterData.CardAIParam[ai_param_id].GetExParams()[(CSDEF.CARD.EX_PARAM)j];

					}
					teamInfo.matchCardList[i].paramArrEx[j] = value;
				}
			}
			//オーバーロード合計値を正しく set
			for (var i = 0; i < 18; i++)
			{
				// Adds base and added values 1 to 6 of every card into paramTeam slots 0 to 5.
				// Example: 18 cards, each with base 50 and added 5 in value 1, raise paramTeam[0]
				// by 990.
				for (var j = 0; j < 6; j++)
				{
					teamInfo.paramTeam[j] += teamInfo.matchCardList[i].paramArr[j + 1];
					teamInfo.paramTeam[j] += teamInfo.matchCardList[i].paramArrAdd[j + 1];
				}
			}
			teamInfo.paramTeamTotal = Ws.Util.Sum(teamInfo.paramTeam);
			LocalCardData.LocalCardData.Clear();
		}
		/// <summary>
		/// isHome is the owner's side. The first team is the owner whose cards get flags; the
		/// second is the opponent, used only in the total comparison.
		/// </summary>
		private void ApplyKnack(bool isHome, MatchTeamData homeTeamData, MatchTeamData awayTeamData)
		{
			var homeTeam = homeTeamData.mTeamInfo;
			var awayTeam = awayTeamData.mTeamInfo;
			var homeTeamParam = homeTeam.paramTeam;
			var awayTeamParam = awayTeam.paramTeam;
			for (int i = 0; i < 18; i++)
			{
				Ws.WorkData.Result.StartMatch.MatchCardWork mcWork = homeTeamData.mTeamWork.Cards[i + 1];
				Ws.WorkData.Common.CardWork user_card = mcWork.Card;

				Dictionary<CSDEF.CARD.KNACK, uint> knack_ids = Ws.CardUtil.GetKnackIds(user_card);
				Dictionary<CSDEF.CARD.KNACK, bool> knack_enable_before_match = new Dictionary<CSDEF.CARD.KNACK, bool>();

				foreach (CSDEF.CARD.KNACK knack in Enum.GetValues(typeof(CSDEF.CARD.KNACK)))
				{
					if (knack_ids[knack] <= 0)
					{
						// knack_id が設定されていないスロットは、conditionを見ないで発動しない
						knack_enable_before_match[knack] = false;
						continue;
					}
					// An unknown knack id is only logged; the lookup below still runs.
					if (!Ws.MasterData.CardKnack.Exists(knack_ids[knack]))
					{
						// 戦力チェック用に暫定処理
						Debug.LogError("knack id " + knack_ids[knack] + " が見つかりませんでした");
					}
					var mck = Ws.MasterData.CardKnack[knack_ids[knack]];

					// カードマスターのある以下の2つを条件として見る
					//   BeforeMatchCondHomeAway（ホーム／アウェイ）
					//   BeforeMatchCondTotalParam（総合PTの多少）

					bool owner_condition = false;
					// Each slot has its own enabled flag in the card work; any other KNACK value
					// leaves owner_condition false.
					if (knack == CSDEF.CARD.KNACK.BONUS)
					{
						owner_condition = mcWork.KnackOrgEnabled;
					}
					else if (knack == CSDEF.CARD.KNACK.IDX_1)
					{
						owner_condition = mcWork.Knack1Enabled;
					}
					else if (knack == CSDEF.CARD.KNACK.IDX_2)
					{
						owner_condition = mcWork.Knack2Enabled;
					}
					else if (knack == CSDEF.CARD.KNACK.IDX_3)
					{
						owner_condition = mcWork.Knack3Enabled;
					}

					bool home_away_condition = false;
					switch (mck.BeforeMatchCondHomeAway)
					{
						case CSDEF.KNACK.SIDE.HOME:
							home_away_condition = isHome;
							break;
						case CSDEF.KNACK.SIDE.AWAY:
							home_away_condition = !isHome;
							break;
						case CSDEF.KNACK.SIDE.NONE:
							home_away_condition = true; // 総大将
							break;
					}

					bool before_match_cond_total_param = false;
					// Compares the sums of the two teams' paramTeam. Example: owner 3000 and
					// opponent 2800 make ENEMY_IS_LOWER true and ENEMY_IS_GREATER false, and equal
					// sums make both false.
					switch (mck.BeforeMatchCondTotalParam)
					{
						case CSDEF.KNACK.TOTAL_PARAM.ENEMY_IS_LOWER:
							before_match_cond_total_param = Ws.Util.Sum(awayTeamParam) < Ws.Util.Sum(homeTeamParam);
							break;
						case CSDEF.KNACK.TOTAL_PARAM.ENEMY_IS_GREATER:
							before_match_cond_total_param = Ws.Util.Sum(awayTeamParam) > Ws.Util.Sum(homeTeamParam);
							break;
						case CSDEF.KNACK.TOTAL_PARAM.NONE:
							before_match_cond_total_param = true; // 総大将
							break;
					}

					// A knack is enabled before the match only if all three conditions hold; a
					// value not covered by a switch leaves its condition false.
					knack_enable_before_match[knack] =
						owner_condition &&
						home_away_condition &&
						before_match_cond_total_param;
				}
				// A new dictionary replaces the previous one, so flags from an earlier opponent
				// never carry over.
				homeTeam.matchCardList[i].knackEnableMatchBefore = knack_enable_before_match;
			}
		}
		public override Views.ViewName GetViewName()
		{
			return Views.ViewName.MATCH_BEFORE;
		}
		public override string GetHeaderText()
		{
			return "試合チェック";
		}
	}
}
