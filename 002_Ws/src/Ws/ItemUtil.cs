/*
 * Turns a reward, given as a category plus two sub-ids (cate2, cate3), into its display name,
 * description, how-to-obtain text, current holding count, holding cap, whether it can be received
 * in bulk, and its presentation priority. Each method switches on cate1. For REWARD_ID, cate2 is a
 * reward master id: the method looks up that record and calls itself again with the record's own
 * three category ids, so a referenced reward follows the same rules as a direct one. Names and
 * texts come either from MasterData tables or from TextResources keys, and holding counts come
 * from Work.User. CheckItemGetMax combines GetRewardHaveNum and GetRewardMaxHaveNum.
 */
using UnityEngine;
using Ws.WorkData;

namespace Ws
{
	/// <summary>報酬やアイテムに関わるユーティリティクラス</summary>
	public static class ItemUtil
	{
		/// <summary>カード 正式名称</summary>
		public const ulong REWARD_NAME_CARD_FULLNAME = 0;
		/// <summary>カード 略名</summary>
		public const ulong REWARD_NAME_CARD_NICKNAME = 1;

		/// <summary>ＥＢ 無償</summary>
		public const ulong REWARD_NAME_EB_DEFAULT = 0;
		/// <summary>ＥＢ 有償</summary>
		public const ulong REWARD_NAME_EB_PAID    = 1;


		/// <summary>報酬の名称取得</summary>
		public static string GetRewardName( CSDEF.REWARD.CATE cate1, uint cate2 = 0, uint cate3 = 0, ulong option = 0, uint num = 0 )
		{
			// Stays empty when the master record is absent for EMBLEM, CARD or REWARD_ID, and when
			// an ITEM subcategory is not listed.
			var name = string.Empty;

			switch( cate1 )
			{
				// A nonzero num is put directly in front of the name with no separator, so num 500
				// gives "500" followed by the money text; num 0 leaves the bare name.
				case CSDEF.REWARD.CATE.MONEY:	name = TextResources.GetText( "TXT_NAME__00002" );
					if( num != 0 ) {
						name = string.Format("{0}{1}", num, name);
					}
					break;
				// option is read as a bit mask and only bit 0 matters here, so option 3 still
				// picks the paid text and option 2 picks the free one.
				case CSDEF.REWARD.CATE.EB:		name = ((option & REWARD_NAME_EB_PAID) == REWARD_NAME_EB_PAID) ? TextResources.GetText( "TXT_NAME__00007" ) : TextResources.GetText( "TXT_NAME__00001" );	break;
				case CSDEF.REWARD.CATE.EMBLEM:	if( MasterData.Emblem.Exists( cate2 ) )			{ name = MasterData.Emblem[cate2].Name; }						break;
				// Bit 0 of option picks the nickname over the full name; REWARD_NAME_CARD_FULLNAME
				// is 0, so the full name is simply what any even option gives.
				case CSDEF.REWARD.CATE.CARD:	if( MasterData.Card.Exists( cate2 ) )			{ name = ((option & REWARD_NAME_CARD_NICKNAME) == REWARD_NAME_CARD_NICKNAME) ? MasterData.Card[cate2].CardNickName : MasterData.Card[cate2].CardFullName; }		break;
				case CSDEF.REWARD.CATE.ITEM:
				{
					// For items, cate2 is the item subcategory and cate3 is the item id inside
					// that subcategory's table.
					switch( (CSDEF.ITEM.CATE)cate2 )
					{
						case CSDEF.ITEM.CATE.PARAM_RECOVERY:	{ var itemWork = MasterData.ItemRecovery[cate3];		name = itemWork.ItemRecoveryName; }			break;
						case CSDEF.ITEM.CATE.SP_SKILL_MATERIAL:	{ var itemWork = MasterData.ItemSkillMaterial[cate3];	name = itemWork.ItemSkillMaterialName; }	break;
						case CSDEF.ITEM.CATE.CARD_EXP:			{ var itemWork = MasterData.ItemCardExp[cate3];			name = itemWork.ItemCardExpName; }			break;
						case CSDEF.ITEM.CATE.SP_MATCH_UNLOCK:	name = TextResources.GetText( "TXT_NAME__00003" );		break;
						default: break;
					}

					break;
				}
				// These categories index their table by cate2 directly, with no Exists check
				// before the lookup.
				case CSDEF.REWARD.CATE.CARD_LOTTERY:	name = MasterData.CardLottery[cate2].CardLotteryName;			break;
				case CSDEF.REWARD.CATE.GACHA_TICKET:	name = TextResources.GetText( "TXT_NAME__00004" );				break;
				case CSDEF.REWARD.CATE.STORE_COIN:		name = MasterData.CoinStore[cate2].StoreCoinName;				break;
				case CSDEF.REWARD.CATE.RARE_PT:			name = TextResources.GetText( "TXT_NAME__00009" );				break;
				case CSDEF.REWARD.CATE.SCRATCH_CARD:	name = MasterData.ScratchCard[cate2].Name;						break;
				// The nested call passes option 0, so a referenced card or EB gets the full-name
				// or free variant, while RewardNum is passed on: a record for MONEY with RewardNum
				// 500 yields the amount-prefixed money name.
				case CSDEF.REWARD.CATE.REWARD_ID:		if( MasterData.Reward.Exists( cate2 ) )			{ var masterData = MasterData.Reward[cate2]; name = GetRewardName(masterData.RewardCat1Id, masterData.RewardCat2Id, masterData.RewardCat3Id, 0, masterData.RewardNum); }	break;
				case CSDEF.REWARD.CATE.STAMP:			name = MasterData.Stamp[cate2].StampName;						break;
				// Builds a text key from three zero-padded fields, e.g. category value 7, cate2
				// 12, cate3 0 gives "REWARD_NAME__007012000"; a field above 999 grows past three
				// digits.
				default: name = TextResources.GetText(string.Format("REWARD_NAME__{0:D3}{1:D3}{2:D3}", (int)cate1, cate2, cate3)); break;
			}

			return name;
		}


