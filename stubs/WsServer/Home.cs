// Stand-in for the game server: the home screen's data beyond the player's state (banners running now, missions) and
// user.DeleteClientData from its menu.
using System;
using System.Collections.Generic;

namespace WsServer
{
	public sealed partial class Server
	{
		/// <summary>the server's banner schedule: banner no, where it stands (CSDEF.HOME_BANNER.DISP_POS), the page it opens, start, end</summary>
		private static readonly object[][] BannerSchedule =
		{
			new object[] { 1u, 1, "news/1", "2026-01-01 00:00:00", "2099-01-01 00:00:00" },
			new object[] { 2u, 0, "news/2", "2026-01-01 00:00:00", "2099-01-01 00:00:00" },
			new object[] { 3u, 0, "news/3", "2020-01-01 00:00:00", "2021-01-01 00:00:00" },
		};

		/// <summary>adds to mode.home.GetHomeData's answer: the banners running now (the others deleted), the missions, whether mails wait to be received</summary>
		private void HomeData(Player p, Answer ans)
		{
			DateTime now = NowJst();
			var banners = ans.State("Mode", "Home", "Banners");
			foreach (object[] b in BannerSchedule)
			{
				bool running = Date((string)b[3]) <= now && now < Date((string)b[4]);
				banners[b[0].ToString()] = !running ? new Dictionary<string, object> { { "_isDelete", 1 } } : new Dictionary<string, object>
				{
					{ "Index", b[0] }, { "BannerNo", b[0] }, { "DispPos", b[1] }, { "Url", b[2] }, { "StartDt", b[3] }, { "EndDt", b[4] },
				};
			}
			ans.State("User")["Mission"] = MissionState(p);
			ans.State("Result", "User", "GetMyInfo")["IsReceiveMails"] = p.HasAutoReceiveMail();
		}

		/// <summary>the device gives up its data: the player's token and session end, so the next start is a new player's</summary>
		[Command("user.DeleteClientData")]
		private void DeleteClientData(Request req, Answer ans)
		{
			Player p = req.Player;
			_byToken.Remove(p.Token);
			_bySession.Remove(p.Session);
			_byPlayerId.Remove(p.PlayerId);
			_deleted[p.PlayerId] = p;
		}
	}
}
