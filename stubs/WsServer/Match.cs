// Stand-in for the game server: a match between the player's deck and an NPC team of the master data (MasterNpc),
// started by a mode's StartMatch (Rtg.cs, SpMatch.cs), and match.SyncMatchStartPolling / match.EndMatch.
// The start answer (Result.StartMatch) is the one source of both teams; EndMatch records what the client reports.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>a match started (and, once EndMatch came, its reported result)</summary>
		public sealed class Match
		{
			public uint MatchId;
			public uint Type;
			public uint ModeId;
			public uint NpcId;
			public uint Seed;
			public uint UserExp;
			public uint EpRewardId;
			public bool Ended;
			public bool Retired;
			public uint SelfScore;
			public uint RivalScore;
			public uint SelfPkScore;
			public uint RivalPkScore;
			public uint SelfEp;
			public string StartMatchConf;
			/// <summary>the start answer (Result.StartMatch), given again when the match is resumed</summary>
			public Dictionary<string, object> Start;
			/// <summary>the EndMatch request as sent (JSON), for the debug match tools</summary>
			public string BattleResult;
		}

		public readonly List<Match> Matches = new List<Match>();

		public Match CurrentMatch { get { return Matches.Count > 0 && !Matches[Matches.Count - 1].Ended ? Matches[Matches.Count - 1] : null; } }

		/// <summary>won by score, else by PK</summary>
		public static bool Won(Match m)
		{
			return !m.Retired && (m.SelfScore > m.RivalScore || m.SelfScore == m.RivalScore && m.SelfPkScore > m.RivalPkScore);
		}
	}

	public sealed partial class Server
	{
		private static readonly string[] ParamColumns = { "ofe", "tec", "stm", "def", "pow", "spd" };

		private uint GpMax(Player p)
		{
			return (uint)p.UserState(_master)["GpMax"];
		}

		/// <summary>takes the match's GP (refused when the player has less)</summary>
		private void TakeGp(Player p, uint cost)
		{
			uint now = Player.NowPoint(p.Gp, p.GpAt, GpMax(p), GpIntervalSec);
			if (now < cost)
			{
				throw new CommandError(400, "NOT_ENOUGH_GP");
			}
			p.Gp = now - cost;
			p.GpAt = NowJst();
		}

		/// <summary>
		/// Result.StartMatch: the player's deck at home (left), the NPC team away, a new seed, the mode's GP taken; the match is kept
		/// until EndMatch, suspended (CSDEF.SUSPEND.CAT.MATCH) for a day. type: CSDEF.MATCH.TYPE; modeId: the stage or SP match id,
		/// the answer's MatchId (the title finds the suspended match's stage or SP match by it).
		/// </summary>
		private void StartMatch(Player p, Answer ans, uint type, uint modeId, uint deckId, long uniformSide, uint npcId, uint settingId, uint gpCost, uint userExp, uint epRewardGroupId)
		{
			if (!p.Decks.ContainsKey(deckId) || !_master["MasterNpc"].Rows.ContainsKey((int)npcId))
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			TakeGp(p, gpCost);
			Master.Table epRewards = _master["MasterEpReward"];
			uint epRewardId = (uint)epRewards.Rows.Keys.FirstOrDefault(id => epRewards.Get(id, "ep_reward_group_id") == epRewardGroupId.ToString() && epRewards.Get(id, "campaign_id") == "0");
			Player.Match m = new Player.Match { MatchId = (uint)p.Matches.Count + 1, Type = type, ModeId = modeId, NpcId = npcId, Seed = (uint)_random.Next(1, int.MaxValue), UserExp = userExp, EpRewardId = epRewardId };
			var start = ans.State("Result", "StartMatch");
			start["DeckId"] = deckId;
			start["NpcId"] = npcId;
			start["MatchSettingId"] = settingId;
			start["IsHome"] = true;
			start["Seed"] = m.Seed;
			start["EpRewardId"] = epRewardId;
			start["MatchType"] = type;
			start["MatchId"] = modeId;
			start["HomeTeam"] = UserTeam(p, deckId, uniformSide == 0 ? 1 : uniformSide);
			start["AwayTeam"] = NpcTeam(npcId, uniformSide == 2 ? 1 : 2);
			p.Matches.Add(m);
			m.Start = start;
			p.SuspendCat = 1;
			p.SuspendExpiry = NowJst().AddDays(1);
			p.AddPointState(ans.State("User"));
		}

		/// <summary>
		/// the match setting of the VS, eleven, friend and tournament matches: no master row of those modes names one (of the modes'
		/// masters only MasterRgStage has match_setting_id), so it is the server's first MasterMatchSetting row, as an SP match's;
		/// nor do they name a user EXP or an EP reward group, so those matches give no EXP and no EP rewards
		/// </summary>
		private uint ModeMatchSettingId { get { return (uint)_master["MasterMatchSetting"].Rows.Keys.FirstOrDefault(); } }

		private Dictionary<string, object> UserTeam(Player p, uint deckId, long uniformSide)
		{
			Dictionary<string, object> team = new Dictionary<string, object>(p.Team);
			team["UniformSide"] = uniformSide;
			Player.DeckSetting setting = p.DeckSettingOf(deckId);
			team["FormationId"] = setting.FormationId;
			team["ChPlanBtl"] = setting.ChPlanBtl;
			team["ChPlanAgg"] = setting.ChPlanAgg;
			string[] kickers = { "CpPosIndex", "FkPosIndex", "CkPosIndex", "PkPosIndex" };
			for (int i = 0; i < kickers.Length; i++)
			{
				team[kickers[i]] = setting.KickerPosIndex[i];
			}
			Dictionary<string, object> cards = new Dictionary<string, object>();
			ulong[] deck = p.Decks[deckId];
			for (int i = 0; i < deck.Length; i++)
			{
				Player.Card card;
				if (deck[i] == 0 || !p.Cards.TryGetValue(deck[i], out card))
				{
					continue;
				}
				cards[(i + 1).ToString()] = new Dictionary<string, object>
				{
					{ "PosIndex", i + 1 }, { "Card", card.State() }, { "UniformNumber", i + 1 }, { "Params", CardParams(card) },
					{ "User", new Dictionary<string, object> { { "UserId", p.UserId }, { "TeamName", p.Team.ContainsKey("TeamName") ? p.Team["TeamName"] : "" }, { "ShortTeamName", p.Team.ContainsKey("ShortTeamName") ? p.Team["ShortTeamName"] : "" } } },
					{ "Knack1Enabled", card.KnackIds[0] > 0 }, { "Knack2Enabled", card.KnackIds[1] > 0 }, { "Knack3Enabled", card.KnackIds[2] > 0 },
				};
			}
			team["Cards"] = cards;
			return team;
		}

		/// <summary>a card's match parameters at its level, as the client's card values: min..max by (level - 1) / (max level - 1)</summary>
		private Dictionary<string, object> CardParams(Player.Card card)
		{
			uint lvMax = LevelMax(card);
			float rate = lvMax > 1 ? Math.Min(1f, (card.Level - 1) / (float)(lvMax - 1)) : 1f;
			Dictionary<string, object> param = new Dictionary<string, object>();
			for (int n = 0; n < ParamColumns.Length; n++)
			{
				uint min = uint.Parse(_master["MasterCard"].Get((int)card.CardId, ParamColumns[n] + "_min"));
				uint max = uint.Parse(_master["MasterCard"].Get((int)card.CardId, ParamColumns[n] + "_max"));
				param[(n + 1).ToString()] = new Dictionary<string, object> { { "Param", n + 1 }, { "Value", min + (uint)Math.Round((max - (float)min) * rate) } };
			}
			return param;
		}

		/// <summary>an NPC team of MasterNpc: its cards valued at their given level</summary>
		private Dictionary<string, object> NpcTeam(uint npcId, long uniformSide)
		{
			Master.Table npc = _master["MasterNpc"];
			int id = (int)npcId;
			Dictionary<string, object> team = new Dictionary<string, object>();
			team["TeamName"] = Text(npc.Get(id, "npc_team_name"));
			team["IsNpc"] = true;
			team["UniformSide"] = uniformSide;
			team["HomeUniform"] = MiniJSON.Json.Deserialize(npc.Get(id, "npc_uniform_js"));
			team["AwayUniform"] = MiniJSON.Json.Deserialize(npc.Get(id, "npc_uniform2_js"));
			team["EmblemId"] = uint.Parse(npc.Get(id, "npc_emblem_id"));
			team["FormationId"] = uint.Parse(npc.Get(id, "formation_id"));
			foreach (string set in new[] { "Cp", "Fk", "Ck", "Pk" })
			{
				team[set + "PosIndex"] = uint.Parse(npc.Get(id, set.ToLowerInvariant() + "_pos"));
			}
			Dictionary<string, object> cards = new Dictionary<string, object>();
			for (int pos = 1; pos <= DeckSize; pos++)
			{
				Dictionary<string, object> card = MiniJSON.Json.Deserialize(npc.Columns.ContainsKey("pos" + pos + "_npc_card_params_js") ? npc.Get(id, "pos" + pos + "_npc_card_params_js") : "") as Dictionary<string, object>;
				if (card == null || !card.ContainsKey("CardId"))
				{
					continue;
				}
				Player.Card level = new Player.Card { CardId = Convert.ToUInt32(card["CardId"]), Level = Convert.ToUInt32(card["Level"]), LbCnt = Convert.ToUInt32(card["LbCnt"]) };
				cards[pos.ToString()] = new Dictionary<string, object> { { "PosIndex", pos }, { "Card", card }, { "UniformNumber", pos }, { "Params", CardParams(level) } };
			}
			team["Cards"] = cards;
			return team;
		}

		/// <summary>the text of a MasterString key (the key if none)</summary>
		private string Text(string key)
		{
			Master.Table strings = _master["MasterString"];
			int id = strings.Rows.Keys.FirstOrDefault(n => strings.Get(n, "key") == key);
			return id != 0 ? strings.Get(id, "value") : key;
		}

		/// <summary>the match starts at once: no other player to wait for</summary>
		[Command("match.SyncMatchStartPolling")]
		private void SyncMatchStartPolling(Request req, Answer ans)
		{
			var state = ans.State("Result", "Match", "SyncMatchStartPolling");
			state["MatchStartDt"] = DateText(NowJst());
			state["PollingIntervalSec"] = 1;
			state["IsDelaying"] = false;
			state["WaitingSec"] = 0;
		}

		/// <summary>
		/// records the result the client reports for the match started last (no longer suspended); the user EXP of the mode (none
		/// when retired), the EP the team earned, its rewards and the mode's own record (Rtg.cs, SpMatch.cs)
		/// </summary>
		[Command("match.EndMatch")]
		private void EndMatch(Request req, Answer ans)
		{
			Player p = req.Player;
			Player.Match m = p.CurrentMatch;
			if (m == null)
			{
				throw new CommandError(400, "MATCH_NOT_STARTED");
			}
			m.Ended = true;
			p.SuspendCat = 0;
			m.Retired = req.Bool("Retired");
			m.SelfScore = (uint)req.Long("SelfScore");
			m.RivalScore = (uint)req.Long("RivalScore");
			m.SelfPkScore = (uint)req.Long("SelfPkScore");
			m.RivalPkScore = (uint)req.Long("RivalPkScore");
			m.SelfEp = (uint)req.Long("SelfEp");
			m.StartMatchConf = req.Str("StartMatchConf");
			m.BattleResult = MiniJSON.Json.Serialize(req.Params);
			if (!m.Retired)
			{
				AddUserExp(p, m.UserExp);
			}
			var common = ans.State("Result", "EndMatch", "Common");
			common["EpReward"] = new Dictionary<string, object> { { "Ep", m.Retired ? 0 : m.SelfEp }, { "EpRewardId", m.EpRewardId }, { "EpRewardDetails", EpRewards(p, m, ans) } };
			common["ExpReward"] = new Dictionary<string, object> { { "UserCardIds", new Dictionary<string, object>() } };
			if (m.Type == 1)
			{
				RtgEndMatch(p, m, ans);
			}
			else if (m.Type == 2)
			{
				SpMatchEndMatch(p, m, ans);
			}
			else if (m.Type == 14)
			{
				VsEndMatch(p, m, ans);
			}
			else if (m.Type == 12)
			{
				TmEndMatch(p, m, ans);
			}
			else if (m.Type == 11)
			{
				EmEndMatch(p, m, ans);
			}
			else if (m.Type == 10)
			{
				FmEndMatch(p, ans);
			}
			ans.GameState["User"] = p.UserState(_master);
		}

		/// <summary>
		/// the EP rewards: for each norma of the match's MasterEpReward row that the EP reached, one row of its
		/// MasterRewardProb group drawn by the norma's probability column, given to the player
		/// </summary>
		private Dictionary<string, object> EpRewards(Player p, Player.Match m, Answer ans)
		{
			Dictionary<string, object> details = new Dictionary<string, object>();
			Master.Table ep = _master["MasterEpReward"];
			Master.Table prob = _master["MasterRewardProb"];
			int id = (int)m.EpRewardId;
			for (int n = 1; id != 0 && !m.Retired && n <= 10; n++)
			{
				if (ep.Get(id, "ep_reward_box_cat_" + n + "_id") == "0" || m.SelfEp < uint.Parse(ep.Get(id, "norma_ep_" + n)))
				{
					continue;
				}
				string column = "reward_prob_" + ep.Get(id, "reward_prob_col_" + n);
				List<int> rows = prob.Rows.Keys.Where(r => prob.Get(r, "reward_prob_group_id") == ep.Get(id, "reward_prob_group_id") && prob.Get(r, "campaign_id") == "0").ToList();
				int roll = _random.Next(Math.Max(1, rows.Sum(r => int.Parse(prob.Get(r, column)))));
				int drawn = rows.FirstOrDefault(r => (roll -= int.Parse(prob.Get(r, column))) < 0);
				if (drawn == 0)
				{
					continue;
				}
				uint[] reward = new[] { "reward_cat_1_id", "reward_cat_2_id", "reward_cat_3_id", "reward_num" }.Select(c => uint.Parse(prob.Get(drawn, c))).ToArray();
				ulong lastCard = p.Cards.Count > 0 ? p.Cards.Keys.Last() : 0;
				Grant(p, reward[0], reward[1], reward[2], reward[3], ans);
				Dictionary<string, object> detail = new Dictionary<string, object>
				{
					{ "Index", n }, { "RewardProbId", drawn },
					{ "Reward", new Dictionary<string, object> { { "RewardCat1", reward[0] }, { "RewardCat2", reward[1] }, { "RewardCat3", reward[2] }, { "RewardValue", reward[3] } } },
				};
				if (p.Cards.Count > 0 && p.Cards.Keys.Last() != lastCard)
				{
					detail["Card"] = p.Cards.Values.Last().State();
				}
				details[n.ToString()] = detail;
			}
			return details;
		}

		/// <summary>adds user EXP, levelling up through MasterUserLevel's req_user_exp</summary>
		private void AddUserExp(Player p, uint exp)
		{
			Master.Table levels = _master["MasterUserLevel"];
			p.Exp += exp;
			foreach (int id in levels.Rows.Keys)
			{
				uint level = uint.Parse(levels.Get(id, "user_level"));
				if (level > p.Level && p.Exp >= ulong.Parse(levels.Get(id, "req_user_exp")))
				{
					p.Level = level;
				}
			}
		}
	}
}
