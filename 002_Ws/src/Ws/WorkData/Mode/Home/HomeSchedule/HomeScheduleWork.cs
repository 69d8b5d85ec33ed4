using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Home.HomeSchedule
{
	/// <summary>
	/// ホーム背景データ
	/// </summary>
	[Serializable]
	public sealed class HomeScheduleWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public HomeScheduleWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public HomeScheduleWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public HomeScheduleWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> インデックス </summary>
		public  uint Index { get { return GetUint( "Index" ); } }
		/// <summary> ホーム画面で表示する背景分類名。 モジュール単位で指定する。 "Common"の場合、 全モジュールで背景切り替えのタイミング。 モジュール名とリソースの命名規約に従う。 </summary>
		public  string HomeBgName { get { return GetStr( "HomeBgName" ); } }
		/// <summary> ホーム画面からの背景変更処理カテゴリ </summary>
		public  CSDEF.HOME.PROC_CAT ProcCat { get { return GetEnum< CSDEF.HOME.PROC_CAT >( "ProcCat", CSDEF.HOME.PROC_CAT.NORMAL ); } }
		/// <summary> 背景開始日時 </summary>
		public  DateTime StartDt { get { return GetDateTime( "StartDt" ); } }
		/// <summary> 背景終了日時 </summary>
		public  DateTime EndDt { get { return GetDateTime( "EndDt" ); } }
	}
}
