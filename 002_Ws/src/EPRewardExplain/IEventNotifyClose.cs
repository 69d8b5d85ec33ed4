/*
 * Handler interface, so that a close notice can be sent through Unity's ExecuteEvents.
 */
using UnityEngine.EventSystems;

namespace EPRewardExplain
{
	/// <summary>
	/// 報酬内容画面が閉じたことを受け取る(EPRewardExplainController が開いていたシーンのコントローラへ送る).
	/// </summary>
	public interface IEventNotifyClose : IEventSystemHandler
	{
		void OnCloseEPRewardExplain();
	}
}
