/*
 * Shows the result screen of a gacha draw. Setup reads the local play data, picks the single-card
 * or multi-card page by result count and fills its card views. StartCardDisp then runs a coroutine
 * that scales the active page in, reveals NEW icons, shows any bonus-item dialog and reports new
 * rarity-5 cards to the review manager. IsBusy and IsEnd gate the flow: long-touch card details
 * and the OK button respond only once IsEnd is set at the end of that coroutine, so Setup must run
 * before StartCardDisp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws;

/// <summary>
/// ガチャ結果の基底クラス.
/// </summary>
public partial class GachaResultBaseObj : MonoBehaviour, TouchEx.ILongTouchMessage {
	/// <summary>
	/// ページ定義.
	/// </summary>
	private enum Page {
		None,
		Single,		// １枚絵ページ.
		Multi,		// 複数枚絵ページ.
	}

	/// <summary>
	/// 複数枚絵できる最大数.
	/// </summary>
	private const int MAX_MULTI_CARD_NUM = 11;

	/// <summary>
	/// Setup activates the page root whose name is exactly "PageSingle" or "PageMulti", and
	/// cardDispProc later animates whichever page is active.
	/// </summary>
	[SerializeField]
	private List<GameObject> _pageList = new List<GameObject>();
	[SerializeField]
	private CardView _cardSingle;
	/// <summary>
	/// Setup indexes this list from 0 to MAX_MULTI_CARD_NUM - 1, so it needs at least 11 entries.
	/// </summary>
	[SerializeField]
	private List<CardView> _cardMulti = new List<CardView>();
	[SerializeField]
	private ButtonSpriteChanger _buttonChanger;

	private Page _pageType;

	//カード位置あわせ大きさ
	private const float CARD_DISP_SCALE_FROM = 1.2f;
	//カードの出現スピード
	private const float CARD_DISP_SEC = 0.7f;
	//カードの出現のイージング
	private const iTween.EaseType CARD_DISP_EASETYPE = iTween.EaseType.easeOutCubic;

	//カード出現が完了したかどうか
	private bool _cardDispComplete = false;

	//NEWアイコンリスト
	private List<GameObject> _newIconList = new List<GameObject>();

	/// <summary>
	/// ビジー状態にあるかどうか.
	/// </summary>
	public bool IsBusy { get; private set; }

	/// <summary>
	/// 終了したかどうか.
	/// </summary>
	public bool IsEnd { get; private set; }

	/// <summary>
	/// カードビューをセットアップする.
	/// </summary>
	/// <param name="view">カードビュー.</param>
	/// <param name="elm">報酬要素.</param>
	private void setCardView(CardView view, GachaCommon.RewardItemElm elm) {
		// A null element marks an unused multi-page slot, so the view is simply hidden.
		if (elm == null) {
			view.gameObject.SetActive(false);
			return;
		}
		// カードビューのロングタッチの可否状態を反映.
		bool longTouchEnable = (elm.userCardId != 0);
		// Long touch is enabled only for cards with a user card id, and the notify target is this
		// object so the long-touch message reaches OnLongTouched here; otherwise the target is
		// cleared.
		TouchEx touch = view.GetComponent<TouchEx>();
		if (touch != null) {
			touch.NotifyTarget = (longTouchEnable ? this.gameObject : null);
			touch.Longtouch.Enable = longTouchEnable;
		}

		// The NEW icon always starts hidden; it is queued in _newIconList only for new cards and
		// shown after the appear animation finishes.
		Transform trans = view.transform.FindChild("NewIcon");
		if(trans!=null) {
			trans.gameObject.SetActive(false);
		}

		// A user card id takes priority; without one the view is built from the master card id and
		// the kira flag.
		if (elm.userCardId != 0) {
			view.SetCard(elm.userCardId, null);
		} else {
			view.SetCard(elm.cardId, elm.isKira, null);
		}

		if(elm.isNew && trans != null) {
			_newIconList.Add(trans.gameObject);
		}
	}
	
	/// <summary>
	/// ガチャ結果をセットする.
	/// </summary>
	public void Setup() {
		// Resets the flags and the NEW icon list so a reused object can run the appear sequence
		// again.
		this.IsBusy = false;
		this.IsEnd = false;

		//NEWアイコンリストクリア
		_newIconList.Clear();

		GameObject useCard = null;
		
		// ローカルデータを取得して結果を反映.
		GachaCommon.LocalPlayData localData = GachaCommon.GetLocalPlayData();
		// Expects at least one reward, since any count of 1 or less selects the single page and
		// reads element 0.
		int cardNum = localData.rewardItemList.Count;

		// 結果の枚数によって表示ページを決定.
		_pageType = (cardNum > 1) ? Page.Multi : Page.Single;
		string pageName;
		if (_pageType == Page.Single) {
			// 1枚絵ページ.
			pageName = "PageSingle";
			GachaCommon.RewardItemElm elm = localData.rewardItemList[0];
			this.setCardView(_cardSingle, elm);
			useCard = _cardSingle.gameObject;
		} else {
			// 複数枚絵ページ.
			uint rarity = 0;
			uint grade = 0;
			pageName = "PageMulti";
			// All 11 slots are visited so slots beyond the result count get hidden; results past
			// the eleventh are not shown.
			for (int index = 0; index < MAX_MULTI_CARD_NUM; ++index) {
				GachaCommon.RewardItemElm elm = (index < cardNum) ? localData.rewardItemList[index] : null;
				CardView view = _cardMulti[index];
				this.setCardView(view, elm);
				if (elm != null) {
					Ws.MasterCard mc = Ws.MasterData.Card[elm.cardId];
					// Tracks the strongest card: higher rarity wins, and at equal rarity higher
					// grade wins, with strict comparisons keeping the earliest on a full tie. E.g.
					// rarity 3 grade 2 then rarity 3 grade 4 makes the second the pick.
					if (mc.CardRarityId > rarity || (mc.CardRarityId == rarity && mc.CardGrade > grade)) {
						useCard = view.gameObject;
						rarity = mc.CardRarityId;
						grade = mc.CardGrade;
					}
				}
			}
		}

		// 各種ページのアクティブをセット.
		foreach (GameObject obj in _pageList) {
			// Only the page whose name matches pageName stays active; cardDispProc relies on this
			// to find the page to animate.
			obj.SetActive(obj.name.CompareTo(pageName) == 0);
		}

		// Tournament mode gets the tournament button sprite; every other mode falls back to the
		// default sprite.
		switch (localData.modeDisp)
		{
			case GachaCommon.MODE_DISP.TOURNAMENT:
				_buttonChanger.SetSprite(ButtonSpriteChanger.TYPE.TOURNAMENT);
				break;
			default:
				_buttonChanger.SetSprite(ButtonSpriteChanger.TYPE.DEFAULT);
				break;
		}
	}

	/// <summary>
	/// カード表示演出を開始する.
	/// </summary>
	public void StartCardDisp() {
		// Prevents starting a second appear coroutine while one runs or after it has finished.
		if (this.IsBusy || this.IsEnd) {
			return;
		}
		this.StartCoroutine(this.cardDispProc());
	}
	
	/// <summary>
	/// 演出完了時のコールバック
	/// </summary>
	void onCompleteTween()
	{
		//カード表示演出完了
		_cardDispComplete = true;
	}

	/// <summary>
	/// カード出現演出処理.
	/// </summary>
	private IEnumerator cardDispProc() {
		// アクティブページを取得.
		GameObject activePage = null;
		// Uses the first active page in list order; if none is active the coroutine ends before
		// IsBusy is set and IsEnd stays false, so the OK button and long touch never become
		// available.
		foreach (GameObject page in _pageList) {
			if (page.activeSelf) {
				activePage = page;
				break;
			}
		}
		if (activePage == null) {
			yield break;
		}

		// 演出を開始.
		this.IsBusy = true;

		// The page is scaled from 1.2x on x and y back to its current scale over 0.7 seconds,
		// after which iTween sends onCompleteTween to this object to set the flag the WaitWhile
		// below polls.
		Debug.Log("カード出現開始");

		// Reset before the tween so the wait cannot pass on a true left over from an earlier run.
		_cardDispComplete = false;

		//カードを出現させる
		iTween.ScaleFrom(activePage, iTween.Hash(
			"scale", new Vector3(CARD_DISP_SCALE_FROM, CARD_DISP_SCALE_FROM, 1.0f),
			"time", CARD_DISP_SEC,
			"easeType", CARD_DISP_EASETYPE,
			"oncomplete",  "onCompleteTween",
			"oncompletetarget", gameObject 
			));

		//カード出現が完了するまで待つ
		yield return new WaitWhile(()=>_cardDispComplete==false);

		Debug.Log("カード出現完了");

		//カード出現が完了した後にNEWのアイコンを出現させる
		foreach(GameObject go in _newIconList) {
			// NEW icons appear only after the scale-in; the bonus dialog and review count then run
			// in sequence before IsEnd is set.
			go.SetActive(true);
		}

		// ボーナスアイテム.
		yield return this.bonusItemDispProc();

		// レビュー評価.
		this.reviewGuidanceProc();

		//終了
		this.IsBusy = false;
		// Setting IsEnd here unlocks OnOkButtonClicked and the long-touch detail popup.
		this.IsEnd = true;
	}

	/// <summary>
	/// カードにロングタッチすると呼ばれる.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void onLongTouchedCardView(GameObject sender) {
		// Long touches are ignored until the appear sequence is complete.
		if (!this.IsEnd) {
			return;
		}
		CardView view = sender.GetComponent<CardView>();
		// Only cards with a user card id open details; setCardView sets no notify target for
		// master-only cards.
		if(view != null && view.UserCardId != 0) {
			this.StartCoroutine(this.cardDetailPopupProc(view.UserCardId));
		}
	}
	
	/// <summary>
	/// TouchEx.ILongTouchMessage
	/// </summary>
	/// <param name="sender">Sender.</param>
	void TouchEx.ILongTouchMessage.OnLongTouched(GameObject sender) {
		this.onLongTouchedCardView(sender);
	}
	
	/// <summary>
	/// ガチャカードの詳細ポップアップ表示処理
	/// </summary>
	/// <param name="userCardId">User card identifier.</param>
	/// <returns>The card detail popup proc.</returns>
	private IEnumerator cardDetailPopupProc(ulong userCardId) {
		// Skips when another dialog is already open or the user card is missing or deleted in the
		// work data.
		if (userCardId == 0) {
			yield break;
		}
		if (DialogManager.Instance.IsActive()) {
			yield break;	// ポップアップ表示中は表示させない.
		}
		Ws.WorkData.Common.CardWork wkCard = Ws.WorkData.Work.User.Cards[userCardId];
		if (!wkCard.Exists() || wkCard.IsDeleted()) {
			yield break;	// カードが存在しなかったら表示しない.				
		}

		// 詳細表示して、さらに待つ（このオブジェクトはMonobehaviorなので直接コルーチン実行しても勝手に破棄タイミングがうまく反映されない仕様だった）.
		DialogManager.Instance.ShowUserCard(wkCard);
		// The coroutine keeps running until the detail dialog closes.
		yield return new WaitWhile(() => DialogManager.Instance.IsActive());
	}

	/// <summary>
	/// ボーナスアイテムがあれば獲得ダイアログを出し、閉じるまで待つ.
	/// </summary>
	private IEnumerator bonusItemDispProc() {
		GachaCommon.LocalPlayData localData = GachaCommon.GetLocalPlayData();
		// Nothing is shown without bonus items; otherwise each entry becomes a RewardItem with its
		// three categories, count and mail flag, all in one dialog.
		if (localData.bonusItemList.Count == 0) {
			yield break;
		}
		ItemGetDialog.RewardItem[] rewards = localData.bonusItemList.Select(b => {
			var item = new ItemGetDialog.RewardItem();
			item.Set(b.rewardCat1, b.rewardCat2, b.rewardCat3, b.rewardNum, b.isMail);
			return item;
		}).ToArray();
		SingletonMonoBehaviour<DialogManager>.Instance.ShowItemGet(rewards, string.Empty, TextResources.GetText("TXT_AC__00031"));	// 報酬獲得.
		// cardDispProc waits on this, so the review step runs only after the dialog is closed.
		yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
	}

	/// <summary>
	/// レビュー評価を案内する.
	/// </summary>
	private void reviewGuidanceProc() {
		GachaCommon.LocalPlayData localData = GachaCommon.GetLocalPlayData();
		// Counts rewards that are cards, new and of rarity id 5; e.g. two such cards add 2 to the
		// review manager's count, and zero adds nothing.
		int revCnt = localData.rewardItemList.Count(rw => rw.isCard && rw.isNew && Ws.MasterData.Card[rw.cardId].CardRarityId == 5u);
		if (revCnt > 0) {
			SingletonMonoBehaviour<ReviewManager>.Instance.AddCnt((uint)revCnt);
		}
	}

	/// <summary>
	/// [OK]ボタンを押した時に呼ばれる.
	/// </summary>
	public void OnOkButtonClicked() {
		// OK is ignored until IsEnd is set.
		if (!this.IsEnd) {
			return;
		}

		USnd.AudioManager.Play(Ws.SoundManager.SE_OK, -1.0f);
	
		GachaCommon.LocalPlayData localData = GachaCommon.GetLocalPlayData();
		// Falls back to "GachaMenu" when the play data names no follow-up scene (null or empty).
		string followScene = "GachaMenu";
		if (!string.IsNullOrEmpty(localData.sceneResultAfter)) {
			followScene = localData.sceneResultAfter;
		}
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Follow, followScene);
	}
}
