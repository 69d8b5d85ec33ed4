/*
 * Loads a support window from an asset bundle, shows it with a list of other users, and reacts to
 * its button callbacks. When a user's support button is pressed, it asks for confirmation, sends a
 * support request to the server, shows a completion dialog, and then refreshes that user's plate.
 * SetDialogSupport has to finish with a loaded prefab before dispSupporterWindow runs, because
 * that method uses the window object it creates. The isRequestBusy flag lets only one request
 * sequence run at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Ws;

public class TMDialogBaseObj : DialogBase, SupportWindowPopup.ISupportWindowNotify
{
	protected GameObject _supporterWindowObj = null;
	private SupportWindowPopup _supporterWindow = null;

	protected List<ulong> _userIdsSupport = new List<ulong>();


	
	/// <summary>
	/// Built on first read. Each key maps to a text id with no target object, and
	/// dispSupporterWindow only reads the resulting strings through .str.
	/// </summary>
	private TextInfo.List _textInfoList
	{
		set { }
		get
		{
			if (_TextInfoList == null)
			{
				_TextInfoList = new TextInfo.List()
				{
					dic = new Dictionary<string, TextInfo.Replace>()
					{
						{ "TXT_SYS__OK", new TextInfo.Replace(){	id = "TXT_SYS__OK"} },
						{ "TXT_SL__00020", new TextInfo.Replace(){	id = "TXT_SL__00020" } },
					}
				};
			}
			return _TextInfoList;
		}
	}
	private TextInfo.List _TextInfoList;
	


	#region サポート機能

	public IEnumerator SetDialogSupport()
	{
		AssetBundles.AssetBundleLoadAssetOperation asyncObj =
			AsBundleManager.LoadAssetAsync(TMDataManager.BUNDLE_PATH_MENU_COMMON, TMDataManager.ASSET_MENU_COMMON_SUPPORT_WINDOW, typeof(GameObject));
		if (asyncObj != null)
		{
			// Waits for the asynchronous load before reading the asset.
			yield return StartCoroutine(asyncObj);
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if (prefab != null)
			{
				// The loaded prefab is deactivated first, so the instance created from it also
				// starts hidden until dispSupporterWindow activates it.
				prefab.SetActive(false);
				_supporterWindowObj = Instantiate(prefab, gameObject.transform, false);
				_supporterWindow = _supporterWindowObj.GetComponent<SupportWindowPopup>();
			}
			// The bundle is unloaded after instantiation, and also when the prefab came back null.
			AsBundleManager.UnloadAssetBundle(TMDataManager.BUNDLE_PATH_MENU_COMMON);
		}
	}

	public void dispSupporterWindow(List<Ws.WorkData.Common.OtherUserWork> otherUserWorkList)
	{
		_supporterWindowObj.SetActive(true);
		SupportWindowPopup.DataParam data = new SupportWindowPopup.DataParam();
		data.plateMode = SupportWindowPopup.PlateMode.NonSupporter;
		data.plateButtonMode = SupportWindowPopup.ButtonMode.Support;
		data.windowButtonLabel = _textInfoList.dic["TXT_SYS__OK"].str;
		data.windowSize = SupportWindowPopup.WindowSize.Small;
		data.windowTitleLabel = _textInfoList.dic["TXT_SL__00020"].str;
		data.otherUsersList = otherUserWorkList;
		// ResetList runs before Open so plates from an earlier display are cleared before the new
		// list is applied.
		_supporterWindow.ResetList();
		_supporterWindow.Open(this.gameObject, this.gameObject, data);
	}
	void SupportWindowPopup.ISupportWindowNotify.OnWindowButtonClickedNotify()
	{
		// The window only reacts while it is visible, so a notify that arrives after it has been
		// hidden does nothing.
		if(_supporterWindowObj.activeInHierarchy)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			_supporterWindow.Close();
			_supporterWindowObj.SetActive(false);
		}
	}
	void SupportWindowPopup.ISupportWindowNotify.OnPlateButtonClickedNotify(ulong userId)
	{
		Debug.Log(string.Format("指定ユーザー[{0}]に対するサポートボタンが押下された",userId));
		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		StartCoroutine(supportRequestProc(userId));
	}


	/// <summary>
	/// Set for the whole request sequence. A plate press that arrives while it is true is dropped,
	/// not queued.
	/// </summary>
	bool isRequestBusy = false;
	IEnumerator supportRequestProc(ulong userId)
	{
		if (isRequestBusy)
		{
			yield break;
		}
		isRequestBusy = true;
		
		// -1 means the confirm dialog has not been answered yet. The callback overwrites it with
		// the pressed button index, and the WaitWhile below polls for that.
		int buttonId = -1;
		DialogManager.Instance.ShowSupportConfirm(_supporterWindow.getUserDataParam(userId), true, (int id) =>
		{
			buttonId = id;
			return;
		});
		
		yield return new WaitWhile(()=> { return buttonId < 0; });

		if (buttonId == 1)		//"はい"のenumが使得ないのでインデックスで判断
		{
			// Stays null until the Web API callback runs, and the wait below polls on that. The
			// result is not inspected, so the completion dialog follows any result.
			Ws.Net.CommandResult res = null;
			Ws.Net.User.DoSupport doSupport = new Ws.Net.User.DoSupport();
			doSupport.UserId = userId;
			
			Ws.Net.WebApiManager.Request<Ws.Net.User.DoSupport>(doSupport, (Ws.Net.CommandResult r) => { res = r; return; });
			yield return new WaitWhile(() => { return res == null; });
			res = null;
			
			MessageDialog.Option option = new MessageDialog.Option(MessageDialog.Option.Default);
			option.isTournament = true;
			DialogManager.Instance.ShowDialog(
				TextResources.GetText("TXT_SL__00043"), 
				DialogManager.TemplateType.OkOnly,
				TextResources.GetText("TXT_SL__00042"),
				null,
				0,
				300,
				DialogManager.SizeType.Default,
				null,
				null,
				option
				);
			
			// Waits for the completion dialog to close before refreshing the plate, so the update
			// appears after the message is dismissed.
			yield return new WaitWhile(() => DialogManager.Instance.IsActive() );
			_supporterWindow.RefleshPlate(userId);
		}
		// Reached for any answer other than index 1 as well, so a declined confirm also frees the
		// next request.
		isRequestBusy = false;
		yield break;
	}	
		
		
	#endregion
	
}
