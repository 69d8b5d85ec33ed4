/*
 * Pops a UI window open and closed with an iTween scale tween, fading its CanvasGroup alpha in
 * over the last part of the scale. IsBusy prevents overlapping actions: Open and Close start a
 * 0.25 s tween only when idle and lock interaction while it runs. onCompleteWindowAction then
 * clears the flag, deactivating the object after a close or re-enabling interaction after an open.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class WindowAction : MonoBehaviour {
	// --------------------------------------------------------------
	// 定数
	// --------------------------------------------------------------
	private const float					ACTION_SEC		= 0.25f;
	
	/// <summary>
	/// Alpha stays at 0 until the scale reaches this rate.
	/// </summary>
	private const float					ALPHA_LOW_RATE	= 0.6f;

	private const iTween.EaseType		ACTION_OPEN_EASE	= iTween.EaseType.easeOutBack;
	private const iTween.EaseType		ACTION_CLOSE_EASE	= iTween.EaseType.easeInQuad;

	// --------------------------------------------------------------
	// 通常メンバ変数
	// --------------------------------------------------------------
	private RectTransform _rect;
	/// <summary>
	/// Direction of the current action, which onCompleteWindowAction reads to decide how to finish.
	/// </summary>
	private bool _isOpen;

	// --------------------------------------------------------------
	// プロパティ
	// --------------------------------------------------------------
	public bool IsBusy { get; private set; }
	public bool activeSelf		{ get { return gameObject.activeSelf; } }
	public bool activeInHierarchy		{ get { return gameObject.activeInHierarchy; } }

	// --------------------------------------------------------------
	// パブリックメソッド
	// --------------------------------------------------------------
	public void SetActive(bool isActive) {
		gameObject.SetActive(isActive);
	}
	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	public void Open() {
		// Opening requires the object itself to be inactive; the scale is set to 0 before
		// activation so the window is not shown at full size when it becomes active.
		if (!IsBusy && !activeSelf) {
			IsBusy = true;
			_isOpen = true;
			_rect = GetComponent<RectTransform>();
			onUpdateWindowAction(0.0f);
			setInteractable(false);
			SetActive(true);
			iTween.ValueTo(		gameObject,
								iTween.Hash(	"from", 0.0f,
												"to", 1.0f,
												"easeType", ACTION_OPEN_EASE,
												"time" , ACTION_SEC,
												"onupdate","onUpdateWindowAction",
												"oncomplete","onCompleteWindowAction"));
		}
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	public void Close() {
		// Closing requires the object to be active in the hierarchy, and the tween runs from 1
		// down to 0.
		if (!IsBusy && activeInHierarchy) {
			IsBusy = true;
			_isOpen = false;
			_rect = GetComponent<RectTransform>();
			setInteractable(false);
			iTween.ValueTo(		gameObject,
								iTween.Hash(	"from", 1.0f,
												"to", 0.0f,
												"easeType", ACTION_CLOSE_EASE,
												"time" , ACTION_SEC,
												"onupdate", "onUpdateWindowAction",
												"oncomplete", "onCompleteWindowAction"));
		}
	}

	public void CloseImmidiate() 
	{
		if (!IsBusy && activeInHierarchy) 
		{
			IsBusy = true;
			_isOpen = false;
			setInteractable(false);
			_rect = GetComponent<RectTransform>();
			// Applies the closed end state directly and finishes synchronously, so on return
			// IsBusy is false and the object is inactive.
			_rect.localScale = new Vector3(0.0f,0.0f,1.0f);
			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			if (canvasGroup) {
				canvasGroup.alpha = 0.0f;
			}
			onCompleteWindowAction();
		}
	}
	// --------------------------------------------------------------
	// プライベートメソッド
	// --------------------------------------------------------------
	/// <summary>
	/// インタラクティブ設定
	/// </summary>
	/// <param name="interactable">true:可能</param>
	private void setInteractable(bool interactable)
	{
		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
		if (canvasGroup != null) {
			canvasGroup.interactable = interactable;	
		}
	}

	/// <summary>
	/// アクション処理途中
	/// </summary>
	/// <param name="rate"></param>
	private void onUpdateWindowAction(float rate)
	{
		// _rect must be set before this runs, and each action method assigns it first.
		_rect.localScale = new Vector3(rate,rate,1.0f);
		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
		if (canvasGroup != null) {
			// 「ALPHA_LOW_RATE」～「残り」に掛けて、スケール0.0f~1.0fとするアルファ設定
			float alpha = Mathf.Clamp01((rate - ALPHA_LOW_RATE) / (1.0f - ALPHA_LOW_RATE));
			canvasGroup.alpha = alpha;
		}
	}

	/// <summary>
	/// アクション処理終了
	/// </summary>
	private void onCompleteWindowAction()
	{
		if (!_isOpen) {
			SetActive(false);
		}else{
			setInteractable(true);
		}
		IsBusy = false;
	}
}
