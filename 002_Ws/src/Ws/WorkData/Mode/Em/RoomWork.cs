using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Em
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
		/// <summary> 試合ルームコード(merc中)5桁の英大文字・数字 </summary>
		public  string RoomCode { get { return GetStr( "RoomCode" ); } }
		/// <summary> 試合状態 </summary>
		public  CSDEF.EM.GROUP_MATCH_STATE MatchState { get { return GetEnum< CSDEF.EM.GROUP_MATCH_STATE >( "MatchState", CSDEF.EM.GROUP_MATCH_STATE.NONE ); } }
		/// <summary> the room's difficulty (the host's choice), for the members who enter it by its code </summary>
		public  CSDEF.EM.DIFFICULTY Difficulty { get { return GetEnum< CSDEF.EM.DIFFICULTY >( "Difficulty", CSDEF.EM.DIFFICULTY.NONE ); } }


    }
}
