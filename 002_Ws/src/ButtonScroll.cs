/*
 * Lets a button inside a scroll view both scroll and register taps. Drag events are passed to the
 * ScrollRect, or else the ScrollRectEx, on scrollRectObj. onClick fires on pointer up only if the
 * press started on this button, the pointer did not leave it, and it moved less than the click
 * distance. Once a drag exceeds that distance, the press is cancelled and the ButtonAction's
 * shrunk scale is undone. This onClick is a separate event from the Button's own onClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Scripting;

/// <summary>
/// 画面のスクロールとタップ、両方ができるようにしたボタンクラス
/// </summary>
public class ButtonScroll : MonoBehaviour,
  IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
{
    /// <summary>
    /// Measured as straight-line distance between PointerEventData screen positions.
    /// </summary>
    private const float DISTANCE_TO_REACT_CLICK = 10f;                  // クリックと判定する長さ
    /// <summary>
    /// スクロールさせるScrollRectのオブジェクト
    /// </summary>
    public GameObject scrollRectObj;
    /// <summary>
    /// クリック時のイベントをセットするためのonClick
    /// </summary>
    public UnityEvent onClick;
    private ScrollRect _scrollRect;
    private ScrollRectEx _scrollRectEx;
    private Button  _button;
    private ButtonAction _buttonAction;
    private bool _isPress;
    private bool _isEnable = true;
    private Vector2 _point = new Vector2();

    private bool isInteractable()
    {
        // Without a Button on the same object this is always false, so neither clicks nor drag
        // forwarding happen.
        return _isEnable == true && (_button != null && _button.IsInteractable());
    }

    //	Use this for initialization
    void Start()
    {
        // scrollRectObj must be assigned before Start. If it has both components, ScrollRect is
        // used.
        if (scrollRectObj.GetComponent<ScrollRect>())
        {
            _scrollRect = scrollRectObj.GetComponent<ScrollRect>();
        }
        if (scrollRectObj.GetComponent<ScrollRectEx>())
        {
            _scrollRectEx = scrollRectObj.GetComponent<ScrollRectEx>();
        }
        _button = this.gameObject.GetComponent<Button>();
        _buttonAction = this.gameObject.GetComponent<ButtonAction>();
    }

    /// <summary>
    /// クリックイベントを追加する
    /// </summary>
    public void AddClickEvent(Action callback)
    {
        // Each call adds one more listener, so registering the same callback twice runs it twice
        // per click.
        onClick.AddListener(()=> {
            callback();
        });
    }

    public void OnPointerDown( PointerEventData eventData )
    {
        if ( isInteractable() == true )
        {
            _isPress = true;
            // Remembered press position, later compared on pointer up and during drags.
            _point = eventData.position;
        }
    }

    public void OnPointerExit( PointerEventData eventData )
    {
        // Leaving the button cancels the pending click.
        _isPress = false;
    }

    public void OnPointerUp( PointerEventData eventData )
    {
        // Example: a press at (100,200) and release at (106,208) are 10 units apart, which is not
        // less than 10, so no click fires.
        if ( isInteractable() == true &&
        _isPress == true &&
        Vector2.Distance( _point, eventData.position ) < DISTANCE_TO_REACT_CLICK )
        {
            //	クリック判定「以下」のドラッグ操作を行った場合のみ処理
            onClick.Invoke();
        }
        _isPress = false;
    }

    public void OnBeginDrag( PointerEventData eventData )
    {
        if ( isInteractable() == true )
        {
            // Because this object handles the drag events itself, the scroll view does not receive
            // them unless they are passed on here.
            if ( _scrollRect )
            {
                _scrollRect.OnBeginDrag( eventData );
            }
            else if ( _scrollRectEx )
            {
                _scrollRectEx.OnBeginDrag( eventData );
            }
            else return;
        }
    }

    public void OnEndDrag( PointerEventData eventData )
    {
        if ( isInteractable() == true )
        {
            if ( _scrollRect )
            {
                _scrollRect.OnEndDrag( eventData );
            }
            else if ( _scrollRectEx )
            {
                _scrollRectEx.OnEndDrag( eventData );
            }
            else return;
        }
    }

    public void OnDrag( PointerEventData eventData )
    {
        if ( isInteractable() == true )
        {
            if ( _scrollRect )
            {
                _scrollRect.OnDrag( eventData );
            }
            else if ( _scrollRectEx )
            {
                _scrollRectEx.OnDrag( eventData );
            }

            // Example: a drag to 12 units from the press point cancels the click and restores the
            // normal scale, even if the pointer returns before release.
            if ( _buttonAction != null
                    && _isPress == true && Vector2.Distance( _point, eventData.position ) >= DISTANCE_TO_REACT_CLICK )
            {
                _buttonAction.SetPushScale(false);
                _isPress = false;
            }
        }
    }

    public void SetEnable( bool isEnable )
    {
        // Disabling blocks clicks and drag forwarding even while the Button stays interactable.
        _isEnable = isEnable;
    }
}
