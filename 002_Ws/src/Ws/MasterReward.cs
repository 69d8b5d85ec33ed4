//////////////////////////////////////////////////////////////////
// マスタ「リワード」.
//////////////////////////////////////////////////////////////////
using System;

namespace Ws {

	//////////////////////////////////////////////////////////////////

	/// <summary>
	/// クラス定義
	/// </summary>
	//////////////////////////////////////////////////////////////////
	[Serializable]
	public class MasterReward : MasterBase
	{	
		/// <summary>
		/// Sets the reward table name that every getter passes with idKey.
		/// </summary>
		public MasterReward()
		{
			// マスター名を設定
			MsName = "MasterReward";
		}
		
		/// <summary>
		/// 同一グループのリワードをグループ化するid
		/// </summary>
		public uint RewardGroupId {
			// Only the number is read; rows sharing a group id are not collected here.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_group_id", 0); }
		}
		
		/// <summary>
		/// 対象範囲(開始)
		/// </summary>
		public uint RewardRangeStart {
			// The range start and end are two independent uint columns; nothing here orders them
			// or decides whether the end is inclusive.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_range_start", 0); }
		}
		
		/// <summary>
		/// 対象範囲(終端)
		/// </summary>
		public uint RewardRangeEnd {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_range_end", 0); }
		}
		
		/// <summary>
		/// リワードカテゴリ1
		/// </summary>
		public CSDEF.REWARD.CATE RewardCat1Id {
			// Category 1 is converted to CSDEF.REWARD.CATE, with no fallback argument, while
			// categories 2 and 3 stay uint.
			get { return MasterData.Manager.Data.GetEnum<CSDEF.REWARD.CATE>(MsName, idKey, "reward_cat_1_id"); }
		}
		
		/// <summary>
		/// リワードカテゴリ2
		/// </summary>
		public uint RewardCat2Id {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_cat_2_id", 0); }
		}
		
		/// <summary>
		/// リワードカテゴリ3
		/// </summary>
		public uint RewardCat3Id {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_cat_3_id", 0); }
		}
		
		/// <summary>
		/// 名前(テキストのキー)
		/// </summary>
		public string Name => MasterData.Manager.Data.GetStr(MsName, idKey, "name", string.Empty);

		/// <summary>
		/// リワード個数
		/// </summary>
		public uint RewardNum {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_num", 0); }
		}
		
		/// <summary>
		/// 付加情報1
		/// </summary>
		public uint OptValue1 {
			// A uint with 0 as the fallback; its meaning is not interpreted in this class.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "opt_value_1", 0); }
		}
		
		/// <summary>
		/// メール送信フラグ
		/// </summary>
		public bool IsMail {
			// false is passed as the fallback for the mail flag.
			get { return MasterData.Manager.Data.GetBool(MsName, idKey, "is_mail", false); }
		}
		
		/// <summary>
		/// メール細目文章
		/// </summary>
		public string MailText {
			// Uses GetStrByStringMaster, while Name uses plain GetStr, so the two text columns are
			// resolved differently.
			get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "mail_text", string.Empty); }
		}
		
		/// <summary>
		/// 履歴表示の細目文章
		/// </summary>
		public string MailNoticeText {
			get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "mail_notice_text", string.Empty); }
		}
		
		/// <summary>
		/// リワード履歴表示期間
		/// </summary>
		public uint MailNoticeDays {
			// The number of days is returned raw; no date arithmetic is done here.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "mail_notice_days", 0); }
		}
	}
}