		/// <summary>報酬の説明テキスト取得</summary>
		public static string GetRewardDesc( CSDEF.REWARD.CATE cate1, uint cate2 = 0, uint cate3 = 0 )
		{
			// Stays empty for ITEM subcategories that are not listed and for a REWARD_ID with no
			// master record.
			var desc = string.Empty;

			switch( cate1 )
			{
				case CSDEF.REWARD.CATE.ITEM:
				{
					switch( (CSDEF.ITEM.CATE)cate2 )
					{
						case CSDEF.ITEM.CATE.PARAM_RECOVERY:	{ var itemWork = MasterData.ItemRecovery[cate3];		desc = itemWork.Desc; }			break;
						case CSDEF.ITEM.CATE.SP_SKILL_MATERIAL:	{ var itemWork = MasterData.ItemSkillMaterial[cate3];	desc = itemWork.Desc; }	break;
						case CSDEF.ITEM.CATE.CARD_EXP:			{ var itemWork = MasterData.ItemCardExp[cate3];			desc = itemWork.Desc; }			break;
						// This item type takes its description from a fixed text key, not from a
						// master table.
						case CSDEF.ITEM.CATE.SP_MATCH_UNLOCK:	desc = TextResources.GetText( "TXT_NAME__10003" );		break;
						default: break;
					}

					break;
				}
				case CSDEF.REWARD.CATE.REWARD_ID:	if( MasterData.Reward.Exists( cate2 ) )	{ var data = MasterData.Reward[cate2]; desc = GetRewardDesc( data.RewardCat1Id, data.RewardCat2Id, data.RewardCat3Id ); }	break;
				default:
				{
					// Same layout as the name key with a DESC_ prefix, e.g. 7, 12, 0 gives
					// "REWARD_NAME__DESC_007012000".
					var key = string.Format("REWARD_NAME__DESC_{0:D3}{1:D3}{2:D3}", (int)cate1, cate2, cate3);

					// The key is checked first, so a category with no description text returns an
					// empty string instead of calling GetText with a missing key.
					if( TextResources.IsExistKey(key) ) {
						desc = TextResources.GetText( key );
					}
					break;
				}
			}

			return desc;
		}


