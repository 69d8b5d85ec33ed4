/*
 * Forwards a UI pointer click on this object to the UnityEvent set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ClickTrigger : MonoBehaviour, IPointerClickHandler
{
	[SerializeField] private UnityEvent _onClickedEvent = new UnityEvent();

	//==============================================================================
	/*
	 * UGUIClickHandler
	 */
	//==============================================================================
	public void OnPointerClick( PointerEventData eventData )
	{
		if( _onClickedEvent != null )
		{
			_onClickedEvent.Invoke();
		}
	}
}
