// Stand-in for the game server: the player's stamps and user.SetStampDeck. Every team may use the MasterStamp rows marked
// has_initially (a new team has the first ten in its stamp deck); the user's StampIds list only the stamps gained beyond
// those, as SCDialogCategoryObj reads it.
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>stamps gained (not those every team has initially)</summary>
		public readonly SortedSet<uint> Stamps = new SortedSet<uint>();
		/// <summary>the stamp deck's slots (0: empty)</summary>
		public readonly uint[] StampDeck = new uint[10];

		public void AddStampState(Dictionary<string, object> user)
		{
			user["StampIds"] = Stamps.ToDictionary(id => id.ToString(), id => (object)new Dictionary<string, object> { { "Id", id } });
			Dictionary<string, object> deck = new Dictionary<string, object>();
			for (int i = 0; i < StampDeck.Length; i++)
			{
				deck["StampId" + (i + 1)] = StampDeck[i];
			}
			user["StampDeck"] = deck;
		}
	}

	public sealed partial class Server
	{
		private void GiveStamps(Player p)
		{
			InitialStamps().Take(p.StampDeck.Length).ToList().CopyTo(p.StampDeck);
		}

		private IEnumerable<uint> InitialStamps()
		{
			Master.Table stamps = _master["MasterStamp"];
			return stamps.Rows.Keys.Where(id => stamps.Get(id, "has_initially") == "1").OrderBy(id => id).Select(id => (uint)id);
		}

		/// <summary>the stamp deck: stamps the team has initially or has gained (or 0), one a slot</summary>
		[Command("user.SetStampDeck")]
		private void SetStampDeck(Request req, Answer ans)
		{
			Player p = req.Player;
			uint[] ids = req.UInts("StampIds");
			if (ids.Length > p.StampDeck.Length || ids.Any(id => id != 0 && !p.Stamps.Contains(id) && !InitialStamps().Contains(id)))
			{
				throw new CommandError(400, "STAMP_NOT_OWNED");
			}
			for (int i = 0; i < p.StampDeck.Length; i++)
			{
				p.StampDeck[i] = i < ids.Length ? ids[i] : 0;
			}
			p.AddStampState(ans.State("User"));
		}
	}
}
