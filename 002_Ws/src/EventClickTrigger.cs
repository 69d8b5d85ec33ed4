/*
 * Invokes a UnityEvent configured in the Inspector whenever this object receives a pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class EventClickTrigger : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private UnityEvent _onClickedEvent = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_onClickedEvent != null)
        {
            _onClickedEvent.Invoke();
        }
    }
}
