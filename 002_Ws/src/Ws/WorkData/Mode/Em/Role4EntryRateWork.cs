using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Em
{
	/// <summary>
	/// ロール4エントリ変換率データ
	/// </summary>
	[Serializable]
	public sealed class Role4EntryRateWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public Role4EntryRateWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public Role4EntryRateWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public Role4EntryRateWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> ロールキー </summary>
		public  CSDEF.CARD.ROLE4 Role4 { get { return GetEnum< CSDEF.CARD.ROLE4 >( "Role4", CSDEF.CARD.ROLE4.NONE ); } }
		/// <summary> エントリレート値(x/10) </summary>
		public  uint Rate { get { return GetUint( "Rate" ); } }
	}
}
