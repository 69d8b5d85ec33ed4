/*
 * Static helpers that turn master and user card data into the values screens show. Level comes
 * from exp through the level table of the card's rarity. Stats are interpolated by that level from
 * the master min, max and limit-break max, then raised for kira. The match variants further scale
 * the stats by an EP level rate and a position aptitude rate. Other helpers compare cards by
 * player, check training and limit-break material, gather warnings before cards are given up, and
 * match cards against filters and sort keys. All lookups index MasterData and Work.User.Cards
 * directly, so the ids must exist there.
 */
using System.Collections.Generic;
using Ws.WorkData;
using Ws.WorkData.Common;

namespace Ws
{
	/// <summary>
	/// カードの便利処理(マスターとユーザーのカードから求める値).
	/// </summary>
	public static class CardUtil
	{
		/// <summary>
		/// ポジション(14 種)を系統(GK/DF/MF/FW)にする.
		/// </summary>
		public static CSDEF.CARD.ROLE4 TransRoleToRole4( this CSDEF.CARD.ROLE role )
		{
			switch( role )
			{
			case CSDEF.CARD.ROLE.GK:
				return CSDEF.CARD.ROLE4.GK;
			case CSDEF.CARD.ROLE.CB:
			case CSDEF.CARD.ROLE.RSB:
			case CSDEF.CARD.ROLE.LSB:
				return CSDEF.CARD.ROLE4.DF;
			case CSDEF.CARD.ROLE.DMF:
			case CSDEF.CARD.ROLE.RMF:
			case CSDEF.CARD.ROLE.LMF:
			case CSDEF.CARD.ROLE.CMF:
			case CSDEF.CARD.ROLE.OMF:
				return CSDEF.CARD.ROLE4.MF;
			case CSDEF.CARD.ROLE.RWG:
			case CSDEF.CARD.ROLE.LWG:
			case CSDEF.CARD.ROLE.ST:
			case CSDEF.CARD.ROLE.CF:
				return CSDEF.CARD.ROLE4.FW;
			}
			// Roles not listed, such as NONE, map to ROLE4.NONE.
			return CSDEF.CARD.ROLE4.NONE;
		}

		/// <summary>
		/// 最大レベル: レアリティの最大レベルに限界突破 1 回ごとに 1 足す.
		/// </summary>
		public static uint GetLevelMax( uint cardId, uint lbCnt = 0 )
		{
			// A rarity max of 50 with 3 limit breaks gives 53.
			return MasterData.CardRarity[ MasterData.Card[ cardId ].CardRarityId ].MaxCardLevel + lbCnt;
		}

		/// <summary>
		/// 限界突破の最大回数(1 回ごとに最大レベルが 1 上がる).
		/// </summary>
		const uint LB_MAX = 10;

		/// <summary>
		/// レベルとキラからの能力値.
		/// レベル 1 で最小値, レアリティの最大レベルで最大値, 限界突破しきったレベルで限界突破最大値になり, その間は直線で変わる.
		/// キラならレアリティのキラ上昇率(%)だけ上がる.
		/// </summary>
		public static Dictionary<CSDEF.CARD.PARAM, uint> GetParamsDic( uint cardId, uint level, bool kira )
		{
			MasterCard card = MasterData.Card[ cardId ];
			MasterCardRarity rarity = MasterData.CardRarity[ card.CardRarityId ];
			// The level at which the plain maximum is reached; levels above it come only from
			// limit breaks.
			uint levelBase = rarity.MaxCardLevel;
			Dictionary<CSDEF.CARD.PARAM, uint> dic = new Dictionary<CSDEF.CARD.PARAM, uint>();
			foreach( KeyValuePair<CSDEF.CARD.PARAM, uint> min in card.GetParamsMin() )
			{
				// Worked in long so that differences such as max - min can be negative without
				// wrapping.
				long max = card.GetParamsMax()[ min.Key ];
				long value;
				if( level <= levelBase )
				{
					// Integer interpolation from min at level 1 to max at levelBase. With min 40,
					// max 100, levelBase 50 and level 25: 40 + 60 * 24 / 49 = 69, rounded down.
					// With levelBase 1, every level at or below it gets max.
					value = levelBase > 1 ? min.Value + ( max - min.Value ) * ( (long)level - 1 ) / ( levelBase - 1 ) : max;
				}
				else
				{
					long lbMax = card.GetParamsLbMax()[ min.Key ];
					// Past levelBase, the value moves from max to lbMax over LB_MAX levels and
					// stays there. With max 100, lbMax 120, levelBase 50 and level 55: 100 + 20 *
					// 5 / 10 = 110.
					value = max + ( lbMax - max ) * System.Math.Min( level - levelBase, LB_MAX ) / LB_MAX;
				}
				if( kira )
				{
					// The kira rate is a percent: a rate of 10 turns 110 into 110 * 110 / 100 =
					// 121.
					value = value * ( 100 + rarity.KiraParamUpRate ) / 100;
				}
				dic[ min.Key ] = (uint)value;
			}
			return dic;
		}

