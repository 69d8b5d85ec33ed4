//////////////////////////////////////////////////////////////////
// マスタ「ミッションノルマ」.
//////////////////////////////////////////////////////////////////
using System;

namespace Ws {

	//////////////////////////////////////////////////////////////////
	
	/// <summary>
	/// クラス定義
	/// </summary>
	//////////////////////////////////////////////////////////////////
	[Serializable]
	public class MasterMissionNorma : MasterBase
	{
		/// <summary>
		/// The string set here is the table name every getter passes with idKey, so it must match
		/// the norma table in the master data.
		/// </summary>
		public MasterMissionNorma()
		{
			// マスター名を設定
			MsName = "MasterMissionNorma";
		}
		
		/// <summary>
		/// 紐づくミッションID
		/// </summary>
		public uint MissionId {
			// Returns the mission id number only; the matching MasterMission row is not looked up
			// here.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "mission_id", 0); }
		}
		
		/// <summary>
		/// ノルマ番号
		/// </summary>
		public uint NormaNo {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "norma_no", 0); }
		}
		
		/// <summary>
		/// ノルマ名
		/// </summary>
		public string Name {
			// Read through GetStrByStringMaster rather than GetStr, as PlateName is, so the two
			// kinds of text column are resolved by different calls; Hint uses the same call as
			// Name.
			get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "name", string.Empty); }
		}
		
		/// <summary>
		/// ノルマ達成値
		/// </summary>
		public uint NormaValue {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "norma_value", 0); }
		}
		
		/// <summary>
		/// リワードカテゴリ1
		/// </summary>
		public CSDEF.REWARD.CATE RewardCat1 {
			// Only the first reward category is read as a CSDEF.REWARD.CATE enum; categories 2 and
			// 3 stay plain uint values.
			get { return MasterData.Manager.Data.GetEnum<CSDEF.REWARD.CATE>(MsName, idKey, "reward_cat1"); }
		}
		
		/// <summary>
		/// リワードカテゴリ2
		/// </summary>
		public uint RewardCat2 {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_cat2", 0); }
		}
		
		/// <summary>
		/// リワードカテゴリ3
		/// </summary>
		public uint RewardCat3 {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_cat3", 0); }
		}
		
		/// <summary>
		/// リワード個数
		/// </summary>
		public uint RewardNum {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_num", 0); }
		}
		
		/// <summary>
		/// プレート名
		/// </summary>
		public string PlateName {
			// Plain GetStr: the stored text is returned as read, with string.Empty as the fallback
			// argument.
			get { return MasterData.Manager.Data.GetStr(MsName, idKey, "plate_name", string.Empty); }
		}
		
		/// <summary>
		/// ヒント
		/// </summary>
		public string Hint {
			get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "hint", string.Empty); }
		}
	}
}
