using Ws.WorkData;
using Ws.WorkData.Common;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Card
{
	/// <summary>
	/// カード関連データ
	/// </summary>
	[Serializable]
	public sealed class CardWork : WorkNode
	{
		/// <summary> トレーニングキャンペーン </summary>
		private WorkNodeDic<CampaignWork> _trainingcampaigns;
	
		/// <summary> スキルアップキャンペーン </summary>
		private WorkNodeDic<CampaignWork> _skillupcampaigns;
	
		/// <summary> 限界突破キャンペーン </summary>
		private WorkNodeDic<CampaignWork> _limitbreakcampaigns;
	
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public CardWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public CardWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public CardWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> トレーニングキャンペーン </summary>
		public  WorkNodeDic<CampaignWork> TrainingCampaigns { get { return _trainingcampaigns != null ? _trainingcampaigns : _trainingcampaigns = new WorkNodeDic<CampaignWork>( this, "TrainingCampaigns" ); } }
		/// <summary> スキルアップキャンペーン </summary>
		public  WorkNodeDic<CampaignWork> SkillUpCampaigns { get { return _skillupcampaigns != null ? _skillupcampaigns : _skillupcampaigns = new WorkNodeDic<CampaignWork>( this, "SkillUpCampaigns" ); } }
		/// <summary> 限界突破キャンペーン </summary>
		public  WorkNodeDic<CampaignWork> LimitBreakCampaigns { get { return _limitbreakcampaigns != null ? _limitbreakcampaigns : _limitbreakcampaigns = new WorkNodeDic<CampaignWork>( this, "LimitBreakCampaigns" ); } }


    }
}