		/// <summary>
		/// EPレベル 0..5 ごとの能力値の倍率(%).
		/// </summary>
		static readonly uint[] EPLEVEL_RATES = {
			CSDEF.CARD.EPLEVEL_RATE_0, CSDEF.CARD.EPLEVEL_RATE_1, CSDEF.CARD.EPLEVEL_RATE_2,
			CSDEF.CARD.EPLEVEL_RATE_3, CSDEF.CARD.EPLEVEL_RATE_4, CSDEF.CARD.EPLEVEL_RATE_5,
		};

		/// <summary>
		/// 試合での能力値(isMatch): EPレベルの倍率と, ポジション role の適性の倍率(ROLE.NONE はサブの倍率)を掛ける.
		/// </summary>
		static Dictionary<CSDEF.CARD.PARAM, uint> getParamsDic( uint cardId, uint level, bool kira, bool isMatch, CSDEF.CARD.ROLE role, uint epLevel )
		{
			Dictionary<CSDEF.CARD.PARAM, uint> dic = GetParamsDic( cardId, level, kira );
			if( !isMatch )
			{
				return dic;
			}
			uint posRate = (uint)CSDEF.CARD.POS_APT_RATE_SUB;
			if( role != CSDEF.CARD.ROLE.NONE )
			{
				switch( MasterData.Card[ cardId ].GetPosApts()[ role ] )
				{
				case CSDEF.CARD.ROLE_APPROPRIATENESS.GOOD: posRate = CSDEF.CARD.POS_APT_RATE_GOOD; break;
				case CSDEF.CARD.ROLE_APPROPRIATENESS.NORMAL: posRate = CSDEF.CARD.POS_APT_RATE_NORMAL; break;
				// Any aptitude other than GOOD or NORMAL gets the NONE rate.
				default: posRate = CSDEF.CARD.POS_APT_RATE_NONE; break;
				}
			}
			// EP levels beyond the table use the last rate.
			uint epRate = EPLEVEL_RATES[ System.Math.Min( epLevel, (uint)EPLEVEL_RATES.Length - 1 ) ];
			// The keys are copied first because assigning through the indexer while enumerating
			// dic.Keys would invalidate the enumerator.
			foreach( CSDEF.CARD.PARAM key in new List<CSDEF.CARD.PARAM>( dic.Keys ) )
			{
				// Both rates are percents, applied one after the other with rounding down each
				// time. 200 with epRate 110 and posRate 90 gives 200 * 110 / 100 = 220, then 220 *
				// 90 / 100 = 198.
				dic[ key ] = (uint)( (ulong)dic[ key ] * epRate / 100 * posRate / 100 );
			}
			return dic;
		}

		/// <summary>
		/// マスターのカードの能力値(isMatch ならポジション role の適性を掛ける. EPレベルは 0).
		/// </summary>
		public static Dictionary<CSDEF.CARD.PARAM, uint> GetParamsDic( uint cardId, uint level, bool kira, bool isMatch, CSDEF.CARD.ROLE role )
		{
			return getParamsDic( cardId, level, kira, isMatch, role, 0 );
		}

