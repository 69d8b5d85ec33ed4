/*
 * Forwards EventSystem pointer and drag events to callbacks registered per event type. SetEnable
 * turns dispatch on and off for all of them at once. Each event type holds at most one callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class DragBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler {

    //イベントの種類
    public enum EVENT_TYPE {
        NONE,
        DRAG_BEGIN,
        DRAG_ON,
        DRAG_END,
        POINTER_ENTER,
        POINTER_EXIT,
        POINTER_UP,
        POINTER_DOWN
    };

    //trueだとドラッグやスクロール出来る
    private bool _isEnable = true;

    //デリゲート。それぞれのイベントの種類が来たときに呼ばれるコールバック。
    private Dictionary<EVENT_TYPE, Action<PointerEventData>> _callbacks = new Dictionary<EVENT_TYPE, Action<PointerEventData>>();

    /**
	 * 操作可能設定
	 */
    public void SetEnable (bool isEnable) {
        // While disabled, incoming events are dropped, not queued.
        _isEnable = isEnable;
    }
    /**
	 * コールバック設定
	 */
    public void SetCallback (EVENT_TYPE type, Action<PointerEventData> callback) {
        //同じ物があってもいいように
        if( !_callbacks.ContainsKey(type) ) {
            // The entry is created first so the following assignment works for a new key as well
            // as an existing one.
            _callbacks.Add(type, null);
        }

        // Replaces any earlier callback for this type. Passing null silences the type.
        _callbacks[type] = callback;
    }
    /**
	 * コールバックを実行
	 */
    public void ExecCallback (EVENT_TYPE type, PointerEventData eventData) {
        // Types that were never registered, or were set to null, are ignored. It can also be
        // called directly to simulate an event.
        if( _callbacks.ContainsKey(type) && _callbacks[type] != null ) {
            _callbacks[type]( eventData );
        }
    }


    /// <summary>
    /// Each handler maps its EventSystem event to one EVENT_TYPE and passes the same
    /// PointerEventData through.
    /// </summary>
    public void OnBeginDrag ( PointerEventData eventData ) {
        if( _isEnable ) {
            ExecCallback( EVENT_TYPE.DRAG_BEGIN, eventData );
        }
    }
    public void OnDrag ( PointerEventData eventData ) {
        if( _isEnable ) {
            ExecCallback( EVENT_TYPE.DRAG_ON, eventData );
        }
    }
    public void OnEndDrag ( PointerEventData eventData ) {
        if( _isEnable ) {
            ExecCallback( EVENT_TYPE.DRAG_END, eventData );
        }
    }
    public void OnPointerEnter ( PointerEventData eventData ) {
        if( _isEnable ) {
            ExecCallback( EVENT_TYPE.POINTER_ENTER, eventData );
        }
    }
    public void OnPointerExit ( PointerEventData eventData ) {
        if( _isEnable ) {
            ExecCallback( EVENT_TYPE.POINTER_EXIT, eventData );
        }
    }
    public void OnPointerUp ( PointerEventData eventData ) {
        if( _isEnable ) {
            ExecCallback( EVENT_TYPE.POINTER_UP, eventData );
        }
    }
    public void OnPointerDown ( PointerEventData eventData ) {
        if( _isEnable ) {
            ExecCallback( EVENT_TYPE.POINTER_DOWN, eventData );
        }
    }
}
