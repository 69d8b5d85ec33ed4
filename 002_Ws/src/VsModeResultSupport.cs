/*
 * Shows a support-suggestion window after a versus match and handles support requests made from
 * it. init uses the match result and the current supporter data to decide whether the window is
 * needed, and only then loads and instantiates the SupportWindowPopup prefab. playAnimation shows
 * the window and waits for its window button to set the OK flag, or passes straight through when
 * no window was created. A plate button press runs a confirm dialog, a DoSupport web request and a
 * message dialog, then refreshes that user's plate.
 */
using UnityEngine;
using System.Collections;
using Ws;
using Ws.Net;
using Ws.WorkData;
using UnityEngine.UI;
using Ws.Net.User;

public class VsModeResultSupport : MonoBehaviour, 
										SupportWindowPopup.ISupportWindowNotify  {

	private SupportWindowPopup		_supporterWindow;
	
	private bool _isClickButtonOK;
	
	void Start() {
	}

	void Update() {
	}

	public IEnumerator init() {
		gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;


		// サポートポップアップの表示有無を判断
		bool needsSupportDisp = false;
		// With no suggestions the window is skipped. With suggestions but an empty supporter id
		// list and no supporter users, it is shown outright. Otherwise it is shown as soon as any
		// suggestion has state SUPPORTER or NONE; other states leave the flag false. For example,
		// a NONE state on the second entry sets the flag there and the loop breaks.
		if (WorkData.Work.Result.Mode.Vs.EndMatch.SupportSuggests.Count > 0) {
			if(WorkData.Work.Mode.Supporter.SupportUserIds.Count > 0
				||WorkData.Work.Mode.Supporter.Users.Count > 0) {
				foreach(var work in WorkData.Work.Result.Mode.Vs.EndMatch.SupportSuggests) {
					switch (work.SupporterState) {
						case CSDEF.USER.SUPPORTER_STATE.SUPPORTER: 		needsSupportDisp = true;break;
						case CSDEF.USER.SUPPORTER_STATE.NONE: 			needsSupportDisp = true;break;

					}
					if (needsSupportDisp)
						break;
				}
			}
			else {
				needsSupportDisp = true;
			}
		}

		if (needsSupportDisp) {
			// ポップアップ作成
			AssetBundles.AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(TMDataManager.BUNDLE_PATH_MENU_COMMON, TMDataManager.ASSET_MENU_COMMON_SUPPORT_WINDOW, typeof(GameObject));
			if (asyncObj != null) {
				yield return StartCoroutine(asyncObj);
				GameObject prefab = asyncObj.GetAsset<GameObject>();
				if (prefab != null) {
					GameObject go = (GameObject)Instantiate(prefab, gameObject.transform, false);
					go.SetActive(true);
					_supporterWindow = go.GetComponent<SupportWindowPopup>();
				}

				// ダウンロードしたファイルのキャッシュを削除
				AsBundleManager.UnloadAssetBundle(TMDataManager.BUNDLE_PATH_MENU_COMMON);

			}
		}
	}

	public IEnumerator playAnimation() {
		// When init created no window, the panel only sets its alpha to 0 and yields one frame.
		if (_supporterWindow != null) {
			gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
			dispSupporterWindow();
			yield return new WaitWhile(() => {
				return _isClickButtonOK == false;
			});
		}
		gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;
		yield return 0;
	}

	public void dispSupporterWindow() {
		SupportWindowPopup.DataParam dataParam = new SupportWindowPopup.DataParam();
		dataParam.plateMode			= SupportWindowPopup.PlateMode.NonSupporter; 						//サポーターじゃない
		dataParam.plateButtonMode	= SupportWindowPopup.ButtonMode.Support;
		dataParam.windowButtonLabel	= TextResources.GetText("TXT_SYS__OK");
		dataParam.windowSize		= SupportWindowPopup.WindowSize.Large;
		dataParam.windowTitleLabel	= TextResources.GetText("TXT_SL__00020");						//ポップアップのタイトル
		dataParam.otherUsers		= WorkData.Work.Result.Mode.Vs.EndMatch.SupportSuggests.DeepCopy();
		// This object implements ISupportWindowNotify, whose two methods below handle the window
		// button and the plate buttons.
		_supporterWindow.Open(gameObject, gameObject, dataParam);
	}

	/// <summary>
	/// The guard makes the first press set the flag that ends playAnimation's wait, and plays the
	/// sound only once.
	/// </summary>
	void SupportWindowPopup.ISupportWindowNotify.OnWindowButtonClickedNotify() {
		if (_isClickButtonOK == false) {
			_isClickButtonOK = true;
			USnd.AudioManager.Play(SoundManager.SE_OK);
		}
	}

	/// <summary>
	/// Set while a request flow runs. A plate press during that time starts a coroutine that exits
	/// at once, so presses are not queued.
	/// </summary>
	private bool isRequestBusy;
	void SupportWindowPopup.ISupportWindowNotify.OnPlateButtonClickedNotify(ulong userId) {
		
		Debug.Log("指定ユーザー["+ userId +"]に対するサポートボタンが押下された");

		StartCoroutine(supportRequestProc(userId));
	}

	private IEnumerator supportRequestProc(ulong userId) {
		if (isRequestBusy == true) {
			yield break;
		}
		isRequestBusy = true;
		
		// -1 means no answer yet. The dialog callback writes the chosen id, and only id 1 sends
		// the request.
		int buttonId = -1;
		SingletonMonoBehaviour<DialogManager>.Instance.ShowSupportConfirm(
			_supporterWindow.getUserDataParam(userId), //押されたユーザーの情報
			true,
			(id)=> buttonId = id);
		yield return new WaitWhile(()=> buttonId<0);

		if (buttonId == 1) {
			//リクエスト
			CommandResult res = null;
			WebApiManager.Request<DoSupport>(
				new DoSupport() {
					UserId = userId,
				},
				(rs) => res = rs
			);
			// Waits only for the callback to arrive. The response is not inspected, and the same
			// message follows whatever it holds.
			yield return new WaitWhile(() => res == null);
			res = null;
				
			//通信後メッセージ
			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
				TextResources.GetText("TXT_SL__00043"),
				DialogManager.TemplateType.OkOnly,
				TextResources.GetText("TXT_SL__00042")
			);
			// Waits for the message dialog to close before the plate is refreshed.
			yield return new WaitWhile(() =>
				SingletonMonoBehaviour<DialogManager>.Instance.IsActive()
			);

			//再表示
			_supporterWindow.RefleshPlate(userId);
		}
		// Cleared on both the cancel path and the request path, which lets the next press through.
		isRequestBusy = false;
	}
}