		/// <summary>
		/// 経験値と限界突破回数から求めたレベルでの能力値.
		/// </summary>
		public static Dictionary<CSDEF.CARD.PARAM, uint> GetParamsDic( uint cardId, uint exp, uint lbCnt, bool kira, bool isMatch )
		{
			// Uses the level worked out from exp rather than a stored level, with EP level 0 and
			// role NONE.
			return getParamsDic( cardId, GetLevel( cardId, exp, lbCnt ), kira, isMatch, CSDEF.CARD.ROLE.NONE, 0 );
		}

		/// <summary>
		/// 経験値と限界突破回数から求めたレベルでの能力値の合計.
		/// </summary>
		public static uint GetParamsTotal( uint cardId, uint exp, uint lbCnt, bool kira, bool isMatch )
		{
			return sum( GetParamsDic( cardId, exp, lbCnt, kira, isMatch ) );
		}

		/// <summary>
		/// 経験値でのレベル: 必要経験値に届いた最も高いレベル(最大レベルまで).
		/// </summary>
		static uint GetLevel( uint cardId, ulong exp, uint lbCnt )
		{
			uint level = 1;
			// The list stops at the max level for lbCnt, so exp beyond it still yields that max.
			// Level 1 is the floor even when exp is below every entry.
			foreach( KeyValuePair<uint, ulong> req in GetLevelExpList( cardId, lbCnt ) )
			{
				if( req.Value <= exp && req.Key > level )
				{
					// Keeps the highest level reached, whatever order the entries come in.
					level = req.Key;
				}
			}
			return level;
		}

		/// <summary>
		/// カードの能力値(isMatch なら試合での値: EPレベルとポジション role の適性を掛ける).
		/// </summary>
		public static Dictionary<CSDEF.CARD.PARAM, uint> GetParamsDic( CardWork card, bool isMatch, CSDEF.CARD.ROLE role )
		{
			return getParamsDic( card.CardId, card.Level, card.IsKira, isMatch, role, card.EpLevel );
		}

		/// <summary>
		/// ユーザーのカードの能力値.
		/// </summary>
		public static Dictionary<CSDEF.CARD.PARAM, uint> GetParamsDic( ulong userCardId, bool isMatch = false, CSDEF.CARD.ROLE role = CSDEF.CARD.ROLE.NONE )
		{
			return GetParamsDic( Work.User.Cards[ userCardId ], isMatch, role );
		}

		/// <summary>
		/// ユーザーのカードの能力値の合計.
		/// </summary>
		public static uint GetParamsTotal( ulong userCardId, bool isMatch = false, CSDEF.CARD.ROLE role = CSDEF.CARD.ROLE.NONE )
		{
			return sum( GetParamsDic( userCardId, isMatch, role ) );
		}

		static uint sum( Dictionary<CSDEF.CARD.PARAM, uint> dic )
		{
			uint total = 0;
			foreach( uint value in dic.Values )
			{
				total += value;
			}
			return total;
		}

		/// <summary>
		/// レベルごとの必要経験値(最大レベルまで, レベル順).
		/// </summary>
		public static Dictionary<uint, ulong> GetLevelExpList( uint cardId, uint lbCnt )
		{
			uint rarityId = MasterData.Card[ cardId ].CardRarityId;
			uint levelMax = GetLevelMax( cardId, lbCnt );
			// Rows are collected keyed by level, and a repeated level keeps the later row.
			SortedDictionary<uint, ulong> sorted = new SortedDictionary<uint, ulong>();
			foreach( MasterCardLevel level in MasterData.CardLevel )
			{
				if( level.CardRarityId == rarityId && level.CardLevel <= levelMax )
				{
					sorted[ level.CardLevel ] = level.ReqCardExp;
				}
			}
			return new Dictionary<uint, ulong>( sorted );
		}

