using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Em
{
	/// <summary>
	/// キャンペーンデータ
	/// </summary>
	[Serializable]
	public sealed class CampaignWork : WorkNode
	{
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public CampaignWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public CampaignWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public CampaignWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> キャンペーンマスターID </summary>
		public  uint Id { get { return GetUint( "Id" ); } }
		/// <summary> キャンペーン効果値変化量(倍率) </summary>
		public  uint Value { get { return GetUint( "Value" ); } }
		/// <summary> 開催期間開始日時 </summary>
		public  DateTime StartDt { get { return GetDateTime( "StartDt" ); } }
		/// <summary> 開催期間終了日時 </summary>
		public  DateTime EndDt { get { return GetDateTime( "EndDt" ); } }
	}
}
