// Stand-in for the game server: the deck commands (user.SetCurrentDeckId, SetDeck, ResetDeck, SetDeckName) and what a
// deck keeps beside its cards: its name, formation (MasterFormation), plans and set-piece takers.
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		public sealed class DeckSetting
		{
			public string DeckName = "";
			/// <summary>a new deck's: MasterFormation's row 1</summary>
			public uint FormationId;
			/// <summary>a new deck's: the game's initial plans (CSDEF.TEAM.CHANGE_PLAN_INITIAL_DATA), the middle of 0..10</summary>
			public uint ChPlanBtl = 5;
			public uint ChPlanAgg = 5;
			/// <summary>the positions (1-based, 0: none) of the captain, FK, CK and PK takers</summary>
			public readonly uint[] KickerPosIndex = new uint[4];
		}

		/// <summary>settings by deck id</summary>
		public readonly Dictionary<uint, DeckSetting> DeckSettings = new Dictionary<uint, DeckSetting>();

		public DeckSetting DeckSettingOf(uint deckId)
		{
			DeckSetting s;
			if (!DeckSettings.TryGetValue(deckId, out s))
			{
				s = DeckSettings[deckId] = new DeckSetting();
				s.DeckName = "DECK " + deckId;
				s.FormationId = 1;
			}
			return s;
		}

		/// <summary>adds the deck's settings to its state (DeckWork)</summary>
		private void AddDeckSetting(uint deckId, Dictionary<string, object> deck)
		{
			DeckSetting s = DeckSettingOf(deckId);
			deck["DeckName"] = s.DeckName;
			deck["FormationId"] = s.FormationId;
			deck["ChPlanBtl"] = s.ChPlanBtl;
			deck["ChPlanAgg"] = s.ChPlanAgg;
			string[] keys = { "CpPosIndex", "FkPosIndex", "CkPosIndex", "PkPosIndex" };
			for (int i = 0; i < keys.Length; i++)
			{
				deck[keys[i]] = s.KickerPosIndex[i];
			}
		}
	}

	public sealed partial class Server
	{
		/// <summary>the starting members of a deck (the rest of its 18 positions are the reserves)</summary>
		private const int DeckStarters = 11;
		/// <summary>the decks a team has (DeckCat NORMAL)</summary>
		private const uint NormalDecks = 3;

		[Command("user.SetCurrentDeckId")]
		private void SetCurrentDeckId(Request req, Answer ans)
		{
			Player p = req.Player;
			uint deckId = DeckOf(p, (uint)req.Long("CurrentDeckId"));
			p.CurrentDeckId = deckId;
			ans.State("User")["CurrentDeckId"] = deckId;
		}

		/// <summary>the deck's cards, formation, plans and set-piece takers: cards the player owns, each once, the takers among the starters</summary>
		[Command("user.SetDeck")]
		private void SetDeck(Request req, Answer ans)
		{
			Player p = req.Player;
			uint deckId = DeckOf(p, (uint)req.Long("DeckId"));
			ulong[] ids = req.ULongs("PosUserCardIds");
			List<ulong> cards = ids.Where(id => id != 0).ToList();
			if (ids.Length > DeckSize || cards.Any(id => !p.Cards.ContainsKey(id)) || cards.Distinct().Count() != cards.Count
				|| ids.Take(DeckStarters).Count(id => id != 0) != DeckStarters)
			{
				throw new CommandError(400, "INVALID_DECK");
			}
			uint formationId = (uint)req.Long("FormationId");
			Master.Table formations = _master["MasterFormation"];
			string[] keys = { "CpPosIndex", "FkPosIndex", "CkPosIndex", "PkPosIndex" };
			if (!formations.Rows.ContainsKey((int)formationId) || keys.Any(k => req.Long(k) < 0 || req.Long(k) > DeckStarters))
			{
				throw new CommandError(400, "INVALID_DECK");
			}
			for (int i = 0; i < DeckSize; i++)
			{
				p.Decks[deckId][i] = i < ids.Length ? ids[i] : 0;
			}
			Player.DeckSetting s = p.DeckSettingOf(deckId);
			s.FormationId = formationId;
			s.ChPlanBtl = (uint)req.Long("ChPlanBtl");
			s.ChPlanAgg = (uint)req.Long("ChPlanAgg");
			for (int i = 0; i < keys.Length; i++)
			{
				s.KickerPosIndex[i] = (uint)req.Long(keys[i]);
			}
			ans.State("User", "Decks")[deckId.ToString()] = p.DeckState(deckId);
		}

		/// <summary>empties the deck's reserve positions; its starters stay (a deck keeps its eleven, as SetDeck asks)</summary>
		[Command("user.ResetDeck")]
		private void ResetDeck(Request req, Answer ans)
		{
			Player p = req.Player;
			uint deckId = DeckOf(p, (uint)req.Long("DeckId"));
			for (int i = DeckStarters; i < DeckSize; i++)
			{
				p.Decks[deckId][i] = 0;
			}
			ans.State("User", "Decks")[deckId.ToString()] = p.DeckState(deckId);
		}

		[Command("user.SetDeckName")]
		private void SetDeckName(Request req, Answer ans)
		{
			Player p = req.Player;
			uint deckId = DeckOf(p, (uint)req.Long("DeckId"));
			string name = req.Str("DeckName");
			if (!IsOkWord(name))
			{
				throw new CommandError(400, "NG_WORD");
			}
			p.DeckSettingOf(deckId).DeckName = name;
			ans.State("User", "Decks")[deckId.ToString()] = p.DeckState(deckId);
		}

		private static uint DeckOf(Player p, uint deckId)
		{
			if (!p.Decks.ContainsKey(deckId))
			{
				throw new CommandError(400, "DECK_NOT_FOUND");
			}
			return deckId;
		}
	}
}