		/// <summary>
		/// EP からEPレベルを求める(レアリティの最大EPレベルまで).
		/// prevEp は今のレベルの必要EP, nextEp は次のレベルの必要EP(最大なら今のレベルの必要EP).
		/// </summary>
		public static uint GetEpLevel( ulong ep, uint rarityId, out ulong prevEp, out ulong nextEp )
		{
			// EP level rows are not filtered by rarity; rarityId only sets the max EP level.
			uint levelMax = MasterData.CardRarity[ rarityId ].MaxCardEpLevel;
			SortedDictionary<uint, ulong> reqs = new SortedDictionary<uint, ulong>();
			foreach( MasterCardEpLevel level in MasterData.CardEpLevel )
			{
				if( level.CardEpLevel <= levelMax )
				{
					reqs[ level.CardEpLevel ] = level.ReqCardEpp;
				}
			}
			uint now = 0;
			prevEp = 0;
			nextEp = 0;
			// Walks the levels upward and stops at the first requirement above ep. With
			// requirements 0:0, 1:100, 2:300 and ep 150, it returns 1 with prevEp 100 and nextEp
			// 300. If every requirement is above ep, it returns 0 with prevEp 0.
			foreach( KeyValuePair<uint, ulong> req in reqs )
			{
				if( req.Value > ep )
				{
					nextEp = req.Value;
					return now;
				}
				now = req.Key;
				prevEp = req.Value;
			}
			// At the max level, both out values are that level's requirement.
			nextEp = prevEp;
			return now;
		}

		/// <summary>
		/// 感性(カード固有と習得した 3 つ)の ID.
		/// </summary>
		public static Dictionary<CSDEF.CARD.KNACK, uint> GetKnackIds( CardWork card )
		{
			// BONUS comes from the master card and the other three from the user card; an id of 0
			// is passed through unchanged.
			return new Dictionary<CSDEF.CARD.KNACK, uint> {
				{ CSDEF.CARD.KNACK.BONUS, MasterData.Card[ card.CardId ].KnackId },
				{ CSDEF.CARD.KNACK.IDX_1, card.Knack1Id },
				{ CSDEF.CARD.KNACK.IDX_2, card.Knack2Id },
				{ CSDEF.CARD.KNACK.IDX_3, card.Knack3Id },
			};
		}

		/// <summary>
		/// SPスキル 3 つのレベル.
		/// </summary>
		public static Dictionary<CSDEF.CARD.SPSKILL, uint> GetSPSkillLvs( CardWork card )
		{
			return new Dictionary<CSDEF.CARD.SPSKILL, uint> {
				{ CSDEF.CARD.SPSKILL.IDX_1, card.SpSkill1Lv },
				{ CSDEF.CARD.SPSKILL.IDX_2, card.SpSkill2Lv },
				{ CSDEF.CARD.SPSKILL.IDX_3, card.SpSkill3Lv },
			};
		}

		/// <summary>
		/// ユーザーのカードの skillNo 番目(1 から)の SPスキルの ID とレベル.
		/// </summary>
		public static void GetSpSkill( ulong userCardId, int skillNo, out uint skillId, out CSDEF.SPSKILL.LV skillLv )
		{
			CardWork card = Work.User.Cards[ userCardId ];
			// skillNo counts from 1 while the master index counts from 0. Any skillNo other than 1
			// or 2 reads the third level.
			skillId = MasterData.Card[ card.CardId ].GetSpSkillId( skillNo - 1 );
			uint lv = skillNo == 1 ? card.SpSkill1Lv : skillNo == 2 ? card.SpSkill2Lv : card.SpSkill3Lv;
			skillLv = (CSDEF.SPSKILL.LV)lv;
		}

		/// <summary>
		/// 売却やトレーニングの素材にする前に確かめる警告.
		/// </summary>
		public enum ALERT
		{
			Rarity_Rank5,
			Rarity_Rank4,
			Rarity_Rank3,
			Kira_Card,
			Level_2Over,
			Sense_RankA,
			Sense_RankB,
			Sense_LimitBreaked,
			SpSkill_Unlocked,
			Training_SameName,
		}

