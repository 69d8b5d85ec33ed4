/*
 * Runs the mail box list. init sets the warning text, scrolls to the top and calls createMails,
 * which rebuilds one row per unexpired mail ordered by received date and then starts setItemIcons
 * to fill reward icons one at a time. Each row's get button leads through OnClickGet to getItem,
 * which sends OpenMail; the bulk button leads through OnClickBulkGet to getItemBulk, which sends
 * OpenMails. Both show results in the message panels, wait until OnClickCloseMessage or
 * OnClickCloseErrorMessage hides them, and rebuild the list. bRunItemGet and bRunBulkGet block
 * re-entry and closing while a receive is running.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メールボックス画面UI制御.
/// </summary>
public class MailBoxMainBaseObj : MonoBehaviour
{
	/// <summary>
	/// Pairs a row's icon Image with its mail so setItemIcons can fill icons after all rows exist.
	/// </summary>
	private class MailInfo
	{
		public Image  _imgRewardImage{ get; set; }
		public Ws.WorkData.User.MailWork _workMailInfo{ get; set; }
	};
	
	/// <summary>
	/// メール項目コンテナ.
	/// </summary>
	public GameObject _objLoopTop;

	/// <summary>
	/// メール項目プレハブ.
	/// </summary>
	public GameObject _objLoopItem;

	/// <summary>
	/// メール項目がなかった場合に表示させるObj.
	/// </summary>
	public GameObject _objNothing;

	/// <summary>
	/// 一時的なメッセージ表示コンテナ.
	/// </summary>
	public GameObject _objMessageTop;

	/// <summary>
	/// エラーメッセージ.
	/// </summary>
	public GameObject _objMessageError;

	/// <summary>
	/// アイテム取得メッセージ.
	/// </summary>
	public GameObject _objMessageGet;

	/// <summary>
	/// シングルアイテム取得メッセージ.
	/// </summary>
	public GameObject _objMessageGetSingle;

	/// <summary>
	/// 一括アイテム取得メッセージ.
	/// </summary>
	public GameObject _objMessageGetBulk;

	/// <summary>
	/// 注意事項テキスト.
	/// </summary>
	public Text _txtWarning;

	/// <summary>
	/// エラーメッセージテキスト.
	/// </summary>
	public Text _txtErrorMessage;

	/// <summary>
	/// アイテム取得メッセージタイトルテキスト.
	/// </summary>
	public Text _txtGetItemTitle;

	/// <summary>
	/// 単体アイテム取得メッセージテキスト.
	/// </summary>
	public Text _txtGetItemSingle;

	/// <summary>
	/// 単体アイテム取得アイコン画像.
	/// </summary>
	public Image _imgGetItemIcon;

	/// <summary>
	/// 一括アイテム取得メッセージテキスト.
	/// </summary>
	public Text _txtGetItemBulk;

	/// <summary>
	/// 一括取得ボタン.
	/// </summary>
	public Button _btnBulkGet;

	/// <summary>
	/// 一括取得アイテム名スクロール.
	/// </summary>
	public ScrollRect _scrBulkGet;

	/// <summary>
	/// メールリストスクロール.
	/// </summary>
	public MailScrollRect _scrMail;

	/// <summary>
	/// メール取得数テキスト.
	/// </summary>
	public Text _txtAllMailNum;


	/// <summary>
	/// スクリプトを生成した親.
	/// </summary>
	GameObject _objParent;

	/// <summary>
	/// 報酬イメージ.
	/// </summary>
	List<MailInfo> _lstRewardImages;

	/// <summary>
	/// 報酬アイコン取得コルーチン退避用.
	/// </summary>
	Coroutine _corLoadItemIcon;

	/// <summary>
	/// 閉じるかどうか.
	/// </summary>
	private bool _bClose = false;

	/// <summary>
	/// アイテム取得を行っているかどうか.
	/// </summary>
	private bool bRunItemGet = false;

	/// <summary>
	/// 一括アイテム受け取りを行っているかどうか.
	/// </summary>
	private bool bRunBulkGet = false;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start() {
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="parent">Parent.</param>
	public void init(GameObject parent) {
		// Stored parent is activated at the end of createMails and hidden by OnClickClose.
		_objParent = parent;
		// Three text resources are joined with newlines into one warning.
		_txtWarning.text = Ws.TextResources.GetText("TXT_MB__00018") + "\n" + Ws.TextResources.GetText("TXT_MB__00006") + "\n" + Ws.TextResources.GetText("TXT_MB__00019");

		// Resets content y to 0 so the list opens at its top.
		_scrMail.content.anchoredPosition = new Vector2(_scrMail.content.anchoredPosition.x,0);

		createMails();
	}

	/// <summary>
	/// Rebuilds every row from scratch; called by init and again after each successful receive.
	/// </summary>
	public void createMails() {

		// A fresh list on each rebuild keeps setItemIcons to the current rows only.
		_lstRewardImages = new List<MailInfo> ();

		// Unity destroys these at the end of the frame, so during this call they are still
		// children of _objLoopTop.
		foreach( Transform tran in _objLoopTop.transform ){
			Destroy(tran.gameObject);
		}

		// 現在のJSTを取得.
		DateTime now = Ws.WTTime.GetNowJST();
		// 有効期限切れを除外、受け取り日付順に並べ替え
		var mails = from mail in Ws.WorkData.Work.User.Mails
					where now < mail.ExpiryDt
					orderby mail.ReceivedDt
					select mail;
		// 受け取れるメールの数を表示
		int countMails = mails.Count( );
		// Shows the count of all unexpired mails, even when more than the rows created below.
		_txtAllMailNum.text = countMails.ToString();

		if( countMails > 0 ) {
			_btnBulkGet.interactable = true;
			_objNothing.SetActive(false);

			WSCCommon wscCom = new WSCCommon();
			int i = 0;

			foreach( var mail in mails  ){

				GameObject newItem = Instantiate(_objLoopItem, _objLoopTop.transform, false) as GameObject;
				MailBoxItemInfo newItemInfo = newItem.GetComponent<MailBoxItemInfo> ();

				// メール本文
				string strDescription = mail.MailText;

				// Rows with a reward get name, count, limit time, icon slot and get button; other
				// rows hide the icon and the button.
				if( mail.RewardId > 0 || mail.Reward.Exists() )
				{
					string limitTimeStr = wscCom.getLimitTimeString(mail.ExpiryDt);
                    // 報酬情報
                    string strItemName = String.Empty;
					string strItemNum = String.Empty;
					// 報酬マスタを参照
					Ws.MasterReward mReward = Ws.MasterData.Reward[mail.RewardId];
					// 特定のアイテムが返された場合はマスタ情報と結果情報を見て組み立てる
					if( mail.Reward.Exists( ) )
					{
						// Values from the mail's own reward win, and each NONE or zero field falls
						// back to the master reward. Example: Cat1 NONE, Cat2 5, value 0 gives
						// Cat1 and count from the master and Cat2 5.
						CSDEF.REWARD.CATE r1 = mail.Reward.RewardCat1;
						uint r2 = mail.Reward.RewardCat2;
						uint r3 = mail.Reward.RewardCat3;
						uint v = mail.Reward.RewardValue;
						if( mail.Reward.RewardCat1 == CSDEF.REWARD.CATE.NONE )
						{
							r1 = mReward.RewardCat1Id;
						}
						if( mail.Reward.RewardCat2 == 0 )
						{
							r2 = mReward.RewardCat2Id;
						}
						if( mail.Reward.RewardCat3 == 0 )
						{
							r3 = mReward.RewardCat3Id;
						}
						if( mail.Reward.RewardValue == 0 )
						{
							v = mReward.RewardNum;
						}
						strItemName = wscCom.GetRewardName(r1, r2, r3, 0, 0);
						strItemNum = String.Format("x{0}", v);

						// An empty or whitespace mail text is replaced with the master reward's
						// mail text.
						if( WSCCommon.IsNullOrWhiteSpace(strDescription) ) {
							// メール文が空白の場合共通のものを設定する
							strDescription = mReward.MailText;
						}
                    }
					else
					{
						// Without a per-mail reward, name and count come wholly from the master
						// reward.
						strItemName = wscCom.GetRewardName(mReward.RewardCat1Id, mReward.RewardCat2Id, mReward.RewardCat3Id, 0, 0);
						strItemNum = String.Format( "x{0}", mReward.RewardNum );

						if( WSCCommon.IsNullOrWhiteSpace( strDescription ) ) {
							// メール文が空白の場合共通のものを設定する
							strDescription = mReward.MailText;
						}
					}

					newItemInfo._txtItemName.text = strItemName;
					newItemInfo._txtItemNum.text = strItemNum;
					// The limit string is inserted into the TXT_MB__00007 template.
					newItemInfo._txtLimitTime.text = string.Format(Ws.TextResources.GetText("TXT_MB__00007"),limitTimeStr);
					// 表示する項目(報酬アイコン)を保持
					MailInfo mailImage = new MailInfo();
					mailImage._imgRewardImage = newItemInfo._imgItemIcon;
					mailImage._workMailInfo = mail;
					_lstRewardImages.Add(mailImage);

					newItemInfo._btnGetButton.gameObject.SetActive(true);

					// The listener captures this row's id and passes it to OnClickGet when
					// pressed.
					var mailId = mail.UserMailId;

					newItemInfo._btnGetButton.onClick.AddListener(delegate {OnClickGet(mailId);});
				}
				else
				{
					newItemInfo._imgItemIcon.gameObject.SetActive(false);
					newItemInfo._btnGetButton.gameObject.SetActive(false);
				}

				// 置換え文字列があれば置換え
				if( !WSCCommon.IsNullOrWhiteSpace( mail.MailTextFmtArgs ) )
				{
					// MailTextFmtArgs is passed as one argument, so only {0} in the text is
					// filled; a higher index would make String.Format throw FormatException.
					strDescription = String.Format( strDescription, mail.MailTextFmtArgs );
				}

				newItemInfo._txtDescription.text = strDescription;
				// "g" is the general short date and time pattern of the current culture.
				newItemInfo._txtGetDate.text = Ws.Util.GetDateString(mail.ReceivedDt, "g");


				// Rows are made active while i is below 99, and the loop stops after the 99th row,
				// so at most 99 rows exist even when _txtAllMailNum shows more.
				if (99 > i) {
					newItem.SetActive (true);
				} else {
					newItem.SetActive(false);
				}
				i++;
				// 一時的に取得上限数を99に設定
				if( i >= 99 ) break;
			}
		} else {
			_btnBulkGet.interactable = false;
			_objNothing.SetActive(true);
		}
		_objParent.SetActive(true);

		// Stops the previous icon loader, whose list points at images of rows just destroyed,
		// before starting one for the new rows.
		if (_corLoadItemIcon != null)
		{
			StopCoroutine(_corLoadItemIcon);
		}
		_corLoadItemIcon = StartCoroutine(setItemIcons());
	}

	/// <summary>
	/// Loads icons one after another, each waiting for the previous one. It uses the mail's own
	/// reward categories as they are when present, otherwise those of the master reward, then shows
	/// the image.
	/// </summary>
	private IEnumerator setItemIcons() {
		var mailNum = _lstRewardImages.Count;
		if (mailNum > 0) {

			WSCCommon wscCom = new WSCCommon ();

			foreach (var temp in _lstRewardImages) {

				Sprite loadTexture = null;

				if (temp._workMailInfo.Reward.Exists ()) {
					yield return StartCoroutine (wscCom.GetRewardIcon (gameObject,temp._workMailInfo.Reward.RewardCat1, temp._workMailInfo.Reward.RewardCat2, temp._workMailInfo.Reward.RewardCat3, delegate(Sprite r) {
						loadTexture = r;
				}));
				} else {
					Ws.MasterReward msReward = Ws.MasterData.Reward [temp._workMailInfo.RewardId];
					yield return StartCoroutine (wscCom.GetRewardIcon (gameObject,msReward.RewardCat1Id, msReward.RewardCat2Id, msReward.RewardCat3Id, delegate(Sprite r) {
						loadTexture = r;
					}));
				}

				temp._imgRewardImage.SetSpriteAndEnabled (loadTexture);
				temp._imgRewardImage.gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Closing is ignored while a single or bulk receive runs; otherwise icon loading stops and the
	/// parent is hidden.
	/// </summary>
	public void OnClickClose() {
		if (bRunItemGet || bRunBulkGet)
		{
			return;
		}
		_bClose = true;

		if (_corLoadItemIcon != null)
		{
			StopCoroutine(_corLoadItemIcon);
		}

		USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);
	    _objParent.SetActive (false);
		_bClose = false;
	}

	/// <summary>
	/// 受け取りボタン処理
	/// </summary>
	public void OnClickGet(ulong mailId) {

		// Clears both message panels and shows the overlay container before getItem starts.
		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		_objMessageError.SetActive(false);
		_objMessageGet.SetActive(false);
		_objMessageTop.SetActive(true);

		StartCoroutine(getItem(mailId));
	}

	/// <summary>
	/// 一括受け取りボタン処理
	/// </summary>
	public void OnClickBulkGet() {

		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		_objMessageError.SetActive(false);
		_objMessageGet.SetActive(false);
		_objMessageTop.SetActive(true);

		StartCoroutine(getItemBulk());
	}

	/// <summary>
	/// 個別アイテム受け取り処理
	/// </summary>
	private IEnumerator getItem(ulong mailId) {

		// Leaves at once while closing or while another single receive is running.
		if (_bClose || bRunItemGet)
		{
			yield break;
		}
		// The category comes from the mail's reward result if present, otherwise from its master
		// reward.
		CSDEF.REWARD.CATE r1 = CSDEF.REWARD.CATE.NONE;
		uint r2 = 0;
		// 報酬指定結果があれば
		if( Ws.WorkData.Work.User.Mails[mailId].Reward.Exists() )
		{
			r1 = Ws.WorkData.Work.User.Mails[mailId].Reward.RewardCat1;
			r2 = Ws.WorkData.Work.User.Mails[mailId].Reward.RewardCat2;
		}
		else
		{
			r1 = Ws.MasterData.Reward[Ws.WorkData.Work.User.Mails[mailId].RewardId].RewardCat1Id;
			r2 = Ws.MasterData.Reward[Ws.WorkData.Work.User.Mails[mailId].RewardId].RewardCat2Id;
		}
		// Only scratch card rewards ask for confirmation before the request.
		switch (r1)
		{
			// スクラッチカード
			case CSDEF.REWARD.CATE.SCRATCH_CARD:
			{
				var message = string.Format(Ws.TextResources.GetText("TXT_MB__00032"), Ws.MasterData.ScratchCard[r2].Name);
				message += "\n\n";
				message += Ws.TextResources.GetText("TXT_MB__00033");
				// idSelected stays 0 unless the callback supplies another id, and 0 is treated as
				// cancel.
				var idSelected = 0;
				SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(message, Ws.DialogManager.TemplateType.CancelOk, Ws.TextResources.GetText("TXT_MB__00034"), delegate (int id) {idSelected = id;}, 0, 0, Ws.DialogManager.SizeType.Default, null, null, MessageDialog.Option.Default);

				// The overlay is hidden while the dialog is open and shown again only on confirm.
				_objMessageTop.SetActive(false);
				yield return new WaitWhile(
					delegate
					{
						bool f = true;
						return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() == f;
					});

				// Cancel leaves before bRunItemGet is set, so there is no flag to reset.
				if (idSelected == 0)
				{
					// Cancelなら何もしない.
					yield break;
				}

				_objMessageTop.SetActive(true);
				break;
			}

			// それ以外.
			default:
			{
				// ダイアログでYes/Noを選択させる処理がなく、何もしていない.
				break;
			}
		}

		// Set only after any confirmation, just before the request.
		bRunItemGet = true;

		yield return Ws.Net.WebApiManager.Request<Ws.Net.User.OpenMail>(new Ws.Net.User.OpenMail{UserMailId=mailId},true);

		// On IsExceeded the error panel shows TXT_MB__00020 and waits until
		// OnClickCloseErrorMessage hides it; the reward check below still runs.
		if (Ws.WorkData.Work.Result.User.OpenMail.IsExceeded) {
			USnd.AudioManager.Play(Ws.SoundManager.SE_NG);
			_txtErrorMessage.text = Ws.TextResources.GetText("TXT_MB__00020");
			_objMessageGet.SetActive(false);
			_objMessageError.SetActive(true);
			_objMessageTop.SetActive(true);
			yield return new WaitWhile(
				delegate {
					bool f = true;
					return _objMessageError.activeInHierarchy == f;
				});
		}

		// With a reward, a gacha display sets up local play data returning to MainHome and
		// requests GachaPlay3d, and scratch results are deep-copied into Scratch.DataManager
		// before requesting Scratch; both may be requested, and the panel flow below continues
		// either way.
		if (Ws.WorkData.Work.Result.User.OpenMail.Reward.Exists()) {
			if (Ws.WorkData.Work.Result.User.OpenMail.GachaDisp.Exists()) {
				GachaCommon.LocalPlayData local = GachaCommon.GetLocalPlayData( );
				yield return local.Setup(Ws.WorkData.Work.Result.User.OpenMail.GachaDisp);
				local.sceneResultAfter = "MainHome";
				MainHomeBaseObj.bDoCardLottery = true;
				SingletonMonoBehaviour < Ws.SceneManager >.Instance.RequestScene(
					Ws.SceneManager.Action.Ahead,
					"GachaPlay3d"
				);
			}
			if (Ws.WorkData.Work.Result.User.OpenMail.ScratchCardResults.Exists()) {
				Scratch.DataManager.GetInstance().SetResults(Ws.WorkData.Work.Result.User.OpenMail.ScratchCardResults.DeepCopy(), "MainHome");
				MainHomeBaseObj.bDoCardLottery = true;
				SingletonMonoBehaviour < Ws.SceneManager >.Instance.RequestScene(
					Ws.SceneManager.Action.Ahead,
					"Scratch"
				);
			}
			_txtGetItemTitle.text = Ws.TextResources.GetText("TXT_MB__00014");

			string strItemName = string.Empty;
			string strItemNum = string.Empty;
			WSCCommon wscCom = new WSCCommon();

			Ws.WorkData.Common.RewardWork wReward = Ws.WorkData.Work.Result.User.OpenMail.Reward;
			Sprite loadTexture = null;

			// The icon is loaded before the panel opens, so the panel shows it at once.
			yield return StartCoroutine(wscCom.GetRewardIcon(gameObject, wReward.RewardCat1, wReward.RewardCat2, wReward.RewardCat3, delegate(Sprite r){ loadTexture = r; }));

			_imgGetItemIcon.SetSpriteAndEnabled(loadTexture);
			strItemName = wscCom.GetRewardName(wReward, false);
			strItemNum = String.Format("x{0}", wReward.RewardValue);

			// Name and count are joined without a gap, e.g. name plus "x3".
			_txtGetItemSingle.text = strItemName + strItemNum;

			USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);

			_objMessageError.SetActive(false);
			_objMessageGetBulk.SetActive(false);
			_objMessageGetSingle.SetActive(true);
			_objMessageGet.SetActive(true);
			_objMessageTop.SetActive(true);

			// The item-get sound plays 0.2 s after the panel sound, then the list is rebuilt from
			// the current mail data.
			yield return new WaitForSeconds(0.2f);
			USnd.AudioManager.Play(Ws.SoundManager.SE_ITEM_GET);
			createMails();

			// Waits until OnClickCloseMessage hides the get panel.
			yield return new WaitWhile(
				delegate {
					bool f = true;
					return _objMessageGet.activeInHierarchy == f;
				});
		}

		// Reached also when no reward came back, so the overlay and flag are always cleared here.
		_objMessageTop.SetActive(false);
		bRunItemGet = false;
	}

	/// <summary>
	/// 一括アイテム受け取り処理
	/// </summary>
	private IEnumerator getItemBulk() {
		
		// Blocks a second bulk receive, or any while closing.
		if(_bClose || bRunBulkGet)
		{
			yield break;
		}

		bRunBulkGet = true;

		int result = -1;
        string title = Ws.TextResources.GetText("TXT_MB__00025");
        string massage = Ws.TextResources.GetText("TXT_MB__00026");
		// result stays -1 unless the callback runs, and anything but MessageDialog.Button.Ok
		// cancels and clears the flag.
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(massage, Ws.DialogManager.TemplateType.CancelOk, title, delegate (int id) { result = id; }, 0, 300);

		yield return new WaitWhile(
			delegate {
				return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();
			});

		if( result != (int)MessageDialog.Button.Ok ) {
			_objMessageTop.SetActive(false);
			bRunBulkGet = false;
			yield break;
		}
        
        yield return Ws.Net.WebApiManager.Request<Ws.Net.User.OpenMails>(null,true);

		// The two error checks are separate, so both errors can be shown in turn, each waiting for
		// its own close.
		if( Ws.WorkData.Work.Result.User.OpenMails.IsExceeded ) {
			USnd.AudioManager.Play(Ws.SoundManager.SE_NG);
			_txtErrorMessage.text = Ws.TextResources.GetText("TXT_MB__00013");
			_objMessageGet.SetActive(false);
			_objMessageError.SetActive(true);
			_objMessageTop.SetActive(true);
			yield return new WaitWhile(
				delegate {
					bool f = true;
					return _objMessageError.activeInHierarchy == f;
				});
		}
		if( Ws.WorkData.Work.Result.User.OpenMails.hasBatchUnavailableMails ) {
			USnd.AudioManager.Play(Ws.SoundManager.SE_NG);
			_txtErrorMessage.text = Ws.TextResources.GetText("TXT_MB__00021");
			_objMessageGet.SetActive(false);
			_objMessageError.SetActive(true);
			_objMessageTop.SetActive(true);
			yield return new WaitWhile(
				delegate {
					bool f = true;
					return _objMessageError.activeInHierarchy == f;
				});
		}

		// Rewards are listed one per line; delimit is empty only before the first, e.g. two
		// rewards give "Ax1\nBx5".
		if( Ws.WorkData.Work.Result.User.OpenMails.Rewards.Count > 0) {
			_txtGetItemTitle.text = Ws.TextResources.GetText("TXT_MB__00015");

			string strItemText = String.Empty;
			string strItemName = String.Empty;
			string strItemNum = String.Empty;
			string delimit = String.Empty;
			WSCCommon wscCom = new WSCCommon();
			foreach( var reward in Ws.WorkData.Work.Result.User.OpenMails.Rewards )
			{
				strItemName = wscCom.GetRewardName(reward, false);
				strItemNum = String.Format("x{0}", reward.RewardValue);

				strItemText += delimit + strItemName + strItemNum;
				delimit = "\n";
			}
	
			_txtGetItemBulk.text = strItemText;
			// Fewer than 5 rewards hide the scrollbar images and turn off scrolling; 5 or more
			// turn both back on.
			if (Ws.WorkData.Work.Result.User.OpenMails.Rewards.Count < 5) {
				_scrBulkGet.verticalScrollbar.GetComponent<Image> ().enabled = false;
				_scrBulkGet.verticalScrollbar.handleRect.GetComponent<Image> ().enabled = false;
				_scrBulkGet.enabled = false;
			} else {
				_scrBulkGet.verticalScrollbar.GetComponent<Image> ().enabled = true;
				_scrBulkGet.verticalScrollbar.handleRect.GetComponent<Image> ().enabled = true;
				_scrBulkGet.enabled = true;
			}

			USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);

			_objMessageError.SetActive(false);
			_objMessageGetSingle.SetActive(false);
			_objMessageGetBulk.SetActive(true);
			_objMessageGet.SetActive(true);
			_objMessageTop.SetActive(true);

			yield return new WaitForSeconds (0.2f);
			USnd.AudioManager.Play(Ws.SoundManager.SE_ITEM_GET);
			// Rebuilds the list after the 0.2 s delay, while the bulk panel stays open.
			createMails();

			yield return new WaitWhile(
				delegate {
					bool f = true;
					return _objMessageGet.activeInHierarchy == f;
				});
		}

		// Also reached when no rewards came back, so the overlay and flag are always cleared.
		_objMessageTop.SetActive(false);
		bRunBulkGet = false;
	}

	/// <summary>
	/// アイテム受け取り項目クローズボタンクリック
	/// </summary>
	public void OnClickCloseMessage() {
		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		// Hiding this ends the WaitWhile in getItem or getItemBulk.
		_objMessageGet.SetActive(false);
	}

	/// <summary>
	/// アイテム受け取りエラー項目クローズボタンクリック
	/// </summary>
	public void OnClickCloseErrorMessage() {

		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		// Hiding this ends the error WaitWhile in getItem or getItemBulk, which then go on to the
		// reward check.
		_objMessageError.SetActive(false);

	}

}
