using Ws.WorkData;
using Ws.WorkData.Common;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Gachas
{
	/// <summary>
	/// ピックアップカードデータ
	/// </summary>
	[Serializable]
	public sealed class PickupCardWork : WorkNode
	{
		/// <summary> カードID </summary>
		private WorkNodeDic<UintValueWork> _cardids;
	
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public PickupCardWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public PickupCardWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public PickupCardWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> インデックス </summary>
		public  uint Index { get { return GetUint( "Index" ); } }
		/// <summary> カードID </summary>
		public  WorkNodeDic<UintValueWork> CardIds { get { return _cardids != null ? _cardids : _cardids = new WorkNodeDic<UintValueWork>( this, "CardIds" ); } }
		/// <summary> ガチャ開始日時 </summary>
		public  DateTime StartDt { get { return GetDateTime( "StartDt" ); } }
		/// <summary> ガチャ終了日時 </summary>
		public  DateTime EndDt { get { return GetDateTime( "EndDt" ); } }
	}
}
