/*
 * Registers itself with PopupManager while enabled and removes itself when disabled. When the back
 * key reaches it, it forwards the event to the receiver set through
 * SetBackKeyMessageTransferObject. The event goes on only if that receiver is a different
 * GameObject with a component implementing IBackKeyMessage; otherwise nothing happens.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Ws;

public class PopupBase : MonoBehaviour, IBackKeyMessage {
	/// <summary>
	/// 端末のバックボタンを押したときに呼ばれる公開メソッドです
	/// </summary>
	public virtual void OnBackKeyRecieved()
	{
		// 転送先オブジェクトが設定されていて下記条件をすべて満たした場合、バックキーイベントを転送する
		// ・転送先オブジェクトが自身でない
		// ・転送先オブジェクトがIBackKeyMessageインターフェースを実装している
		if(mBackKeyReciever != null && mBackKeyReciever != this.gameObject &&
			ExecuteEvents.CanHandleEvent<IBackKeyMessage>(mBackKeyReciever))
		{
			// Runs with no event data and calls OnBackKeyRecieved on the receiver's
			// IBackKeyMessage components.
			ExecuteEvents.Execute<IBackKeyMessage>(
				mBackKeyReciever, null,
				(target, data) => { target.OnBackKeyRecieved(); });
		}
	}

	/// <summary>
	/// バックボタンを押したときにメッセージを送るオブジェクトを設定します。
	/// </summary>
	/// <param name="obj">移譲先オブジェクト</param>
	public void SetBackKeyMessageTransferObject(GameObject obj) { mBackKeyReciever = obj; }

	/// <summary>
	/// オブジェクトが有効化されたときに呼ばれます
	/// </summary>
	void OnEnable()
	{
		// マネージャに登録
		PopupManager.Instance.Entry(this);
	}

	/// <summary>
	/// オブジェクトが無効化されたときに呼ばれます
	/// </summary>
	void OnDisable()
	{
		// Checked here because the manager instance may already be gone when objects are disabled;
		// OnEnable does not check it.
		if(PopupManager.Instance != null)
		{
			// マネージャから登録を抹消
			PopupManager.Instance.Remove(this);
		}
	}

	//////////////////////////////////////////////////////////////////////////////////////
	/// 以下、Private
	//////////////////////////////////////////////////////////////////////////////////////
	GameObject mBackKeyReciever;
}
