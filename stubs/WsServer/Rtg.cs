// Stand-in for the game server: Road to Glory (mode.rtg.*). A stage (MasterRgStage) is a season in a league of
// the player and the stage's NPC teams (MasterRgNpc); each sec the player meets the next NPC, and the other NPCs
// meet each other, their score from their attack and defence points. The season's table gives the rank.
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
	}

	public sealed partial class Server
	{
		/// <summary>Secs columns: NPC, is home, own score, rival score, played</summary>
		private const int SecNpc = 0, SecHome = 1, SecSelf = 2, SecRival = 3, SecPlayed = 4;

		private bool RtgUnlocked(Player p, int stageId)
		{
			Master.Table stages = _master["MasterRgStage"];
			uint need = uint.Parse(stages.Get(stageId, "unlock_rg_stage_id"));
			return need == 0 || p.RtgChampionCnt.ContainsKey(need);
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
				uint cnt;
				p.RtgChampionCnt.TryGetValue((uint)id, out cnt);
				stages[id.ToString()] = new Dictionary<string, object>
				{
					{ "StageId", id }, { "IsNew", false }, { "ChampionCnt", cnt }, { "StartDt", DateText(NowJst().Date) }, { "EndDt", DateText(NowJst().Date.AddDays(1)) },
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
			rtg["CurrentStage"] = new Dictionary<string, object>
			{
				{ "StageId", s.StageId }, { "SecNo", s.SecNo }, { "EpBonusCnt", s.EpBonusCnt }, { "Secs", secs }, { "Teams", teams },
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
				foreach (int id in npcs.Rows.Keys.Where(id => npcs.Get(id, "rg_stage_id") == stageId.ToString()))
				{
					s.Secs.Add(new uint[] { (uint)id, (uint)(s.Secs.Count % 2 == 0 ? 1 : 0), 0, 0, 0 });
					s.Teams.Add(new Player.RtgTeam { NpcId = (uint)id });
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
			var end = ans.State("Result", "Mode", "Rtg", "EndMatch");
			end["RtgGacha"] = new Dictionary<string, object> { { "EpBonusCnt", s.EpBonusCnt }, { "EpBonusPerGacha", uint.Parse(_master["MasterRgStage"].Get((int)s.StageId, "ep_bonus_per_gacha")) } };
			if (s.Over)
			{
				uint rank = (uint)RtgTable(s).FindIndex(t => t.NpcId == 0) + 1;
				if (rank == 1)
				{
					uint cnt;
					p.RtgChampionCnt.TryGetValue(s.StageId, out cnt);
					p.RtgChampionCnt[s.StageId] = cnt + 1;
				}
				end["LastResult"] = new Dictionary<string, object> { { "StageId", s.StageId }, { "Rank", rank } };
			}
			RtgState(p, ans);
		}
	}
}
