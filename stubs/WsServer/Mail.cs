// Stand-in for the game server: the mailbox. A reward of MasterReward marked is_mail waits there as a mail until the
// player opens it (user.OpenMail, user.OpenMails); its present then lands in the player's currencies and items. A scratch
// card (a reward of category 15) always waits as a mail carrying it, and is scratched as user.OpenMail opens it (Scratch.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>the last UserMailId given (mails already opened have one at most this)</summary>
		public ulong LastMailId;
		/// <summary>mails opened so far (what missions counting "mail" count)</summary>
		public uint MailsOpened;

		public sealed partial class Mail
		{
			public DateTime ReceivedDt;
			public DateTime ExpiryDt;
			/// <summary>the present the mail carries itself (the client's RewardWork), a scratch card given as a reward; else null and RewardId says</summary>
			public Dictionary<string, object> Reward;
		}
	}

	public sealed partial class Server
	{
		/// <summary>days a mail may wait in the mailbox</summary>
		private const int MailDays = 30;

		/// <summary>gives a MasterReward row: as a mail if the row says is_mail, else straight away</summary>
		private void GrantReward(Player p, int rewardId, Answer ans)
		{
			Master.Table rewards = _master["MasterReward"];
			if (rewards.Get(rewardId, "is_mail") != "0")
			{
				AddMail(p, (uint)rewardId, null, ans);
				return;
			}
			Grant(p, uint.Parse(rewards.Get(rewardId, "reward_cat_1_id")), uint.Parse(rewards.Get(rewardId, "reward_cat_2_id")),
				uint.Parse(rewards.Get(rewardId, "reward_cat_3_id")), uint.Parse(rewards.Get(rewardId, "reward_num")), ans);
		}

		/// <summary>puts a mail in the mailbox: a MasterReward row's, or one carrying its present (reward)</summary>
		private void AddMail(Player p, uint rewardId, Dictionary<string, object> reward, Answer ans)
		{
			Player.Mail mail = new Player.Mail();
			mail.UserMailId = ++p.LastMailId;
			mail.RewardId = rewardId;
			mail.Reward = reward;
			mail.ReceivedDt = NowJst();
			mail.ExpiryDt = mail.ReceivedDt.AddDays(MailDays);
			p.Mails.Add(mail.UserMailId, mail);
			ans.State("User")["Mails"] = p.MailState();
		}

		/// <summary>opens one mail: its present lands, the mail leaves the mailbox (missions counting mails go on); gives the present (the client's RewardWork);
		/// a present that doesn't fit (Fits) is not given, the mail stays, and gives null</summary>
		private Dictionary<string, object> Open(Player p, Player.Mail mail, Answer ans)
		{
			Dictionary<string, object> reward = MailReward(mail);
			if (!Fits(p, (uint)reward["RewardCat1"], (uint)reward["RewardCat2"], (uint)reward["RewardCat3"], (uint)reward["RewardValue"]))
			{
				return null;
			}
			if ((uint)reward["RewardCat1"] == ScratchCardCat)
			{
				Scratch(p, (uint)reward["RewardCat2"], (uint)reward["RewardValue"], ans);
			}
			else
			{
				Grant(p, (uint)reward["RewardCat1"], (uint)reward["RewardCat2"], (uint)reward["RewardCat3"], (uint)reward["RewardValue"], ans);
			}
			p.Mails.Remove(mail.UserMailId);
			p.MailsOpened++;
			return reward;
		}

		/// <summary>whether a reward fits: an item not past its cap (CSDEF.USER.*_ITEM_MAX), a card not into a box already over its limit</summary>
		private static bool Fits(Player p, uint cat1, uint cat2, uint cat3, uint num)
		{
			return cat1 == 4 ? p.ItemNum(cat2, cat3) + num <= 99999 : cat1 != 3 || p.Cards.Count <= p.CardMax;
		}

		/// <summary>the present of a mail (the client's RewardWork): the one it carries, else its MasterReward row's</summary>
		private Dictionary<string, object> MailReward(Player.Mail mail)
		{
			if (mail.Reward != null)
			{
				return new Dictionary<string, object>(mail.Reward);
			}
			Master.Table rewards = _master["MasterReward"];
			int id = (int)mail.RewardId;
			Dictionary<string, object> reward = new Dictionary<string, object>();
			reward["RewardCat1"] = uint.Parse(rewards.Get(id, "reward_cat_1_id"));
			reward["RewardCat2"] = uint.Parse(rewards.Get(id, "reward_cat_2_id"));
			reward["RewardCat3"] = uint.Parse(rewards.Get(id, "reward_cat_3_id"));
			reward["RewardValue"] = uint.Parse(rewards.Get(id, "reward_num"));
			return reward;
		}

		/// <summary>opens the mail UserMailId; one already opened (or gone past its expiry) is refused; one whose present doesn't fit stays (IsExceeded)</summary>
		[Command("user.OpenMail")]
		private void OpenMail(Request req, Answer ans)
		{
			Player p = req.Player;
			ulong id = (ulong)req.Long("UserMailId");
			Player.Mail mail;
			if (!p.Mails.TryGetValue(id, out mail))
			{
				throw new CommandError(400, id > 0 && id <= p.LastMailId ? "MAIL_ALREADY_OPENED" : "MAIL_NOT_FOUND");
			}
			if (mail.ExpiryDt <= NowJst())
			{
				throw new CommandError(400, "MAIL_EXPIRED");
			}
			var result = ans.State("Result", "User", "OpenMail");
			Dictionary<string, object> reward = Open(p, mail, ans);
			if (reward != null)
			{
				result["Reward"] = reward;
			}
			result["IsExceeded"] = reward == null;
			ans.State("User")["Mails"] = p.MailState(id);
			ans.State("User")["Mission"] = MissionState(p);
		}

		/// <summary>opens every mail of the mailbox that has not expired, but a scratch card's (opened one by one, to scratch it); those whose present doesn't fit stay (IsExceeded)</summary>
		[Command("user.OpenMails")]
		private void OpenMails(Request req, Answer ans)
		{
			Player p = req.Player;
			DateTime now = NowJst();
			List<Player.Mail> mails = p.Mails.Values.Where(m => now < m.ExpiryDt && (uint)MailReward(m)["RewardCat1"] != ScratchCardCat).ToList();
			bool scratchLeft = p.Mails.Values.Any(m => now < m.ExpiryDt && (uint)MailReward(m)["RewardCat1"] == ScratchCardCat);
			var rewards = new Dictionary<string, object>();
			foreach (Player.Mail mail in mails)
			{
				Dictionary<string, object> reward = Open(p, mail, ans);
				if (reward == null)
				{
					continue;
				}
				reward["Index"] = rewards.Count;
				rewards[rewards.Count.ToString()] = reward;
			}
			var result = ans.State("Result", "User", "OpenMails");
			result["Rewards"] = rewards;
			result["IsExceeded"] = mails.Any(m => p.Mails.ContainsKey(m.UserMailId));
			result["hasBatchUnavailableMails"] = scratchLeft;
			ans.State("User")["Mails"] = p.MailState(mails.Select(m => m.UserMailId).ToArray());
			ans.State("User")["Mission"] = MissionState(p);
		}
	}
}