		/// <summary>
		/// 手放すカードの警告(重ねずに, 並びは ALERT の順).
		/// </summary>
		public static List<ALERT> GetAlertStatusList( IEnumerable<ulong> userCardIds )
		{
			// Used as a set, which drops repeats and orders the keys by enum value, so
			// Rarity_Rank5 comes first.
			SortedDictionary<ALERT, bool> alerts = new SortedDictionary<ALERT, bool>();
			foreach( ulong userCardId in userCardIds )
			{
				CardWork card = Work.User.Cards[ userCardId ];
				switch( MasterData.Card[ card.CardId ].CardRarityId )
				{
				// Rarity ids other than 3, 4 and 5 raise no rarity alert.
				case 5: alerts[ ALERT.Rarity_Rank5 ] = true; break;
				case 4: alerts[ ALERT.Rarity_Rank4 ] = true; break;
				case 3: alerts[ ALERT.Rarity_Rank3 ] = true; break;
				}
				if( card.IsKira )
				{
					alerts[ ALERT.Kira_Card ] = true;
				}
				if( card.Level >= 2 )
				{
					alerts[ ALERT.Level_2Over ] = true;
				}
				foreach( uint knackId in new uint[] { card.Knack1Id, card.Knack2Id, card.Knack3Id } )
				{
					// 0 is an empty sense slot.
					if( knackId == 0 )
					{
						continue;
					}
					// The knack rank is cast to the SPSKILL rank enum; ranks other than A and B
					// raise nothing.
					CSDEF.SPSKILL.RANK rank = (CSDEF.SPSKILL.RANK)MasterData.CardKnack[ knackId ].CardKnackRank;
					if( rank == CSDEF.SPSKILL.RANK.A )
					{
						alerts[ ALERT.Sense_RankA ] = true;
					}
					else if( rank == CSDEF.SPSKILL.RANK.B )
					{
						alerts[ ALERT.Sense_RankB ] = true;
					}
				}
				if( card.KnackAddCnt > 0 )
				{
					alerts[ ALERT.Sense_LimitBreaked ] = true;
				}
				if( card.SpSkill1Lv > 0 || card.SpSkill2Lv > 0 || card.SpSkill3Lv > 0 )
				{
					alerts[ ALERT.SpSkill_Unlocked ] = true;
				}
			}
			return new List<ALERT>( alerts.Keys );
		}

		/// <summary>
		/// トレーニングの素材の警告: 手放す警告に, ベースと同じ選手(限界突破に使える)の素材を足す.
		/// </summary>
		public static List<ALERT> GetAlertStatusListForTraining( ulong baseUserCardId, IEnumerable<ulong> trainerUserCardIds )
		{
			List<ALERT> alerts = GetAlertStatusList( trainerUserCardIds );
			uint baseCardId = Work.User.Cards[ baseUserCardId ].CardId;
			// Training_SameName is appended after the sorted list, and only once, on the first
			// trainer of the same player.
			foreach( ulong userCardId in trainerUserCardIds )
			{
				if( IsSameCard( baseCardId, Work.User.Cards[ userCardId ].CardId ) )
				{
					alerts.Add( ALERT.Training_SameName );
					break;
				}
			}
			return alerts;
		}

		/// <summary>
		/// 同じ選手のカードか.
		/// </summary>
		public static bool IsSameCard( uint cardId1, uint cardId2 )
		{
			// Different cards of one player share CardPlayerId, so they count as the same.
			return MasterData.Card[ cardId1 ].CardPlayerId == MasterData.Card[ cardId2 ].CardPlayerId;
		}

		/// <summary>
		/// トレーナーがベースの最大レベルを上げるか: 同じ選手で, ベースが栄光なら栄光の, そうでなければ同じシリーズの栄光でないカード.
		/// </summary>
		public static bool IsMaxLevelUpable( uint baseCardId, uint trainerCardId )
		{
			MasterCard baseCard = MasterData.Card[ baseCardId ];
			MasterCard trainerCard = MasterData.Card[ trainerCardId ];
			if( !IsSameCard( baseCardId, trainerCardId ) )
			{
				return false;
			}
			// A glory base takes only glory trainers, and a normal base takes only normal trainers
			// from its own series.
			return baseCard.IsGlory ? trainerCard.IsGlory : !trainerCard.IsGlory && trainerCard.CardSeriesId == baseCard.CardSeriesId;
		}

