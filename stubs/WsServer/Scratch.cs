// Stand-in for the game server: scratch cards (CSDEF.REWARD.CATE.SCRATCH_CARD). A scratch card given as a reward waits in
// the mailbox as a mail carrying it; user.OpenMail scratches it: the cards of the mail make one result (ScratchCardResults)
// whose Times is their number, its rewards drawn from the card's MasterRewardProb group (MasterScratchCard
// reward_prob_group_id), one per probability column n (reward_prob_n) that weighs a row of the group; each reward lands
// Times over.
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Server
	{
		private const uint ScratchCardCat = 15;
		private const int ScratchColumns = 10;

		/// <summary>num scratch cards of MasterScratchCard id into the mailbox, as one mail carrying them</summary>
		private void MailScratchCard(Player p, uint id, uint num, Answer ans)
		{
			if (!_master["MasterScratchCard"].Rows.ContainsKey((int)id))
			{
				throw new CommandError(500, "REWARD_NOT_GIVEN");
			}
			// the mail's reward row (its text): the MasterReward row that gives this scratch card
			Master.Table rewards = _master["MasterReward"];
			int rewardId = rewards.Rows.Keys.FirstOrDefault(r => rewards.Get(r, "reward_cat_1_id") == ScratchCardCat.ToString() && rewards.Get(r, "reward_cat_2_id") == id.ToString());
			AddMail(p, (uint)rewardId, new Dictionary<string, object>
			{
				{ "RewardCat1", ScratchCardCat }, { "RewardCat2", id }, { "RewardCat3", 0u }, { "RewardValue", num },
			}, ans);
		}

		/// <summary>scratches times cards of MasterScratchCard id: the result goes in user.OpenMail's answer, its rewards to the player</summary>
		private void Scratch(Player p, uint id, uint times, Answer ans)
		{
			Master.Table prob = _master["MasterRewardProb"];
			string group = _master["MasterScratchCard"].Get((int)id, "reward_prob_group_id");
			List<int> rows = prob.Rows.Keys.Where(r => prob.Get(r, "reward_prob_group_id") == group && prob.Get(r, "campaign_id") == "0").ToList();
			var rewards = new Dictionary<string, object>();
			for (int n = 1; n <= ScratchColumns; n++)
			{
				string column = "reward_prob_" + n;
				int total = rows.Sum(r => int.Parse(prob.Get(r, column)));
				if (total == 0)
				{
					continue;
				}
				int roll = _random.Next(total);
				int drawn = rows.First(r => (roll -= int.Parse(prob.Get(r, column))) < 0);
				uint[] reward = new[] { "reward_cat_1_id", "reward_cat_2_id", "reward_cat_3_id", "reward_num" }.Select(c => uint.Parse(prob.Get(drawn, c))).ToArray();
				Grant(p, reward[0], reward[1], reward[2], reward[3] * times, ans);
				rewards[rewards.Count.ToString()] = new Dictionary<string, object>
				{
					{ "Index", rewards.Count }, { "RewardCat1", reward[0] }, { "RewardCat2", reward[1] }, { "RewardCat3", reward[2] },
					{ "RewardValue", reward[3] }, { "IsMail", reward[0] == ScratchCardCat },
				};
			}
			ans.State("Result", "User", "OpenMail", "ScratchCardResults")["0"] = new Dictionary<string, object>
			{
				{ "Index", 0 }, { "ScratchCardId", id }, { "Rewards", rewards }, { "Times", times },
			};
		}
	}
}
