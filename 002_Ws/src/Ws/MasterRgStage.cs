//////////////////////////////////////////////////////////////////
// マスタ「リーグステージ」.
//////////////////////////////////////////////////////////////////

namespace Ws {

	//////////////////////////////////////////////////////////////////

	/// <summary>
	/// クラス定義
	/// </summary>
	//////////////////////////////////////////////////////////////////
	[System.Serializable]
	public class MasterRgStage : MasterBase
	{	
		/// <summary>
		/// Every getter passes this table name with idKey, so it must match the league stage table
		/// in the master data.
		/// </summary>
		public MasterRgStage()
		{
			// マスター名を設定
			MsName = "MasterRgStage";
		}
		
		/// <summary>
		/// 紐づくリーグイベントマスタ
		/// </summary>
		public uint RgEventId {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "rg_event_id", 0); }
		}
		
		/// <summary>
		/// 名称
		/// </summary>
		public string StageName {
			// The stage name goes through GetStrByStringMaster rather than plain GetStr.
			get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "stage_name", string.Empty); }
		}
		
		/// <summary>
		/// レベル(強さ)
		/// </summary>
		public uint RgStageLevel {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "rg_stage_level", 0); }
		}
		
		/// <summary>
		/// GP消費数
		/// </summary>
		public uint ConsumeGp {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "consume_gp", 0); }
		}
		
		/// <summary>
		/// 解禁リーグステージID
		/// </summary>
		public uint UnlockRgStageId {
			// The unlock stage id and the required rank are two separate columns; neither is
			// checked against the other or against existing stages here.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "unlock_rg_stage_id", 0); }
		}
		
		/// <summary>
		/// 前リーグ完了までに必要な順位
		/// </summary>
		public uint UnlockRankPrevStage {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "unlock_rank_prev_stage", 0); }
		}
		
		/// <summary>
		/// NPCチーム総合値平均
		/// </summary>
		public uint NpcAvgTeamTotal {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "npc_avg_team_total", 0); }
		}
		
		/// <summary>
		/// ガチャごとのEPボーナス
		/// </summary>
		public uint EpBonusPerGacha {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_bonus_per_gacha", 0); }
		}
		
		/// <summary>
		/// プレイヤー経験値の基本値
		/// </summary>
		public uint BaseUserExp {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "base_user_exp", 0); }
		}
		
		/// <summary>
		/// カード経験値の基本値
		/// </summary>
		public uint BaseCardExp {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "base_card_exp", 0); }
		}
		
		/// <summary>
		/// リワード(累計EP)グループID
		/// </summary>
		public uint EpRewardGroupId {
			// The three reward group ids (EP, win points, championship count) are plain numbers;
			// collecting the matching MasterReward rows is left to the caller.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_group_id", 0); }
		}
		
		/// <summary>
		/// リワード(勝利ポイント)グループID
		/// </summary>
		public uint WinPtRewardGroupId {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "win_pt_reward_group_id", 0); }
		}
		
		/// <summary>
		/// リワード(優勝回数)グループID
		/// </summary>
		public uint ChampionCntRewardGroupId {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "champion_cnt_reward_group_id", 0); }
		}
		
		/// <summary>
		/// 試合設定マスタID
		/// </summary>
		public uint MatchSettingId {
			// Returned as a number only; fetching the MasterMatchSetting row it names happens
			// elsewhere.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "match_setting_id", 0); }
		}
		
		/// <summary>
		/// ガチャのリワード確率グループID
		/// </summary>
		public uint RgGachaRewardProbGroupId {
			// Read with 0 as the fallback; no MasterRewardProb rows are looked up here.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "rg_gacha_reward_prob_group_id", 0); }
		}
	}
}
