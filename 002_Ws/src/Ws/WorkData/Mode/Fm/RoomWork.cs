using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Fm
{
	/// <summary>
	/// ルーム情報データ
	/// </summary>
	[Serializable]
	public sealed class RoomWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public RoomWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public RoomWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public RoomWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> ホスト指定ユーザID(自分の場合は0) </summary>
		public  ulong HostUserId { get { return GetUlong( "HostUserId" ); } }
		/// <summary> 対戦相手指定ユーザID </summary>
		public  ulong GuestUserId { get { return GetUlong( "GuestUserId" ); } }
		/// <summary> 対戦募集招待コード </summary>
		public  string InviteCode { get { return GetStr( "InviteCode" ); } }
		/// <summary> 試合状態 </summary>
		public  CSDEF.MODE_FM.MATCH_STATE MatchState { get { return GetEnum< CSDEF.MODE_FM.MATCH_STATE >( "MatchState", CSDEF.MODE_FM.MATCH_STATE.NONE ); } }


    }
}
