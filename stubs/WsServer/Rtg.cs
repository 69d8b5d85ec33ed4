// Stand-in for the game server: Road to Glory (mode.rtg.*). A stage (MasterRgStage) is a season in a league of
// the player and the stage's NPC teams (MasterRgNpc), each met twice (home, then away, as the league list counts
// them); each sec the player meets the next NPC, and the other NPCs meet each other, their score from their attack
// and defence points. The season's table gives the rank; a rank at or above the next stage's unlock_rank_prev_stage
// opens it. The EP the player's team earns add up to RTG gacha draws (ep_bonus_per_gacha each, mode.rtg.DoRtgGacha),
// drawn from the stage's rg_gacha_reward_prob_group_id rows of MasterRewardProb. A season over, its draws done, leaves no
// stage current (its table still sent), so the league list shows and a new season is entered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>a team of the season's table (NpcId 0: the player)</summary>
		public sealed class RtgTeam
		{
			public uint NpcId;
			public uint WinCnt;
			public uint DrawCnt;
			public uint LoseCnt;
			public int GoalDiff;

			public uint WinPt { get { return WinCnt * 3 + DrawCnt; } }
		}

		public sealed class RtgSeason
		{
			public uint StageId;
			public uint SecNo = 1;
			public uint EpBonusCnt;
			/// <summary>the player's matches, one each sec: the NPC met, home or away, scores when played</summary>
			public readonly List<uint[]> Secs = new List<uint[]>();
			public readonly List<RtgTeam> Teams = new List<RtgTeam>();

			public bool Over { get { return SecNo > Secs.Count; } }
		}

		public RtgSeason Rtg;
		/// <summary>championships by stage id</summary>
		public readonly SortedDictionary<uint, uint> RtgChampionCnt = new SortedDictionary<uint, uint>();
		/// <summary>the best season's rank and win points by stage id</summary>
		public readonly SortedDictionary<uint, uint> RtgBestRank = new SortedDictionary<uint, uint>();
		public readonly SortedDictionary<uint, uint> RtgBestWinPt = new SortedDictionary<uint, uint>();
	}

	public sealed partial class Server
	{
		/// <summary>Secs columns: NPC, is home, own score, rival score, played</summary>
		private const int SecNpc = 0, SecHome = 1, SecSelf = 2, SecRival = 3, SecPlayed = 4;

		private bool RtgUnlocked(Player p, int stageId)
		{
			Master.Table stages = _master["MasterRgStage"];
			uint need = uint.Parse(stages.Get(stageId, "unlock_rg_stage_id"));
			uint rank;
			return need == 0 || p.RtgBestRank.TryGetValue(need, out rank) && rank <= uint.Parse(stages.Get(stageId, "unlock_rank_prev_stage"));
		}

		/// <summary>the table in rank order: win points, then goal difference</summary>
		private static List<Player.RtgTeam> RtgTable(Player.RtgSeason s)
		{
			return s.Teams.OrderByDescending(t => t.WinPt).ThenByDescending(t => t.GoalDiff).ThenBy(t => t.NpcId).ToList();
		}

		/// <summary>the Mode.RoadToGlory branch: the stages open to the player and the season played</summary>
		private void RtgState(Player p, Answer ans)
		{
			var rtg = ans.State("Mode", "RoadToGlory");
			var stages = new Dictionary<string, object>();
			foreach (int id in _master["MasterRgStage"].Rows.Keys.Where(id => RtgUnlocked(p, id)))
			{
				uint cnt, winPt;
				p.RtgChampionCnt.TryGetValue((uint)id, out cnt);
				p.RtgBestWinPt.TryGetValue((uint)id, out winPt);
				stages[id.ToString()] = new Dictionary<string, object>
				{
					{ "StageId", id }, { "IsNew", false }, { "ChampionCnt", cnt }, { "BestRgWinPt", winPt }, { "StartDt", DateText(NowJst().Date) }, { "EndDt", DateText(NowJst().Date.AddDays(1)) },
				};
			}
			rtg["Stages"] = stages;
			Player.RtgSeason s = p.Rtg;
			if (s == null)
			{
				rtg["CurrentStage"] = new Dictionary<string, object> { { "StageId", 0 } };
				return;
			}
			var secs = new Dictionary<string, object>();
			for (int i = 0; i < s.Secs.Count; i++)
			{
				uint[] sec = s.Secs[i];
				bool home = sec[SecHome] == 1;
				secs[(i + 1).ToString()] = new Dictionary<string, object>
				{
					{ "SecNo", i + 1 }, { "NpcId", sec[SecNpc] }, { "IsHome", home }, { "IsFinished", sec[SecPlayed] == 1 },
					{ "HomeScore", home ? sec[SecSelf] : sec[SecRival] }, { "AwayScore", home ? sec[SecRival] : sec[SecSelf] },
					{ "MatchResult", sec[SecPlayed] == 0 ? 1 : sec[SecSelf] > sec[SecRival] ? 2 : sec[SecSelf] == sec[SecRival] ? 3 : 4 },
				};
			}
			var teams = new Dictionary<string, object>();
			List<Player.RtgTeam> table = RtgTable(s);
			for (int i = 0; i < table.Count; i++)
			{
				Player.RtgTeam t = table[i];
				teams[(i + 1).ToString()] = new Dictionary<string, object>
				{
					{ "Rank", i + 1 }, { "NpcId", t.NpcId }, { "IsPlayer", t.NpcId == 0 }, { "MatchCnt", t.WinCnt + t.DrawCnt + t.LoseCnt },
					{ "WinCnt", t.WinCnt }, { "LoseCnt", t.LoseCnt }, { "DrawCnt", t.DrawCnt }, { "GoalDiff", t.GoalDiff }, { "WinPt", t.WinPt },
				};
			}
			// a season over, its draws done, is no stage current; its table stays readable (replacing the last season's)
			rtg["CurrentStage"] = new Dictionary<string, object>
			{
				{ "_isOverWrite", 1 }, { "StageId", s.Over && s.EpBonusCnt < RtgEpPerGacha(s) ? 0 : s.StageId }, { "SecNo", s.SecNo }, { "EpBonusCnt", s.EpBonusCnt }, { "Secs", secs }, { "Teams", teams },
			};
		}

		/// <summary>enters an unlocked stage: a new season against its NPC teams, unless one runs there</summary>
		[Command("mode.rtg.EnterStage")]
		private void EnterStage(Request req, Answer ans)
		{
			Player p = req.Player;
			int stageId = (int)req.Long("StageId");
			if (!_master["MasterRgStage"].Rows.ContainsKey(stageId) || !RtgUnlocked(p, stageId))
			{
				throw new CommandError(400, "RTG_STAGE_LOCKED");
			}
			if (p.Rtg == null || p.Rtg.StageId != stageId || p.Rtg.Over)
			{
				Master.Table npcs = _master["MasterRgNpc"];
				Player.RtgSeason s = new Player.RtgSeason { StageId = (uint)stageId };
				s.Teams.Add(new Player.RtgTeam());
				List<int> ids = npcs.Rows.Keys.Where(id => npcs.Get(id, "rg_stage_id") == stageId.ToString()).ToList();
				foreach (int id in ids)
				{
					s.Teams.Add(new Player.RtgTeam { NpcId = (uint)id });
				}
				foreach (uint home in new uint[] { 1, 0 })
				{
					foreach (int id in ids)
					{
						s.Secs.Add(new uint[] { (uint)id, home, 0, 0, 0 });
					}
				}
				p.Rtg = s;
			}
			RtgState(p, ans);
		}

		/// <summary>gives up the season of the stage</summary>
		[Command("mode.rtg.ResetStage")]
		private void ResetStage(Request req, Answer ans)
		{
			Player p = req.Player;
			if (p.Rtg == null || p.Rtg.StageId != req.Long("StageId"))
			{
				throw new CommandError(400, "RTG_STAGE_NOT_ENTERED");
			}
			p.Rtg = null;
			RtgState(p, ans);
		}

		/// <summary>the match of the sec against its NPC, for the stage's GP</summary>
		[Command("mode.rtg.StartMatch")]
		private void RtgStartMatch(Request req, Answer ans)
		{
			Player p = req.Player;
			Player.RtgSeason s = p.Rtg;
			if (s == null || s.StageId != req.Long("StageId") || s.Over)
			{
				throw new CommandError(400, "RTG_STAGE_NOT_ENTERED");
			}
			Master.Table stage = _master["MasterRgStage"];
			int id = (int)s.StageId;
			uint[] sec = s.Secs[(int)s.SecNo - 1];
			StartMatch(p, ans, 1, s.StageId, (uint)req.Long("DeckId"), req.Long("UniformSide"), uint.Parse(_master["MasterRgNpc"].Get((int)sec[SecNpc], "npc_deck_id")),
				uint.Parse(stage.Get(id, "match_setting_id")), uint.Parse(stage.Get(id, "consume_gp")), uint.Parse(stage.Get(id, "base_user_exp")), uint.Parse(stage.Get(id, "ep_reward_group_id")));
		}

		private static void RtgRecord(Player.RtgTeam t, uint score, uint rival)
		{
			t.GoalDiff += (int)score - (int)rival;
			if (score > rival) t.WinCnt++;
			else if (score == rival) t.DrawCnt++;
			else t.LoseCnt++;
		}

		/// <summary>
		/// the sec's results: the player's as reported (a retired match lost 0-3), the other NPCs paired in order, each
		/// scoring a goal per 10 points its attack passes the rival's defence; at the season's end the rank (a first
		/// place counts a championship)
		/// </summary>
		private void RtgEndMatch(Player p, Player.Match m, Answer ans)
		{
			Player.RtgSeason s = p.Rtg;
			uint[] sec = s.Secs[(int)s.SecNo - 1];
			sec[SecSelf] = m.Retired ? 0 : m.SelfScore;
			sec[SecRival] = m.Retired ? 3 : m.RivalScore;
			sec[SecPlayed] = 1;
			RtgRecord(s.Teams[0], sec[SecSelf], sec[SecRival]);
			RtgRecord(s.Teams.First(t => t.NpcId == sec[SecNpc]), sec[SecRival], sec[SecSelf]);
			Master.Table npcs = _master["MasterRgNpc"];
			List<Player.RtgTeam> others = s.Teams.Where(t => t.NpcId != 0 && t.NpcId != sec[SecNpc]).ToList();
			for (int i = 0; i + 1 < others.Count; i += 2)
			{
				Func<Player.RtgTeam, Player.RtgTeam, uint> goals = (a, b) => (uint)Math.Max(0, (int.Parse(npcs.Get((int)a.NpcId, "rg_npc_atk_pt")) - int.Parse(npcs.Get((int)b.NpcId, "rg_npc_def_pt"))) / 10);
				uint ga = goals(others[i], others[i + 1]);
				uint gb = goals(others[i + 1], others[i]);
				RtgRecord(others[i], ga, gb);
				RtgRecord(others[i + 1], gb, ga);
			}
			s.SecNo++;
			s.EpBonusCnt += m.Retired ? 0 : m.SelfEp;
			RtgGachaState(p, ans);
			if (s.Over)
			{
				uint rank = (uint)RtgTable(s).FindIndex(t => t.NpcId == 0) + 1;
				uint cnt, best, winPt;
				if (rank == 1)
				{
					p.RtgChampionCnt.TryGetValue(s.StageId, out cnt);
					p.RtgChampionCnt[s.StageId] = cnt + 1;
				}
				p.RtgBestRank[s.StageId] = p.RtgBestRank.TryGetValue(s.StageId, out best) ? Math.Min(best, rank) : rank;
				p.RtgBestWinPt[s.StageId] = Math.Max(p.RtgBestWinPt.TryGetValue(s.StageId, out winPt) ? winPt : 0, s.Teams[0].WinPt);
			}
			// the draws wait from the season's result only (the client goes to them from CRSeasonResult)
			if (s.Over && s.EpBonusCnt >= RtgEpPerGacha(s))
			{
				p.SuspendCat = 4;
			}
			RtgState(p, ans);
		}

		private uint RtgEpPerGacha(Player.RtgSeason s)
		{
			return uint.Parse(_master["MasterRgStage"].Get((int)s.StageId, "ep_bonus_per_gacha"));
		}

		/// <summary>
		/// Result.Mode.Rtg.EndMatch: RtgGacha, the EP of the season not yet drawn and the EP a draw takes; once the season is
		/// over, LastResult, its stage and the player's rank (at its end and at the draws resumed from the title)
		/// </summary>
		private void RtgGachaState(Player p, Answer ans)
		{
			var end = ans.State("Result", "Mode", "Rtg", "EndMatch");
			end["RtgGacha"] = new Dictionary<string, object> { { "EpBonusCnt", p.Rtg.EpBonusCnt }, { "EpBonusPerGacha", RtgEpPerGacha(p.Rtg) } };
			if (p.Rtg.Over)
			{
				end["LastResult"] = new Dictionary<string, object> { { "StageId", p.Rtg.StageId }, { "Rank", RtgTable(p.Rtg).FindIndex(t => t.NpcId == 0) + 1 } };
			}
		}

		/// <summary>
		/// the RTG gacha: as many draws as the season's EP bonus holds (ep_bonus_per_gacha each), each one row of the stage's
		/// reward group (MasterRewardProb by reward_prob_1), given to the player; the draws waiting at the title are done
		/// </summary>
		[Command("mode.rtg.DoRtgGacha")]
		private void DoRtgGacha(Request req, Answer ans)
		{
			Player p = req.Player;
			Player.RtgSeason s = p.Rtg;
			uint per = s == null ? 0 : RtgEpPerGacha(s);
			uint draws = per == 0 ? 0 : s.EpBonusCnt / per;
			if (draws == 0)
			{
				throw new CommandError(400, "NOT_ENOUGH_EP_BONUS");
			}
			Master.Table prob = _master["MasterRewardProb"];
			string group = _master["MasterRgStage"].Get((int)s.StageId, "rg_gacha_reward_prob_group_id");
			List<int> rows = prob.Rows.Keys.Where(r => prob.Get(r, "reward_prob_group_id") == group && prob.Get(r, "campaign_id") == "0").ToList();
			int total = rows.Sum(r => int.Parse(prob.Get(r, "reward_prob_1")));
			if (total == 0)
			{
				throw new CommandError(500, "GACHA_NO_LOTTERY");
			}
			s.EpBonusCnt -= draws * per;
			var results = ans.State("Result", "Mode", "Rtg", "DoRtgGacha", "GachaDisp", "GachaResults");
			for (int i = 0; i < draws; i++)
			{
				int roll = _random.Next(total);
				int drawn = rows.First(r => (roll -= int.Parse(prob.Get(r, "reward_prob_1"))) < 0);
				uint[] reward = new[] { "reward_cat_1_id", "reward_cat_2_id", "reward_cat_3_id", "reward_num" }.Select(c => uint.Parse(prob.Get(drawn, c))).ToArray();
				bool isNew = reward[0] == 3 && !p.CardsHad.Contains(reward[1]);
				ulong lastCard = p.Cards.Count > 0 ? p.Cards.Keys.Last() : 0;
				Grant(p, reward[0], reward[1], reward[2], reward[3], ans);
				Dictionary<string, object> result = new Dictionary<string, object>
				{
					{ "Index", i }, { "IsNew", isNew },
					{ "Reward", new Dictionary<string, object> { { "RewardCat1", reward[0] }, { "RewardCat2", reward[1] }, { "RewardCat3", reward[2] }, { "RewardValue", reward[3] } } },
				};
				if (p.Cards.Count > 0 && p.Cards.Keys.Last() != lastCard)
				{
					result["UserCardId"] = p.Cards.Keys.Last();
					result["Card"] = p.Cards.Values.Last().State();
				}
				results[i.ToString()] = result;
			}
			if (p.SuspendCat == 4)
			{
				p.SuspendCat = 0;
			}
			RtgState(p, ans);
		}
	}
}
