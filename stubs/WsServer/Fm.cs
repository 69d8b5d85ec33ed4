// Stand-in for the game server: friend match (mode.fm.*). A host makes a room with an invite code, may open it to his
// supporters (UnlockRoom, listed by GetUnlockedRooms), a guest enters by the code or from the list, gets ready, and the
// host starts: both players' next GetRoomData carries the same match (Result.StartMatch: the host's deck at home, the
// guest's away), recorded for each as in Match.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Server
	{
		private const int FmWaitingForGuestEntry = 1;
		private const int FmWaitingForGuestReady = 2;
		private const int FmWaitingForHostStart = 3;
		private const int FmReadyToMatch = 4;
		private const uint FmConsumeBp = 1;

		private sealed class FmRoom
		{
			public string InviteCode;
			public Player Host;
			public Player Guest;
			public int State = FmWaitingForGuestEntry;
			public uint HostDeckId;
			public long HostUniformSide;
			public uint GuestDeckId;
			public long GuestUniformSide;
			/// <summary>CSDEF.USER.SUPPORTER_STATE the room is open to (0: by code only)</summary>
			public long SupporterState;
			public uint Seed;
		}

		/// <summary>the rooms by invite code</summary>
		private readonly Dictionary<string, FmRoom> _fmRooms = new Dictionary<string, FmRoom>();

		private void FmModeState(Answer ans, FmRoom room)
		{
			var fm = ans.State("Mode", "Fm");
			fm["ConsumeBp"] = FmConsumeBp;
			fm["PollingIntervalSec"] = 1;
			fm["RemainFirstMeetingBonusNum"] = 0;
			if (room != null)
			{
				var r = ans.State("Mode", "Fm", "Room");
				r["HostUserId"] = room.Host.UserId;
				r["GuestUserId"] = room.Guest != null ? room.Guest.UserId : 0;
				r["InviteCode"] = room.InviteCode.Insert(3, "-");
				r["MatchState"] = room.State;
			}
		}

		/// <summary>the request's invite code: the client holds and sends it as "123-456" (the host's screen shows its digits 0-2 and 4-6)</summary>
		private static string FmCode(Request req)
		{
			return req.Str("InviteCode").Replace("-", "");
		}

		/// <summary>the room of this code the player is in (null if none)</summary>
		private FmRoom FmRoomOf(Player p, string code)
		{
			FmRoom room;
			return _fmRooms.TryGetValue(code ?? "", out room) && (room.Host == p || room.Guest == p) ? room : null;
		}

		[Command("mode.fm.CreateRoom")]
		private void FmCreateRoom(Request req, Answer ans)
		{
			Player p = req.Player;
			uint deckId = (uint)req.Long("DeckId");
			if (!p.Decks.ContainsKey(deckId))
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			TakeBp(p, FmConsumeBp, false);
			foreach (FmRoom old in _fmRooms.Values.Where(r => r.Host == p).ToList())
			{
				_fmRooms.Remove(old.InviteCode);
			}
			string code;
			do
			{
				code = _random.Next(100000, 1000000).ToString();
			}
			while (_fmRooms.ContainsKey(code));
			FmRoom room = new FmRoom { InviteCode = code, Host = p, HostDeckId = deckId, HostUniformSide = req.Long("UniformSide") };
			_fmRooms[code] = room;
			FmModeState(ans, room);
		}

		/// <summary>opens the host's room to his supporters, supported users or both</summary>
		[Command("mode.fm.UnlockRoom")]
		private void FmUnlockRoom(Request req, Answer ans)
		{
			FmRoom room = FmRoomOf(req.Player, FmCode(req));
			if (room == null || room.Host != req.Player)
			{
				throw new CommandError(400, "ROOM_NOT_FOUND");
			}
			room.SupporterState = req.Long("SupporterState");
			FmModeState(ans, room);
		}

		/// <summary>the open rooms waiting for a guest, whose host opened them to the player (to his supporters, or to mutual ones)</summary>
		[Command("mode.fm.GetUnlockedRooms")]
		private void FmGetUnlockedRooms(Request req, Answer ans)
		{
			Player p = req.Player;
			Dictionary<string, object> users = new Dictionary<string, object>();
			foreach (FmRoom room in _fmRooms.Values.Where(r => r.State == FmWaitingForGuestEntry && r.Host != p))
			{
				// the host opened it to SUPPORTER (2: who supports him) or BOTH (3: mutual), as he sees the player
				long asHostSees = (room.Host.Supporting.Contains(p.UserId) ? 1 : 0) | (p.Supporting.Contains(room.Host.UserId) ? 2 : 0);
				if (room.SupporterState != 0 && (asHostSees & room.SupporterState) == room.SupporterState)
				{
					users[room.Host.UserId.ToString()] = OtherUserState(p, room.Host);
				}
			}
			ans.State("Result", "Mode", "Fm", "GetUnlockedRooms")["OtherUsers"] = users;
		}

		/// <summary>enters the room of the code (or the open room of the host); IsFound false when there is none to enter</summary>
		[Command("mode.fm.EntryRoom")]
		private void FmEntryRoom(Request req, Answer ans)
		{
			Player p = req.Player;
			ulong hostId = (ulong)req.Long("HostUserId");
			FmRoom room;
			if (!_fmRooms.TryGetValue(FmCode(req), out room))
			{
				room = _fmRooms.Values.FirstOrDefault(r => hostId != 0 && r.Host.UserId == hostId && r.SupporterState != 0);
			}
			bool found = room != null && room.Host != p && (room.Guest == null || room.Guest == p) && room.State <= FmWaitingForGuestReady;
			ans.State("Result", "Mode", "Fm", "EntryRoom")["IsFound"] = found;
			if (!found)
			{
				FmModeState(ans, null);
				return;
			}
			TakeBp(p, FmConsumeBp, false);
			room.Guest = p;
			room.GuestDeckId = p.Decks.ContainsKey((uint)req.Long("DeckId")) ? (uint)req.Long("DeckId") : p.Decks.Keys.First();
			room.GuestUniformSide = req.Long("UniformSide");
			room.State = FmWaitingForGuestReady;
			FmModeState(ans, room);
		}

		/// <summary>
		/// the room as it stands; a changed deck or uniform (0: unchanged) and the player's readiness are taken: the guest's
		/// readiness lets the host start, the host's starts the match
		/// </summary>
		[Command("mode.fm.GetRoomData")]
		private void FmGetRoomData(Request req, Answer ans)
		{
			Player p = req.Player;
			FmRoom room;
			if (!_fmRooms.TryGetValue(FmCode(req), out room) || room.Host != p && room.Guest != p)
			{
				ans.State("Result", "Mode", "Fm", "GetRoomData")["IsRoomDeleted"] = true;
				FmModeState(ans, null);
				return;
			}
			bool host = room.Host == p;
			uint deckId = (uint)req.Long("DeckId");
			if (deckId != 0 && p.Decks.ContainsKey(deckId))
			{
				if (host) { room.HostDeckId = deckId; } else { room.GuestDeckId = deckId; }
			}
			if (req.Long("UniformSide") != 0)
			{
				if (host) { room.HostUniformSide = req.Long("UniformSide"); } else { room.GuestUniformSide = req.Long("UniformSide"); }
			}
			if (req.Bool("IsReady"))
			{
				if (!host && room.State == FmWaitingForGuestReady)
				{
					room.State = FmWaitingForHostStart;
				}
				else if (host && room.State == FmWaitingForHostStart)
				{
					room.State = FmReadyToMatch;
					room.Seed = (uint)_random.Next(1, int.MaxValue);
				}
			}
			ans.State("Result", "Mode", "Fm", "GetRoomData")["IsRoomDeleted"] = false;
			if (room.State == FmReadyToMatch && p.CurrentMatch == null)
			{
				FmStartMatch(p, room, ans);
			}
			FmModeState(ans, room);
		}

		/// <summary>Result.StartMatch of the room's match for one of its two players</summary>
		private void FmStartMatch(Player p, FmRoom room, Answer ans)
		{
			Player.Match m = new Player.Match { MatchId = (uint)p.Matches.Count + 1, Type = 10, Seed = room.Seed };
			var start = ans.State("Result", "StartMatch");
			start["DeckId"] = p == room.Host ? room.HostDeckId : room.GuestDeckId;
			start["MatchSettingId"] = ModeMatchSettingId;
			start["IsHome"] = p == room.Host;
			start["Seed"] = m.Seed;
			start["EpRewardId"] = 0;
			start["MatchType"] = m.Type;
			start["MatchId"] = m.MatchId;
			start["HomeTeam"] = UserTeam(room.Host, room.HostDeckId, room.HostUniformSide == 0 ? 1 : room.HostUniformSide);
			start["AwayTeam"] = UserTeam(room.Guest, room.GuestDeckId, room.GuestUniformSide == 0 ? 2 : room.GuestUniformSide);
			p.Matches.Add(m);
			TakeBp(p, FmConsumeBp);
			p.AddPointState(ans.State("User"));
		}

		/// <summary>the friend-match part of EndMatch: the rival of the player's room is suggested, with the support between them
		/// as the player sees it (1: he supports the rival, 2: the rival supports him)</summary>
		private void FmEndMatch(Player p, Answer ans)
		{
			FmRoom room = _fmRooms.Values.FirstOrDefault(r => r.Host == p || r.Guest == p);
			Player rival = room == null ? null : room.Host == p ? room.Guest : room.Host;
			Dictionary<string, object> suggests = new Dictionary<string, object>();
			if (rival != null)
			{
				suggests[rival.UserId.ToString()] = OtherUserState(p, rival);
			}
			ans.State("Result", "Mode", "Fm", "EndMatch")["SupportSuggests"] = suggests;
		}

		/// <summary>the guest leaving frees the room for another; the host leaving closes it</summary>
		[Command("mode.fm.LeaveRoom")]
		private void FmLeaveRoom(Request req, Answer ans)
		{
			Player p = req.Player;
			FmRoom room = FmRoomOf(p, FmCode(req));
			if (room == null)
			{
				throw new CommandError(400, "ROOM_NOT_FOUND");
			}
			if (room.Host == p)
			{
				_fmRooms.Remove(room.InviteCode);
			}
			else
			{
				room.Guest = null;
				room.State = FmWaitingForGuestEntry;
			}
			FmModeState(ans, null);
		}
	}
}
