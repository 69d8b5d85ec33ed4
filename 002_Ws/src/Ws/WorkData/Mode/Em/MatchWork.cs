using Ws.WorkData;
using Ws.WorkData.Common;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Em
{
	/// <summary>
	/// 対戦情報データ
	/// </summary>
	[Serializable]
	public sealed class MatchWork : WorkNode
	{
		/// <summary> 対戦NPCキー情報 </summary>
		private WorkNodeDic<UintValueWork> _npcids;
	
		/// <summary> ロール4エントリ変換率 </summary>
		private WorkNodeDic<Role4EntryRateWork> _role4entryrates;
	
		/// <summary> キャンペーン情報 </summary>
		private WorkNodeDic<Ws.WorkData.Common.CampaignWork> _campaigns;
	
		/// <summary> キャンペーン情報 </summary>
		private CampaignWork _campaign;
	
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public MatchWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public MatchWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public MatchWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> エレクトマッチID </summary>
		public  uint EmId { get { return GetUint( "EmId" ); } }
		/// <summary> エレクトマッチグループID </summary>
		public  uint EmMatchGroupId { get { return GetUint( "EmMatchGroupId" ); } }
		/// <summary> 対戦NPCキー情報 </summary>
		public  WorkNodeDic<UintValueWork> NpcIds { get { return _npcids != null ? _npcids : _npcids = new WorkNodeDic<UintValueWork>( this, "NpcIds" ); } }
		/// <summary> ディスプレイID </summary>
		public  uint DispId { get { return GetUint( "DispId" ); } }
		/// <summary> バトルポイント消費量 </summary>
		public  uint ConsumeBp { get { return GetUint( "ConsumeBp" ); } }
		/// <summary> フリーの場合、 本日の自動作成フォーメーションID </summary>
		public  uint TodaysFormationId { get { return GetUint( "TodaysFormationId" ); } }
		/// <summary> クリア済み最大難易度 </summary>
		public  uint ClearedDifficulty { get { return GetUint( "ClearedDifficulty" ); } }
		/// <summary> ロール4エントリ変換率 </summary>
		public  WorkNodeDic<Role4EntryRateWork> Role4EntryRates { get { return _role4entryrates != null ? _role4entryrates : _role4entryrates = new WorkNodeDic<Role4EntryRateWork>( this, "Role4EntryRates" ); } }
		/// <summary> キャンペーン情報 </summary>
		public  WorkNodeDic<Ws.WorkData.Common.CampaignWork> Campaigns { get { return _campaigns != null ? _campaigns : _campaigns = new WorkNodeDic<Ws.WorkData.Common.CampaignWork>( this, "Campaigns" ); } }
		/// <summary> キャンペーン情報 </summary>
		public  CampaignWork Campaign { get { return _campaign != null ? _campaign : _campaign = new CampaignWork( this, "Campaign" ); } }
		/// <summary> 開催期間開始日時 </summary>
		public  DateTime StartDt { get { return GetDateTime( "StartDt" ); } }
		/// <summary> 開催期間終了日時 </summary>
		public  DateTime EndDt { get { return GetDateTime( "EndDt" ); } }
	}
}
