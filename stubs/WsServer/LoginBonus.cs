// Stand-in for the game server: what the day's first login (user.DoDailyLogin) gives: the login bonus's reward for the
// login count (MasterLoginBonus, MasterReward rows of its reward group whose range holds the count), and once per
// special login bonus running now every reward of its group (MasterSpLoginBonus).
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>special login bonuses already given</summary>
		public readonly HashSet<uint> SpLoginBonusesTaken = new HashSet<uint>();
	}

	public sealed partial class Server
	{
		/// <summary>the special login bonus running now that the player has not had: its rewards; SpLoginBonusId</summary>
		private void GrantSpLoginBonus(Player p, Answer ans)
		{
			DateTime now = NowJst();
			Master.Table sp = _master["MasterSpLoginBonus"];
			int id = sp.Rows.Keys.FirstOrDefault(i => !p.SpLoginBonusesTaken.Contains((uint)i) && Date(sp.Get(i, "start_dt")) <= now && now < Date(sp.Get(i, "end_dt")));
			if (id == 0)
			{
				return;
			}
			ans.State("User", "LoginBonus")["SpLoginBonusId"] = id;
			p.SpLoginBonusesTaken.Add((uint)id);
			foreach (int reward in RewardGroup(sp.Get(id, "reward_group_id")))
			{
				GrantReward(p, reward, ans);
			}
		}

		/// <summary>the reward of the login bonus p.LoginBonusId for the login count p.LoginCnt (SpLoginBonusId 0 if none was given today)</summary>
		private void GrantLoginBonus(Player p, Answer ans)
		{
			var state = ans.State("User", "LoginBonus");
			if (!state.ContainsKey("SpLoginBonusId"))
			{
				state["SpLoginBonusId"] = 0;
			}
			Master.Table rewards = _master["MasterReward"];
			foreach (int reward in RewardGroup(_master["MasterLoginBonus"].Get((int)p.LoginBonusId, "reward_group_id"))
				.Where(r => uint.Parse(rewards.Get(r, "reward_range_start")) <= p.LoginCnt && p.LoginCnt <= uint.Parse(rewards.Get(r, "reward_range_end"))))
			{
				GrantReward(p, reward, ans);
			}
		}

		private IEnumerable<int> RewardGroup(string group)
		{
			Master.Table rewards = _master["MasterReward"];
			return rewards.Rows.Keys.Where(r => rewards.Get(r, "reward_group_id") == group).ToList();
		}
	}
}
