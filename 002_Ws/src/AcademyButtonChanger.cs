/*
 * A view-switch button that is shown only when its own view type is among the enabled ones. On
 * click, it sends that type up the object hierarchy to the nearest IEventNotify handler.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ミッション画面の表示切り替えボタン(通常/イベント/チャンピオンシップ).
/// 切り替え先の表示が有効な時だけボタンを出し、押されたら親の IEventNotify に切り替え先を知らせる.
/// </summary>
public class AcademyButtonChanger : MonoBehaviour
{
	public enum ViewType
	{
		Normal,
		Event,
		Champ,
	}

	/// <summary>
	/// 切り替えボタンが押された通知.
	/// </summary>
	public interface IEventNotify : IEventSystemHandler
	{
		void OnClickChangeButton( ViewType viewType );
	}

	/// <summary>
	/// このボタンの切り替え先.
	/// </summary>
	[SerializeField] ViewType _viewType = ViewType.Normal;

	/// <summary>
	/// 有効な表示の一覧に切り替え先が入っていればボタンを出す.
	/// </summary>
	public void Setup( ViewType[] enableTypes )
	{
		// An empty array hides the button.
		gameObject.SetActive( Array.IndexOf( enableTypes, _viewType ) >= 0 );
	}

	public void OnClick()
	{
		// ExecuteHierarchy starts at this object and walks up through its parents. It calls only
		// the first handler it finds, and the handler receives just the view type.
		ExecuteEvents.ExecuteHierarchy<IEventNotify>( gameObject, null, ( target, data ) => target.OnClickChangeButton( _viewType ) );
	}
}
