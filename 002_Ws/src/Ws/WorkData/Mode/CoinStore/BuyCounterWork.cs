using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.CoinStore
{
	/// <summary>
	/// コインストア購入カウンタデータ
	/// </summary>
	[Serializable]
	public sealed class BuyCounterWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public BuyCounterWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public BuyCounterWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public BuyCounterWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> コインストアID </summary>
		public  uint CoinStoreItemId { get { return GetUint( "CoinStoreItemId" ); } }
		/// <summary> 購入回数 </summary>
		public  uint BuyCnt { get { return GetUint( "BuyCnt" ); } }
		/// <summary> デイリー購入回数 </summary>
		public  uint DailyBuyCnt { get { return GetUint( "DailyBuyCnt" ); } }
		/// <summary> ウィークリー購入回数 </summary>
		public  uint WeeklyBuyCnt { get { return GetUint( "WeeklyBuyCnt" ); } }
		/// <summary> マンスリー購入回数 </summary>
		public  uint MonthlyBuyCnt { get { return GetUint( "MonthlyBuyCnt" ); } }
		/// <summary> 最終更新時間 </summary>
		public  DateTime LastUpdateDt { get { return GetDateTime( "LastUpdateDt" ); } }
	}
}
