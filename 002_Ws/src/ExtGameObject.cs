/*
 * Attaches a pointer callback to a GameObject through an EventTrigger, adding the EventTrigger
 * component when it is absent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// タッチの種類.
/// </summary>
public enum TouchType
{
	Down,		// 押した時
}

/// <summary>
/// GameObject の便利処理.
/// </summary>
public static class ExtGameObject
{
	/// <summary>
	/// タッチされた時の処理を加える(EventTrigger に登録する).
	/// </summary>
	public static void AddTouchEvent( GameObject obj, TouchType type, UnityAction<BaseEventData> action )
	{
		EventTrigger trigger = obj.GetComponent<EventTrigger>();
		if( trigger == null )
		{
			trigger = obj.AddComponent<EventTrigger>();
		}
		EventTrigger.Entry entry = new EventTrigger.Entry();
		// The entry is always PointerDown. Each call adds a new entry, so calling twice runs the
		// action twice.
		entry.eventID = EventTriggerType.PointerDown;
		entry.callback.AddListener( action );
		trigger.triggers.Add( entry );
	}
}
