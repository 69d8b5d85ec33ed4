using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Fm
{
	/// <summary>
	/// FM関連データ
	/// </summary>
	[Serializable]
	public sealed class FmWork : WorkNode
	{
		/// <summary> ルーム情報 </summary>
		private RoomWork _room;
	
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public FmWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public FmWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public FmWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> バトルポイント消費量 </summary>
		public  uint ConsumeBp { get { return GetUint( "ConsumeBp" ); } }
		/// <summary> (Qast)フレンドマッチエンチャントマーケットの商品が格納されている商店ID </summary>
		public  uint StoreId { get { return GetUint( "StoreId" ); } }
		/// <summary> 初回対面報酬グループID </summary>
		public  uint FirstMeetingRewardGroupId { get { return GetUint( "FirstMeetingRewardGroupId" ); } }
		/// <summary> ポーリングを行う秒間隔値 </summary>
		public  uint PollingIntervalSec { get { return GetUint( "PollingIntervalSec" ); } }
		/// <summary> 相手の初回対面報酬がなくなるまでの回数 </summary>
		public  uint RemainFirstMeetingBonusNum { get { return GetUint( "RemainFirstMeetingBonusNum" ); } }
		/// <summary> ルーム情報 </summary>
		public  RoomWork Room { get { return _room != null ? _room : _room = new RoomWork( this, "Room" ); } }


    }
}
