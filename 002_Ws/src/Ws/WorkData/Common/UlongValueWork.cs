using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Common
{
	/// <summary>
	/// Ulong値データ
	/// </summary>
	[Serializable]
	public sealed class UlongValueWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public UlongValueWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public UlongValueWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public UlongValueWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> インデックス </summary>
		public  uint Index { get { return GetUint( "Index" ); } }
		/// <summary> 値 </summary>
		public  ulong Value { get { return GetUlong( "Value" ); } }
	}
}
