/*
 * Popup offering three choices: exchange all, exchange one, or cancel. Each button plays a sound
 * and sends the matching SelectType through Unity's ExecuteEvents to the IEventNotify handler on
 * _baseObj. The popup keeps no state and does not close itself. If _baseObj is unset or has no
 * handler, the choice is dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using USnd;

/// <summary>
/// [UI] BP交換ポップアップ
/// </summary>
public class PBStoreBPSelectPopup : PopupBase, Ws.IBackKeyMessage
{
	public interface IEventNotify : IEventSystemHandler
	{
		void OnPopupSelect( SelectType type );
	}

	public enum SelectType
	{
		None,
		All,
		One,
		Cancel,
	}
	
	[SerializeField]
	private GameObject		_baseObj;

	private void notifyPopupSelect( SelectType type )
	{
		if( _baseObj != null)
		{
			if( ExecuteEvents.CanHandleEvent<IEventNotify>(_baseObj))
			{
				ExecuteEvents.Execute<IEventNotify>( _baseObj, null, (target, data) => target.OnPopupSelect( type ));
			}
		}
	}

	/// <summary>
	/// コールバック 全て交換ボタン
	/// </summary>
	public void OnClickAllButton()
	{
		AudioManager.Play(Ws.SoundManager.SE_OK );

		notifyPopupSelect( SelectType.All );
	}

	/// <summary>
	/// コールバック 1つ交換ボタン
	/// </summary>
	public void OnClickOneButton()
	{
		AudioManager.Play(Ws.SoundManager.SE_OK );

		notifyPopupSelect( SelectType.One );
	}

	/// <summary>
	/// コールバック キャンセルボタン
	/// </summary>
	public void OnClickCancelButton()
	{
		AudioManager.Play(Ws.SoundManager.SE_CANCEL );

		notifyPopupSelect( SelectType.Cancel );
	}

	/// <summary>
	/// The back key behaves exactly like Cancel, including its sound.
	/// </summary>
	void Ws.IBackKeyMessage.OnBackKeyRecieved()
	{
		OnClickCancelButton();
	}
}
