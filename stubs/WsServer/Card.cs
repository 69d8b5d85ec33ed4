// Stand-in for the game server: the player's cards and decks, and the mode.card.* commands (training, skill up,
// limit break, knacks, max level up, sale, favourite), computed from MasterCard/CardRarity/CardLevel/CardSpSkill/
// CardLimitBreakCost/CardKnackProb/ItemCardExp as the client's card list computes its previews.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		public sealed class Card
		{
			public ulong UserCardId;
			public uint CardId;
			public ulong Exp;
			public uint Level = 1;
			public uint LbCnt;
			public uint KnackAddCnt;
			public readonly uint[] SpSkillLv = new uint[3];
			public readonly uint[] KnackIds = new uint[3];
			public bool Locked;
			public DateTime BirthDt;

			public Dictionary<string, object> State()
			{
				Dictionary<string, object> card = new Dictionary<string, object>();
				card["UserCardId"] = UserCardId;
				card["CardId"] = CardId;
				card["Exp"] = Exp;
				card["Level"] = Level;
				card["LbCnt"] = LbCnt;
				card["KnackAddCnt"] = KnackAddCnt;
				for (int i = 0; i < 3; i++)
				{
					card["SpSkill" + (i + 1) + "Lv"] = SpSkillLv[i];
					card["Knack" + (i + 1) + "Id"] = KnackIds[i];
				}
				card["Locked"] = Locked;
				card["BirthDt"] = Server.DateText(BirthDt);
				card["IsKira"] = false;
				return card;
			}
		}

		public readonly SortedDictionary<ulong, Card> Cards = new SortedDictionary<ulong, Card>();
		/// <summary>user card ids by deck id, one per position (0: empty)</summary>
		public readonly SortedDictionary<uint, ulong[]> Decks = new SortedDictionary<uint, ulong[]>();
		public uint CurrentDeckId;
		/// <summary>the limit break whose knacks wait to be chosen (SelectKnacks): base card, knacks offered</summary>
		public ulong KnackCardId;
		public List<uint> KnackChoices = new List<uint>();
		/// <summary>that limit break's new knack and its material's knacks</summary>
		public uint KnackNewId;
		public uint[] KnackTrainerIds = new uint[3];
		/// <summary>every card id the player has had (the card book)</summary>
		public readonly HashSet<uint> CardsHad = new HashSet<uint>();

		public Card AddCard(uint cardId)
		{
			Card card = new Card();
			card.UserCardId = Cards.Count == 0 ? 1 : Cards.Keys.Last() + 1;
			card.CardId = cardId;
			card.BirthDt = Server.NowJst();
			CardsHad.Add(cardId);
			Cards[card.UserCardId] = card;
			return card;
		}

		public bool InDeck(ulong userCardId)
		{
			return Decks.Values.Any(d => d.Contains(userCardId));
		}

		public Dictionary<string, object> DeckState(uint deckId)
		{
			Dictionary<string, object> deck = new Dictionary<string, object>();
			deck["DeckId"] = deckId;
			deck["DeckCat"] = 1;
			for (int i = 0; i < Decks[deckId].Length; i++)
			{
				deck["Pos" + (i + 1) + "UserCardId"] = Decks[deckId][i];
			}
			AddDeckSetting(deckId, deck);
			return deck;
		}

		private void AddCardState(Dictionary<string, object> user)
		{
			user["Cards"] = Cards.ToDictionary(c => c.Key.ToString(), c => (object)c.Value.State());
			user["Decks"] = Decks.Keys.ToDictionary(id => id.ToString(), id => (object)DeckState(id));
			user["CurrentDeckId"] = CurrentDeckId;
		}
	}

	public sealed partial class Server
	{
		/// <summary>positions in a deck (DeckWork.Pos1..Pos18UserCardId)</summary>
		private const int DeckSize = 18;

		/// <summary>a new team's squad: one card of each card in MasterCard; each deck holds the first card of each player at its
		/// 18 positions (a deck holds a player once, as the client's formation keeps it, and only a deck full at every position is
		/// one that UserDeck.CanUse takes): the first 11 start (GK, 4 DF, 3 MF, 3 FW as MasterFormation 1), the rest are reserves</summary>
		private void GiveSquad(Player p)
		{
			ulong[] deck = new ulong[DeckSize];
			int pos = 0;
			HashSet<string> players = new HashSet<string>();
			// card 0 is the blank card shown for an empty or hidden one (CardUtil.DisguiseCardId), no player's card
			foreach (int cardId in _master["MasterCard"].Rows.Keys.Where(id => id != 0))
			{
				Player.Card card = p.AddCard((uint)cardId);
				if (pos < DeckSize && players.Add(_master["MasterCard"].Get(cardId, "card_player_id")))
				{
					deck[pos++] = card.UserCardId;
				}
			}
			for (uint deckId = 1; deckId <= NormalDecks; deckId++)
			{
				p.Decks[deckId] = (ulong[])deck.Clone();
				// captain and set-piece takers: the striker of MasterFormation 1 (position 10; the client reads these 1-based, 0: none)
				Player.DeckSetting setting = p.DeckSettingOf(deckId);
				for (int i = 0; i < setting.KickerPosIndex.Length; i++)
				{
					setting.KickerPosIndex[i] = 10;
				}
			}
			p.CurrentDeckId = 1;
		}

		[Command("mode.card.DoTraining")]
		private void DoTraining(Request req, Answer ans)
		{
			Player p = req.Player;
			Player.Card card = CardOf(p, (ulong)req.Long("BaseUserCardId"));
			List<Player.Card> trainers = req.ULongs("TrainerUserCardIds").Select(id => CardOf(p, id)).ToList();
			if (trainers.Any(t => t == card || p.InDeck(t.UserCardId)) || trainers.Distinct().Count() != trainers.Count)
			{
				throw new CommandError(400, "CARD_NOT_USABLE");
			}
			uint[] itemIds = req.UInts("UseItemIds");
			uint[] itemNums = req.UInts("UseItemNums");
			if (itemIds.Length != itemNums.Length || trainers.Count + itemIds.Length == 0)
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			if (card.Level >= LevelMax(card))
			{
				throw new CommandError(400, "LEVEL_MAX");
			}

			// exp and cost as the card list shows them: trainers (150% for the same position group) and exp items
			Master.Table rarity = _master["MasterCardRarity"];
			Master.Table level = _master["MasterCardLevel"];
			ulong baseMoney = ULong(rarity, (int)Rarity(card.CardId), "base_training_money");
			ulong exp = 0;
			ulong cost = 0;
			foreach (Player.Card t in trainers)
			{
				ulong trainerExp = ULong(rarity, (int)Rarity(t.CardId), "trainer_base_exp") * t.Level * ULong(level, (int)t.Level, "trainer_exp_rate");
				bool samePos = _master["MasterCard"].Get((int)card.CardId, "pos_cat_id") == _master["MasterCard"].Get((int)t.CardId, "pos_cat_id");
				exp += trainerExp * (samePos ? 150u : 100u) / 10000;
				cost += TrainingMoney(baseMoney, trainerExp / 100, t.Level);
			}
			for (int i = 0; i < itemIds.Length; i++)
			{
				ulong itemExp = ULong(_master["MasterItemCardExp"], (int)itemIds[i], "base_exp");
				exp += itemExp * itemNums[i];
				cost += TrainingMoney(baseMoney, itemExp, 1) * itemNums[i];
			}
			if (p.Money < cost)
			{
				throw new CommandError(400, "NOT_ENOUGH_MONEY");
			}
			if (itemIds.Where((id, i) => p.ItemNum((uint)ItemCat.CardExp, id) < itemNums[i]).Any())
			{
				throw new CommandError(400, "NOT_ENOUGH_ITEM");
			}
			for (int i = 0; i < itemIds.Length; i++)
			{
				p.TakeItem((uint)ItemCat.CardExp, itemIds[i], itemNums[i]);
			}
			p.Money -= (uint)cost;

			// great success doubles the exp, ultra success triples it (1 in 10, 1 in 50)
			int roll = _random.Next(100);
			int result = roll < 2 ? 3 : roll < 12 ? 2 : 1;
			card.Exp += exp * (ulong)result;
			SetLevel(card);
			foreach (Player.Card t in trainers)
			{
				p.Cards.Remove(t.UserCardId);
			}

			var cards = ans.State("User", "Cards");
			cards[card.UserCardId.ToString()] = card.State();
			foreach (Player.Card t in trainers)
			{
				cards[t.UserCardId.ToString()] = Deleted();
			}
			p.AddItemState(ans.State("User"));
			ans.State("User")["Money"] = p.Money;
			ans.State("Result", "Mode", "Card", "DoTraining")["TrainingResult"] = result;
		}

		/// <summary>unlocks (lv 0 to 1) or raises a special skill: the skill's materials and money for that step (MasterCardSpSkill)</summary>
		[Command("mode.card.DoSkillup")]
		private void DoSkillup(Request req, Answer ans)
		{
			Player p = req.Player;
			Player.Card card = CardOf(p, (ulong)req.Long("UserCardId"));
			int idx = (int)req.Long("SpSkillIdx");
			if (idx < 0 || idx > 2 || card.SpSkillLv[idx] >= 3)
			{
				throw new CommandError(400, "SKILL_MAX");
			}
			int skillId = int.Parse(_master["MasterCard"].Get((int)card.CardId, "sp_skill_" + (idx + 1) + "_id"));
			Master.Table skill = _master["MasterCardSpSkill"];
			string step = new[] { "unlock_", "lv_up_", "lv_up_2_" }[card.SpSkillLv[idx]];
			var materials = Enumerable.Range(1, 3)
				.Select(k => new { Id = (uint)ULong(skill, skillId, step + "sp_skill_material_id_" + k), Num = (uint)ULong(skill, skillId, step + "sp_skill_material_num_" + k) })
				.Where(m => m.Id != 0 && m.Num != 0).ToList();
			uint money = (uint)ULong(skill, skillId, step + "sp_skill_money");
			if (p.Money < money || materials.Any(m => p.ItemNum((uint)ItemCat.SpSkillMaterial, m.Id) < m.Num))
			{
				throw new CommandError(400, "NOT_ENOUGH_MATERIAL");
			}
			foreach (var m in materials)
			{
				p.TakeItem((uint)ItemCat.SpSkillMaterial, m.Id, m.Num);
			}
			p.Money -= money;
			card.SpSkillLv[idx]++;
			ans.State("User", "Cards")[card.UserCardId.ToString()] = card.State();
			p.AddItemState(ans.State("User"));
			ans.State("User")["Money"] = p.Money;
		}

		/// <summary>a card of the same player raises the base's max level by one and offers a new knack (MasterCardLimitBreakCost)</summary>
		[Command("mode.card.DoLimitBreak")]
		private void DoLimitBreak(Request req, Answer ans)
		{
			Player p = req.Player;
			Player.Card card = CardOf(p, (ulong)req.Long("BaseUserCardId"));
			Player.Card trainer = CardOf(p, (ulong)req.Long("TrainerUserCardId"));
			Master.Table master = _master["MasterCard"];
			// the same player; for a glory base a glory card, else a glory card or one of the same series (as CardUtil.IsLimitBreakable)
			bool glory = master.Get((int)trainer.CardId, "is_glory") == "1";
			if (trainer == card || p.InDeck(trainer.UserCardId) || card.LbCnt >= LimitBreakMax
				|| master.Get((int)card.CardId, "card_player_id") != master.Get((int)trainer.CardId, "card_player_id")
				|| (master.Get((int)card.CardId, "is_glory") == "1" ? !glory : !glory && master.Get((int)card.CardId, "card_series_id") != master.Get((int)trainer.CardId, "card_series_id")))
			{
				throw new CommandError(400, "CARD_NOT_USABLE");
			}
			Master.Table costs = _master["MasterCardLimitBreakCost"];
			int costId = costs.Rows.Keys.FirstOrDefault(id => costs.Get(id, "base_card_rarity_id") == Rarity(card.CardId).ToString()
				&& costs.Get(id, "trainer_card_rarity_id") == Rarity(trainer.CardId).ToString());
			// the table holds hundreds, as the client's GetCost reads it
			uint cost = costId == 0 ? 0 : (uint)ULong(costs, costId, "limit_break_cost_" + (card.LbCnt + 1)) * 100;
			if (p.Money < cost)
			{
				throw new CommandError(400, "NOT_ENOUGH_MONEY");
			}
			p.Money -= cost;
			p.Cards.Remove(trainer.UserCardId);
			LimitBreak(p, card, Rarity(trainer.CardId), ans);
			p.KnackTrainerIds = (uint[])trainer.KnackIds.Clone();
			KnackChoiceState(p, ans);
			ans.State("User", "Cards")[trainer.UserCardId.ToString()] = Deleted();
			ans.State("User")["Money"] = p.Money;
			p.KnackChoices.AddRange(trainer.KnackIds.Where(k => k != 0));
		}

		/// <summary>the max level raised by one for rare points (CSDEF.CARD.LIMIT_BREAK_RARE_PT_COST)</summary>
		[Command("mode.card.DoMaxLvUp")]
		private void DoMaxLvUp(Request req, Answer ans)
		{
			Player p = req.Player;
			Player.Card card = CardOf(p, (ulong)req.Long("UserCardId"));
			if (card.LbCnt >= LimitBreakMax)
			{
				throw new CommandError(400, "LIMIT_BREAK_MAX");
			}
			if (p.RarePt < MaxLvUpRarePt)
			{
				throw new CommandError(400, "NOT_ENOUGH_RARE_PT");
			}
			p.RarePt -= MaxLvUpRarePt;
			card.LbCnt++;
			ans.State("User", "Cards")[card.UserCardId.ToString()] = card.State();
			ans.State("User")["RarePt"] = p.RarePt;
		}

		/// <summary>the knacks kept after the last limit break: chosen from the base's, the material's and the new one</summary>
		[Command("mode.card.SelectKnacks")]
		private void SelectKnacks(Request req, Answer ans)
		{
			Player p = req.Player;
			Player.Card card = CardOf(p, p.KnackCardId);
			uint[] ids = req.UInts("KnackIds");
			if (ids.Length > (int)ULong(_master["MasterCardRarity"], (int)Rarity(card.CardId), "max_knack_num") || ids.Any(k => !p.KnackChoices.Contains(k)) || ids.Distinct().Count() != ids.Length)
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			for (int i = 0; i < 3; i++)
			{
				card.KnackIds[i] = i < ids.Length ? ids[i] : 0;
			}
			p.KnackCardId = 0;
			p.KnackChoices.Clear();
			ans.State("User", "Cards")[card.UserCardId.ToString()] = card.State();
		}

		/// <summary>sells cards not in a deck nor kept as favourites: money by rarity and level, rare points by rarity</summary>
		[Command("mode.card.SellCards")]
		private void SellCards(Request req, Answer ans)
		{
			Player p = req.Player;
			List<Player.Card> cards = req.ULongs("UserCardIds").Select(id => CardOf(p, id)).Distinct().ToList();
			if (cards.Count == 0 || cards.Any(c => c.Locked || p.InDeck(c.UserCardId)))
			{
				throw new CommandError(400, "CARD_NOT_SELLABLE");
			}
			Master.Table master = _master["MasterCard"];
			var state = ans.State("User", "Cards");
			foreach (Player.Card c in cards)
			{
				uint rarity = Rarity(c.CardId);
				p.AddMoney(ULong(_master["MasterCardRarity"], (int)rarity, "base_sell_money") * c.Level * ULong(_master["MasterCardLevel"], (int)c.Level, "sell_money_rate") / 100);
				p.RarePt += master.Get((int)c.CardId, "is_glory") == "1" ? 1u
					: rarity == 5 ? (ULong(master, (int)c.CardId, "card_grade") >= 96 ? 50000u : 10000u) : new uint[] { 0, 1, 1, 100, 500 }[rarity];
				p.Cards.Remove(c.UserCardId);
				state[c.UserCardId.ToString()] = Deleted();
			}
			ans.State("User")["Money"] = p.Money;
			ans.State("User")["RarePt"] = p.RarePt;
		}

		[Command("mode.card.SetFavoriteCard")]
		private void SetFavoriteCard(Request req, Answer ans)
		{
			Player.Card card = CardOf(req.Player, (ulong)req.Long("UserCardId"));
			card.Locked = req.Bool("IsFavorite");
			ans.State("User", "Cards")[card.UserCardId.ToString()] = card.State();
		}

		/// <summary>the card book: one bit per MasterCard book_id of the cards the player has had, as base64</summary>
		[Command("user.GetCardBook")]
		private void GetCardBook(Request req, Answer ans)
		{
			Master.Table master = _master["MasterCard"];
			List<int> books = req.Player.CardsHad.Select(id => int.Parse(master.Get((int)id, "book_id"))).ToList();
			System.Collections.BitArray bits = new System.Collections.BitArray(8 * (master.Rows.Keys.Select(id => int.Parse(master.Get(id, "book_id"))).DefaultIfEmpty(0).Max() / 8 + 1));
			books.ForEach(b => bits[b] = true);
			byte[] bytes = new byte[bits.Length / 8];
			bits.CopyTo(bytes, 0);
			ans.State("Result", "User", "GetCardBook")["CardBookFlags"] = Convert.ToBase64String(bytes);
		}

		private const uint LimitBreakMax = 10;
		private const uint MaxLvUpRarePt = 50000;

		private static Player.Card CardOf(Player p, ulong userCardId)
		{
			Player.Card card;
			if (!p.Cards.TryGetValue(userCardId, out card))
			{
				throw new CommandError(400, "CARD_NOT_FOUND");
			}
			return card;
		}

		private static Dictionary<string, object> Deleted()
		{
			return new Dictionary<string, object> { { "_isDelete", 1 } };
		}

		private static ulong ULong(Master.Table table, int id, string column)
		{
			return table.Rows.ContainsKey(id) ? ulong.Parse(table.Get(id, column)) : 0;
		}

		private uint Rarity(uint cardId)
		{
			return uint.Parse(_master["MasterCard"].Get((int)cardId, "card_rarity_id"));
		}

		private uint LevelMax(Player.Card card)
		{
			return (uint)ULong(_master["MasterCardRarity"], (int)Rarity(card.CardId), "max_card_level") + card.LbCnt;
		}

		/// <summary>the money one trainer costs: base × its level, plus 10% for each whole 10000 exp</summary>
		private static ulong TrainingMoney(ulong baseMoney, ulong exp, uint trainerLevel)
		{
			return baseMoney * trainerLevel * (100 + exp / 10000 * 10) / 100;
		}

		/// <summary>the level the exp reaches (MasterCardLevel rows of the card's rarity) up to the max level; exp beyond it is dropped</summary>
		private void SetLevel(Player.Card card)
		{
			Master.Table level = _master["MasterCardLevel"];
			string rarity = Rarity(card.CardId).ToString();
			uint max = LevelMax(card);
			foreach (int id in level.Rows.Keys.Where(id => level.Get(id, "card_rarity_id") == rarity))
			{
				uint lv = uint.Parse(level.Get(id, "card_level"));
				ulong req = ULong(level, id, "req_card_exp");
				if (lv <= max && req <= card.Exp && lv > card.Level)
				{
					card.Level = lv;
				}
				if (lv == max && card.Exp > req)
				{
					card.Exp = req;
				}
			}
		}

		/// <summary>one more limit break: a new knack drawn from the card's knack group by the material's rarity (MasterCardKnackProb),
		/// among the knacks the card does not hold (its own one nor those in its slots)</summary>
		private Dictionary<string, object> LimitBreak(Player p, Player.Card card, uint trainerRarity, Answer ans)
		{
			card.LbCnt++;
			card.KnackAddCnt++;
			Master.Table prob = _master["MasterCardKnackProb"];
			string group = _master["MasterCard"].Get((int)card.CardId, "knack_prob_group_id");
			string own = _master["MasterCard"].Get((int)card.CardId, "knack_id");
			var rows = prob.Rows.Keys.Where(id => prob.Get(id, "knack_prob_group_id") == group && prob.Get(id, "knack_id") != own && !card.KnackIds.Contains(uint.Parse(prob.Get(id, "knack_id")))).ToList();
			ulong total = (ulong)rows.Sum(id => (long)ULong(prob, id, "rarity_" + trainerRarity + "_prob"));
			uint newKnack = 0;
			if (total > 0)
			{
				ulong pick = (ulong)_random.Next((int)total);
				foreach (int id in rows)
				{
					ulong w = ULong(prob, id, "rarity_" + trainerRarity + "_prob");
					if (pick < w)
					{
						newKnack = uint.Parse(prob.Get(id, "knack_id"));
						break;
					}
					pick -= w;
				}
			}
			p.KnackCardId = card.UserCardId;
			p.KnackNewId = newKnack;
			p.KnackTrainerIds = new uint[3];
			p.KnackChoices = card.KnackIds.Where(k => k != 0).ToList();
			if (newKnack != 0 && !p.KnackChoices.Contains(newKnack))
			{
				p.KnackChoices.Add(newKnack);
			}
			ans.State("User", "Cards")[card.UserCardId.ToString()] = card.State();
			return KnackChoiceState(p, ans);
		}

		/// <summary>the limit break whose knacks wait to be chosen, as mode.card.DoLimitBreak answers it (mode.ResumeSuspend
		/// answers it again, so that the card list resumes the choice): the base card, its knacks, the material's, the new one</summary>
		private Dictionary<string, object> KnackChoiceState(Player p, Answer ans)
		{
			var result = ans.State("Result", "Mode", "Card", "DoLimitBreak");
			result["BaseUserCardId"] = p.KnackCardId;
			result["NewKnackId"] = p.KnackNewId;
			var baseKnacks = ans.State("Result", "Mode", "Card", "DoLimitBreak", "BaseCardKnackIds");
			var trainerKnacks = ans.State("Result", "Mode", "Card", "DoLimitBreak", "TrainerCardKnackIds");
			for (int i = 0; i < 3; i++)
			{
				baseKnacks[i.ToString()] = new Dictionary<string, object> { { "Index", i }, { "Value", CardOf(p, p.KnackCardId).KnackIds[i] } };
				trainerKnacks[i.ToString()] = new Dictionary<string, object> { { "Index", i }, { "Value", p.KnackTrainerIds[i] } };
			}
			return result;
		}
	}
}
