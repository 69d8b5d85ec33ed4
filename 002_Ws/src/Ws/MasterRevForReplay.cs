//////////////////////////////////////////////////////////////////
// マスタ「再生用マスタ更新リビジョン」.
//////////////////////////////////////////////////////////////////

namespace Ws {

	//////////////////////////////////////////////////////////////////

	/// <summary>
	/// クラス定義
	/// </summary>
	//////////////////////////////////////////////////////////////////
	[System.Serializable]
	public class MasterRevForReplay : MasterBase
	{	
		/// <summary>
		/// The table name used with idKey by both getters below.
		/// </summary>
		public MasterRevForReplay()
		{
			// マスター名を設定
			MsName = "MasterRevForReplay";
		}
		
		/// <summary>
		/// 関連マスタ
		/// </summary>
		public string MasterName {
			// Returned as stored text; there is no check that it matches the MsName of any master
			// class.
			get { return MasterData.Manager.Data.GetStr(MsName, idKey, "master_name", string.Empty); }
		}
		
		/// <summary>
		/// 更新時のマスタ更新リビジョン
		/// </summary>
		public uint LastChangedRev {
			// A uint read with 0 as the fallback argument.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "last_changed_rev", 0); }
		}
	}
}
