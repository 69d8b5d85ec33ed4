// Stand-in for the game server: one player's state, kept in memory while the server runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		public string PlayerId;
		public string Token;
		public string Session;
		public ulong UserId;
		public string DeviceId;
		public long Language;
		public string DeviceToken = "";
		public uint DownloadMethod;
		public uint TutorialState;
		public DateTime LastDailyLogin = DateTime.MinValue;
		public DateTime LastSignIn = DateTime.MinValue;
		public uint LoginCnt;
		public uint LoginBonusId;
		public uint Level = 1;
		public ulong Exp;
		public uint Money;
		public uint Pb;
		public uint CardMax = 100;
		public uint BpMax = 5;
		/// <summary>the suspended play to resume (CSDEF.SUSPEND.CAT; 0 none)</summary>
		public long SuspendCat;
		public DateTime SuspendExpiry = DateTime.MinValue;
		public readonly Dictionary<string, object> Team = new Dictionary<string, object>();
		public readonly Dictionary<string, object> Option = new Dictionary<string, object>();
		/// <summary>mails in the mailbox by UserMailId</summary>
		public readonly SortedDictionary<ulong, Mail> Mails = new SortedDictionary<ulong, Mail>();

		public sealed partial class Mail
		{
			public ulong UserMailId;
			public uint RewardId;
			public bool AutoReceive;
		}

		/// <summary>adds money up to the game's ceiling (CSDEF.USER.MONEY_MAX)</summary>
		public void AddMoney(ulong add)
		{
			Money = (uint)Math.Min(99999999, Money + add);
		}

		/// <summary>The "User" branch of the client's work data; GP max by level from MasterUserLevel</summary>
		public Dictionary<string, object> UserState(Master master)
		{
			Master.Table levels = master["MasterUserLevel"];
			Dictionary<string, object> user = new Dictionary<string, object>();
			user["UserId"] = UserId;
			user["Level"] = Level;
			user["Exp"] = Exp;
			user["Money"] = Money;
			user["Pb"] = Pb;
			user["PaidPb"] = PaidPb;
			user["GachaTicket"] = GachaTicket;
			user["CardMax"] = CardMax;
			user["GpMax"] = levels.Rows.Keys.Where(id => levels.Get(id, "user_level") == Level.ToString()).Select(id => uint.Parse(levels.Get(id, "max_gp"))).FirstOrDefault();
			user["BpMax"] = BpMax;
			user["TutorialState"] = TutorialState;
			user["Team"] = new Dictionary<string, object>(Team);
			user["Option"] = OptionState();
			user["Mails"] = MailState();
			AddInventoryState(user, master);
			AddOwnedState(user, master);
			return user;
		}

		/// <summary>The options as the client reads them (User.Option): those set, the text language, each push flag on unless set off</summary>
		public Dictionary<string, object> OptionState()
		{
			Dictionary<string, object> option = new Dictionary<string, object>(Option);
			option["LanguageText"] = Language;
			foreach (string push in new[] { "PushGp", "PushBp", "PushMatch", "PushTm", "PushEvent", "PushLeague", "PushOther" })
			{
				if (!option.ContainsKey(push))
				{
					option[push] = true;
				}
			}
			return option;
		}

		/// <summary>The mailbox; the mails in removed are deleted from the client's</summary>
		public Dictionary<string, object> MailState(params ulong[] removed)
		{
			Dictionary<string, object> mails = new Dictionary<string, object>();
			foreach (ulong id in removed)
			{
				mails[id.ToString()] = new Dictionary<string, object> { { "_isDelete", 1 } };
			}
			foreach (Mail m in Mails.Values)
			{
				Dictionary<string, object> mail = new Dictionary<string, object>();
				mail["UserMailId"] = m.UserMailId;
				mail["RewardId"] = m.RewardId;
				mail["ReceivedDt"] = Server.DateText(m.ReceivedDt);
				mail["ExpiryDt"] = Server.DateText(m.ExpiryDt);
				if (m.Reward != null)
				{
					mail["Reward"] = m.Reward;
				}
				mails[m.UserMailId.ToString()] = mail;
			}
			return mails;
		}

		public bool HasAutoReceiveMail()
		{
			foreach (Mail m in Mails.Values)
			{
				if (m.AutoReceive)
				{
					return true;
				}
			}
			return false;
		}
	}
}
