using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.CoinStore
{
	/// <summary>
	/// コインストアデータ
	/// </summary>
	[Serializable]
	public sealed class CoinStoreWork : WorkNode
	{
		/// <summary> 購入カウンタ </summary>
		private WorkNodeDic<BuyCounterWork> _buycounters;
	
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public CoinStoreWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public CoinStoreWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public CoinStoreWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> 購入カウンタ </summary>
		public  WorkNodeDic<BuyCounterWork> BuyCounters { get { return _buycounters != null ? _buycounters : _buycounters = new WorkNodeDic<BuyCounterWork>( this, "BuyCounters" ); } }

	}
}
