using Ws.WorkData;
using Ws.WorkData.Mode.Home.Banner;
using Ws.WorkData.Mode.Home.HomeSchedule;
using Ws.WorkData.Mode.Home.Announcement;
using Ws.WorkData.Mode.Home.Infomation;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Home
{
	/// <summary>
	/// ホーム画面に関わるデータ
	/// </summary>
	[Serializable]
	public sealed class HomeWork : WorkNode
	{
		/// <summary> バナー表示情報 </summary>
		private WorkNodeDic<BannerWork> _banners;
	
		/// <summary> ホーム背景情報 </summary>
		private WorkNodeDic<HomeScheduleWork> _homeschedule;
	
		/// <summary> アナウンス情報 </summary>
		private WorkNodeDic<AnnouncementWork> _announcements;
	
		/// <summary> インフォメーション情報 </summary>
		private InfomationWork _info;
	
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public HomeWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public HomeWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public HomeWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> バナー表示情報 </summary>
		public  WorkNodeDic<BannerWork> Banners { get { return _banners != null ? _banners : _banners = new WorkNodeDic<BannerWork>( this, "Banners" ); } }
		/// <summary> ホーム背景情報 </summary>
		public  WorkNodeDic<HomeScheduleWork> HomeSchedule { get { return _homeschedule != null ? _homeschedule : _homeschedule = new WorkNodeDic<HomeScheduleWork>( this, "HomeSchedule" ); } }
		/// <summary> アナウンス情報 </summary>
		public  WorkNodeDic<AnnouncementWork> Announcements { get { return _announcements != null ? _announcements : _announcements = new WorkNodeDic<AnnouncementWork>( this, "Announcements" ); } }
		/// <summary> インフォメーション情報 </summary>
		public  InfomationWork Info { get { return _info != null ? _info : _info = new InfomationWork( this, "Info" ); } }
	}
}
