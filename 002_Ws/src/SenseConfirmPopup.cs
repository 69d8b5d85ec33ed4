/*
 * Confirmation popup that turns OK, cancel and back key input into BASIC_ACTION events sent to
 * NotifyTarget, playing a sound first. The back key does the same as the cancel button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ws;

public class SenseConfirmPopup : PopupBase, Ws.IBackKeyMessage {
	public interface IEventNotyfy : IEventSystemHandler {
		void OnNotifyEvent(SceneControllerMessage.BASIC_ACTION.TYPE type);
	}


	public GameObject NotifyTarget { get; set; }


	private void notifyEvent(SceneControllerMessage.BASIC_ACTION.TYPE type) {
		var target = NotifyTarget;
		// If the target can't handle IEventNotyfy the event is dropped, although the sound has
		// already played.
		if(ExecuteEvents.CanHandleEvent<IEventNotyfy>(target)) {
			ExecuteEvents.Execute<IEventNotyfy>(target, null, (ev, data) => {
				ev.OnNotifyEvent(type);
			});
		}
	}


	public void OnClickOkButton() {
		USnd.AudioManager.Play(SoundManager.SE_OK);
		notifyEvent(SceneControllerMessage.BASIC_ACTION.TYPE.OK);
	}

	public void OnClickCancelButton() {
		USnd.AudioManager.Play(SoundManager.SE_CANCEL);
		notifyEvent(SceneControllerMessage.BASIC_ACTION.TYPE.CANCEL);
	}

	void Ws.IBackKeyMessage.OnBackKeyRecieved() {
		USnd.AudioManager.Play(SoundManager.SE_CANCEL);
		notifyEvent(SceneControllerMessage.BASIC_ACTION.TYPE.CANCEL);
	}
}
