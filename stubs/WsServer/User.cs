// Stand-in for the game server: user.* commands (boot, title and tutorial).
using System;
using System.Globalization;
using System.Linq;

namespace WsServer
{
	public sealed partial class Server
	{
		/// <summary>words a team name may not hold (compared without case)</summary>
		private static readonly string[] NgWords = { "admin", "fuck", "shit", "運営" };

		[Command("user.GetMyInfo")]
		private void GetMyInfo(Request req, Answer ans)
		{
			Player p = req.Player;
			ans.GameState["User"] = p.UserState(_master);
			ans.State("User")["Mission"] = MissionState(p);
			var info = ans.State("Result", "User", "GetMyInfo");
			info["IsDailyLogin"] = GameDay(p.LastDailyLogin) != GameDay(NowJst());
			info["IsSuspend"] = Suspended(p) != 0;
			info["IsReceiveMails"] = p.HasAutoReceiveMail();
			SpMatchState(p, ans);
			RtgState(p, ans);
			TmState(p, ans);
			EmState(p, ans);
			SupporterState(p, ans);
			GetSpLeagueData(req, ans);
		}

		/// <summary>the first login of the game day: counts it in the login bonus running now (MasterLoginBonus) and gives the day's rewards (LoginBonus.cs)</summary>
		[Command("user.DoDailyLogin")]
		private void DoDailyLogin(Request req, Answer ans)
		{
			Player p = req.Player;
			DateTime now = NowJst();
			if (GameDay(p.LastDailyLogin) == GameDay(now))
			{
				return;
			}
			p.LastDailyLogin = now;
			ans.State("User")["Mission"] = MissionState(p);
			GrantSpLoginBonus(p, ans);
			Master.Table bonus = _master["MasterLoginBonus"];
			int id = bonus.Rows.Keys.FirstOrDefault(i => Date(bonus.Get(i, "start_dt")) <= now && now < Date(bonus.Get(i, "end_dt")));
			if (id == 0)
			{
				return;
			}
			p.LoginCnt = p.LoginBonusId == (uint)id ? p.LoginCnt + 1 : 1;
			p.LoginBonusId = (uint)id;
			var state = ans.State("User", "LoginBonus");
			state["LoginBonusId"] = p.LoginBonusId;
			state["LoginCnt"] = p.LoginCnt;
			GrantLoginBonus(p, ans);
		}

		[Command("user.SetDownloadMethod")]
		private void SetDownloadMethod(Request req, Answer ans)
		{
			req.Player.DownloadMethod = (uint)req.Long("selectMethod");
		}

		[Command("user.CheckNgWord")]
		private void CheckNgWord(Request req, Answer ans)
		{
			ans.State("Result", "User", "CheckNgWord")["IsOk"] = IsOkWord(req.Str("CheckWord"));
		}

		/// <summary>the team of a new player (name, emblem, uniforms) and its settings</summary>
		[Command("user.CreateUser")]
		private void CreateUser(Request req, Answer ans)
		{
			Player p = req.Player;
			if (!IsOkWord(req.Str("TeamName")) || (req.Str("ShortTeamName") != "" && !IsOkWord(req.Str("ShortTeamName"))))
			{
				throw new CommandError(400, "NG_WORD");
			}
			p.Team["TeamName"] = req.Str("TeamName");
			p.Team["ShortTeamName"] = req.Str("ShortTeamName");
			p.Team["EmblemId"] = req.Long("EmblemId");
			foreach (string side in new[] { "Home", "Away" })
			{
				var uniform = new System.Collections.Generic.Dictionary<string, object>();
				uniform["UniformId"] = req.Long(side + "UniformId");
				uniform["SocksUniformId"] = req.Long(side + "SocksUniformId");
				uniform["MainColorId"] = req.Long(side + "MainColorId");
				uniform["SubColorId"] = req.Long(side + "SubColorId");
				p.Team[side + "Uniform"] = uniform;
			}
			p.Option["LanguageVoiceId"] = req.Long("LanguageVoiceId");
			p.Language = req.Long("LanguageText");
			GiveStarter(p);
			ans.GameState["User"] = p.UserState(_master);
		}

		[Command("user.SetTutorialProgress")]
		private void SetTutorialProgress(Request req, Answer ans)
		{
			req.Player.TutorialState = (uint)req.Long("checkPoint");
			ans.State("User")["TutorialState"] = req.Player.TutorialState;
		}

		/// <summary>takes the mails that are received on their own out of the mailbox</summary>
		[Command("user.ReceiveMails")]
		private void ReceiveMails(Request req, Answer ans)
		{
			Player p = req.Player;
			ulong[] received = p.Mails.Values.Where(m => m.AutoReceive).Select(m => m.UserMailId).ToArray();
			foreach (ulong id in received)
			{
				p.Mails.Remove(id);
			}
			ans.State("User")["Mails"] = p.MailState(received);
			ans.State("Result", "User", "GetMyInfo")["IsReceiveMails"] = false;
		}

		private static bool IsOkWord(string word)
		{
			return word.Trim().Length > 0 && !NgWords.Any(ng => word.IndexOf(ng, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		private static DateTime Date(string text)
		{
			return DateTime.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}
