//////////////////////////////////////////////////////////////////
// マスタ「リーグステージ対戦NPC」.
//////////////////////////////////////////////////////////////////

namespace Ws {

	//////////////////////////////////////////////////////////////////

	/// <summary>
	/// クラス定義
	/// </summary>
	//////////////////////////////////////////////////////////////////
    [System.Serializable]
	public class MasterRgNpc : MasterBase
	{
		/// <summary>
		/// The table name used with idKey by every getter of this class.
		/// </summary>
		public MasterRgNpc()
		{
			// マスター名を設定
			MsName = "MasterRgNpc";
		}
		
		/// <summary>
		/// リーグステージマスタID
		/// </summary>
		public uint RgStageId {
			// Only the stage id number is returned; the MasterRgStage row is not fetched here.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "rg_stage_id", 0); }
		}
		
		/// <summary>
		/// NPCデッキ編成マスタID
		/// </summary>
		public uint NpcDeckId {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "npc_deck_id", 0); }
		}
		
		/// <summary>
		/// 勝敗判定用の攻撃力
		/// </summary>
		public uint RgNpcAtkPt {
			// The attack and defence points are read independently as uint; how they decide a win
			// or loss is left to the caller.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "rg_npc_atk_pt", 0); }
		}
		
		/// <summary>
		/// 勝敗判定用の守備力
		/// </summary>
		public uint RgNpcDefPt {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "rg_npc_def_pt", 0); }
		}
	}
}
