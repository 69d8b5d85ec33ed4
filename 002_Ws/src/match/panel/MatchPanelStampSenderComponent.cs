/*
 * Handles the stamp button: a click raises the stamp-opened event, and event manager notices close
 * the stamp window when the HUD hides while this object is inactive, or disable the send button.
 * Start subscribes the handlers and sets Initialized, and OnDispose removes them and clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using match.stats;
using match.stage;

namespace match.panel
{
internal class MatchPanelStampSenderComponent: MonoBehaviour
{
	public Button SendButton;
	
	/// <summary>
	/// True from Start until OnDispose runs with an event manager present; read through
	/// IsInitialized.
	/// </summary>
	private bool Initialized;
	
	private void OnDispose()
	{
		MatchEventMan eventMan = MatchEventMan.GetInstance();
		if(eventMan != null) {
			eventMan.OnHUDVisibleChanged          -= onHUDVisibleChanged;
			eventMan.OnApplicationSyncFailed     -= onAppliationSyncFailed;
			eventMan.OnStampSendDisabled         -= onStampSendDisabled;
			// Cleared only when the event manager exists, so the flag stays true if it is gone.
			Initialized = false;
		}
	}
	
	// Use this for initialization
	void Start()
	{
		MatchEventMan eventMan = MatchEventMan.GetInstance();
		eventMan.OnHUDVisibleChanged += onHUDVisibleChanged;
		eventMan.OnApplicationSyncFailed += onAppliationSyncFailed;
		eventMan.OnStampSendDisabled += onStampSendDisabled;
		Initialized = true;
	}
	/// <summary>
	/// スタンプ表示ボタンが押された
	/// </summary>
	public void OnDispClicked()
	{
		if(this == null) {
			return;
		}
		// Opening goes through MatchScene.EventManager rather than MatchEventMan.
		MatchScene.EventManager.GetInstance().InvokeStampOpened();
	}
	
	/// <summary>
	/// HUD表示のタイミングにあわせて
	/// </summary>
	void onHUDVisibleChanged(bool visible)
	{
		if(this == null) {
			return;
		}
		
		if(!visible) {
			// カード表示で一旦消えた際に、表示開始イベントが後から届く場合があるため
			if(this.gameObject == null || !this.gameObject.activeInHierarchy) {
				MatchScene.EventManager.GetInstance().InvokeStampClosed();
			}
		}
	}
	
	/// <summary>
	/// 通信エラー通知
	/// </summary>
	void onAppliationSyncFailed()
	{
		if(this == null) {
			return;
		}
	}
	
	/// <summary>
	/// 送信できない状態になったので、送信ボタンを無効化
	/// </summary>
	void onStampSendDisabled()
	{
		if(this == null) {
			return;
		}
		
		// No code in this class sets the button back to interactable.
		SendButton.interactable = false;
	}

	public bool IsInitialized()
	{
		return Initialized;
	}
}

}