		/// <summary>
		/// ベースの限界突破の素材にできるか: 別のカードで, ベースが限界突破しきっておらず,
		/// 同じ選手で, ベースが栄光なら栄光の, そうでなければ栄光か同じシリーズのカード.
		/// </summary>
		public static bool IsLimitBreakable( ulong baseUserCardId, ulong userCardId )
		{
			// A card cannot be its own material, and base 0 means no base is chosen.
			if( baseUserCardId == userCardId || baseUserCardId == 0 )
			{
				return false;
			}
			CardWork baseWork = Work.User.Cards[ baseUserCardId ];
			CardWork work = Work.User.Cards[ userCardId ];
			if( baseWork.LbCnt >= CSDEF.CARD.LIMIT_BREAK_MAX || !IsSameCard( baseWork.CardId, work.CardId ) )
			{
				return false;
			}
			MasterCard baseCard = MasterData.Card[ baseWork.CardId ];
			MasterCard card = MasterData.Card[ work.CardId ];
			// Unlike IsMaxLevelUpable, a normal base also accepts glory cards of the same player
			// from any series.
			return baseCard.IsGlory ? card.IsGlory : card.IsGlory || card.CardSeriesId == baseCard.CardSeriesId;
		}

		/// <summary>
		/// まだ経験値でレベルが上がるか.
		/// </summary>
		public static bool IsTrainable( ulong userCardId )
		{
			CardWork card = Work.User.Cards[ userCardId ];
			return card.Level < GetLevelMax( card.CardId, card.LbCnt );
		}

		/// <summary>
		/// 固定センス(カード固有)が開くセンスの書き換え回数(編成画面やカード一覧も 5 回で開くとする).
		/// </summary>
		const uint FIX_SENSE_UNLOCK_CNT = 5;

		/// <summary>
		/// 固定センスが開放済みか.
		/// </summary>
		public static bool IsFixSenseUnlocked( ulong userCardId )
		{
			// With 4 rewrites the sense stays locked; with 5 or more it is open.
			return Work.User.Cards[ userCardId ].KnackAddCnt >= FIX_SENSE_UNLOCK_CNT;
		}

		/// <summary>
		/// 表示できないカード(DISP_NG_STATE.NG)を他人に見せるときは, カード 0 (デフォルトの絵)にする.
		/// </summary>
		public static uint DisguiseCardId( uint cardId, bool isOther )
		{
			// Own cards always keep their real id.
			return isOther && MasterData.Card[ cardId ].DispNgState == CSDEF.CARD.DISP_NG_STATE.NG ? 0 : cardId;
		}

		/// <summary>
		/// DisguiseCardId と同じ条件で名前を隠す.
		/// </summary>
		public static string DisguiseCardNickName( uint cardId, bool isOther )
		{
			// The name is empty only when the id was disguised to 0.
			return DisguiseCardId( cardId, isOther ) == 0 ? string.Empty : MasterData.Card[ cardId ].CardNickName;
		}

		/// <summary>
		/// 系統の色. 適性が NORMAL なら白に寄せ, NONE ならフォーメーションでは灰色, それ以外は透明.
		/// </summary>
		public static UnityEngine.Color GetBaseColor( CSDEF.CARD.ROLE4 role4, CSDEF.CARD.ROLE_APPROPRIATENESS app, bool bFormation )
		{
			UnityEngine.Color color;
			switch( role4 )
			{
			case CSDEF.CARD.ROLE4.FW: color = new UnityEngine.Color( 255 / 255f, 50 / 255f, 0 / 255f ); break;
			case CSDEF.CARD.ROLE4.MF: color = new UnityEngine.Color( 50 / 255f, 230 / 255f, 0 / 255f ); break;
			case CSDEF.CARD.ROLE4.DF: color = new UnityEngine.Color( 0 / 255f, 170 / 255f, 255 / 255f ); break;
			case CSDEF.CARD.ROLE4.GK: color = new UnityEngine.Color( 255 / 255f, 220 / 255f, 0 / 255f ); break;
			default: color = UnityEngine.Color.white; break;
			}
			switch( app )
			{
			case CSDEF.CARD.ROLE_APPROPRIATENESS.GOOD:
				return color;
			case CSDEF.CARD.ROLE_APPROPRIATENESS.NORMAL:
				// NORMAL is halfway toward white, so the FW color (1, 0.196, 0) becomes (1, 0.598,
				// 0.5).
				return UnityEngine.Color.Lerp( color, UnityEngine.Color.white, 0.5f );
			}
			// Any other aptitude gives gray in formation views and full transparency elsewhere.
			return bFormation ? UnityEngine.Color.gray : UnityEngine.Color.clear;
		}

