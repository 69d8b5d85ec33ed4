/*
 * Keeps all match state in static fields across the pre-match screen, the match scene and the
 * result screens. SetMatchType records the kind of match, and Init replaces startInfo and
 * resultInfo with empty objects. startInfo is filled first for the pre-match screen (the user's
 * deck against an NPC or an empty team), then again by SetMatchInGameWork from the server's start
 * result once StartMatch succeeds. resultInfo is built from the engine's result data, and EndMatch
 * sends the user's side of it. dispLeft and dispRight map the user and the rival to the two team
 * slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws;
using Ws.Net;
using Ws.WorkData;
using Ws.WorkData.Common;
using Ws.WorkData.Result.StartMatch;

/// <summary>
/// 試合の流れのハブ: 試合種別、試合前のチーム情報、開始コマンド、試合結果、終了コマンド、次のシーン.
/// 試合前画面 → MatchScene → 結果画面 までの間、静的に保持する.
/// </summary>
public static class MatchDataManager
{
	public const string BUNDLE_PATH_NB = "ws/menu/match/common/menu_match_common";
	public const string BUNDLE_PATH_NB_2D = "ws/menu/match/scene/menu_match_scene";
	public const string ASSET_NB_MATCH_INFO = "MatchInfoObj";
	public const string ASSET_NB_TEAM_INFO = "TeamInfoObj";
	public const string ASSET_NB_FORMATION_UNIFORM = "FormationUniformObj";
	public const string ASSET_NB_ICON_FORMATION = "FormationIconObj";
	public const string ASSET_NB_ICON_UNIFORM = "UniformIconObj";
	public const string FILE_NB_MATCH_LEVEL_UP_LWF = "Match_ani_levelup_lwf";
	public const string INFO_NB_MATCH_LEVEL_UP_LWF = "Match_ani_levelup_info";

	/// <summary>
	/// A forced outcome for EndMatch, set by SetDebugResult and cleared by ResetDebugResult.
	/// </summary>
	public enum DEBUG_MATCH_RESULT
	{
		WIN,
		DRAW,
		LOSE,
	}

	/// <summary>
	/// エンジンに渡した初期化データ. EndMatch の StartMatchConf として JSON で送り返す (シミュレータが読み戻す)
	/// </summary>
	[Serializable]
	public class DebugMatchData
	{
		public S2MatchInterface.s2mMatch match;
		public S2MatchInterface.s2mDebug debug;
		public S2MatchInterface.s2mAction[] aAction;
		public S2MatchInterface.s2mCardPlayer[] aCardPlayer;
		public S2MatchInterface.s2mFormation[] aFormation;
		public bool isUserHome;
	}

	/// <summary>
	/// 次に開くシーン
	/// </summary>
	public class SceneInfo
	{
		public SceneManager.Action Action;
		public string Name;
	}

	/// <summary>
	/// VSモードのチャレンジ
	/// </summary>
	public class VsChallenge
	{
		public int id;
		public uint apBase;
		public uint apRate;		// アイテムによる上昇率(%)
		public uint fullBp;		// 消費BP (2以上で全力)

		public bool IsItem() { return apRate > 0; }
		/// <summary>
		/// Rounds base times (1 + rate / 100): a base of 100 with a rate of 15 gives 115, and a
		/// rate of 0 returns the base unchanged.
		/// </summary>
		public int GetAp() { return Mathf.RoundToInt(apBase * (1 + apRate / 100.0f)); }
	}

	/// <summary>
	/// 試合に出るカード1枚
	/// </summary>
	public class MatchCard
	{
		public ulong userId;
		public string userTeamName;
		public string userTeamNameShort;
		public ulong userCardId;
		public uint cardId;
		public uint posIndex;
		public CSDEF.CARD.ROLE4 role4Card;
		public CSDEF.CARD.ROLE4 role4Formation;
		public CSDEF.CARD.ROLE posRole;
		public ReadOnlyDictionary<CSDEF.CARD.ROLE, CSDEF.CARD.ROLE_APPROPRIATENESS> posApts;
		public uint exp;
		public uint level;
		public uint[] paramArr;
		public uint[] paramArrAdd;
		public byte[] paramArrEx;
		public uint lbCnt;
		public Dictionary<CSDEF.CARD.SPSKILL, uint> spSkillLvs;
		public Dictionary<CSDEF.CARD.KNACK, uint> knackIds;
		public Dictionary<CSDEF.CARD.KNACK, bool> knackEnableMatchBefore;
		public bool isKira;
		public string name;
		public string nameShort;
		public uint rarity;
		public bool isKeeper;
		public bool isCaptain;
		public bool isFK;
		public bool isCK;
		public bool isPK;
	}

	public class StartInfo
	{
		public class TeamInfo
		{
			public string teamName = string.Empty;
			public string teamNameShort = string.Empty;
			public uint deckId;
			public CSDEF.UNIFORM.SIDE uniformSide = CSDEF.UNIFORM.SIDE.NONE;
			public Dictionary<CSDEF.UNIFORM.SIDE, uint> uniformIds = new Dictionary<CSDEF.UNIFORM.SIDE, uint>();
			public Dictionary<CSDEF.UNIFORM.SIDE, uint> socksUniformIds = new Dictionary<CSDEF.UNIFORM.SIDE, uint>();
			public Dictionary<CSDEF.UNIFORM.SIDE, uint> mainColorIds = new Dictionary<CSDEF.UNIFORM.SIDE, uint>();
			public Dictionary<CSDEF.UNIFORM.SIDE, uint> subColorIds = new Dictionary<CSDEF.UNIFORM.SIDE, uint>();
			public UniformWork uniformWork;
			public uint emblemId;
			public uint countryId;
			public uint[] paramTeam = new uint[CSDEF.CARD.PARAM_COUNT - 1];	// PARAM.OFFENSE..SPEED の先発合計
			/// <summary>
			/// The sum of paramTeam, kept in step with it by SumParam.
			/// </summary>
			public uint paramTeamTotal;
			public uint formationId;
			public uint tacticsId;
			public uint chPlanBtl;
			public uint chPlanAgg;
			/// <summary>
			/// These four are 0-based positions, built as the server's or the master's 1-based
			/// position minus 1.
			/// </summary>
			public uint idxCP;
			public uint idxCK;
			public uint idxFK;
			public uint idxPK;
			public uint supporterNum;
			public uint winningStreak;
			public VsChallenge vsChallenge = new VsChallenge();
			/// <summary>
			/// Starts as an empty array rather than null.
			/// </summary>
			public MatchCard[] matchCardList = new MatchCard[0];
		}

		/// <summary>
		/// Indexed by (int)CSDEF.TEAM.SIDE; dispLeft and dispRight select the user's entry and the
		/// rival's entry.
		/// </summary>
		public TeamInfo[] teamInfo = { new TeamInfo(), new TeamInfo() };
		public Constants.Menu.Match.CostType costType = Constants.Menu.Match.CostType.None;
		public uint costValue;
		/// <summary>
		/// Replaced by the master match setting when a road stage or a start result supplies one.
		/// </summary>
		public MasterMatchSetting matchSetting = new MasterMatchSetting();
		public string matchName = string.Empty;

		public static ReadOnlyDictionary<CSDEF.CARD.ROLE, CSDEF.CARD.ROLE_APPROPRIATENESS> GetPosApts(uint cardId)
		{
			return MasterData.Card[cardId].GetPosApts();
		}

		/// <summary>
		/// この種別の試合で選んでいるデッキ
		/// </summary>
		public uint GetDefaultDeckId()
		{
			// Reads the static matchType, so SetMatchType must run first.
			return UserDeck.GetMatchDefaultDeckId(matchType);
		}

		/// <summary>
		/// そのチームが着るユニフォーム (選ばれていなければサイドと同じ側)
		/// </summary>
		public CSDEF.UNIFORM.SIDE GetDefaultUniformSide(CSDEF.TEAM.SIDE side)
		{
			CSDEF.UNIFORM.SIDE uniformSide = teamInfo[(int)side].uniformSide;
			if (uniformSide != CSDEF.UNIFORM.SIDE.NONE)
			{
				return uniformSide;
			}
			// With no choice made, each team wears its own side's kit: home wears home and away
			// wears away.
			return side == CSDEF.TEAM.SIDE.HOME ? CSDEF.UNIFORM.SIDE.HOME : CSDEF.UNIFORM.SIDE.AWAY;
		}

		public void UpdateUniformSide(CSDEF.TEAM.SIDE side, CSDEF.UNIFORM.SIDE uniformSide)
		{
			teamInfo[(int)side].uniformSide = uniformSide;
		}

		/// <summary>
		/// サーバーから届いた対戦情報 (StartMatch の結果、フレンドマッチのルーム、再開) を試合中の情報にする
		/// </summary>
		public void SetMatchInGameWork()
		{
			StartMatchWork work = Work.Result.StartMatch;
			if (matchType == CSDEF.MATCH.TYPE.TUTORIAL)
			{
				// チュートリアルの試合: 開始コマンドは無く、チュートリアルの試合設定のホームとアウェイの NPC どうし
				matchSetting = MasterData.MatchSetting[(uint)CSDEF.TUTORIAL.MATCH_SETTING_ID];
				// The user is shown on the home side; the home NPC gets the home kit and the away
				// NPC the default away kit.
				SetDisp(CSDEF.TEAM.SIDE.HOME);
				teamInfo[(int)CSDEF.TEAM.SIDE.HOME] = CreateNpcTeamInfo(matchSetting.HomeNpcId, CSDEF.UNIFORM.SIDE.HOME);
				teamInfo[(int)CSDEF.TEAM.SIDE.AWAY] = CreateNpcTeamInfo(matchSetting.AwayNpcId);
				isInGame = true;
				return;
			}
			if (!work.Exists())
			{
				// Without a start result, startInfo is left as it was and isInGame is unchanged.
				return;
			}
			// SetDisp must run before CreateTeamInfo, because CreateTeamInfo reads dispLeft to
			// give the deck ID only to the user's side.
			SetDisp(work.IsHome ? CSDEF.TEAM.SIDE.HOME : CSDEF.TEAM.SIDE.AWAY);
			teamInfo[(int)CSDEF.TEAM.SIDE.HOME] = CreateTeamInfo(work.HomeTeam, CSDEF.TEAM.SIDE.HOME);
			teamInfo[(int)CSDEF.TEAM.SIDE.AWAY] = CreateTeamInfo(work.AwayTeam, CSDEF.TEAM.SIDE.AWAY);
			// An ID of 0 keeps the current match setting, and an empty name keeps the current
			// name.
			if (work.MatchSettingId > 0)
			{
				matchSetting = MasterData.MatchSetting[work.MatchSettingId];
			}
			if (!string.IsNullOrEmpty(work.MatchName))
			{
				matchName = work.MatchName;
			}
			// With isInGame set, a later SetInfoForMatchBefore keeps these teams.
			isInGame = true;
		}

		/// <summary>
		/// 試合前画面の表示情報: 費用、試合設定、自チーム (選んだデッキ)、相手 (NPC が決まっていれば)
		/// </summary>
		public void SetInfoForMatchBefore()
		{
			// Both values stay 0 unless a case below fills them; 0 means no match setting and no
			// NPC.
			uint matchSettingId = 0;
			uint npcId = 0;
			costType = Constants.Menu.Match.CostType.None;
			costValue = 0;
			switch (matchType)
			{
			case CSDEF.MATCH.TYPE.CHAMP_ROAD:
				{
					MasterRgStage stage = MasterData.RgStage[GetRtgStageId()];
					costType = Constants.Menu.Match.CostType.GP;
					costValue = stage.ConsumeGp;
					matchSettingId = stage.MatchSettingId;
					matchName = stage.StageName;
					var current = CRDataManager.EventFlag ? Work.Mode.RoadToGlory.CurrentStageEvent : Work.Mode.RoadToGlory.CurrentStage;
					// The NPC deck comes from the section whose number equals the current section;
					// FirstOrDefault gives 0 when none matches, which lets the match setting's
					// away NPC be used below.
					npcId = current.Secs.Where(s => s.SecNo == current.SecNo).Select(s => MasterData.RgNpc[s.NpcId].NpcDeckId).FirstOrDefault();
				}
				break;
			case CSDEF.MATCH.TYPE.SPECIAL_MATCH:
				{
					MasterSpMatch spMatch = MasterData.SpMatch[matchId];
					costType = Constants.Menu.Match.CostType.GP;
					costValue = spMatch.ConsumeGp;
					npcId = spMatch.NpcDeckId;
					matchName = spMatch.SpMatchName;
				}
				break;
			case CSDEF.MATCH.TYPE.VS_MODE:
				costType = Constants.Menu.Match.CostType.BP;
				// consumeBp comes from SetMatchType, so a VS match costs whatever the caller
				// passed.
				costValue = consumeBp;
				break;
			case CSDEF.MATCH.TYPE.FRIEND:
			case CSDEF.MATCH.TYPE.TOURNAMENT:
				costType = Constants.Menu.Match.CostType.BP;
				costValue = (uint)CSDEF.MODE_FM.CONSUME_BP;
				break;
			}
			// Only the road stage sets matchSettingId, and an NPC already found for that stage
			// takes precedence over the setting's away NPC.
			if (matchSettingId > 0)
			{
				matchSetting = MasterData.MatchSetting[matchSettingId];
				if (npcId == 0)
				{
					npcId = matchSetting.AwayNpcId;
				}
			}
			// Cost, setting and name are still updated in this case; only the teams are kept.
			if (isInGame)
			{
				// 対戦相手まで決まっている (フレンドマッチのルーム): 届いた情報のまま
				return;
			}

			SetDisp(CSDEF.TEAM.SIDE.HOME);
			TeamInfo user = CreateUserTeamInfo(GetDefaultDeckId(), GetDefaultUniformSide(CSDEF.TEAM.SIDE.HOME));
			// dispLeft is HOME here, so the user's deck, built with its home-side kit choice, goes
			// into the home slot.
			teamInfo[dispLeft] = user;
			if (npcId > 0)
			{
				teamInfo[dispRight] = CreateNpcTeamInfo(npcId);
			}
			else
			{
				// With no NPC, the rival slot holds an empty team with no cards and zero totals.
				teamInfo[dispRight] = new TeamInfo();
			}
			// Kept for the period before a start result exists, when IsNPCMatch,
			// GetCardDataInfoNotEdit and GetCardWorkNotEdit fall back to it.
			npcIdForMatchBefore = npcId;
		}

		internal bool isInGame;
		internal uint npcIdForMatchBefore;

		private static TeamInfo CreateTeamInfo(MatchTeamWork work, CSDEF.TEAM.SIDE side)
		{
			TeamInfo t = new TeamInfo
			{
				teamName = work.TeamName,
				teamNameShort = work.TeamName,
				uniformSide = work.UniformSide != CSDEF.UNIFORM.SIDE.NONE ? work.UniformSide : (side == CSDEF.TEAM.SIDE.HOME ? CSDEF.UNIFORM.SIDE.HOME : CSDEF.UNIFORM.SIDE.AWAY),
				emblemId = work.EmblemId,
				countryId = work.CountryId,
				formationId = work.FormationId,
				chPlanBtl = work.ChPlanBtl,
				chPlanAgg = work.ChPlanAgg,
				idxCP = work.CpPosIndex - 1,
				idxCK = work.CkPosIndex - 1,
				idxFK = work.FkPosIndex - 1,
				idxPK = work.PkPosIndex - 1,
				supporterNum = work.SupporterNum,
				winningStreak = work.Mode.Tm.WinningStreak,
			};
			// Only the user's side, as set by SetDisp, carries the deck ID from the start result;
			// the rival gets 0.
			t.deckId = side == (CSDEF.TEAM.SIDE)dispLeft ? Work.Result.StartMatch.DeckId : 0;
			SetUniform(t, work.HomeUniform, work.AwayUniform);
			t.uniformWork = t.uniformSide == CSDEF.UNIFORM.SIDE.AWAY ? work.AwayUniform : work.HomeUniform;
			t.vsChallenge = new VsChallenge
			{
				id = work.Mode.Vs.VsChallengeId,
				apBase = work.Mode.Vs.VsChallengeAp,
				apRate = work.Mode.Vs.VsChallengeApUpRate,
				fullBp = work.Mode.Vs.ConsumeBp,
			};

			var posRoles = MasterData.Formation[work.FormationId].GetPosRoles();
			var cards = new List<MatchCard>();
			foreach (MatchCardWork mcWork in work.Cards)
			{
				CardWork card = mcWork.Card;
				// Sized PARAM_COUNT and filled by each value's Param index, so a parameter the
				// server leaves out stays 0.
				uint[] param = new uint[CSDEF.CARD.PARAM_COUNT];
				foreach (CardParamWork p in mcWork.Params)
				{
					param[(int)p.Param] = p.Value;
				}
				// Server positions are 1-based: a PosIndex of 1 becomes index 0, which selects the
				// first formation role.
				int i = (int)mcWork.PosIndex - 1;
				// A position beyond the formation's list of roles gets ROLE.NONE.
				MatchCard matchCard = CreateMatchCard(card, i, i < posRoles.Count ? posRoles[i] : CSDEF.CARD.ROLE.NONE, param, work);
				matchCard.userId = mcWork.User.UserId;
				matchCard.userTeamName = mcWork.User.TeamName;
				matchCard.userTeamNameShort = mcWork.User.ShortTeamName;
				matchCard.knackEnableMatchBefore[CSDEF.CARD.KNACK.BONUS] = mcWork.KnackOrgEnabled;
				matchCard.knackEnableMatchBefore[CSDEF.CARD.KNACK.IDX_1] = mcWork.Knack1Enabled;
				matchCard.knackEnableMatchBefore[CSDEF.CARD.KNACK.IDX_2] = mcWork.Knack2Enabled;
				matchCard.knackEnableMatchBefore[CSDEF.CARD.KNACK.IDX_3] = mcWork.Knack3Enabled;
				cards.Add(matchCard);
			}
			// Sorted by position so that the first PLAYER_MAX entries are the starters that
			// SumParam adds up.
			cards.Sort((a, b) => a.posIndex.CompareTo(b.posIndex));
			t.matchCardList = cards.ToArray();
			SumParam(t);
			return t;
		}

		private static TeamInfo CreateUserTeamInfo(uint deckId, CSDEF.UNIFORM.SIDE uniformSide)
		{
			DeckWork deck = Work.User.Decks[deckId];
			TeamWork team = Work.User.Team;
			TeamInfo t = new TeamInfo
			{
				teamName = team.TeamName,
				teamNameShort = team.ShortTeamName,
				deckId = deckId,
				uniformSide = uniformSide,
				emblemId = team.EmblemId,
				countryId = team.CountryId,
				formationId = deck.FormationId,
				chPlanBtl = deck.ChPlanBtl,
				chPlanAgg = deck.ChPlanAgg,
			};
			SetUniform(t, team.HomeUniform, team.AwayUniform);
			var posRoles = MasterData.Formation[deck.FormationId].GetPosRoles();
			var cards = new List<MatchCard>();
			int i = 0;
			// i counts every formation slot, filled or empty, so each card keeps its slot number
			// even after empty slots; matchCardList holds only the filled slots.
			foreach (ulong userCardId in deck.GetPosUserCardIds())
			{
				CardWork card = Work.User.Cards[userCardId];
				if (userCardId == 0)
				{
					// 空いている位置
					i++;
					continue;
				}
				cards.Add(CreateMatchCard(card, i, i < posRoles.Count ? posRoles[i] : CSDEF.CARD.ROLE.NONE, CardParams(card), null));
				i++;
			}
			t.matchCardList = cards.ToArray();
			SumParam(t);
			return t;
		}

		private static TeamInfo CreateNpcTeamInfo(uint npcId, CSDEF.UNIFORM.SIDE uniformSide = CSDEF.UNIFORM.SIDE.AWAY)
		{
			MasterNpc npc = MasterData.Npc[npcId];
			TeamInfo t = new TeamInfo
			{
				teamName = npc.NpcTeamName,
				teamNameShort = npc.NpcTeamName,
				uniformSide = uniformSide,
				emblemId = npc.NpcEmblemId,
				formationId = npc.FormationId,
				chPlanBtl = npc.ChPlanBtl,
				chPlanAgg = npc.ChPlanAgg,
				idxCP = npc.CpPos - 1,
				idxFK = npc.FkPos - 1,
				idxCK = npc.CkPos - 1,
				idxPK = npc.PkPos - 1,
			};
			// The NPC's first uniform becomes its home kit and the second its away kit.
			SetUniform(t, npc.NpcUniformJs, npc.NpcUniform2Js);
			var posRoles = MasterData.Formation[npc.FormationId].GetPosRoles();
			var cards = new List<MatchCard>();
			int i = 0;
			// Slots with card ID 0 are empty; i still advances so that positions match the
			// formation.
			foreach (CardWork card in npc.GetPosNpcCardParams())
			{
				if (card.CardId == 0)
				{
					i++;
					continue;
				}
				cards.Add(CreateMatchCard(card, i, i < posRoles.Count ? posRoles[i] : CSDEF.CARD.ROLE.NONE, CardParams(card), null));
				i++;
			}
			t.matchCardList = cards.ToArray();
			SumParam(t);
			return t;
		}

		private static void SetUniform(TeamInfo t, UniformWork home, UniformWork away)
		{
			t.uniformIds[CSDEF.UNIFORM.SIDE.HOME] = home.UniformId;
			t.uniformIds[CSDEF.UNIFORM.SIDE.AWAY] = away.UniformId;
			t.socksUniformIds[CSDEF.UNIFORM.SIDE.HOME] = home.SocksUniformId;
			t.socksUniformIds[CSDEF.UNIFORM.SIDE.AWAY] = away.SocksUniformId;
			t.mainColorIds[CSDEF.UNIFORM.SIDE.HOME] = home.MainColorId;
			t.mainColorIds[CSDEF.UNIFORM.SIDE.AWAY] = away.MainColorId;
			t.subColorIds[CSDEF.UNIFORM.SIDE.HOME] = home.SubColorId;
			t.subColorIds[CSDEF.UNIFORM.SIDE.AWAY] = away.SubColorId;
			// uniformWork follows the chosen side: AWAY selects the away kit, and any other value
			// selects the home kit.
			t.uniformWork = t.uniformSide == CSDEF.UNIFORM.SIDE.AWAY ? away : home;
		}

		/// <summary>
		/// カードのパラメータ: マスタの最小値から最大値までをレベルで割り振る
		/// </summary>
		private static uint[] CardParams(CardWork card)
		{
			uint[] param = new uint[CSDEF.CARD.PARAM_COUNT];
			MasterCard master = MasterData.Card[card.CardId];
			uint levelMax = CardUtil.GetLevelMax(card.CardId, card.LbCnt);
			// Level 1 gives a rate of 0 and the maximum level gives 1. For example, level 25 with
			// a maximum of 49 gives 24 / 48 = 0.5, so a min of 100 and a max of 200 give 150. With
			// a level cap of 1 or less, the maximum value is used.
			float rate = levelMax > 1 ? Mathf.Clamp01((card.Level - 1) / (float)(levelMax - 1)) : 1f;
			// Index 0 is skipped and stays 0; only indices 1 to PARAM_COUNT - 1 carry values.
			for (int p = 1; p < CSDEF.CARD.PARAM_COUNT; p++)
			{
				uint min = master.GetParamsMin()[(CSDEF.CARD.PARAM)p];
				uint max = master.GetParamsMax()[(CSDEF.CARD.PARAM)p];
				param[p] = min + (uint)Mathf.RoundToInt((max - (float)min) * rate);
			}
			return param;
		}

		private static MatchCard CreateMatchCard(CardWork card, int posIndex, CSDEF.CARD.ROLE posRole, uint[] param, MatchTeamWork team)
		{
			MasterCard master = MasterData.Card[card.CardId];
			var knackIds = CardUtil.GetKnackIds(card);
			var knackEnable = new Dictionary<CSDEF.CARD.KNACK, bool>();
			foreach (var knack in knackIds)
			{
				// A knack counts as enabled before the match when its ID is non-zero.
				knackEnable[knack.Key] = knack.Value > 0;
			}
			// Only the server's team data carries captain and kicker positions; user and NPC teams
			// pass null, so these stay 0 and no card gets those flags.
			uint cp = team != null ? team.CpPosIndex : 0;
			uint fk = team != null ? team.FkPosIndex : 0;
			uint ck = team != null ? team.CkPosIndex : 0;
			uint pk = team != null ? team.PkPosIndex : 0;
			// isKeeper uses the formation role first and falls back to the card's own GK category
			// only when the slot has no role; the four flags compare the 0-based posIndex with the
			// 1-based positions.
			return new MatchCard
			{
				userCardId = card.UserCardId,
				cardId = card.CardId,
				posIndex = (uint)posIndex,
				role4Card = master.PosCatId,
				role4Formation = CardUtil.TransRoleToRole4(posRole),
				posRole = posRole,
				posApts = master.GetPosApts(),
				exp = card.Exp,
				level = card.Level,
				paramArr = param,
				paramArrAdd = new uint[CSDEF.CARD.PARAM_COUNT],
				paramArrEx = new byte[CSDEF.CARD.EX_PARAM_COUNT],
				lbCnt = card.LbCnt,
				spSkillLvs = CardUtil.GetSPSkillLvs(card),
				knackIds = knackIds,
				knackEnableMatchBefore = knackEnable,
				isKira = card.IsKira,
				name = master.CardFullName,
				nameShort = master.CardNickName,
				rarity = master.CardRarityId,
				isKeeper = posRole == CSDEF.CARD.ROLE.GK || (posRole == CSDEF.CARD.ROLE.NONE && master.PosCatId == CSDEF.CARD.ROLE4.GK),
				isCaptain = posIndex == cp - 1,
				isFK = posIndex == fk - 1,
				isCK = posIndex == ck - 1,
				isPK = posIndex == pk - 1,
			};
		}

		/// <summary>
		/// 先発 (PLAYER_MAX 人) のパラメータをチームの値にする
		/// </summary>
		private static void SumParam(TeamInfo t)
		{
			// The array is recreated on each call, so repeated sums do not accumulate.
			t.paramTeam = new uint[CSDEF.CARD.PARAM_COUNT - 1];
			// Only the first PLAYER_MAX cards count; entry p - 1 sums parameter p plus its bonus
			// from paramArrAdd.
			for (int i = 0; i < t.matchCardList.Length && i < S2MatchDef.PLAYER_MAX; i++)
			{
				for (int p = 1; p < CSDEF.CARD.PARAM_COUNT; p++)
				{
					t.paramTeam[p - 1] += t.matchCardList[i].paramArr[p] + t.matchCardList[i].paramArrAdd[p];
				}
			}
			t.paramTeamTotal = 0;
			foreach (uint v in t.paramTeam)
			{
				t.paramTeamTotal += v;
			}
		}
	}

	public class ResultInfo
	{
		public class TeamResultInfo
		{
			public class ScoredPlayer
			{
				public string playerNameShort;
				public int time;
				public int timeAdd;
			}

			public class PlayerStatsInfo
			{
				public uint cardId;
				public bool isKira;
				public CSDEF.CARD.ROLE4 role4;
				public CSDEF.MATCH.HALF playInHalf;
				public ushort skill;
				public ushort score;
				public ushort shoot;
				public ushort assist;
				public ushort passcut;
				public ushort tackle;
				public ushort chasing;
				public ushort save;
				public uint ep;
				public uint rankEp;
			}

			public S2MatchInterface.s2mResultData.TeamStats teamStats;
			public List<ScoredPlayer> scoredPlayer = new List<ScoredPlayer>();
			public List<PlayerStatsInfo> playerStats = new List<PlayerStatsInfo>();

			public void Init()
			{
				teamStats = new S2MatchInterface.s2mResultData.TeamStats();
				scoredPlayer.Clear();
				playerStats.Clear();
			}
		}

		public TeamResultInfo[] teamResultInfo = { new TeamResultInfo(), new TeamResultInfo() };

		/// <summary>
		/// エンジンの結果 (途中経過でもよい). 試合の流れが入れる
		/// </summary>
		public S2MatchInterface.s2mResultData resultData;
		/// <summary>
		/// 途中から出場した選手 [サイド][番号] と出場したハーフ
		/// </summary>
		public Dictionary<int, CSDEF.MATCH.HALF>[] substitutes = { new Dictionary<int, CSDEF.MATCH.HALF>(), new Dictionary<int, CSDEF.MATCH.HALF>() };

		/// <summary>
		/// resultData からチームごとの表示情報を作る
		/// </summary>
		public void SetInfo()
		{
			// Nothing is built until the engine has produced team stats, and the previous info is
			// left as it was.
			if (resultData.aTeamStats == null)
			{
				return;
			}
			for (int side = 0; side < teamResultInfo.Length; side++)
			{
				TeamResultInfo info = teamResultInfo[side];
				// Init clears both lists first, so SetInfo can run again on newer result data
				// without duplicating entries.
				info.Init();
				info.teamStats = resultData.aTeamStats[side];
			}
			// Goal counts per side and member number, filled while the scorers are read and used
			// later for each player's score.
			ushort[,] goals = new ushort[S2MatchDef.SIDE_NUM, S2MatchDef.MEMBER_MAX];
			// Reads at most as many entries as the total score, and never more than the array
			// holds; for example, a 2-1 score reads the first 3 entries.
			int scoredNum = teamResultInfo[0].teamStats.uScore + teamResultInfo[1].teamStats.uScore;
			for (int i = 0; i < scoredNum && i < resultData.aScoredPlayers.Length; i++)
			{
				S2MatchInterface.s2mResultData.ScoredPlayer scored = resultData.aScoredPlayers[i];
				// uNo indexes matchCardList; a number past its end gives an empty name, but the
				// goal is still counted.
				MatchCard[] cards = startInfo.teamInfo[scored.uSide].matchCardList;
				goals[scored.uSide, scored.uNo]++;
				teamResultInfo[scored.uSide].scoredPlayer.Add(new TeamResultInfo.ScoredPlayer
				{
					playerNameShort = scored.uNo < cards.Length ? cards[scored.uNo].nameShort : string.Empty,
					time = scored.uTime,
					timeAdd = scored.uTimeAdd,
				});
			}
			for (int side = 0; side < teamResultInfo.Length; side++)
			{
				MatchCard[] cards = startInfo.teamInfo[side].matchCardList;
				for (int no = 0; no < cards.Length && no < S2MatchDef.MEMBER_MAX; no++)
				{
					// Stats are laid out side by side, MEMBER_MAX entries per side, so side 1,
					// number 2 reads entry MEMBER_MAX + 2.
					S2MatchInterface.s2mResultData.PlayerStats stats = resultData.aPlayerStats[side * S2MatchDef.MEMBER_MAX + no];
					CSDEF.MATCH.HALF half;
					if (!substitutes[side].TryGetValue(no, out half))
					{
						// Players not listed in substitutes are treated as follows: the first
						// PLAYER_MAX numbers play from the first half, and the rest are marked as
						// not playing.
						half = no < S2MatchDef.PLAYER_MAX ? CSDEF.MATCH.HALF.FIRST : CSDEF.MATCH.HALF.NONE;
					}
					// The role shown is the formation role, or the card's own category when the
					// slot has none; skill is the sum of the three skill rank counts.
					teamResultInfo[side].playerStats.Add(new TeamResultInfo.PlayerStatsInfo
					{
						cardId = cards[no].cardId,
						isKira = cards[no].isKira,
						role4 = cards[no].role4Formation != CSDEF.CARD.ROLE4.NONE ? cards[no].role4Formation : cards[no].role4Card,
						playInHalf = half,
						skill = (ushort)(stats.uSkillRankA + stats.uSkillRankB + stats.uSkillRankC),
						score = goals[side, no],
						shoot = stats.uShoot,
						passcut = stats.uPasscut,
						tackle = stats.uTackle,
						chasing = stats.uChasing,
						save = stats.uSave,
						ep = stats.uExcitement,
					});
				}
			}
		}
	}

	public static CSDEF.MATCH.TYPE matchType = CSDEF.MATCH.TYPE.NONE;
	public static uint matchId;
	public static ulong replayId;
	public static uint consumeBp;
	public static uint useScarfNum;
	public static bool isResume;
	/// <summary>
	/// Any value other than NONE makes GetGap return that value without computing the gap.
	/// </summary>
	public static CSDEF.TM.MATCH_POWER_GAP debugTmPowerGap = CSDEF.TM.MATCH_POWER_GAP.NONE;
	/// <summary>左 (自分) と右 (相手) に表示するサイド (CSDEF.TEAM.SIDE の値)</summary>
	public static int dispLeft = (int)CSDEF.TEAM.SIDE.HOME;
	public static int dispRight = (int)CSDEF.TEAM.SIDE.AWAY;
	public static StartInfo startInfo = new StartInfo();
	public static ResultInfo resultInfo = new ResultInfo();

	/// <summary>
	/// Engine input kept for EndMatch's StartMatchConf; Init clears it.
	/// </summary>
	private static DebugMatchData debugMatchData;
	private static DEBUG_MATCH_RESULT? debugResult;

	/// <summary>
	/// Every call sets all five fields, so omitted arguments reset the ID, replay, BP and resume
	/// values to their defaults.
	/// </summary>
	public static void SetMatchType(CSDEF.MATCH.TYPE type, uint id = 0, ulong replay = 0, uint bp = 0, bool resume = false)
	{
		matchType = type;
		matchId = id;
		replayId = replay;
		consumeBp = bp;
		isResume = resume;
	}

	public static CSDEF.MATCH.TYPE GetMatchType()
	{
		return matchType;
	}

	public static bool CheckMatchType(CSDEF.MATCH.TYPE type)
	{
		return matchType == type;
	}

	/// <summary>
	/// 試合前・試合結果の情報を空にする (試合種別はそのまま)
	/// </summary>
	public static void Init()
	{
		// New objects are created rather than clearing the old ones, so anything still holding the
		// previous startInfo keeps its data.
		startInfo = new StartInfo();
		resultInfo = new ResultInfo();
		debugMatchData = null;
		// The display sides go back to user-on-home.
		SetDisp(CSDEF.TEAM.SIDE.HOME);
	}

	private static void SetDisp(CSDEF.TEAM.SIDE userSide)
	{
		dispLeft = (int)userSide;
		// With the two sides at 0 and 1, as the two-slot arrays require, 1 - dispLeft selects the
		// other slot: a user on AWAY (1) puts the rival in slot 0.
		dispRight = 1 - dispLeft;
	}

	private static uint GetRtgStageId()
	{
		// The event flag selects the event stage over the normal one, as it does in
		// SetInfoForMatchBefore and GetCampaignWks.
		return CRDataManager.EventFlag ? Work.Mode.RoadToGlory.CurrentStageEvent.StageId : Work.Mode.RoadToGlory.CurrentStage.StageId;
	}

	/// <summary>
	/// 試合開始コマンドを送る. 結果 (対戦情報) が Work.Result.StartMatch に入れば成功で、試合シーンへ進む
	/// </summary>
	public static IEnumerator StartMatch(uint deckId, CSDEF.UNIFORM.SIDE uniformSide, Action<bool> callback)
	{
		// Stays false for match types with no case below, such as FRIEND, so those types do not
		// start here.
		bool isStart = false;
		switch (matchType)
		{
		case CSDEF.MATCH.TYPE.CHAMP_ROAD:
			yield return WebApiManager.Request(new Ws.Net.Mode.Rtg.StartMatch { StageId = GetRtgStageId(), DeckId = deckId, UniformSide = uniformSide }, (res) => { isStart = !res.HasError; });
			break;
		case CSDEF.MATCH.TYPE.SPECIAL_MATCH:
			yield return WebApiManager.Request(new Ws.Net.Mode.SpMatch.StartMatch { SpMatchId = matchId, DeckId = deckId, UniformSide = uniformSide }, (res) => { isStart = !res.HasError; });
			break;
		case CSDEF.MATCH.TYPE.VS_MODE:
			yield return VsModeDataManager.StartMatch(deckId, uniformSide, (res) => { isStart = res != null; });
			break;
		case CSDEF.MATCH.TYPE.TOURNAMENT:
			yield return TMApiManager.GetInstance().EnterMatch(deckId, uniformSide);
			// Tournament entry reports no result here; success is decided only by the check below.
			isStart = true;
			break;
		}
		// Every path must also leave a start result; a request without an error but with no result
		// counts as a failure.
		isStart = isStart && Work.Result.StartMatch.Exists();
		if (isStart)
		{
			// The teams are rebuilt from the start result before the scene request, so MatchScene
			// sees the server's data.
			startInfo.SetMatchInGameWork();
			// 試合シーンへ. 試合前画面の段を置き換え、その下 (モードのトップとハブ) は残す (試合の後の画面は Follow でモードのトップへ戻る)
			SceneManager.Instance.RequestScene(SceneManager.Action.Follow, "MatchScene", null, false);
		}
		// The callback runs on both success and failure.
		callback(isStart);
	}

	/// <summary>
	/// 試合終了コマンドを送る (自チーム基準の得点、EP、統計と、開始時に受けたデータ)
	/// </summary>
	public static IEnumerator EndMatch(bool retired, Action<CommandResult> callback)
	{
		// Scores and stats are sent from the user's point of view, with self as the left (user)
		// side.
		int self = dispLeft;
		int rival = dispRight;
		var req = new Ws.Net.Match.EndMatch { Retired = retired, MatchPowerGap = GetGap() };
		if (resultInfo.resultData.aTeamStats != null)
		{
			S2MatchInterface.s2mResultData.TeamStats selfStats = resultInfo.resultData.aTeamStats[self];
			S2MatchInterface.s2mResultData.TeamStats rivalStats = resultInfo.resultData.aTeamStats[rival];
			req.SelfScore = selfStats.uScore;
			req.RivalScore = rivalStats.uScore;
			req.SelfPkScore = selfStats.uPKMatchScore;
			req.RivalPkScore = rivalStats.uPKMatchScore;
			req.SelfEp = selfStats.uExcitement;
			req.RivalEp = rivalStats.uExcitement;
			// Sums all MEMBER_MAX entries of the user's side, including substitutes and unused
			// numbers.
			S2MatchInterface.s2mResultData.PlayerStats total = new S2MatchInterface.s2mResultData.PlayerStats();
			for (int no = 0; no < S2MatchDef.MEMBER_MAX; no++)
			{
				S2MatchInterface.s2mResultData.PlayerStats p = resultInfo.resultData.aPlayerStats[self * S2MatchDef.MEMBER_MAX + no];
				total.uExcitement += p.uExcitement;
				total.uShoot += p.uShoot;
				total.uPass += p.uPass;
				total.uCK += p.uCK;
				total.uFK += p.uFK;
				total.uDribble += p.uDribble;
				total.uDribbleMatchupWin += p.uDribbleMatchupWin;
				total.uPasscut += p.uPasscut;
				total.uTackle += p.uTackle;
				total.uChasing += p.uChasing;
				total.uSave += p.uSave;
				total.uAirplay += p.uAirplay;
				total.uSkillRankA += p.uSkillRankA;
				total.uSkillRankB += p.uSkillRankB;
				total.uSkillRankC += p.uSkillRankC;
			}
			req.PlayerStats = total;
		}
		if (debugResult.HasValue)
		{
			// A forced result replaces the scores: WIN sends 1-0, LOSE sends 0-1 and DRAW sends
			// 0-0, and the PK scores are cleared.
			req.SelfScore = debugResult.Value == DEBUG_MATCH_RESULT.WIN ? 1u : 0u;
			req.RivalScore = debugResult.Value == DEBUG_MATCH_RESULT.LOSE ? 1u : 0u;
			req.SelfPkScore = 0;
			req.RivalPkScore = 0;
		}
		req.SelfTeamTotalParam = startInfo.teamInfo[self].paramTeamTotal;
		req.RivalTeamTotalParam = startInfo.teamInfo[rival].paramTeamTotal;
		// Empty unless SetDebugMatchInitData has run since the last Init.
		req.StartMatchConf = debugMatchData != null ? JsonUtility.ToJson(debugMatchData) : string.Empty;
		// The callback receives the raw result and is left to handle any error.
		yield return WebApiManager.Request(req, (res) => { callback(res); });
	}

	public static void SetDebugMatchInitData(S2MatchInterface.s2mInitData initData, uint version)
	{
		// isUserHome records whether the user was shown on the home side when the data was stored.
		debugMatchData = new DebugMatchData
		{
			match = initData.match,
			debug = initData.debug,
			aAction = initData.aAction,
			aCardPlayer = initData.aCardPlayer,
			aFormation = initData.aFormation,
			isUserHome = dispLeft == (int)CSDEF.TEAM.SIDE.HOME,
		};
	}

	public static void SetDebugResult(DEBUG_MATCH_RESULT result)
	{
		debugResult = result;
	}

	public static void ResetDebugResult()
	{
		debugResult = null;
	}

	/// <summary>
	/// チームの戦力差 (トーナメント). 相手 - 自分 + 300 を閾値 (CSDEF.TM.MATCH_POWER_GAP_THRESHOLD) で区切る
	/// </summary>
	public static CSDEF.TM.MATCH_POWER_GAP GetGap()
	{
		if (debugTmPowerGap != CSDEF.TM.MATCH_POWER_GAP.NONE)
		{
			return debugTmPowerGap;
		}
		// Rival total minus user total plus 300, floored at 0: a rival at 5200 against a user at
		// 5000 gives 500, and a user stronger by 300 or more gives 0.
		int gap = Math.Max(0, (int)startInfo.teamInfo[dispRight].paramTeamTotal - (int)startInfo.teamInfo[dispLeft].paramTeamTotal + 300);
		// Thresholds are tried from the highest down, so the first one reached wins; a gap below
		// EASY gives VERY_EASY.
		if (gap >= (int)CSDEF.TM.MATCH_POWER_GAP_THRESHOLD.VERY_HARD) return CSDEF.TM.MATCH_POWER_GAP.VERY_HARD;
		if (gap >= (int)CSDEF.TM.MATCH_POWER_GAP_THRESHOLD.HARD) return CSDEF.TM.MATCH_POWER_GAP.HARD;
		if (gap >= (int)CSDEF.TM.MATCH_POWER_GAP_THRESHOLD.NORMAL) return CSDEF.TM.MATCH_POWER_GAP.NORMAL;
		if (gap >= (int)CSDEF.TM.MATCH_POWER_GAP_THRESHOLD.EASY) return CSDEF.TM.MATCH_POWER_GAP.EASY;
		return CSDEF.TM.MATCH_POWER_GAP.VERY_EASY;
	}

	/// <summary>
	/// チーム情報の下に出す一行 (トーナメントは順位、VSはスタジアムランク)
	/// </summary>
	public static string GetTextMatchInfoBottom(CSDEF.TEAM.SIDE side)
	{
		StartMatchWork work = Work.Result.StartMatch;
		if (!work.Exists())
		{
			return string.Empty;
		}
		// The side is read from the start result directly, not through dispLeft.
		MatchTeamWork team = side == CSDEF.TEAM.SIDE.HOME ? work.HomeTeam : work.AwayTeam;
		switch (matchType)
		{
		case CSDEF.MATCH.TYPE.TOURNAMENT:
			return team.Mode.Tm.Rank > 0 ? team.Mode.Tm.Rank.ToString() : string.Empty;
		case CSDEF.MATCH.TYPE.VS_MODE:
			// VS joins rank and level with a dash, so rank 3 at level 2 gives "3-2"; a rank of 0
			// shows nothing.
			return team.Mode.Vs.VsStadiumRank > 0 ? team.Mode.Vs.VsStadiumRank + "-" + team.Mode.Vs.VsStadiumLv : string.Empty;
		default:
			return string.Empty;
		}
	}

	public static bool IsDispFullPowerIcon()
	{
		// A BP cost above 1 marks a full-power VS match.
		return matchType == CSDEF.MATCH.TYPE.VS_MODE && consumeBp > 1;
	}

	public static Color GetBpTextColor()
	{
		return IsDispFullPowerIcon() ? new Color(1f, 0.35f, 0.2f) : Color.white;
	}

	public static string GetNoticeMatchBefore()
	{
		return string.Empty;
	}

	public static bool IsDispTips()
	{
		return matchType != CSDEF.MATCH.TYPE.TUTORIAL;
	}

	public static bool IsNPCMatch()
	{
		StartMatchWork work = Work.Result.StartMatch;
		if (!work.Exists())
		{
			// Before a start result exists, only an NPC picked for the pre-match screen counts.
			return startInfo.npcIdForMatchBefore > 0;
		}
		// After the start, either the result's NPC ID or the opponent team's NPC flag counts; the
		// opponent is the away team when the user is home.
		return work.NpcId > 0 || (work.IsHome ? work.AwayTeam.IsNpc : work.HomeTeam.IsNpc);
	}

	public static bool IsStampEnable()
	{
		// Stamps need the match setting to allow them and an opponent that is not an NPC.
		return startInfo.matchSetting.StampSenderOn && !IsNPCMatch();
	}

	public static uint GetEpRewardGroupId()
	{
		// Only road stages and special matches have EP reward groups; other types give 0.
		switch (matchType)
		{
		case CSDEF.MATCH.TYPE.CHAMP_ROAD:
			return MasterData.RgStage[GetRtgStageId()].EpRewardGroupId;
		case CSDEF.MATCH.TYPE.SPECIAL_MATCH:
			return MasterData.SpMatch[matchId].EpRewardGroupId;
		default:
			return 0;
		}
	}

	public static IEnumerable<CampaignWork> GetCampaignWks()
	{
		switch (matchType)
		{
		case CSDEF.MATCH.TYPE.CHAMP_ROAD:
			return CRDataManager.EventFlag ? Work.Mode.RoadToGlory.EventCampaigns : Work.Mode.RoadToGlory.Campaigns;
		case CSDEF.MATCH.TYPE.SPECIAL_MATCH:
			uint groupId = MasterData.SpMatch[matchId].SpMatchGroupId;
			// A group missing from the map gives an empty list rather than an error.
			if (Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.ContainsKey(groupId))
			{
				return Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups[groupId].Campaigns;
			}
			return new List<CampaignWork>();
		default:
			return new List<CampaignWork>();
		}
	}

	/// <summary>
	/// EP抽選に使う、終了コマンドの結果
	/// </summary>
	public static Ws.WorkData.Result.Common.EpRewardWork GetResultEPReward()
	{
		return new Ws.WorkData.Result.Common.EpRewardWork(Work.Result.EndMatch.Common, "EpReward");
	}

	/// <summary>
	/// EP抽選の後に開くシーン (モードの結果画面)
	/// </summary>
	public static SceneInfo GetNextSceneFromEPReward()
	{
		switch (matchType)
		{
		case CSDEF.MATCH.TYPE.CHAMP_ROAD:
			return new SceneInfo { Action = SceneManager.Action.Follow, Name = "CRAfterSeason" };
		case CSDEF.MATCH.TYPE.SPECIAL_MATCH:
			// プレゼントマッチはハブから、他はスペシャルマッチの一覧から始まる
			return new SceneInfo { Action = SceneManager.Action.Follow, Name = MasterData.SpMatchGroup[MasterData.SpMatch[matchId].SpMatchGroupId].SpMatchCat == CSDEF.SP_MATCH.CAT.PRESENT ? "MTHome" : "SPMatch" };
		case CSDEF.MATCH.TYPE.VS_MODE:
			return new SceneInfo { Action = SceneManager.Action.Follow, Name = "VsModeResult" };
		case CSDEF.MATCH.TYPE.TOURNAMENT:
			return new SceneInfo { Action = SceneManager.Action.Follow, Name = "TMMatchResult" };
		case CSDEF.MATCH.TYPE.FRIEND:
			return new SceneInfo { Action = SceneManager.Action.Follow, Name = "FBMatchResult" };
		case CSDEF.MATCH.TYPE.PLAY22:
			return new SceneInfo { Action = SceneManager.Action.Follow, Name = "TBnxCoinReward" };
		default:
			// Other types, such as the tutorial, reset the scene stack to the main home.
			return new SceneInfo { Action = SceneManager.Action.Reset, Name = "MainHome" };
		}
	}

	/// <summary>
	/// 試合前画面からフォーメーションへ行き、戻るときのシーン
	/// </summary>
	public static string GetBackSceneFromFormation()
	{
		// An unset match type returns to the main home; friend and tournament matches have their
		// own pre-match scenes.
		switch (matchType)
		{
		case CSDEF.MATCH.TYPE.FRIEND:
			return "FBMatchBefore";
		case CSDEF.MATCH.TYPE.TOURNAMENT:
			return "TMMatchBefore";
		case CSDEF.MATCH.TYPE.NONE:
			return "MainHome";
		default:
			return "MatchBefore";
		}
	}

	/// <summary>
	/// 編集できない側 (相手) のカードの出どころ: 対戦情報のチーム、または NPC
	/// </summary>
	public static MatchFormationManager.LocalCardDataInfo GetCardDataInfoNotEdit(CSDEF.MATCH.TYPE type, CSDEF.TEAM.SIDE side)
	{
		MatchFormationManager.LocalCardDataInfo info = default(MatchFormationManager.LocalCardDataInfo);
		info.dataType = side == CSDEF.TEAM.SIDE.HOME ? LocalCardData.DATA_TYPE.HOME_TEAM : LocalCardData.DATA_TYPE.AY_TEAM;
		// Uses the start result's NPC ID once a result exists, and otherwise the NPC picked for
		// the pre-match screen.
		info.deckIdNpc = Work.Result.StartMatch.Exists() ? Work.Result.StartMatch.NpcId : startInfo.npcIdForMatchBefore;
		return info;
	}

	public static CardWork GetCardWorkNotEdit(CSDEF.MATCH.TYPE type, CSDEF.TEAM.SIDE side, ulong key)
	{
		StartMatchWork work = Work.Result.StartMatch;
		if (work.Exists())
		{
			// Cards are matched by user card ID within the requested side's team.
			foreach (MatchCardWork card in (side == CSDEF.TEAM.SIDE.HOME ? work.HomeTeam : work.AwayTeam).Cards)
			{
				if (card.Card.UserCardId == key)
				{
					return card.Card;
				}
			}
		}
		else if (startInfo.npcIdForMatchBefore > 0)
		{
			foreach (CardWork card in MasterData.Npc[startInfo.npcIdForMatchBefore].GetPosNpcCardParams())
			{
				if (card.UserCardId == key)
				{
					return card;
				}
			}
		}
		// When no card matches, a new, empty CardWork is returned instead of null.
		return new CardWork();
	}
}
