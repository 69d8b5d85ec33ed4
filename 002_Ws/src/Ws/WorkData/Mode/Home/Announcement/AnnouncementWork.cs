using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Home.Announcement
{
	/// <summary>
	/// アナウンスデータ
	/// </summary>
	[Serializable]
	public sealed class AnnouncementWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public AnnouncementWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public AnnouncementWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public AnnouncementWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> アナウンススケジュールID </summary>
		public  uint ScheduleId { get { return GetUint( "ScheduleId" ); } }
		/// <summary> 表示頻度カテゴリ </summary>
		public  CSDEF.ANNOUNCEMENT.DISP_FREQ_CAT DispFreqCat { get { return GetEnum< CSDEF.ANNOUNCEMENT.DISP_FREQ_CAT >( "DispFreqCat", CSDEF.ANNOUNCEMENT.DISP_FREQ_CAT.NONE ); } }
		/// <summary> 表示カテゴリ </summary>
		public  CSDEF.ANNOUNCEMENT.DISP_CAT DispCat { get { return GetEnum< CSDEF.ANNOUNCEMENT.DISP_CAT >( "DispCat", CSDEF.ANNOUNCEMENT.DISP_CAT.WEB ); } }
		/// <summary> [表示カテゴリ]がWEBの時、 表示するURL。 その他の時、 該当する処理のパラメータ値。 </summary>
		public  string Prm { get { return GetStr( "Prm" ); } }
		/// <summary> アナウンス開始日時 </summary>
		public  DateTime StartDt { get { return GetDateTime( "StartDt" ); } }
		/// <summary> アナウンス終了日時 </summary>
		public  DateTime EndDt { get { return GetDateTime( "EndDt" ); } }
	}
}