		/// <summary>報酬の入手方法説明テキスト取得</summary>
		public static string GetRewardObtain( CSDEF.REWARD.CATE cate1, uint cate2 = 0, uint cate3 = 0 )
		{
			var obtain = string.Empty;

			switch( cate1 )
			{
				case CSDEF.REWARD.CATE.ITEM:
				{
					// Only skill-material and card-exp items carry obtain text; apart from the
					// REWARD_ID recursion, every other category returns empty.
					switch( (CSDEF.ITEM.CATE)cate2 )
					{
						case CSDEF.ITEM.CATE.SP_SKILL_MATERIAL:	{ var itemWork = MasterData.ItemSkillMaterial[cate3];	obtain = itemWork.Obtain; }	break;
						case CSDEF.ITEM.CATE.CARD_EXP:			{ var itemWork = MasterData.ItemCardExp[cate3];			obtain = itemWork.Obtain; }	break;
						default: break;
					}

					break;
				}
				case CSDEF.REWARD.CATE.REWARD_ID:	if( MasterData.Reward.Exists( cate2 ) )	{ var data = MasterData.Reward[cate2]; obtain = GetRewardObtain( data.RewardCat1Id, data.RewardCat2Id, data.RewardCat3Id ); }	break;
				default: break;
			}

			return obtain;
		}


		/// <summary>現在使用できるアイテム個数取得</summary>
		public static bool GetRewardHaveNum( out uint haveNum, CSDEF.REWARD.CATE cate1, uint cate2 = 0, uint cate3 = 0 )
		{
			var work = Work.User;
			haveNum = 0;
			// The return value is false for EMBLEM and CARD_LOTTERY, whatever is owned. REWARD_ID
			// passes on the nested result, and every other case, including the logged default,
			// returns true; haveNum stays 0 wherever nothing is read.
			var checkValue = true;

			switch( cate1 )
			{
				case CSDEF.REWARD.CATE.MONEY:		haveNum = work.Money;		break;
				case CSDEF.REWARD.CATE.EB:			haveNum = work.Pb;			break;
				// An emblem counts as 1 only when it exists in master data, is in the user's
				// emblem map and is not deleted; checkValue is cleared in every case.
				case CSDEF.REWARD.CATE.EMBLEM:		if( MasterData.Emblem.Exists( cate2 ) && work.EmblemIds.ContainsKey( cate2 ) && !work.EmblemIds[cate2].IsDeleted() )	haveNum = 1;				checkValue = false;	break;
				case CSDEF.REWARD.CATE.CARD:		if( MasterData.Card.Exists( cate2 ) )	haveNum = (uint)ExUserWork.GetTargetCardIdCardNum( work, cate2 );						break;
				case CSDEF.REWARD.CATE.ITEM:
				{
					var type = (CSDEF.ITEM.CATE)cate2;
					var itemId = cate3;
					var itemWork = work.Items;

					// The item lists are grouped by subcategory. The first entry with a matching
					// ItemId decides the count, and a deleted entry counts as 0.
					if( itemWork.ContainsKey( (int)type ) )
					{
						foreach( var wk in itemWork[(ulong)type] )
						{
							if( wk.ItemId == itemId )
							{
								haveNum = wk.IsDeleted() ? 0 : wk.ItemNum;
								break;
							}
						}
					}
					break;
				}
				case CSDEF.REWARD.CATE.CARD_LOTTERY:		checkValue = false;	break;
				case CSDEF.REWARD.CATE.GACHA_TICKET:		haveNum = work.GachaTicket;	break;
				case CSDEF.REWARD.CATE.STORE_COIN:
				{
					if( work.StoreCoins.ContainsKey( cate2 ) )
					{
						var itemNum = work.StoreCoins[cate2];
						// A deleted coin record counts as 0 rather than its stored Coin value.
						haveNum = itemNum.IsDeleted() ? 0 : itemNum.Coin;
					}
					break;
				}
				// VS is read from Work.Mode.Vs.User, not from the Work.User held in work.
				case CSDEF.REWARD.CATE.VS:			haveNum = Work.Mode.Vs.User.Scarf;	break;
				case CSDEF.REWARD.CATE.RARE_PT:		haveNum = work.RarePt;		break;
				case CSDEF.REWARD.CATE.REWARD_ID:
				{
					if( MasterData.Reward.Exists( cate2 ) )
					{
						var data = MasterData.Reward[cate2];
						checkValue = GetRewardHaveNum(out haveNum, data.RewardCat1Id, data.RewardCat2Id, data.RewardCat3Id);
					}
					break;
				}
				default:	Debug.LogErrorFormat("アイテムの個数取得処理が実装されていません。必ず実装してください({0})", cate1.ToString());	break;
			}

			return checkValue;
		}


