using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Home.Infomation
{
	/// <summary>
	/// インフォメーションデータ
	/// </summary>
	[Serializable]
	public sealed class InfomationWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public InfomationWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public InfomationWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public InfomationWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> インフォメーションリストのスケジュールID </summary>
		public  uint ListScheduleId { get { return GetUint( "ListScheduleId" ); } }
		/// <summary> インフォメーション詳細ページのスケジュールID </summary>
		public  uint DetailScheduleId { get { return GetUint( "DetailScheduleId" ); } }

	}
}
