using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.League.League
{
	/// <summary>
	/// 前回リーグ結果データ
	/// </summary>
	[Serializable]
	public sealed class LastResultWork : WorkNode
	{
		/// <summary> セク情報 </summary>
		private WorkNodeDic<SecWork> _secs;
	
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public LastResultWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public LastResultWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public LastResultWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> リーグ番号 </summary>
		public  uint LeagueNo { get { return GetUint( "LeagueNo" ); } }
		/// <summary> リーグ属性カテゴリ </summary>
		public  CSDEF.LEAGUE.CAT LeagueCat { get { return GetEnum< CSDEF.LEAGUE.CAT >( "LeagueCat", CSDEF.LEAGUE.CAT.NONE ); } }
		/// <summary> 昇格前の階位 </summary>
		public  uint Div { get { return GetUint( "Div" ); } }
		/// <summary> 昇格後の階位 </summary>
		public  uint NextDiv { get { return GetUint( "NextDiv" ); } }
		/// <summary> 獲得順位 </summary>
		public  uint Rank { get { return GetUint( "Rank" ); } }
		/// <summary> 勝利回数 </summary>
		public  uint WinCnt { get { return GetUint( "WinCnt" ); } }
		/// <summary> 敗戦回数 </summary>
		public  uint LoseCnt { get { return GetUint( "LoseCnt" ); } }
		/// <summary> 引分回数 </summary>
		public  uint DrawCnt { get { return GetUint( "DrawCnt" ); } }
		/// <summary> セク情報 </summary>
		public  WorkNodeDic<SecWork> Secs { get { return _secs != null ? _secs : _secs = new WorkNodeDic<SecWork>( this, "Secs" ); } }

	}
}
