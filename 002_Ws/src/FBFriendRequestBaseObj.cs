/*
 * Body of the post-match support request screen. LoadObj loads the support window prefab from the
 * common menu bundle and instantiates it as a child. dispSupporterWindow then opens it with the
 * suggested users taken from the end-of-match result. The window button and the back key both
 * leave for the scene returned by FBDataManager.GetCallbackScene. A plate button runs
 * supportRequestProc: a confirm dialog, then a DoSupport request, a result dialog and a plate
 * refresh, with isRequestBusy blocking overlapping runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FBFriendRequestBaseObj : MonoBehaviour, SupportWindowPopup.ISupportWindowNotify, Ws.IBackKeyMessage
{
	SupportWindowPopup _supporterWindow;

	private void ChangeScene()
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		Ws.SceneManager.Instance.RequestScene(
			Ws.SceneManager.Action.Follow,
			FBDataManager.GetCallbackScene()
			);
	}

	private Ws.TextInfo.List _textInfoList = null;
	/// <summary>
	/// Built lazily on first read; the setter discards any assignment.
	/// </summary>
	Ws.TextInfo.List _TextInfoList
	{
		get
		{
			if(_textInfoList == null)
			{
				_textInfoList = new Ws.TextInfo.List() {
					dic = new Dictionary<string, Ws.TextInfo.Replace>() {
						{ FBDataManager.TXT_SYS__OK, new Ws.TextInfo.Replace() { id = FBDataManager.TXT_SYS__OK, obj = null } },
						{ FBDataManager.TXT_SL__00020, new Ws.TextInfo.Replace() { id = FBDataManager.TXT_SL__00020, obj = null } },
					}
				};
			}

			return _textInfoList;
		}
		set { }
	}

	public IEnumerator Init()
	{
		yield return StartCoroutine(LoadObj());
	}

	/// <summary>
	/// Set for the whole duration of supportRequestProc, including while dialogs are waiting.
	/// </summary>
	bool isRequestBusy = false;

	public IEnumerator LoadObj()
	{
		//サポートウィンドウ
		{
			var asyncObj = Ws.AsBundleManager.LoadAssetAsync(FBDataManager.BUNDLE_PATH_MENU_COMMON, FBDataManager.ASSET_MENU_COMMON_SUPPORT_WINDOW, typeof(GameObject));
			// If loading yields nothing, _supporterWindow is left unassigned.
			if (asyncObj != null)
			{
				yield return StartCoroutine(asyncObj);
				GameObject prefab = asyncObj.GetAsset<GameObject>();
				if (prefab != null)
				{
					GameObject obj = UnityEngine.Object.Instantiate<GameObject>(prefab, gameObject.transform, false);
					_supporterWindow = obj.GetComponent<SupportWindowPopup>();
				}
				// The bundle is unloaded only after the prefab has been instantiated.
				Ws.AsBundleManager.UnloadAssetBundle(FBDataManager.BUNDLE_PATH_MENU_COMMON);
			}
		}
	}
	public void dispSupporterWindow(GameObject root)
	{
		SupportWindowPopup.DataParam data = new SupportWindowPopup.DataParam();
		data.plateMode = SupportWindowPopup.PlateMode.NonSupporter;
		data.plateButtonMode = SupportWindowPopup.ButtonMode.Support;
		data.windowButtonLabel = _TextInfoList.dic[FBDataManager.TXT_SYS__OK].str;
		data.windowSize = SupportWindowPopup.WindowSize.Large;
		data.windowTitleLabel = _TextInfoList.dic[FBDataManager.TXT_SL__00020].str;
		data.otherUsers = Ws.WorkData.Work.Result.Mode.Fm.EndMatch.SupportSuggests.DeepCopy();
		_supporterWindow.Open(root,gameObject,data);
	}

	void SupportWindowPopup.ISupportWindowNotify.OnWindowButtonClickedNotify()
	{
		ChangeScene();
	}

	void SupportWindowPopup.ISupportWindowNotify.OnPlateButtonClickedNotify(ulong userId)
	{
		Debug.Log($"指定ユーザー[{userId}]に対するサポートボタンが押下された");

		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		StartCoroutine(supportRequestProc(userId));
	}

	IEnumerator supportRequestProc(ulong userId)
	{
		// A plate tap while a request is in progress is ignored; the flag is cleared only at the
		// end of the coroutine.
		if (isRequestBusy)
			yield break;
        isRequestBusy = true;

		int buttonId = -1;
		Ws.DialogManager.Instance.ShowSupportConfirm(_supporterWindow.getUserDataParam(userId),true,(int id) => { buttonId = id; });
		// buttonId stays -1 until the confirm callback fires; any non-negative id ends the wait,
		// but only 1 sends the support request.
		yield return new WaitWhile(() => buttonId < 0);

		if (buttonId == 1)
		{
			Ws.Net.CommandResult res = null;
			Ws.Net.WebApiManager.Request<Ws.Net.User.DoSupport>(
				new Ws.Net.User.DoSupport { UserId = userId },
				delegate (Ws.Net.CommandResult r) { res = r; },
				true, true
			);

			// The result dialog follows once any result has arrived.
			yield return new WaitWhile(() => res == null);
			res = null;

			Ws.DialogManager.Instance.ShowDialog(Ws.TextResources.GetText("TXT_SL__00043"),Ws.DialogManager.TemplateType.OkOnly,Ws.TextResources.GetText("TXT_SL__00042"),null,0,300,Ws.DialogManager.SizeType.Default,null,null,MessageDialog.Option.Default);
			yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

			// Refreshes the plate for the supported user, and only after the result dialog closes.
			_supporterWindow.RefleshPlate(userId);
		}

        isRequestBusy = false;
    }

	//
	//--- IBackKeyMessage ---
	//
	void Ws.IBackKeyMessage.OnBackKeyRecieved()
	{
		// While any dialog is open, the back key plays the NG sound and does not leave the scene.
		if (!Ws.DialogManager.Instance.IsActive())
			ChangeScene();
		else
			USnd.AudioManager.Play(Ws.SoundManager.SE_NG);
	}
}
