/*
 * Forwards EventSystem drop and pointer enter or exit events to one callback per event type.
 * SetCallback registers the callbacks, and SetEnable gates them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DropBase : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {

    //イベントの種類
    public enum EVENT_TYPE {
        NONE,
        DROP_ON,
        POINTER_ENTER,
        POINTER_EXIT,
    };

    //trueだとドロップ対応
    private bool _isEnable = true;

    //デリゲート。それぞれのイベントの種類が来たときに呼ばれるコールバック。
    private Dictionary<EVENT_TYPE, Action<PointerEventData>> _callbacks = new Dictionary<EVENT_TYPE, Action<PointerEventData>>();

    /**
	 * 操作可能設定
	 */
    public void SetEnable (bool isEnable) {
        _isEnable = isEnable;
    }
    /**
	 * コールバック設定
	 */
    public void SetCallback (EVENT_TYPE type, Action<PointerEventData> callback) {
        //同じ物があってもいいように
        if( !_callbacks.ContainsKey(type) ) {
            _callbacks.Add(type, null);
        }

        // Replaces any earlier callback for the type. Null silences it.
        _callbacks[type] = callback;
    }
    /**
	 * コールバックを実行
	 */
    public void ExecCallback (EVENT_TYPE type, PointerEventData eventData) {
        // Unregistered types and null callbacks are skipped without error.
        if( _callbacks.ContainsKey(type) && _callbacks[type] != null ) {
            _callbacks[type]( eventData );
        }
    }

    /// <summary>
    /// OnDrop fires on this object when a drag ends over it, and the source is reachable through
    /// eventData.
    /// </summary>
    public void OnDrop ( PointerEventData eventData ) {
        if( _isEnable ) {
            ExecCallback( EVENT_TYPE.DROP_ON, eventData );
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
}