		/// <summary>アイテムの最大値取得</summary>
		public static uint GetRewardMaxHaveNum( CSDEF.REWARD.CATE cate1, uint cate2 = 0, uint cate3 = 0 )
		{
			// uint.MaxValue is kept for anything not matched below, including unlisted item
			// subcategories and a REWARD_ID with no master record.
			uint maxNum = uint.MaxValue;

			switch( cate1 )
			{
				case CSDEF.REWARD.CATE.UNIFORM:		maxNum = 1;					break;	// ユニフォーム
				case CSDEF.REWARD.CATE.MONEY:		maxNum = 99999999;			break;
				case CSDEF.REWARD.CATE.EB:			maxNum = 99999;				break;
				// The card cap is taken from the user's current CardMax, not from a constant.
				case CSDEF.REWARD.CATE.CARD:		maxNum = Work.User.CardMax;	break;
				case CSDEF.REWARD.CATE.ITEM:
				{
					var type = (CSDEF.ITEM.CATE)cate2;
					var itemId = cate3;

					switch( type )
					{
						case CSDEF.ITEM.CATE.PARAM_RECOVERY:
						case CSDEF.ITEM.CATE.SP_MATCH_UNLOCK:		maxNum = 99999;	break;
						case CSDEF.ITEM.CATE.SP_SKILL_MATERIAL:
						case CSDEF.ITEM.CATE.CARD_EXP:				maxNum = 99999;	break;
					}
					break;
				}
				case CSDEF.REWARD.CATE.EMBLEM:		maxNum = 1;					break;
				case CSDEF.REWARD.CATE.CARD_LOTTERY:maxNum = 1;					break;
				case CSDEF.REWARD.CATE.GACHA_TICKET:maxNum = 99999;				break;
				case CSDEF.REWARD.CATE.STORE_COIN:	maxNum = 99999999;			break;
				case CSDEF.REWARD.CATE.STAMP:		maxNum = 1;					break;
				case CSDEF.REWARD.CATE.VS:			maxNum = 99;				break;
				case CSDEF.REWARD.CATE.FORMATION:	maxNum = 1;					break;
				case CSDEF.REWARD.CATE.RARE_PT:		maxNum = 99999999;			break;
				case CSDEF.REWARD.CATE.REWARD_ID:
				{
					if( MasterData.Reward.Exists( cate2 ) )
					{
						var data = MasterData.Reward[cate2];
						maxNum = GetRewardMaxHaveNum( data.RewardCat1Id, data.RewardCat2Id, data.RewardCat3Id );
					}
					break;
				}
				// After logging, the default case still returns uint.MaxValue.
				default:	Debug.LogErrorFormat("アイテムの最大値取得処理が実装されていません。必ず実装してください({0})", cate1.ToString());	break;
			}

			return maxNum;
		}


