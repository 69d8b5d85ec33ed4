using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Home.Banner
{
	/// <summary>
	/// バナーデータ
	/// </summary>
	[Serializable]
	public sealed class BannerWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public BannerWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public BannerWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public BannerWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> インデックス </summary>
		public  uint Index { get { return GetUint( "Index" ); } }
		/// <summary> バナー管理番号 </summary>
		public  uint BannerNo { get { return GetUint( "BannerNo" ); } }
		/// <summary> タッチイベントカテゴリ </summary>
		public  CSDEF.HOME.BANNER_TOUCH_EVENT_CAT TouchEventCat { get { return GetEnum< CSDEF.HOME.BANNER_TOUCH_EVENT_CAT >( "TouchEventCat", CSDEF.HOME.BANNER_TOUCH_EVENT_CAT.NONE ); } }
		/// <summary> [タッチイベントカテゴリ]が[NONE]の時、 NULL。 それ以外の時、 該当する処理のパラメータ値。 </summary>
		public  string TouchEventValue { get { return GetStr( "TouchEventValue" ); } }
		/// <summary> バナー開始日時 </summary>
		public  DateTime StartDt { get { return GetDateTime( "StartDt" ); } }
		/// <summary> バナー終了日時 </summary>
		public  DateTime EndDt { get { return GetDateTime( "EndDt" ); } }
		/// <summary> 表示位置 </summary>
		public  CSDEF.HOME_BANNER.DISP_POS DispPos { get { return GetEnum< CSDEF.HOME_BANNER.DISP_POS >( "DispPos", CSDEF.HOME_BANNER.DISP_POS.NONE ); } }
		/// <summary> タップで開くページ </summary>
		public  string Url { get { return GetStr( "Url" ); } }
	}
}
