using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Common
{
	/// <summary>
	/// Uint値データ
	/// </summary>
	[Serializable]
	public sealed class UintValueWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public UintValueWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public UintValueWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public UintValueWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> インデックス </summary>
		public  uint Index { get { return GetUint( "Index" ); } }
		/// <summary> 値 </summary>
		public  uint Value { get { return GetUint( "Value" ); } }
	}
}