		/// <summary>
		/// クラブ名(テキストリソース TXT_CLUB__クラブID).
		/// </summary>
		public static string GetClubNameText( uint cardId )
		{
			return TextResources.GetText( "TXT_CLUB__" + MasterData.Card[ cardId ].ClubId );
		}

		/// <summary>
		/// シーズンとシリーズの名前(テキストリソース TXT_SEASON__ID, TXT_SERIES__ID).
		/// </summary>
		public static string GetSeasonAndSeriesText( uint cardId )
		{
			MasterCard card = MasterData.Card[ cardId ];
			return TextResources.GetText( "TXT_SEASON__" + card.CardSeasonId ) + " " + TextResources.GetText( "TXT_SERIES__" + card.CardSeriesId );
		}

		/// <summary>
		/// 図鑑(マスターのカード)の並べ替えの値. 能力値は最大レベルでの値, SPSKILL は spSkill 番目のスキル ID.
		/// </summary>
		public static long GetSortParamMaster( uint cardId, Constants.Card.SORT sort, CSDEF.CARD.SPSKILL spSkill )
		{
			MasterCard card = MasterData.Card[ cardId ];
			switch( sort )
			{
			case Constants.Card.SORT.RARITY: return card.CardRarityId;
			case Constants.Card.SORT.GRADE: return card.CardGrade;
			// TOTAL is the sum of the max-level stats, added in long.
			case Constants.Card.SORT.TOTAL: return System.Linq.Enumerable.Sum( card.GetParamsMax(), kv => (long)kv.Value );
			case Constants.Card.SORT.OFFENCE: return card.GetParamsMax()[ CSDEF.CARD.PARAM.OFFENSE ];
			case Constants.Card.SORT.DEFENCE: return card.GetParamsMax()[ CSDEF.CARD.PARAM.DEFENSE ];
			case Constants.Card.SORT.POWER: return card.GetParamsMax()[ CSDEF.CARD.PARAM.POWER ];
			case Constants.Card.SORT.TECHNIQUE: return card.GetParamsMax()[ CSDEF.CARD.PARAM.TECHNIQUE ];
			case Constants.Card.SORT.SPEED: return card.GetParamsMax()[ CSDEF.CARD.PARAM.SPEED ];
			case Constants.Card.SORT.STAMINA: return card.GetParamsMax()[ CSDEF.CARD.PARAM.STAMINA ];
			case Constants.Card.SORT.POSITION: return (long)card.PosCatId;
			case Constants.Card.SORT.SPSKILL: return card.GetSpSkillId( (int)spSkill );
			case Constants.Card.SORT.TEAMSKILL: return card.TeamSkillId;
			case Constants.Card.SORT.TYPE: return (long)card.CardType;
			case Constants.Card.SORT.SERIES: return card.CardSeriesId;
			case Constants.Card.SORT.TEAM: return card.ClubId;
			case Constants.Card.SORT.BORN: return card.Nationality1Id;
			case Constants.Card.SORT.CARDPLAYERID: return card.CardPlayerId;
			}
			// Unlisted sort types fall back to the card id.
			return cardId;
		}

