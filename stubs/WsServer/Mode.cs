// Stand-in for the game server: mode.* commands (suspended play, home).
namespace WsServer
{
	public sealed partial class Server
	{
		[Command("mode.ResumeSuspend")]
		private void ResumeSuspend(Request req, Answer ans)
		{
			var state = ans.State("Result", "Mode", "ResumeSuspend");
			state["SuspendCat"] = Suspended(req.Player);
			if (req.Player.SuspendCat != 0)
			{
				state["ExpiryDt"] = DateText(req.Player.SuspendExpiry);
			}
			// what the title resumes from: the knack choice, the suspended match's start, or the RTG draws waiting
			if (req.Player.KnackCardId != 0)
			{
				KnackChoiceState(req.Player, ans);
			}
			else if (req.Player.SuspendCat == 1 && req.Player.CurrentMatch != null)
			{
				ans.State("Result")["StartMatch"] = req.Player.CurrentMatch.Start;
			}
			else if (req.Player.SuspendCat == 4)
			{
				RtgGachaState(req.Player, ans);
			}
			// a suspended VS match: its result shows the VS state from before its end
			if (Suspended(req.Player) == 1 && req.Player.CurrentMatch != null && req.Player.CurrentMatch.Type == 14)
			{
				VsState(req.Player, ans);
			}
		}

		/// <summary>the play left unfinished (CSDEF.SUSPEND.CAT): knacks to choose after a limit break, else what a mode set</summary>
		private static long Suspended(Player p)
		{
			return p.KnackCardId != 0 ? 3 : p.SuspendCat;
		}

		/// <summary>the home screen's data: the player's state and whether mails wait to be received</summary>
		[Command("mode.home.GetHomeData")]
		private void GetHomeData(Request req, Answer ans)
		{
			ans.GameState["User"] = req.Player.UserState(_master);
			ans.State("Mode", "Home");
			ans.State("Result", "Mode", "Home", "GetHomeData")["IsReceiveMails"] = req.Player.HasAutoReceiveMail();
			HomeData(req.Player, ans);
			SpMatchState(req.Player, ans);
			RtgState(req.Player, ans);
			GachaState(req.Player, ans);
			TmState(req.Player, ans);
			EmState(req.Player, ans);
		}
	}
}
