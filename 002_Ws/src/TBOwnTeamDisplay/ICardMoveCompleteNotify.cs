/*
 * Event-system message that passes the sending GameObject when a card move completes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TBOwnTeamDisplay 
{
	public interface ICardMoveCompleteNotify : IEventSystemHandler
	{
		void OnCardMoveCompleteNotify(GameObject sender) ;
	}
}
