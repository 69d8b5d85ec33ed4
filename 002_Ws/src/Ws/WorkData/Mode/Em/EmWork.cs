using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Em
{
	/// <summary>
	/// EMデータ
	/// </summary>
	[Serializable]
	public sealed class EmWork : WorkNode
	{
		/// <summary> 対戦情報 </summary>
		private WorkNodeDic<MatchWork> _matches;
	
		/// <summary> ルーム情報 </summary>
		private RoomWork _room;
	
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public EmWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public EmWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public EmWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> ポーリングを行う秒間隔値 </summary>
		public  uint PollingIntervalSec { get { return GetUint( "PollingIntervalSec" ); } }
		/// <summary> 最終更新時からの経過で試合ルームをクローズさせてよい秒値 </summary>
		public  uint TimeoutSecSinceLastUpdated { get { return GetUint( "TimeoutSecSinceLastUpdated" ); } }
		/// <summary> (Qast)エンチャントマーケットの商品が格納されている商店ID </summary>
		public  uint StoreId { get { return GetUint( "StoreId" ); } }
		/// <summary> 多人数参加試合開催状況のマッチルームID </summary>
		public  string MatchRoomId { get { return GetStr( "MatchRoomId" ); } }
		/// <summary> 対戦情報 </summary>
		public  WorkNodeDic<MatchWork> Matches { get { return _matches != null ? _matches : _matches = new WorkNodeDic<MatchWork>( this, "Matches" ); } }
		/// <summary> ルーム情報 </summary>
		public  RoomWork Room { get { return _room != null ? _room : _room = new RoomWork( this, "Room" ); } }


    }
}