		/// <summary>対象アイテムが上限を超えるかを求める</summary>
		public static bool CheckItemGetMax( uint addNum, CSDEF.REWARD.CATE cate1, uint cate2 = 0, uint cate3 = 0 )
		{
			// These categories never count as over the cap, whatever amount is added.
			switch( cate1 )
			{
				case CSDEF.REWARD.CATE.UNIFORM:
				case CSDEF.REWARD.CATE.EMBLEM:
				case CSDEF.REWARD.CATE.CARD_LOTTERY:
				case CSDEF.REWARD.CATE.STAMP:
				case CSDEF.REWARD.CATE.FORMATION:
				{
					return false;
				}
				// When the reward record is missing this falls through to the general path, where
				// holding is 0 and the cap is uint.MaxValue.
				case CSDEF.REWARD.CATE.REWARD_ID:	if( MasterData.Reward.Exists( cate2 ) )	{ var data = MasterData.Reward[cate2]; return CheckItemGetMax( addNum, data.RewardCat1Id, data.RewardCat2Id, data.RewardCat3Id ); }	break;
			}

			uint haveNum = 0;
			// Only haveNum is used; the bool returned by GetRewardHaveNum is ignored here.
			GetRewardHaveNum( out haveNum, cate1, cate2, cate3 );

			var maxNum = GetRewardMaxHaveNum( cate1, cate2, cate3 );
			// True only when the total passes the cap: holding 99990 EB plus 10 is 100000, over
			// 99999, so true; 99989 plus 10 reaches exactly 99999, so false.
			return maxNum < haveNum + addNum;
		}


		/// <summary>アイテム報酬の一括受け取りが可能か</summary>
		public static bool CheckItemBulkGet( CSDEF.REWARD.CATE cate1, uint cate2 = 0, uint cate3 = 0 )
		{
			// CARD_LOTTERY is the only category set to false; the logged default and a missing
			// REWARD_ID record both leave true.
			bool isBulk = true;

			switch( cate1 )
			{
				case CSDEF.REWARD.CATE.EB:
				case CSDEF.REWARD.CATE.MONEY:
				case CSDEF.REWARD.CATE.CARD:
				case CSDEF.REWARD.CATE.ITEM:
				case CSDEF.REWARD.CATE.UNIFORM:
				case CSDEF.REWARD.CATE.EMBLEM:
				case CSDEF.REWARD.CATE.STAMP:
				case CSDEF.REWARD.CATE.GACHA_TICKET:
				case CSDEF.REWARD.CATE.STORE_COIN:
				case CSDEF.REWARD.CATE.FORMATION:
				case CSDEF.REWARD.CATE.VS:
				case CSDEF.REWARD.CATE.RARE_PT:								isBulk = true;											break;
				case CSDEF.REWARD.CATE.CARD_LOTTERY:						isBulk = false;											break;
				case CSDEF.REWARD.CATE.REWARD_ID:	if( MasterData.Reward.Exists( cate2 ) )	{ var data = MasterData.Reward[cate2]; isBulk = CheckItemBulkGet( data.RewardCat1Id, data.RewardCat2Id, data.RewardCat3Id ); }	break;
				default:
					Debug.LogErrorFormat("アイテムの一括受け取り処理が実装されていません。必ず実装してください({0})", cate1.ToString());
					break;
			}

			return isBulk;
		}

		/// <summary>アイテムの優先度（獲得演出を優先度通りに演出させるため、実際の受け取り処理の優先度はここで指定する）</summary>
		public static uint GetRewardPriority(CSDEF.REWARD.CATE cate)
		{
			// Categories not listed, such as VS, RARE_PT and REWARD_ID, get 0.
			uint ret = 0;
			switch(cate)
			{
			case CSDEF.REWARD.CATE.EB: ret = 500; break;
			case CSDEF.REWARD.CATE.MONEY: ret = 200; break;
			case CSDEF.REWARD.CATE.CARD: ret = 1000; break;
			case CSDEF.REWARD.CATE.ITEM: ret = 400; break;
			case CSDEF.REWARD.CATE.UNIFORM: ret = 800; break;
			case CSDEF.REWARD.CATE.EMBLEM: ret = 700; break;
			case CSDEF.REWARD.CATE.CARD_LOTTERY: ret = 100; break;
			case CSDEF.REWARD.CATE.STAMP: ret = 600; break;
			case CSDEF.REWARD.CATE.GACHA_TICKET: ret = 1100; break;
			case CSDEF.REWARD.CATE.STORE_COIN: ret = 300; break;
			case CSDEF.REWARD.CATE.FORMATION: ret = 900; break;
			case CSDEF.REWARD.CATE.RG: ret = 1200; break;	//冒険RG報酬
			}
			return ret;
		}
	}
}
