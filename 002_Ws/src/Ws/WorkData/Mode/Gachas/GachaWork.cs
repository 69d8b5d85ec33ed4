using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Gachas
{
	/// <summary>
	/// ガチャデータ
	/// </summary>
	[Serializable]
	public sealed class GachaWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public GachaWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public GachaWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public GachaWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> ガチャID </summary>
		public  uint GachaId { get { return GetUint( "GachaId" ); } }
		/// <summary> ガチャ表示優先度 </summary>
		public  uint Priority { get { return GetUint( "Priority" ); } }
		/// <summary> ガチャ看板タイプ </summary>
		public  string PlateType { get { return GetStr( "PlateType" ); } }
		/// <summary> ガチャ開始日時 </summary>
		public  DateTime StartDt { get { return GetDateTime( "StartDt" ); } }
		/// <summary> ガチャ終了日時 </summary>
		public  DateTime EndDt { get { return GetDateTime( "EndDt" ); } }
		/// <summary> プレイ回数 </summary>
		public  uint PlayCnt { get { return GetUint( "PlayCnt" ); } }
		/// <summary> 割引回数 </summary>
		public  uint FirstDiscountCnt { get { return GetUint( "FirstDiscountCnt" ); } }
		/// <summary> 初抽選回数 </summary>
		public  uint FirstLotteryCnt { get { return GetUint( "FirstLotteryCnt" ); } }
		/// <summary> 初回報酬回数 </summary>
		public  uint FirstRewardCnt { get { return GetUint( "FirstRewardCnt" ); } }
		/// <summary> 抽選回数 </summary>
		public  uint LotteryCnt { get { return GetUint( "LotteryCnt" ); } }
		/// <summary> 報酬取得回数 </summary>
		public  uint RewardCnt { get { return GetUint( "RewardCnt" ); } }
		/// <summary> 最終リセット回数 </summary>
		public  uint ResetCnt { get { return GetUint( "ResetCnt" ); } }
	}
}
