//////////////////////////////////////////////////////////////////
// マスタ「ミッション」.
//////////////////////////////////////////////////////////////////
using System;

namespace Ws {

	//////////////////////////////////////////////////////////////////

	/// <summary>
	/// クラス定義
	/// </summary>
	//////////////////////////////////////////////////////////////////
	[Serializable]
	public class MasterMission : MasterBase
	{	
		/// <summary>
		/// All getters use MsName as the table name, so this string must match the mission table in
		/// the loaded master data.
		/// </summary>
		public MasterMission()
		{
			// マスター名を設定
			MsName = "MasterMission";
		}
		
		/// <summary>
		/// ミッションカテゴリ
		/// </summary>
		public CSDEF.MISSION.CAT MissionCat {
			// GetEnum gets no fallback argument, so a missing or unknown mission_cat is handled
			// inside GetEnum.
			get { return MasterData.Manager.Data.GetEnum<CSDEF.MISSION.CAT>(MsName, idKey, "mission_cat"); }
		}
		
		/// <summary>
		/// ミッション実行イベントID
		/// </summary>
		public uint MissionEventId {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "mission_event_id", 0); }
		}
		
		/// <summary>
		/// 表示順序
		/// </summary>
		public uint OrderNo {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "order_no", 0); }
		}
		
		/// <summary>
		/// ゲージ表示フラグ
		/// </summary>
		public bool IsVisibleGauge {
			// false is passed as the fallback for the gauge flag.
			get { return MasterData.Manager.Data.GetBool(MsName, idKey, "is_visible_gauge", false); }
		}
		
		/// <summary>
		/// ミッションごとの転送先シーン名
		/// </summary>
		public string TransitionSceneName {
			get { return MasterData.Manager.Data.GetStr(MsName, idKey, "transition_scene_name", string.Empty); }
		}
		
		/// <summary>
		/// 開始日時
		/// </summary>
		public System.DateTime NormalMissionStartDt {
			// GetDateTime is called without a fallback argument. The start and end columns are
			// read independently, and nothing here checks that the start comes before the end.
			get { return MasterData.Manager.Data.GetDateTime(MsName, idKey, "normal_mission_start_dt"); }
		}
		
		/// <summary>
		/// 終了日時
		/// </summary>
		public System.DateTime NormalMissionEndDt {
			get { return MasterData.Manager.Data.GetDateTime(MsName, idKey, "normal_mission_end_dt"); }
		}
	}
}