		/// <summary>
		/// 絞り込み(SortFilterPopup の値)に合うか. 空のリストの項目は絞り込まない; 項目の中はどれかに合えばよい.
		/// </summary>
		public static bool IsCorrespondFilterMaster( uint cardId, Dictionary<Constants.Card.FILTER, List<object>> filter )
		{
			MasterCard card = MasterData.Card[ cardId ];
			foreach( KeyValuePair<Constants.Card.FILTER, List<object>> kv in filter )
			{
				if( kv.Value == null || kv.Value.Count == 0 )
				{
					continue;
				}
				object value;
				switch( kv.Key )
				{
				case Constants.Card.FILTER.RARITY: value = card.CardRarityId; break;
				case Constants.Card.FILTER.POSITION: value = card.PosCatId; break;
				case Constants.Card.FILTER.TYPE: value = card.CardType; break;
				// Each value is boxed as the type shown here (FILTER_CARD for glory, int for
				// league), and Contains compares boxed objects. The filter list must therefore
				// hold values of those same types to match.
				case Constants.Card.FILTER.CARD: value = card.IsGlory ? Constants.Card.FILTER_CARD.GLORY : Constants.Card.FILTER_CARD.NORMAL; break;
				case Constants.Card.FILTER.LEAGUE: value = (int)card.LeagueId; break;
				// Filter keys not handled here are skipped, not treated as a mismatch.
				default: continue;
				}
				if( !kv.Value.Contains( value ) )
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// ユーザーのカードがカードフィルタグループに合うか.
		/// </summary>
		public static bool IsCorrespondingFilterTarget( ulong userCardId, uint cardFilterGroupId )
		{
			return IsCorrespondFilterGroup( Work.User.Cards[ userCardId ].CardId, cardFilterGroupId );
		}

		/// <summary>
		/// カードフィルタグループ(MasterCardFilter)に合うか: グループの行のどれかの条件を全部満たせば合う.
		/// 条件の 0 (NONE) は問わない. グループ 0 はすべてのカードに合う.
		/// </summary>
		public static bool IsCorrespondFilterGroup( uint cardId, uint cardFilterGroupId )
		{
			if( cardFilterGroupId == 0 )
			{
				return true;
			}
			MasterCard card = MasterData.Card[ cardId ];
			// Age is measured against the current JST time.
			System.DateTime now = WTTime.GetNowJST();
			// Age in whole years, one less until the birthday's day of year has come. Born on day
			// 200 of 2000 and checked on day 150 of 2024, the age is 23.
			int age = now.Year - card.BirthD.Year - ( now.DayOfYear < card.BirthD.DayOfYear ? 1 : 0 );
			foreach( MasterCardFilter f in MasterData.CardFilter )
			{
				// Rows of other groups, and rows whose ranges or ids do not fit, are skipped. A 0
				// or NONE in a field accepts any card, and a negative age counts as 0.
				if( f.CardFilterGroupId != cardFilterGroupId
					|| !inRange( card.CardRarityId, f.CardRarityMin, f.CardRarityMax )
					|| !inRange( card.CardGrade, f.CardGradeMin, f.CardGradeMax )
					|| !inRange( (uint)System.Math.Max( age, 0 ), f.AgeMin, f.AgeMax )
					|| ( f.CardSeriesId != 0 && f.CardSeriesId != card.CardSeriesId )
					|| ( f.NationalityId != 0 && f.NationalityId != card.Nationality1Id && f.NationalityId != card.Nationality2Id )
					|| ( f.CardSeasonId != 0 && f.CardSeasonId != card.CardSeasonId )
					|| ( f.PosCatId != CSDEF.CARD.ROLE4.NONE && f.PosCatId != card.PosCatId )
					|| ( f.LeagueId != 0 && f.LeagueId != card.LeagueId )
					|| ( f.ClubId != 0 && f.ClubId != card.ClubId )
					|| ( f.CardType != CSDEF.CARD.TYPE.NONE && f.CardType != card.CardType ) )
				{
					continue;
				}
				// Group membership is checked last, since it scans the whole CardGroup table.
				if( f.CardGroupId != 0 && !inGroup( cardId, f.CardGroupId ) )
				{
					continue;
				}
				// The first fitting row is enough; the rows of one group are alternatives.
				return true;
			}
			return false;
		}

		static bool inRange( uint value, uint min, uint max )
		{
			// A 0 on either side leaves that side open. Min 0 and max 3 accept up to 3, and min 2
			// and max 0 accept 2 and above.
			return ( min == 0 || value >= min ) && ( max == 0 || value <= max );
		}

		static bool inGroup( uint cardId, uint cardGroupId )
		{
			foreach( MasterCardGroup g in MasterData.CardGroup )
			{
				if( g.CardGroupId == cardGroupId && g.CardId == cardId )
				{
					return true;
				}
			}
			return false;
		}
	}
}
