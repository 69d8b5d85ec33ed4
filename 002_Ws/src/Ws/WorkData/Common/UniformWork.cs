using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Common
{
	/// <summary>
	/// ユニフォームデータ
	/// </summary>
	[Serializable]
	public sealed class UniformWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public UniformWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public UniformWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public UniformWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> ユニフォームID </summary>
		public  uint UniformId { get { return GetUint( "UniformId" ); } }
		/// <summary> ソックスユニフォームID </summary>
		public  uint SocksUniformId { get { return GetUint( "SocksUniformId" ); } }
		/// <summary> メインカラーID </summary>
		public  uint MainColorId { get { return GetUint( "MainColorId" ); } }
		/// <summary> サブカラーID </summary>
		public  uint SubColorId { get { return GetUint( "SubColorId" ); } }
	}
}
