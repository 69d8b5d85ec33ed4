// Stand-in for the game server: another player as one player sees him (the client's OtherUserWork), built in one place
// for every answer that shows one (supporter lists, search, friend-match rooms and suggestions, eleven-match mates).
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>the main card: the captain of the current deck (CpPosIndex, 1-based), as the home screen shows it first; null without one</summary>
		public Card MainCard()
		{
			ulong[] deck;
			uint cp = DeckSettingOf(CurrentDeckId).KickerPosIndex[0];
			if (!Decks.TryGetValue(CurrentDeckId, out deck) || cp == 0 || cp > deck.Length || !Cards.ContainsKey(deck[cp - 1]))
			{
				return null;
			}
			return Cards[deck[cp - 1]];
		}
	}

	public sealed partial class Server
	{
		/// <summary>the player o as viewer sees him; SupporterState as CSDEF.USER.SUPPORTER_STATE from the viewer's side
		/// (SUPPORT 1: the viewer supports o, SUPPORTER 2: o supports the viewer, BOTH 3)</summary>
		private Dictionary<string, object> OtherUserState(Player viewer, Player o)
		{
			Dictionary<string, object> user = new Dictionary<string, object>();
			user["UserId"] = o.UserId;
			user["TeamName"] = o.Team.ContainsKey("TeamName") ? o.Team["TeamName"] : "";
			user["ShortTeamName"] = o.Team.ContainsKey("ShortTeamName") ? o.Team["ShortTeamName"] : "";
			user["EmblemId"] = o.Team.ContainsKey("EmblemId") ? o.Team["EmblemId"] : 0;
			user["CountryId"] = o.Team.ContainsKey("CountryId") ? o.Team["CountryId"] : 0;
			user["UserLevel"] = o.Level;
			user["SupporterNum"] = _byPlayerId.Values.Count(s => s.Supporting.Contains(o.UserId));
			user["SupporterState"] = (viewer.Supporting.Contains(o.UserId) ? 1 : 0) | (o.Supporting.Contains(viewer.UserId) ? 2 : 0);
			DateTime last = o.LastSignIn > o.LastDailyLogin ? o.LastSignIn : o.LastDailyLogin;
			if (last != DateTime.MinValue)
			{
				user["LastLoginDt"] = DateText(last);
			}
			Player.Card main = o.MainCard();
			if (main != null)
			{
				user["MainCard"] = main.State();
			}
			return user;
		}
	}
}
