/*
 * Defines an event-system notification that carries one basic action type, and the set of types it
 * can carry, with NONE at zero.
 */
using UnityEngine.EventSystems;


namespace Ws.SceneControllerMessage
{
	/// <summary>
	/// SceneControllerのリザルト表示の場合に送信される基本動作操作の通知メッセージインターフェース.
	/// </summary>
	public interface IBasicActionNotify : IEventSystemHandler
	{
		void OnBasicActionNotify(BASIC_ACTION.TYPE type);
	}

	public static class BASIC_ACTION
	{
		public enum TYPE
		{
			NONE,
			OK,
			CANCEL,
			YES,
			NO,
			PREV,
			NEXT,
		}
	}
}
