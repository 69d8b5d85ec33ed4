// Stand-in for the game server: the mailbox. A reward of MasterReward marked is_mail waits there as a mail until the
// player opens it (user.OpenMail, user.OpenMails); its present then lands in the player's currencies and items.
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
				Player.Mail mail = new Player.Mail();
				mail.UserMailId = ++p.LastMailId;
				mail.RewardId = (uint)rewardId;
				mail.ReceivedDt = NowJst();
				mail.ExpiryDt = mail.ReceivedDt.AddDays(MailDays);
				p.Mails.Add(mail.UserMailId, mail);
				ans.State("User")["Mails"] = p.MailState();
				return;
			}
			Grant(p, uint.Parse(rewards.Get(rewardId, "reward_cat_1_id")), uint.Parse(rewards.Get(rewardId, "reward_cat_2_id")),
				uint.Parse(rewards.Get(rewardId, "reward_cat_3_id")), uint.Parse(rewards.Get(rewardId, "reward_num")), ans);
		}

		/// <summary>opens one mail: its present lands, the mail leaves the mailbox (missions counting mails go on); gives the present (the client's RewardWork)</summary>
		private Dictionary<string, object> Open(Player p, Player.Mail mail, Answer ans)
		{
			Master.Table rewards = _master["MasterReward"];
			int id = (int)mail.RewardId;
			Dictionary<string, object> reward = new Dictionary<string, object>();
			reward["RewardCat1"] = uint.Parse(rewards.Get(id, "reward_cat_1_id"));
			reward["RewardCat2"] = uint.Parse(rewards.Get(id, "reward_cat_2_id"));
			reward["RewardCat3"] = uint.Parse(rewards.Get(id, "reward_cat_3_id"));
			reward["RewardValue"] = uint.Parse(rewards.Get(id, "reward_num"));
			Grant(p, (uint)reward["RewardCat1"], (uint)reward["RewardCat2"], (uint)reward["RewardCat3"], (uint)reward["RewardValue"], ans);
			p.Mails.Remove(mail.UserMailId);
			p.MailsOpened++;
			return reward;
		}

		/// <summary>opens the mail UserMailId; one already opened (or gone past its expiry) is refused</summary>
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
			result["Reward"] = Open(p, mail, ans);
			result["IsExceeded"] = false;
			ans.State("User")["Mails"] = p.MailState(id);
			ans.State("User")["Mission"] = MissionState(p);
		}

		/// <summary>opens every mail of the mailbox that has not expired</summary>
		[Command("user.OpenMails")]
		private void OpenMails(Request req, Answer ans)
		{
			Player p = req.Player;
			DateTime now = NowJst();
			List<Player.Mail> mails = p.Mails.Values.Where(m => now < m.ExpiryDt).ToList();
			var rewards = new Dictionary<string, object>();
			foreach (Player.Mail mail in mails)
			{
				Dictionary<string, object> reward = Open(p, mail, ans);
				reward["Index"] = rewards.Count;
				rewards[rewards.Count.ToString()] = reward;
			}
			var result = ans.State("Result", "User", "OpenMails");
			result["Rewards"] = rewards;
			result["IsExceeded"] = false;
			result["hasBatchUnavailableMails"] = false;
			ans.State("User")["Mails"] = p.MailState(mails.Select(m => m.UserMailId).ToArray());
			ans.State("User")["Mission"] = MissionState(p);
		}
	}
}
