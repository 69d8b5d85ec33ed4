using Ws.WorkData;
using Ws.WorkData.Common;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.League.League
{
	/// <summary>
	/// セクデータ
	/// </summary>
	[Serializable]
	public sealed class SecWork : WorkNode
	{
		/// <summary> 対戦相手のチーム情報 情報なしはNULL </summary>
		private TeamWork _rivalteam;
	
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public SecWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public SecWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public SecWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> セク番号 </summary>
		public  uint SecNo { get { return GetUint( "SecNo" ); } }
		/// <summary> 試合終了日時 未試合の場合はNULL </summary>
		public  DateTime MatchDt { get { return GetDateTime( "MatchDt" ); } }
		/// <summary> 対戦相手のユーザID 対戦相手が存在しない場合は0 </summary>
		public  uint RivalUserId { get { return GetUint( "RivalUserId" ); } }
		/// <summary> 対戦相手のチーム情報 情報なしはNULL </summary>
		public  TeamWork RivalTeam { get { return _rivalteam != null ? _rivalteam : _rivalteam = new TeamWork( this, "RivalTeam" ); } }
		/// <summary> 獲得スコア 未試合の場合はNULL </summary>
		public  uint SelfScore { get { return GetUint( "SelfScore" ); } }
		/// <summary> 対戦相手の獲得スコア 未試合の場合はNULL </summary>
		public  uint RivalScore { get { return GetUint( "RivalScore" ); } }


    }
}
