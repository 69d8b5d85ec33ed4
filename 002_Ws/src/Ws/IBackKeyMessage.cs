/*
 * Event-system handler contract for a back-key notification that carries no arguments.
 */
using UnityEngine.EventSystems;


namespace Ws
{
	/// <summary>
	/// 戻るキー押下通知メッセージインターフェース.
	/// </summary>
	public interface IBackKeyMessage : IEventSystemHandler
	{
		void OnBackKeyRecieved();
	}
}
