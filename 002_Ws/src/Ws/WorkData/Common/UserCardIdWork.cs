using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Common
{
	/// <summary>
	/// ユーザーカードID
	/// </summary>
	[Serializable]
	public sealed class UserCardIdWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public UserCardIdWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public UserCardIdWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public UserCardIdWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> ユーザーカードID </summary>
		public  ulong UserCardId { get { return GetUlong( "UserCardId" ); } }

	}
}
