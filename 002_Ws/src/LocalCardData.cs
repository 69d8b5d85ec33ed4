/*
 * Builds the card set that a screen works with, and sorts, filters and scores it. getLocalCardData
 * refills the static localCardData dictionary from the user's cards, a match team or an NPC deck,
 * tagging each card as starter, sub or reserve. The other static methods read that dictionary, so
 * it must be loaded first. LocalCard caches a card's current parameters when it is built and
 * compares cards through a list of sort conditions, where a tie falls through to the next
 * condition. Team-skill bonuses for a card are summed over every skill holder in a given deck
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;

namespace LocalCardData
{
	/// <summary>
	/// ローカルカードデータの出どころ.
	/// </summary>
	public enum DATA_TYPE
	{
		NONE,
		DECK_USER,	// ユーザーの持っているカード
		HOME_TEAM,	// 対戦情報のホームのチーム(無ければ NPC)
		AY_TEAM,	// 対戦情報のアウェイのチーム(無ければ NPC)
	}

	/// <summary>
	/// 画面で扱うカード 1 枚: ユーザーのカードとマスター, 今の能力値, 編成での区分.
	/// </summary>
	public class LocalCard
	{
		/// <summary>
		/// 並べ替えの条件 1 つ.
		/// </summary>
		public class SortParam
		{
			public Constants.Card.SORT Sort;
			public bool Desc;
		}

		public ulong UserCardId { get; private set; }
		public uint CardId { get { return UserCardData.CardId; } }
		public CardWork UserCardData { get; private set; }
		public MasterCard MasterCardData { get; private set; }

		/// <summary>
		/// 今のデッキでの区分(スタメン MAIN, サブ SUB, 予備 RESERVE).
		/// </summary>
		public Constants.Card.CATEGORY StaSubKbn { get; private set; }

		public uint NowOffence { get { return _now[ CSDEF.CARD.PARAM.OFFENSE ]; } }
		public uint NowDefence { get { return _now[ CSDEF.CARD.PARAM.DEFENSE ]; } }
		public uint NowPower { get { return _now[ CSDEF.CARD.PARAM.POWER ]; } }
		public uint NowTechnique { get { return _now[ CSDEF.CARD.PARAM.TECHNIQUE ]; } }
		public uint NowSpeed { get { return _now[ CSDEF.CARD.PARAM.SPEED ]; } }
		public uint NowStamina { get { return _now[ CSDEF.CARD.PARAM.STAMINA ]; } }
		public uint NowTotalParam { get { return (uint)_now.Values.Sum( v => (long)v ); } }

		Dictionary<CSDEF.CARD.PARAM, uint> _now;

		public LocalCard( CardWork card, ulong userCardId, Constants.Card.CATEGORY staSubKbn )
		{
			UserCardId = userCardId;
			UserCardData = card;
			MasterCardData = MasterData.Card[ card.CardId ];
			StaSubKbn = staSubKbn;
			// Cached here, so the Now values stay as they were when this LocalCard was built.
			_now = CardUtil.GetParamsDic( card, false, CSDEF.CARD.ROLE.NONE );
		}

		/// <summary>
		/// ポジションの適性.
		/// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosApt( CSDEF.CARD.ROLE role )
		{
			return MasterCardData.GetPosApts()[ role ];
		}

		/// <summary>
		/// ポジション role での試合の能力値(PARAM - 1 の順の 6 つ). ROLE.NONE はサブ.
		/// </summary>
		public uint[] PosParamData( CSDEF.CARD.ROLE role )
		{
			Dictionary<CSDEF.CARD.PARAM, uint> dic = CardUtil.GetParamsDic( UserCardData, true, role );
			uint[] result = new uint[ CSDEF.CARD.PARAM_COUNT - 1 ];
			foreach( KeyValuePair<CSDEF.CARD.PARAM, uint> kv in dic )
			{
				// Key k goes to index k - 1 in an array of PARAM_COUNT - 1 entries.
				result[ (int)kv.Key - 1 ] = kv.Value;
			}
			return result;
		}

		/// <summary>
		/// 保存されたユーザーのデッキ deckId での位置の能力値.
		/// </summary>
		public uint[] PosParamData( uint deckId )
		{
			DeckWork deck = Work.User.Decks[ deckId ];
			// Uses the saved deck, not the working copy. Inside the first MAX slots the card takes
			// the formation's role for that slot; subs and absent cards use ROLE.NONE.
			int index = deck.GetPosUserCardIds().IndexOf( UserCardId );
			CSDEF.CARD.ROLE role = CSDEF.CARD.ROLE.NONE;
			if( index >= 0 && index < (int)CSDEF.FORMATION.POSITION_NO.MAX )
			{
				role = MasterData.Formation[ deck.FormationId ].GetPosRoles()[ index ];
			}
			return PosParamData( role );
		}

		public uint PosTotalParamData( CSDEF.CARD.ROLE role )
		{
			return (uint)PosParamData( role ).Sum( v => (long)v );
		}

		/// <summary>
		/// 売却や素材にできるか: ロックされておらず, どのデッキにも入っていない.
		/// </summary>
		public bool IsDisposable()
		{
			if( UserCardData.Locked )
			{
				return false;
			}
			// A card in any deck counts, not just a card in the current one.
			foreach( DeckWork deck in Work.User.Decks )
			{
				if( deck.GetPosUserCardIds().Contains( UserCardId ) )
				{
					return false;
				}
			}
			return true;
		}

		public bool IsTrainable()
		{
			return CardUtil.IsTrainable( UserCardId );
		}

		/// <summary>
		/// SPスキルの特訓ができるか: 最大レベルでない SPスキルがある.
		/// </summary>
		public bool IsSkillUpable()
		{
			// Three SP skill slots are checked; a slot whose skill id is 0 is skipped.
			for( int i = 0; i < 3; i++ )
			{
				if( MasterCardData.GetSpSkillId( i ) > 0 && UserCardData.GetSpSkillLvs()[ i ] < (uint)CSDEF.SPSKILL.LV.UNLOCKED_SUPER_ENHANCED )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 限界突破できるか: 素材になるカードを持っている.
		/// </summary>
		public bool IsLimitBreakable()
		{
			return limitBreakMaterialNum() > 0;
		}

		/// <summary>
		/// 限界突破の素材になる(CardUtil.IsLimitBreakable)持っているカードの数.
		/// </summary>
		int limitBreakMaterialNum()
		{
			int num = 0;
			foreach( CardWork card in Work.User.Cards )
			{
				if( CardUtil.IsLimitBreakable( UserCardId, card.UserCardId ) )
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// 並べ替えの値.
		/// </summary>
		long sortValue( Constants.Card.SORT sort )
		{
			switch( sort )
			{
			case Constants.Card.SORT.RARITY: return MasterCardData.CardRarityId;
			case Constants.Card.SORT.GRADE: return MasterCardData.CardGrade;
			// Starter 2, sub 1, reserve 0, so a descending sort puts starters first.
			case Constants.Card.SORT.STASUB: return StaSubKbn == Constants.Card.CATEGORY.MAIN ? 2 : StaSubKbn == Constants.Card.CATEGORY.SUB ? 1 : 0;
			case Constants.Card.SORT.LEVEL: return UserCardData.Level;
			case Constants.Card.SORT.TOTAL: return NowTotalParam;
			case Constants.Card.SORT.OFFENCE: return NowOffence;
			case Constants.Card.SORT.DEFENCE: return NowDefence;
			case Constants.Card.SORT.POWER: return NowPower;
			case Constants.Card.SORT.TECHNIQUE: return NowTechnique;
			case Constants.Card.SORT.SPEED: return NowSpeed;
			case Constants.Card.SORT.STAMINA: return NowStamina;
			case Constants.Card.SORT.POSITION: return (long)MasterCardData.PosCatId;
			case Constants.Card.SORT.SPSKILL: return UserCardData.SpSkill1Lv + UserCardData.SpSkill2Lv + UserCardData.SpSkill3Lv;
			// Rank + 1, so a skill of rank 0 still sorts above no skill at all (0).
			case Constants.Card.SORT.TEAMSKILL: return MasterCardData.TeamSkillId > 0 ? (long)MasterData.CardTeamSkill[ MasterCardData.TeamSkillId ].Rank + 1 : 0;
			case Constants.Card.SORT.TYPE: return (long)MasterCardData.CardType;
			case Constants.Card.SORT.LBCNT: return UserCardData.LbCnt;
			// The number of materials, capped by the limit breaks still open (LIMIT_BREAK_MAX
			// minus LbCnt).
			case Constants.Card.SORT.LBPOSSIBLE: return System.Math.Min( limitBreakMaterialNum(), CSDEF.CARD.LIMIT_BREAK_MAX - (int)UserCardData.LbCnt );
			case Constants.Card.SORT.SERIES: return MasterCardData.CardSeriesId;
			case Constants.Card.SORT.TEAM: return MasterCardData.ClubId;
			case Constants.Card.SORT.BORN: return MasterCardData.Nationality1Id;
			case Constants.Card.SORT.FAVORITE: return UserCardData.Locked ? 1 : 0;
			case Constants.Card.SORT.DISPOSABLE: return IsDisposable() ? 1 : 0;
			case Constants.Card.SORT.CARDPLAYERID: return MasterCardData.CardPlayerId;
			case Constants.Card.SORT.KNACKADDCNT: return UserCardData.KnackAddCnt;
			}
			// Sorts not listed above, GET among them, fall back to the user card id.
			return (long)UserCardId;
		}

		/// <summary>
		/// 並べ替えの条件: 大きい順. 系統, タイプ, シリーズ, チーム, 出身, カードプレイヤーID は小さい順.
		/// </summary>
		public static SortParam CreateGamingSortParam( Constants.Card.SORT sort )
		{
			switch( sort )
			{
			case Constants.Card.SORT.POSITION:
			case Constants.Card.SORT.TYPE:
			case Constants.Card.SORT.SERIES:
			case Constants.Card.SORT.TEAM:
			case Constants.Card.SORT.BORN:
			case Constants.Card.SORT.CARDPLAYERID:
				return new SortParam { Sort = sort, Desc = false };
			}
			return new SortParam { Sort = sort, Desc = true };
		}

		/// <summary>
		/// sort で並べ, 同じならレアリティ, グレード, カードプレイヤーID, 入手(新しい順)で並べる条件.
		/// </summary>
		public static List<SortParam> GetGamingSortParams( Constants.Card.SORT sort )
		{
			List<SortParam> list = new List<SortParam>();
			// The chosen sort goes first, and duplicates and NONE are dropped. For example, RARITY
			// gives RARITY, GRADE, CARDPLAYERID, GET.
			foreach( Constants.Card.SORT s in new Constants.Card.SORT[] { sort, Constants.Card.SORT.RARITY, Constants.Card.SORT.GRADE, Constants.Card.SORT.CARDPLAYERID, Constants.Card.SORT.GET } )
			{
				if( s != Constants.Card.SORT.NONE && !list.Exists( p => p.Sort == s ) )
				{
					list.Add( CreateGamingSortParam( s ) );
				}
			}
			return list;
		}

		/// <summary>
		/// 条件の順に比べる. reverse なら売却可能順のほかを逆にする.
		/// </summary>
		internal int Compare( LocalCard other, List<SortParam> sorts, bool reverse )
		{
			foreach( SortParam sort in sorts )
			{
				int result = sortValue( sort.Sort ).CompareTo( other.sortValue( sort.Sort ) );
				bool desc = reverse && sort.Sort != Constants.Card.SORT.DISPOSABLE ? !sort.Desc : sort.Desc;
				if( result != 0 )
				{
					// A positive CompareTo means this card's value is larger; negating it puts
					// larger values first.
					return desc ? -result : result;
				}
			}
			// List.Sort is unstable, so cards that are equal on every condition may come out in
			// any order.
			return 0;
		}
	}

	/// <summary>
	/// ローカルカードデータ: 読み込んだカード(localCardData)と, その絞り込み・並べ替え・チーム戦術.
	/// </summary>
	public class LocalCardData
	{
		public static Dictionary<ulong, LocalCard> localCardData = new Dictionary<ulong, LocalCard>();

		public static void Clear()
		{
			// A new dictionary is made instead of clearing the old one, so a dictionary handed out
			// earlier keeps its cards.
			localCardData = new Dictionary<ulong, LocalCard>();
		}

		/// <summary>
		/// type のカードを読み込む. 対戦のチームは対戦情報から, 無ければ NPC deckIdNpc から.
		/// </summary>
		public static Dictionary<ulong, LocalCard> getLocalCardData( DATA_TYPE type, uint deckIdNpc )
		{
			Clear();
			switch( type )
			{
			case DATA_TYPE.DECK_USER:
				// Categories come only from the current deck: an index below MAX is a starter, the
				// rest of the deck are subs, and cards not in it are reserves.
				List<ulong> deckIds = Work.User.Decks[ Work.User.CurrentDeckId ].GetPosUserCardIds().ToList();
				foreach( CardWork card in Work.User.Cards )
				{
					int index = deckIds.IndexOf( card.UserCardId );
					Constants.Card.CATEGORY kbn = index < 0 ? Constants.Card.CATEGORY.RESERVE
						: index < (int)CSDEF.FORMATION.POSITION_NO.MAX ? Constants.Card.CATEGORY.MAIN : Constants.Card.CATEGORY.SUB;
					localCardData[ card.UserCardId ] = new LocalCard( card, card.UserCardId, kbn );
				}
				break;
			case DATA_TYPE.HOME_TEAM:
			case DATA_TYPE.AY_TEAM:
				// Match start data is used before the NPC deck. With neither, the dictionary stays
				// empty.
				if( Work.Result.StartMatch.Exists() )
				{
					Ws.WorkData.Result.StartMatch.MatchTeamWork team = type == DATA_TYPE.HOME_TEAM ? Work.Result.StartMatch.HomeTeam : Work.Result.StartMatch.AwayTeam;
					foreach( Ws.WorkData.Result.StartMatch.MatchCardWork card in team.Cards )
					{
						AddDebug( card.Card, card.Card.UserCardId, type );
					}
				}
				else if( deckIdNpc > 0 )
				{
					foreach( CardWork card in MasterData.Npc[ deckIdNpc ].GetPosNpcCardParams() )
					{
						AddDebug( card, card.UserCardId, type );
					}
				}
				break;
			}
			return localCardData;
		}

		/// <summary>
		/// カードを 1 枚 id で足す(対戦のチームのカードはスタメン扱い).
		/// </summary>
		public static void AddDebug( CardWork card, ulong id, DATA_TYPE type )
		{
			// Cards of a match or NPC team count as starters; only DECK_USER gives RESERVE.
			localCardData[ id ] = new LocalCard( card, id, type == DATA_TYPE.DECK_USER ? Constants.Card.CATEGORY.RESERVE : Constants.Card.CATEGORY.MAIN );
		}

		/// <summary>
		/// 絞り込み(SortFilterPopup の値, CardUtil.IsCorrespondFilterMaster の規則).
		/// </summary>
		public static Dictionary<ulong, LocalCard> Filtering( Dictionary<ulong, LocalCard> cards, Dictionary<Constants.Card.FILTER, List<object>> filter )
		{
			Dictionary<ulong, LocalCard> result = new Dictionary<ulong, LocalCard>();
			foreach( KeyValuePair<ulong, LocalCard> kv in cards )
			{
				if( CardUtil.IsCorrespondFilterMaster( kv.Value.CardId, filter ) )
				{
					result.Add( kv.Key, kv.Value );
				}
			}
			return result;
		}

		public static List<ulong> GetSortedList( Dictionary<ulong, LocalCard> cards, List<LocalCard.SortParam> sorts, bool reverse )
		{
			List<LocalCard> list = cards.Values.ToList();
			list.Sort( ( a, b ) => a.Compare( b, sorts, reverse ) );
			return list.Select( c => c.UserCardId ).ToList();
		}

		public static List<ulong> GetSortedList( Dictionary<ulong, LocalCard> cards, Constants.Card.SORT sort, bool reverse )
		{
			return GetSortedList( cards, LocalCard.GetGamingSortParams( sort ), reverse );
		}

		/// <summary>
		/// チーム戦術 teamSkillId の対象か: ポジション role に効き, カードがカードフィルタグループに合う.
		/// </summary>
		public static bool checkTeamSkillTarget( uint teamSkillId, ulong userCardId, CSDEF.CARD.ROLE role )
		{
			LocalCard card;
			// An unknown card or the NONE role never receives a team skill.
			if( !localCardData.TryGetValue( userCardId, out card ) || role == CSDEF.CARD.ROLE.NONE )
			{
				return false;
			}
			MasterCardTeamSkill skill = MasterData.CardTeamSkill[ teamSkillId ];
			return skill.GetRoles()[ role ] && CardUtil.IsCorrespondFilterGroup( card.CardId, skill.CardFilterGroupId );
		}

		/// <summary>
		/// デッキ ids (フォーメーション formationId)でカードが受けるチーム戦術の能力値の加算(PARAM - 1 の順の 6 つ).
		/// 加算は 0.1% 単位の率で切り上げ. role が NONE ならデッキでの位置のポジション.
		/// </summary>
		public static uint[] getPosSkillParamData( ulong userCardId, CSDEF.CARD.ROLE role, List<ulong> ids, int formationId )
		{
			uint[] result = new uint[ CSDEF.CARD.PARAM_COUNT - 1 ];
			int index = ids.IndexOf( userCardId );
			// NONE is replaced by the formation role of the card's slot. A sub keeps NONE, so
			// checkTeamSkillTarget rejects it and it gets no bonus.
			if( role == CSDEF.CARD.ROLE.NONE && index >= 0 && index < (int)CSDEF.FORMATION.POSITION_NO.MAX )
			{
				role = MasterData.Formation[ formationId ].GetPosRoles()[ index ];
			}
			// Bonuses are taken from the card's parameters in that role.
			uint[] baseParams = localCardData[ userCardId ].PosParamData( role );
			// Every card in ids that has a team skill is checked, the target card included, and
			// bonuses from several holders add up.
			foreach( ulong id in ids )
			{
				LocalCard holder;
				if( id == 0 || !localCardData.TryGetValue( id, out holder ) || holder.MasterCardData.TeamSkillId == 0
					|| !checkTeamSkillTarget( holder.MasterCardData.TeamSkillId, userCardId, role ) )
				{
					continue;
				}
				foreach( KeyValuePair<CSDEF.CARD.PARAM, uint> rate in MasterData.CardTeamSkill[ holder.MasterCardData.TeamSkillId ].GetParams() )
				{
					// For example, base 83 at rate 50 adds ceil(83 × 50 / 1000) = ceil(4.15) = 5.
					result[ (int)rate.Key - 1 ] += (uint)System.Math.Ceiling( (double)baseParams[ (int)rate.Key - 1 ] * rate.Value / 1000 );
				}
			}
			return result;
		}
	}
}
