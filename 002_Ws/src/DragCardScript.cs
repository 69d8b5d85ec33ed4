/*
 * Lets a UI card follow the pointer while dragged, then on release puts it back at its starting
 * local position and hides both it and its parent. If FormationDataManager then holds a selected
 * card, that card's selection marker is shown and cleared on the current deck's other card views.
 * A drag still open when the app resumes from pause is ended the same way.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragCardScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    Vector3 _startPosition;
    RectTransform _objRectTransform;
    PointerEventData _pointerEvent;
    bool _bStillDrag;

    void Start()
    {
        _objRectTransform = GetComponent<RectTransform>();
        _startPosition = _objRectTransform.localPosition;
    }

    public void OnBeginDrag(PointerEventData e)
    {
        _pointerEvent = e;
        _bStillDrag = true;
    }

    public void OnDrag(PointerEventData e)
    {
        // OnDrag may run before Start, so the transform and start position are fetched here if
        // still unset.
        if (_objRectTransform == null)
        {
            _objRectTransform = GetComponent<RectTransform>();
            _startPosition = _objRectTransform.localPosition;
        }
        // A depth of 10 puts the card ten units in front of the main camera.
        _objRectTransform.position = Camera.main.ScreenToWorldPoint(new Vector3(e.position.x, e.position.y, 10));
    }

    public void OnEndDrag(PointerEventData e)
    {
        _bStillDrag = false;
        _objRectTransform.localPosition = _startPosition;
        gameObject.SetActive(false);
        GameObject objParent = gameObject.transform.parent.gameObject;
        objParent.SetActive(false);

        if (FormationDataManager._objSelectedCard != null)
        {
            FormationMainCardInfo objSelectedMainCardInfo = FormationDataManager._objSelectedCard.GetComponent<FormationMainCardInfo>();
            objSelectedMainCardInfo._objSelected.SetActive(true);

            foreach (GameObject objView in FormationDataManager._dicAllDeckCardView[FormationDataManager._nowSelectDeckId])
            {
                FormationMainCardInfo objDCardInfo = objView.GetComponent<FormationMainCardInfo>();
                // Views sharing the selected card's _targetUserCardId keep their marker.
                if (objDCardInfo._targetUserCardId != objSelectedMainCardInfo._targetUserCardId)
                {
                    objDCardInfo._objSelected.SetActive(false);
                }
            }
        }

        _pointerEvent = null;
    }

    void OnApplicationPause(bool isPause)
    {
        // On resume with a drag still flagged, the stored pointer event ends it.
        if (!isPause && _bStillDrag && _pointerEvent != null)
        {
            OnEndDrag(_pointerEvent);
        }
    }
}
