//////////////////////////////////////////////////////////////////
// マスタ「スクラッチカード」.
//////////////////////////////////////////////////////////////////

namespace Ws {

	//////////////////////////////////////////////////////////////////

	/// <summary>
	/// クラス定義
	/// </summary>
	//////////////////////////////////////////////////////////////////
    [System.Serializable]
	public class MasterScratchCard : MasterBase
	{
		/// <summary>
		/// The table name every getter passes with idKey.
		/// </summary>
		public MasterScratchCard()
		{
			// マスター名を設定
			MsName = "MasterScratchCard";
		}
		
		/// <summary>
		/// 名称(リワード名)
		/// </summary>
		public string Name {
			// Read through GetStrByStringMaster, with string.Empty as the fallback argument.
			get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "name", string.Empty); }
		}
		
		/// <summary>
		/// 種別
		/// </summary>
		public int Type {
			// A signed int with no enum conversion, so any stored value, including a negative one,
			// is returned unchanged.
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "type", 0); }
		}
		
		/// <summary>
		/// リワード確率グループID
		/// </summary>
		public uint RewardProbGroupId {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_group_id", 0); }
		}
	}
}
