/*
 * Groups the popups of the Rtg part of an end-of-match result: two reward popups and one dialog.
 * Each is created lazily as a child of this node, keyed by its property name, and then kept in its
 * field.
 */
using System.Collections.Generic;
using Ws.WorkData.Result.Common;

namespace Ws.WorkData.Result.EndMatch.Rtg
{
	[System.Serializable]
	public sealed class RtgWork : WorkNode
	{

		private CommonRewardPopupWork _winptrewardpopup;
		private CommonRewardPopupWork _victoryrewardpopup;
		private CommonDialogWork _stageunlockpopup;

		//========================================================================
		public RtgWork() { }
		public RtgWork(Dictionary<string, System.Object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
		public RtgWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }


		//=====
		public CommonRewardPopupWork WinPtRewardPopup
		{
			// WinPtRewardPopup and VictoryRewardPopup share one type but pass different keys, so
			// each reads its own data under this node.
			get { return _winptrewardpopup ?? (_winptrewardpopup = new CommonRewardPopupWork(this, "WinPtRewardPopup")); }
		}
		public CommonRewardPopupWork VictoryRewardPopup
		{
			get { return _victoryrewardpopup ?? (_victoryrewardpopup = new CommonRewardPopupWork(this, "VictoryRewardPopup")); }
		}
		public CommonDialogWork StageUnlockPopup
		{
			get { return _stageunlockpopup ?? (_stageunlockpopup = new CommonDialogWork(this, "StageUnlockPopup")); }
		}
	}
}
