/*
 * A full-screen click catcher that keeps a stack of registered objects. On a click, it notifies
 * only the topmost live entry through ITouchedScreenNotify, and removes that entry afterward if it
 * was registered for auto-removal. The screen image catches raycasts only while
 * SetActiveScreen(true) is in effect; it starts inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(EventTrigger))]
public class ScreenTouchedObj : MonoBehaviour
{
    // 手前から通知.
    public interface ITouchedScreenNotify:IEventSystemHandler
    {
        void OnTouchedScreenNotify();
    }

    /// <summary>
    /// オブジェクト
    /// </summary>
    public bool IsActiveScreen { get; private set; }

    private Image _image;

    private EventTrigger _event;

    private class EntryObjInfo {
        public GameObject obj { get; set; }
        public bool autoRemove { get; set; }
    }
    private List<EntryObjInfo> _entryInfo = new List<EntryObjInfo>();

    void Awake()
    {
        _image = GetComponent<Image>();
        _event = GetComponent<EventTrigger>();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        // The click listener is added to the EventTrigger at runtime, so the component works
        // without preset triggers.
        entry.callback.AddListener((dt) => { onClickEvent((PointerEventData)dt); });
        _event.triggers.Add(entry);

        SetActiveScreen(false);
    }


    /// <summary>
    /// Destroyed objects on top of the list are dropped when the screen is clicked. An auto-remove
    /// entry is popped only after it has been notified.
    /// </summary>
    void onClickEvent(PointerEventData ped)
    {
        // 最終オブジェクトのみに通知する.

        while (_entryInfo.Count > 0 && _entryInfo[_entryInfo.Count-1].obj == null) {
            // Destroyed objects compare equal to null in Unity, so they are dropped until a live
            // entry is on top.
            _entryInfo.RemoveAt(_entryInfo.Count-1);
        }

        if (_entryInfo.Count > 0) {
            int index = _entryInfo.Count-1;
            var elm = _entryInfo[index];

            if (elm.obj != null) {
                if (ExecuteEvents.CanHandleEvent<ITouchedScreenNotify>(elm.obj)) {
                    ExecuteEvents.Execute<ITouchedScreenNotify>(elm.obj, null, (target, eventData) => { target.OnTouchedScreenNotify(); });
                }
                // An auto-remove entry is removed after one notification, so the next click goes
                // to the entry below it.
                if (elm.autoRemove) {
                    // 自動消去登録なら.
                    _entryInfo.RemoveAt(index);
                    elm = null;
                }
            }
        }
    }

    /// <summary>
    /// オブジェクト登録
    /// </summary>
    public void EntryObject(GameObject notifyObj, bool autoRemove=false)
    {
        if (notifyObj == null) return;

        // Duplicates are allowed, so the same object registered twice needs two removals.
        _entryInfo.Add(new EntryObjInfo() { obj = notifyObj, autoRemove = autoRemove });
    }

    /// <summary>
    /// オブジェクト削除
    /// </summary>
    public void RemoveObject(GameObject notifyObj)
    {
        if (notifyObj == null) return;

        // Removes only the first matching entry, which is the oldest registration.
        int findIndex = _entryInfo.FindIndex(elm => notifyObj.Equals(elm.obj));
        if (findIndex >= 0) {
            _entryInfo.RemoveAt(findIndex);
        }
    }

    /// <summary>
    /// 画面を全面を操作状態にするか
    /// </summary>
    /// <param name="active"></param>
    public void SetActiveScreen(bool active)
    {
        IsActiveScreen = active;

        // Before Awake has run, only the flag changes.
        if (_image != null) {
            _image.enabled = active;
            _image.raycastTarget = active;
        }
    }
}
