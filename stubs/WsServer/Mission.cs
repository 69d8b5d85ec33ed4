// Stand-in for the game server: missions (MasterMission, MasterMissionNorma) and mode.mission.ReceiveReward.
// A mission's normas are taken in order; what a mission counts is named by the server's column "count" of MasterMission:
// "login" (logged in this game day), "mail" (mails opened), "level" (the player's level). Daily missions start again
// from their first norma each game day.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>the norma whose reward is next to take, by mission id (missing: the first)</summary>
		public readonly Dictionary<uint, uint> MissionNorma = new Dictionary<uint, uint>();
		/// <summary>the game day a daily mission's reward was last taken</summary>
		public readonly Dictionary<uint, DateTime> MissionDay = new Dictionary<uint, DateTime>();
	}

	public sealed partial class Server
	{
		private const string DailyMission = "3";

		/// <summary>the norma of mission id whose reward is next to take</summary>
		private uint NextNorma(Player p, int id)
		{
			uint no;
			if (!p.MissionNorma.TryGetValue((uint)id, out no) ||
				_master["MasterMission"].Get(id, "mission_cat") == DailyMission && p.MissionDay[(uint)id] != GameDay(NowJst()))
			{
				return 1;
			}
			return no;
		}

		/// <summary>the MasterMissionNorma row of a mission's norma (0: none, all taken)</summary>
		private int NormaRow(int missionId, uint normaNo)
		{
			Master.Table normas = _master["MasterMissionNorma"];
			return normas.Rows.Keys.FirstOrDefault(n => normas.Get(n, "mission_id") == missionId.ToString() && normas.Get(n, "norma_no") == normaNo.ToString());
		}

		private uint MissionProgress(Player p, int id)
		{
			switch (_master["MasterMission"].Get(id, "count"))
			{
				case "login": return GameDay(p.LastDailyLogin) == GameDay(NowJst()) ? 1u : 0u;
				case "mail": return p.MailsOpened;
				case "level": return p.Level;
				default: return 0;
			}
		}

		/// <summary>the "Mission" branch of the client's User: each mission's next norma and progress; a mission all taken is deleted</summary>
		private Dictionary<string, object> MissionState(Player p)
		{
			Dictionary<string, object> missions = new Dictionary<string, object>();
			foreach (int id in _master["MasterMission"].Rows.Keys)
			{
				uint no = NextNorma(p, id);
				missions[id.ToString()] = NormaRow(id, no) == 0 ? new Dictionary<string, object> { { "_isDelete", 1 } } : new Dictionary<string, object>
				{
					{ "MissionId", id }, { "NormaNo", no }, { "Progress", MissionProgress(p, id) },
				};
			}
			DateTime today = NowJst().Date;
			Dictionary<string, object> state = new Dictionary<string, object>();
			state["Missions"] = missions;
			state["WeeklyEndDt"] = DateText(today.AddDays(((int)DayOfWeek.Monday - (int)today.DayOfWeek + 6) % 7 + 1));
			return state;
		}

		/// <summary>the reward of a mission's norma: only the next one, once its count is reached; one already taken is refused; one that doesn't fit (Fits) is not given (IsExceeded)</summary>
		[Command("mode.mission.ReceiveReward")]
		private void ReceiveReward(Request req, Answer ans)
		{
			Player p = req.Player;
			int id = (int)req.Long("MissionId");
			uint no = (uint)req.Long("NormaNo");
			if (!_master["MasterMission"].Rows.ContainsKey(id) || NormaRow(id, no) == 0)
			{
				throw new CommandError(400, "MISSION_NOT_FOUND");
			}
			uint next = NextNorma(p, id);
			if (no < next)
			{
				throw new CommandError(400, "MISSION_REWARD_RECEIVED");
			}
			Master.Table normas = _master["MasterMissionNorma"];
			int row = NormaRow(id, no);
			if (no > next || MissionProgress(p, id) < uint.Parse(normas.Get(row, "norma_value")))
			{
				throw new CommandError(400, "MISSION_NOT_CLEARED");
			}
			if (!Fits(p, uint.Parse(normas.Get(row, "reward_cat1")), uint.Parse(normas.Get(row, "reward_cat2")), uint.Parse(normas.Get(row, "reward_cat3")),
				uint.Parse(normas.Get(row, "reward_num"))))
			{
				ans.State("Result", "Mode", "Mission", "ReceiveReward")["IsExceeded"] = true;
				return;
			}
			Grant(p, uint.Parse(normas.Get(row, "reward_cat1")), uint.Parse(normas.Get(row, "reward_cat2")), uint.Parse(normas.Get(row, "reward_cat3")),
				uint.Parse(normas.Get(row, "reward_num")), ans);
			p.MissionNorma[(uint)id] = no + 1;
			p.MissionDay[(uint)id] = GameDay(NowJst());
			ans.State("User")["Mission"] = MissionState(p);
			ans.State("Result", "Mode", "Mission", "ReceiveReward")["IsExceeded"] = false;
		}
	}
}
