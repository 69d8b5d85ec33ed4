/*
 * Shows the player's local items on a screen with three tabs, each tab with its own scroll view,
 * and keeps one panel per local item id in a dictionary. Panels are created once and refreshed on
 * later builds. Setup builds the local item data, creates or refreshes the panels and opens the
 * starting tab. A click on a panel starts a coroutine that shows item info, sells the item or uses
 * a recovery item. After a successful sale or use, rebuildScreenObject runs again: it drops panels
 * whose item is gone and reorders the rest. The _isBusy flag is set before each coroutine starts
 * and cleared before it returns, so only one item action runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//====================================================================================================
/// <summary>
/// アイテム一覧：TOP：土台 制御クラス
/// </summary>
//====================================================================================================
public class ItemListTopBaseObj : MonoBehaviour, ItemPanelItemObj.IEventNotify
{
	/// <summary>
	/// One entry per tab; _tabInfos is indexed by (int)TAB, so the list order in the inspector must
	/// match the enum values. The bodyRoot name must be "Page" plus the tab name and the toggle
	/// name "Toggle" plus the tab name, because setTab and Setup match objects by those names.
	/// </summary>
	[System.Serializable]
	private class TabInfo
	{
		public Toggle			tgl;
		public GameObject		bodyRoot;
		public RectTransform	bodyContent;
	}

	[SerializeField]
	private List<TabInfo>		_tabInfos = new List<TabInfo>();	// タブ情報
	[SerializeField]
	private Text				_subTitle;							// サブタイトル
	[SerializeField]
	private ToggleGroup			_toggleGroup;						// トグルグループ
	[SerializeField]
	private GameObject			_templateRoot;						// テンプレートルート
	[SerializeField]
	private GameObject			_prefabItem;                        // アイテムテンプレート

	[SerializeField]
	private GameObject			_subMask;							// サブマスク
	[SerializeField]
	private ItemListSellPopupObj		_sellPopup;							// 売却ポップアップ

	/// <summary>
	/// Written by the sell popup's callback and reset by sellItemProc before each wait; while it is
	/// true, later popup callbacks are ignored until the next reset.
	/// </summary>
	private bool				_sellPopupExec;						// ポップアップを実行
	/// <summary>
	/// Count chosen in the sell popup; 0 is treated as cancel, both in the selection loop and
	/// before the sell request.
	/// </summary>
	private uint				_sellPopupNum;						// ポップアップの選択数

	/// <summary>
	/// Window height passed to ShowDialog for both the sell and the use confirmation dialogs.
	/// </summary>
	private const int			DIALOG_WINDOW_HEIGHT = 680;			// 確認ダイアログの高さ

	/// <summary>
	/// Hides the template holder, the sub mask and the sell popup at start; only sellItemProc shows
	/// the mask and the popup again.
	/// </summary>
	private void Start()
	{
		_templateRoot.SetActive(false);
		_subMask.SetActive(false);
		((Component)_sellPopup).gameObject.SetActive(false);
	}

	//====================================================================================================
	// アイテム情報管理
	//====================================================================================================

	private ItemListCommon.TAB _currentTab = ItemListCommon.TAB.None;
	/// <summary>
	/// Keyed by local item id and kept across rebuilds, so an existing panel is refreshed instead
	/// of instantiated again.
	/// </summary>
	private Dictionary<ulong, ItemPanelItemObj> _panelItemDic = new Dictionary<ulong, ItemPanelItemObj>();

	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// タブからカテゴリへ変換
	/// </summary>
	/// <param name="tab"></param>
	//----------------------------------------------------------------------------------------------------
	private CSDEF.ITEM.CATE cateFromTab(ItemListCommon.TAB tab)
	{
		// Maps each tab to a single category and anything else to NONE; this is not the exact
		// inverse of tabFromCate, which sends two categories to Consumption.
		CSDEF.ITEM.CATE l_inCate = CSDEF.ITEM.CATE.NONE;

		switch (tab) {
		case ItemListCommon.TAB.Training:	l_inCate = CSDEF.ITEM.CATE.CARD_EXP;			break;
		case ItemListCommon.TAB.Material:	l_inCate = CSDEF.ITEM.CATE.SP_SKILL_MATERIAL;	break;
		case ItemListCommon.TAB.Consumption:l_inCate = CSDEF.ITEM.CATE.PARAM_RECOVERY;		break;
		}

		return l_inCate;
	}

	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// カテゴリからタブへ変換
	/// </summary>
	/// <param name="cate"></param>
	//----------------------------------------------------------------------------------------------------
	private ItemListCommon.TAB tabFromCate(CSDEF.ITEM.CATE cate)
	{
		// Categories without a case here give TAB.None, and createPanelItems makes no panel for
		// them.
		ItemListCommon.TAB l_inTab = ItemListCommon.TAB.None;

		switch (cate) {
		case CSDEF.ITEM.CATE.PARAM_RECOVERY:
		case CSDEF.ITEM.CATE.SP_MATCH_UNLOCK:	l_inTab = ItemListCommon.TAB.Consumption;	break;
		case CSDEF.ITEM.CATE.SP_SKILL_MATERIAL:	l_inTab = ItemListCommon.TAB.Material;		break;
		case CSDEF.ITEM.CATE.CARD_EXP:			l_inTab = ItemListCommon.TAB.Training;		break;
		}

		return l_inTab;
	}

	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// 使用されていないパネルアイテムを削除
	/// </summary>
	//----------------------------------------------------------------------------------------------------
	private void removeUnusedPanelItems()
	{
		ScrollRect l_outScrRect = null;

		// The scroll view is looked up by the child name "Scroll View" under the current tab's
		// body; with no tab selected, no scroll rect is found and no scroll adjustment runs.
		Transform l_inTrsScrView = (_currentTab != ItemListCommon.TAB.None) ? _tabInfos[(int)_currentTab].bodyRoot.transform.FindChild("Scroll View") : null ;
		if (l_inTrsScrView != null) {
			l_outScrRect = l_inTrsScrView.GetComponent<ScrollRect>();
		}

		// Keys are collected and removed after the loop because removing from a Dictionary while
		// enumerating it throws InvalidOperationException.
		List<ulong>		l_inRemoveKeys = new List<ulong>();
		foreach (KeyValuePair<ulong, ItemPanelItemObj> panelItem in _panelItemDic) {
			ItemPanelItemObj panelItemObj = panelItem.Value;
			ItemListCommon.LocalItemData localData = ItemListCommon.GetLocalItemData(panelItemObj.LocalId);

			// A panel is dropped when its local id no longer has local data or its count has
			// reached zero.
			if (localData == null || localData.itemNum == 0) {
				// Unity's Destroy takes effect at the end of the frame, so the layout only shrinks
				// on the next frame; that is why adjustScrollRect waits one frame.
				Destroy(panelItemObj.gameObject, 0.0f);
				l_inRemoveKeys.Add(panelItem.Key);
			}
		}

		foreach (ulong removeKey in l_inRemoveKeys) {
			_panelItemDic.Remove(removeKey);
		}

		// 行を減らした場合はスクロールのトップ位置を修正する必要がある
		if (l_inRemoveKeys.Count != 0 && l_outScrRect != null) {
			// Runs only when at least one panel was removed and the current tab has a scroll rect.
			StartCoroutine (adjustScrollRect (l_outScrRect));
		}
	}

	/// <summary>
	/// Reads the viewport height, waits one frame so the destroyed panels are gone and the layout
	/// is recomputed, then pulls the content back if it now scrolls past its end. Example: viewport
	/// 600 and content shrunk to 500 puts y at 0; content 1000 at y 700 leaves 300 visible, which
	/// is less than 600, so y becomes 400 and the content's bottom lines up with the viewport's
	/// bottom.
	/// </summary>
	private IEnumerator adjustScrollRect(ScrollRect scrRect)
	{
		float vh = scrRect.viewport.rect.height;

		float cy0 = scrRect.content.anchoredPosition.y;
		float ch0 = scrRect.content.rect.height;

		yield return null;

		float cy1 = scrRect.content.anchoredPosition.y;
		float ch1 = scrRect.content.rect.height;
		float cx = scrRect.content.anchoredPosition.x;

		if (ch1 <= vh) {
			scrRect.content.anchoredPosition = new Vector2 (cx, 0.0f);
		} else if ((ch1 - cy1) < vh) {
			float ry = ch1 - vh;
			scrRect.content.anchoredPosition = new Vector2 (cx, ry);
		}
	}

	//====================================================================================================
	// パネルアイテムの製造
	//====================================================================================================

	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// パネルアイテムの製造
	/// </summary>
	//----------------------------------------------------------------------------------------------------
	private void createPanelItems(){
		// Stale panels are removed first, so only live panels are reordered below.
		removeUnusedPanelItems();

		// ローカルアイテムのリストのコピーを取得
		List<ItemListCommon.LocalItemData> l_inSrcLocalDataList = ItemListCommon.GetLocalItemList();

		// ソート：所持数0は後回し、カテゴリ順、ID順
		l_inSrcLocalDataList.Sort ((dataA, dataB) => {
			// Equal local ids compare as 0; otherwise deleted items sort last, then lower priority
			// first, then lower item id. Items equal on all three keys also return 0, and
			// List.Sort is not stable, so their order is not fixed.
			int result = 0;
			if(dataA.localId!=dataB.localId){
				if(dataA.deleted!=dataB.deleted){
					// 所持数が0のものは後回し
					result = (dataA.deleted) ? 1 : -1;
				}else if(dataA.priority!=dataB.priority){
					// カテゴリで並べる
					result = (dataA.priority < dataB.priority) ? -1 : 1;
				}else if(dataA.itemId!=dataB.itemId){
					// IDで並べる
					result = (dataA.itemId < dataB.itemId) ? -1 : 1;
				}
			}
			return result;
		});

		// パネルアイテムのリストを生成
		foreach (ItemListCommon.LocalItemData i_LocalData in l_inSrcLocalDataList) {
			//==================================================
			// ローカルアイテムの取得
			//==================================================
			ulong l_inLocalId = i_LocalData.localId;

			// タブの決定
			ItemListCommon.TAB l_outTab = tabFromCate(i_LocalData.category);
			// Items whose category maps to no tab get no panel.
			if (l_outTab == ItemListCommon.TAB.None) {
				continue;
			}

			//==================================================
			// アイテム情報キャッシュ＆インスタンス化
			//==================================================
			ItemPanelItemObj l_inItemObj = null;
			// The list is walked in sorted order and each reused panel is moved to the last
			// sibling, so its parent content ends up in sort order. A reused panel keeps the
			// content parent it was first created under.
			if (_panelItemDic.TryGetValue(l_inLocalId, out l_inItemObj)) {
				// リフレッシュ
				l_inItemObj.Reflesh(i_LocalData);

				// スクロールビューの最後尾へ
				l_inItemObj.transform.SetAsLastSibling();
			} else {
				RectTransform l_inRctSrcContent = _tabInfos [(int)l_outTab].bodyContent;

				// worldPositionStays is false, so the panel keeps the prefab's local layout under
				// the tab's content.
				GameObject l_outItemPanelObj = Instantiate(_prefabItem, l_inRctSrcContent.transform, false) as GameObject;
				// The name holds the item id padded to four digits and the category name; for
				// example, id 7 in CARD_EXP gives "ItemLIstItemPanel_0007_CARD_EXP".
				l_outItemPanelObj.name = string.Format ("ItemLIstItemPanel_{0:d4}_{1}", i_LocalData.itemId, i_LocalData.category.ToString());
				l_inItemObj = l_outItemPanelObj.GetComponent<ItemPanelItemObj>();

				// デリゲート処理の対応割当
				l_inItemObj.Setup (i_LocalData, this.gameObject);

				// New panels are registered here so later rebuilds refresh them instead of
				// instantiating them again.
				_panelItemDic.Add(l_inLocalId, l_inItemObj);
			}
		}
	}

	//----------------------------------------------------------------------------------------------------
	// サブタイトルの更新
	//----------------------------------------------------------------------------------------------------
	private void updateSubTitle()
	{
		// A tab with no case here, including None, leaves the subtitle empty.
		string msg = string.Empty;
		switch (_currentTab) {
		case ItemListCommon.TAB.Training:		msg = Ws.TextResources.GetText("TXT_IL__00003");	break;
		case ItemListCommon.TAB.Material:		msg = Ws.TextResources.GetText("TXT_IL__00004");	break;
		case ItemListCommon.TAB.Consumption:	msg = Ws.TextResources.GetText("TXT_IL__00002");	break;
		}
		_subTitle.text = msg;
	}

	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// タブを指定
	/// </summary>
	/// <param name="tab"></param>
	//----------------------------------------------------------------------------------------------------
	private void setTab(ItemListCommon.TAB tab)
	{
		// Choosing the tab that is already open does nothing, so the rebuild after a sale or use
		// keeps the bodies as they are. The first call works because _currentTab starts as None.
		if (_currentTab == tab) {
			return;
		}
		_currentTab = tab;
		updateSubTitle();

		// 現在選択中のタブのボディ以外は全てアクティブ無し
		string selName = "Page" + tab.ToString ();
		foreach (TabInfo tabInfo in _tabInfos) {
			// Only the body named "Page" plus the tab name (for example "PageMaterial") stays
			// active.
			tabInfo.bodyRoot.SetActive ((selName.CompareTo (tabInfo.bodyRoot.name) == 0) ? true : false);
		}
	}

	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// 基本データ、パネルなどを再作成
	/// </summary>
	//----------------------------------------------------------------------------------------------------
	private void rebuildScreenObject(ItemListCommon.TAB tab)
	{
		// アイテム情報を作成
		ItemListCommon.BuildLocalItemDic();

		// パネルアイテムの作成
		createPanelItems();

		// タブが指定なし場合の処理
		if (tab == ItemListCommon.TAB.None) {
			// Applies when no tab has been stored yet, for example on the first visit.
			tab = ItemListCommon.TAB.Consumption;	// 選択無しの時の初期タブ
		}

		// 前回選択タブを開く
		setTab (tab);
	}

	//====================================================================================================
	// デリゲート処理
	//====================================================================================================

	//----------------------------------------------------------------------------------------------------
	// UI（ベース）の初期設定
	//----------------------------------------------------------------------------------------------------
	public void Setup()
	{
		// All bodies are hidden first; setTab then activates only the chosen one.
		foreach (TabInfo tabInfo in _tabInfos) {
			tabInfo.bodyRoot.SetActive (false);
		}

		// 最初に画面構築処理を呼ぶ
		rebuildScreenObject(ItemListCommon.GetDefaultTab());

		// Uses _currentTab as set by the rebuild, so the toggle matches the opened tab; for
		// Consumption it looks for the toggle named "ToggleConsumption".
		// ToggleGroup.NotifyToggleOn then switches the group's other toggles off.
		string _strActive = "Toggle" + _currentTab.ToString();
		foreach (TabInfo tabInfo in _tabInfos) {
			if (_strActive.CompareTo (tabInfo.tgl.name) == 0) {
				_toggleGroup.NotifyToggleOn (tabInfo.tgl);
			}
		}
	}

	/// <summary>
	/// These three handlers are wired to the tab toggles and differ only in the tab they pass.
	/// </summary>
	public void OnTabTrainingClicked()		{ changeTabButton(ItemListCommon.TAB.Training); }
	public void OnTabMaterialClicked()		{ changeTabButton(ItemListCommon.TAB.Material); }
	public void OnTabCosumptionClicked()	{ changeTabButton(ItemListCommon.TAB.Consumption); }

	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// トグルボタンをクリック時の挙動
	/// </summary>
	/// <param name="tab"></param>
	//----------------------------------------------------------------------------------------------------
	private void changeTabButton(ItemListCommon.TAB tab)
	{
		// トグルボタンがOnになった時だけ動作
		if (_tabInfos [(int)tab].tgl.isOn) {
			// Toggles report both on and off changes, so only the toggle that turned on acts. The
			// switch sound plays only when the tab actually changes.
			if (_currentTab != tab) {
				USnd.AudioManager.Play (Ws.SoundManager.SE_SWITCH);
			}
			setTab (tab);
		}
	}
		
	//----------------------------------------------------------------------------------------------------
	// 一覧の終了
	//----------------------------------------------------------------------------------------------------
	public void OnCloseButtonClicked()
	{
		// とりあえずボタンでこのページを離れるときはタブ情報を更新する
		ItemListCommon.SetDefaultTab(_currentTab);

		// The tab is stored just before leaving, so the next Setup reopens it through
		// GetDefaultTab.
		SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Back);
	}

	//====================================================================================================
	// デリゲート処理（ItemPanelItemObj.IEventNotify）
	//====================================================================================================

	private bool				_isBusy;
	/// <summary>
	/// Ignored while another item action runs. SP_SKILL_MATERIAL and CARD_EXP start a sale and
	/// PARAM_RECOVERY starts a use. Any other category only plays the sound and leaves _isBusy
	/// false.
	/// </summary>
	void ItemPanelItemObj.IEventNotify.OnClickButton(ItemPanelItemObj itemObj)
	{
		// ビジー中は他の処理を受け付けない
		if (_isBusy) {
			return;
		}

		USnd.AudioManager.Play (Ws.SoundManager.SE_OK);

		// 各カテゴリに基づいて処理を変化
		switch (itemObj.Category) {
		case CSDEF.ITEM.CATE.SP_SKILL_MATERIAL:
		case CSDEF.ITEM.CATE.CARD_EXP:
			_isBusy = true;
			StartCoroutine (sellItemProc(itemObj.LocalId));
			break;
		case CSDEF.ITEM.CATE.PARAM_RECOVERY:
			_isBusy = true;
			StartCoroutine (useItemProc(itemObj.LocalId));
			break;
		}
	}

	//----------------------------------------------------------------------------------------------------
	void ItemPanelItemObj.IEventNotify.OnClickPlate(ItemPanelItemObj itemObj)
	{
		// A plate click shows info for an item of any category, unlike the button, which depends
		// on the category.
		if (_isBusy) {
			return;
		}

		_isBusy = true;

		USnd.AudioManager.Play (Ws.SoundManager.SE_OK);
		StartCoroutine(dispItemInfomationProc (itemObj.LocalId));
	}

	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// アイテム情報を表示
	/// </summary>
	/// <param name="localId"></param>
	//----------------------------------------------------------------------------------------------------
	private IEnumerator dispItemInfomationProc(ulong localId)
	{
		// Waits for the icon loader's callback; if it returns no sprite, no dialog is shown and
		// only the busy flag is cleared.
		ItemListCommon.LocalItemData localData = ItemListCommon.GetLocalItemData(localId);
		MessageDialog.Option option = new MessageDialog.Option (MessageDialog.Option.Default) {
			lineSpacing = 1.2f,
			leftalign = true
		};

		//==================================================
		// アイコンの取得
		//==================================================
		// メインの画像を読み込み
		CSDEF.ITEM.CATE l_inCategory = localData.category;
		uint l_inItemId = localData.itemId;

		// Cleared by the loader callback; the coroutine waits on it below.
		bool isWait = true;
		Sprite itemIcon = null;
		Ws.TextureLoader.ItemIconAgent.ExecSprite (
			(Sprite spr) => {
				isWait = false; 
				itemIcon = spr;
			},
			l_inCategory,
			l_inItemId
		);
		yield return new WaitWhile (() => isWait);

		if (itemIcon != null) {
			Ws.DialogManager.IconInfo icon = new Ws.DialogManager.IconInfo ();
			icon.spriteList = new Sprite[]{ itemIcon };

			string message = Ws.ItemUtil.GetRewardDesc(CSDEF.REWARD.CATE.ITEM, (uint)l_inCategory, l_inItemId);
			string title = Ws.ItemUtil.GetRewardName (CSDEF.REWARD.CATE.ITEM, (uint)l_inCategory, l_inItemId, 0, 0);

			// Shows an OK-only dialog with the item name as title and its description as message,
			// then waits for it to close before releasing the busy flag.
			Ws.DialogManager.Instance.ShowDialog (message, Ws.DialogManager.TemplateType.OkOnly, title, null, 999, 0, Ws.DialogManager.SizeType.Default, iconInfo: icon, option: option);

			// ダイアログ表示チェック
			yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActive ());
		}
		_isBusy = false;
	}

	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// アイテムを売却する処理
	/// </summary>
	/// <param name="localId"></param>
	//----------------------------------------------------------------------------------------------------
	private IEnumerator sellItemProc(ulong localId)
	{
		// Opens the sell popup, then loops until the player either cancels (count 0) or confirms a
		// count with button 1. After a confirmation it closes the popup, sends the sell request,
		// shows the result and rebuilds the screen.
		ItemListCommon.LocalItemData localData = ItemListCommon.GetLocalItemData(localId);
		MessageDialog.Option option = new MessageDialog.Option (MessageDialog.Option.Default) {
			lineSpacing = 1.2f
		};

		//==================================================
		// 共通情報の取得
		//==================================================
		uint	itemNum0 = localData.itemNum;
		// The item count and money are read once at the start, and every confirmation round shows
		// its before and after values from them.
		ulong	coinNum0 = Ws.WorkData.Work.User.Money;

		CSDEF.REWARD.CATE	rewardCat1 = CSDEF.REWARD.CATE.ITEM;
		uint				rewardCat2 = (uint)localData.category;
		uint				rewardCat3 = localData.itemId;

		string	itemName = Ws.ItemUtil.GetRewardName (rewardCat1, rewardCat2, rewardCat3, 0, 0);
		string	itemDesc = Ws.ItemUtil.GetRewardDesc (rewardCat1, rewardCat2, rewardCat3);

		//==================================================
		// 売却ポップアップを表示
		//==================================================
		_subMask.SetActive (true);
		// The popup reports the chosen count through this callback; the guard keeps only the first
		// report of each round.
		_sellPopup.Open (
			localData,
			(num) => {
				if (!_sellPopupExec) {
					_sellPopupNum = num;
					_sellPopupExec = true;
				}
			});

		// アイコンの取得
		Sprite itemIcon = null;
		bool isLoaded = false;
		Ws.TextureLoader.ItemIconAgent.ExecSprite (
			(Sprite spr) => { 
				itemIcon = spr;
				isLoaded = true;
		}, localData.category, localData.itemId);
		// This waits until the loader calls back, also with a null sprite.
		yield return new WaitWhile (() => !isLoaded);

		Ws.DialogManager.IconInfo icon = new Ws.DialogManager.IconInfo ();
		icon.spriteList = new Sprite[]{ itemIcon };

		// Each round clears the choice and waits for a new popup report. Any button id other than
		// 1 in the confirmation dialog returns here, so the player can choose again.
		while (true) {
			_sellPopupNum = 0;
			_sellPopupExec = false;
			yield return new WaitWhile (() => !_sellPopupExec);

			//==========選択数で処理分岐
			if (_sellPopupNum == 0) {
				break;
			}

			// 最終確認
			uint	selectNum = _sellPopupNum;
			// The remaining item count shown in the dialog.
			uint	itemNum1 = itemNum0 - selectNum;
			// Money after the sale, limited to the range 0 to 99999999; for example, 99999990 plus
			// 5 items at price 10 gives 99999999.
			ulong	coinNum1 = Ws.Util.Clamp<ulong>(coinNum0 + (selectNum*localData.price), 0, 99999999ul);

			int btnId = -1;	// 選択ボタンID
			string	title = Ws.TextResources.GetText("TXT_IL__00022");
			string	message = itemName + "\n" + itemDesc;
			GameObject[] append = {
				MessageDialog.CreateAddItem(50u),
				MessageDialog.CreateAddItem ( string.Format(Ws.TextResources.GetText("TXT_IL__00023"), itemName), TextAnchor.MiddleCenter),
				MessageDialog.CreateAddItem(20u),
				MessageDialog.AlignNaV(MessageDialog.CreateAddItem(Ws.TextResources.GetText("TXT_IL__00025"), itemNum0, itemNum1), 0.4f),	// アイテム数
				MessageDialog.CreateAddItem(10u),
				MessageDialog.AlignNaV(MessageDialog.CreateAddItem(Ws.TextResources.GetText("TXT_NAME__00002"), (uint)coinNum0, (uint)coinNum1), 0.4f),	// コイン数
			};
			Ws.DialogManager.Instance.ShowDialog (message, Ws.DialogManager.TemplateType.CancelOk, title, (id) => {
				btnId = id;
			}, 0, DIALOG_WINDOW_HEIGHT, Ws.DialogManager.SizeType.Default, iconInfo: icon, option: option, appendage: append);

			// ダイアログ表示中はここで処理分岐
			yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActive());
			// Button 1 confirms the sale, so the loop ends with _sellPopupNum still holding the
			// chosen count.
			if (btnId == 1) {
				break;
			}
		}

		// 売却ポップアップを閉じる
		_sellPopup.Close ();

		// ポップアップ表示チェック
		yield return new WaitWhile (() => _sellPopup.IsActive);
		// The mask is hidden only after the popup has finished closing.
		_subMask.SetActive (false);

		//==================================================
		// アイテム売却実行
		//==================================================
		if (_sellPopupNum == 0) {
			// A count of 0 means the player cancelled, so no request is sent.
			_isBusy = false;
			yield break;
		}

		uint	itemCat = (uint)localData.category;
		uint	itemId = localData.itemId;
		uint	itemNum = _sellPopupNum;

		// The coroutine waits until the sell request finishes before showing the result dialog.
		yield return Ws.Net.WebApiManager.Request<Ws.Net.User.SellItem> (new Ws.Net.User.SellItem {
			ItemCat = itemCat,
			ItemId = itemId,
			ItemNum = itemNum,
		});

		//==================================================
		// アイテム売却結果ダイアログを表示
		//==================================================
		string	rtitle = Ws.TextResources.GetText("TXT_IL__00020");
		string	rmsg = string.Format (Ws.TextResources.GetText("TXT_IL__00021"), itemName);
		Ws.DialogManager.Instance.ShowDialog (rmsg, Ws.DialogManager.TemplateType.OkOnly, rtitle, null, 999, 0, Ws.DialogManager.SizeType.Small, option: MessageDialog.Option.Default);

		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActive ());

		//==================================================
		// アイテム情報再作成
		//==================================================
		_isBusy = false;
		// The rebuild reloads the local item data, so a panel whose count reached zero is removed
		// and the scroll position is corrected.
		rebuildScreenObject(_currentTab);
	}

	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// アイテムを使用する処理
	/// </summary>
	/// <param name="localId"></param>
	//----------------------------------------------------------------------------------------------------
	private IEnumerator useItemProc(ulong localId)
	{
		// Runs only for GP or BP recovery items with at least one in stock. It refuses when the
		// current value is above the recoverable limit, both before and after confirmation. On
		// success it shows a result dialog and rebuilds the screen.
		ItemListCommon.LocalItemData localData = ItemListCommon.GetLocalItemData(localId);
		MessageDialog.Option option = new MessageDialog.Option (MessageDialog.Option.Default) {
			lineSpacing = 1.2f
		};

		//==================================================
		// 共通情報の取得
		//==================================================
		uint	itemNum0	= localData.itemNum;
		string	itemName	= Ws.ItemUtil.GetRewardName (CSDEF.REWARD.CATE.ITEM, (uint)localData.category, localData.itemId, 0, 0);
		string	itemDesc	= Ws.ItemUtil.GetRewardDesc (CSDEF.REWARD.CATE.ITEM, (uint)localData.category, localData.itemId);

		// The master recovery record for this item id gives the parameter, the value type and the
		// amount.
		Ws.MasterItemRecovery	mstRecovery	= Ws.MasterData.ItemRecovery[localData.itemId];
		CSDEF.ITEM.RECOVERY_PARAM_CAT	paramCat = mstRecovery.RecoveryParamCat;
		CSDEF.ITEM.RECOVERY_VALUE_CAT	valueCat = mstRecovery.RecoveryValueCat;
		uint							valueNum = mstRecovery.RecoveryValue;

		// Leaves quietly when none are left or the item does not restore GP or BP.
		if ((itemNum0 == 0) || ((paramCat != CSDEF.ITEM.RECOVERY_PARAM_CAT.GP) && (paramCat != CSDEF.ITEM.RECOVERY_PARAM_CAT.BP))) {
			_isBusy = false;
			yield break;
		}
		bool isGp = (paramCat == CSDEF.ITEM.RECOVERY_PARAM_CAT.GP);

		//==================================================
		// アイコンの取得
		//==================================================
		// メインの画像を読み込み

		Sprite itemIcon = null;
		bool isLoaded = false;
		Ws.TextureLoader.ItemIconAgent.ExecSprite (
			(Sprite spr) => {
				itemIcon = spr; 
				isLoaded = true;
			},
			localData.category,
			localData.itemId
		);
		yield return new WaitWhile (() => !isLoaded);

		Ws.DialogManager.IconInfo iconInfo = new Ws.DialogManager.IconInfo ();
		iconInfo.spriteList = new Sprite[]{ itemIcon };

		//==================================================
		// 変化量の計算
		//==================================================
		Func<CSDEF.ITEM.RECOVERY_VALUE_CAT, uint, uint, uint> getRecoverValue = (cate, max, num) => {
			uint value = 0;
			switch (cate) {
			case CSDEF.ITEM.RECOVERY_VALUE_CAT.RATE:			value = max * num / 100;	break;
			case CSDEF.ITEM.RECOVERY_VALUE_CAT.FIXED_VALUE:	value = num;				break;
			}
			return value;
		};

		//==================================================
		// パラメータの取得
		//==================================================
		DateTime	nowDt = Ws.WTTime.GetNowJST ();
		Ws.WorkData.User.UserWork wkUser = Ws.WorkData.Work.User;

		string paramName;
		uint maxValue;		// 上限（表示はしない）
		uint nowValue;		// 現在値
		uint limitValue;	// 回復可能 上限値
		uint recoverValue;	// 変化量
		uint afterValue;	// 回復後の値

		// These values are only shown in the confirmation dialog; the server request below sends
		// just the item id.
		if (isGp) {
			paramName = Ws.TextResources.GetText("TXT_NAME__00005");
			maxValue = ExUserWork.GetMaxGp (wkUser);
			nowValue = ExUserWork.GetNowGp (wkUser, nowDt);
			limitValue = ExUserWork.GetRecoveryMaxGp (wkUser);
			recoverValue = getRecoverValue (valueCat, maxValue, valueNum);
			afterValue = nowValue + recoverValue;
		} else {
			paramName = Ws.TextResources.GetText("TXT_NAME__00006");
			maxValue = ExUserWork.GetMaxBp (wkUser);
			nowValue = ExUserWork.GetNowBp (wkUser, nowDt);
			limitValue = ExUserWork.GetRecoveryMaxBp (wkUser);
			recoverValue = getRecoverValue (valueCat, maxValue, valueNum);
			afterValue = Ws.Util.Clamp (nowValue + recoverValue, maxValue);
		}

		// If the current value already exceeds the recoverable limit, a notice is shown and the
		// item is not used.
		if ((nowValue > limitValue)) {
			string	rtitle = Ws.TextResources.GetText("TXT_IL__00027");
			string	rmsg = Ws.TextResources.GetText ("TXT_IL__00028");
			Ws.DialogManager.Instance.ShowDialog (rmsg, Ws.DialogManager.TemplateType.OkOnly, rtitle, null, 999, 0, Ws.DialogManager.SizeType.Small, option: MessageDialog.Option.Default);
			yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActive ());
			_isBusy = false;
			yield break;
		}

		//==================================================
		// 使用確認ダイアログを表示
		//==================================================
		uint	itemNum1 = Ws.Util.USub (itemNum0, 1);

		string	title = Ws.TextResources.GetText("TXT_IL__00013");
		string	msg = itemName + "\n" + itemDesc;
		// Set by the dialog callback; it stays -1 if the dialog closes without reporting a button.
		int		btnId = -1;	// 選択ボタンID
		GameObject[] append = {
			MessageDialog.CreateAddItem(50u),
			MessageDialog.CreateAddItem ( string.Format(Ws.TextResources.GetText("TXT_IL__00014"), itemName), TextAnchor.MiddleCenter),
			MessageDialog.CreateAddItem(20u),
			MessageDialog.AlignNaV(MessageDialog.CreateAddItem(Ws.TextResources.GetText("TXT_IL__00025"), itemNum0, itemNum1), 0.4f),	// アイテム数
			MessageDialog.CreateAddItem(10u),
			MessageDialog.AlignNaV(MessageDialog.CreateAddItem(paramName, nowValue, afterValue), 0.4f),	// パラメータ値
		};
		Ws.DialogManager.Instance.ShowDialog (msg, Ws.DialogManager.TemplateType.CancelOk, title, (id) => {
			btnId = id;
		}, 0, DIALOG_WINDOW_HEIGHT, Ws.DialogManager.SizeType.Default, iconInfo: iconInfo, option: option, appendage: append);

		// ダイアログ表示チェック
		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActive ());

		// ボタンアクション検出
		if (btnId != 1) {
			// Any result other than button 1 cancels the use.
			_isBusy = false;
			yield break;
		}

		//==================================================
		// サーバー通信直前に値をチェック
		//==================================================
		nowDt = Ws.WTTime.GetNowJST ();
		// The current value depends on the time passed to it, so it is recomputed after the dialog
		// closes and checked against the limit again just before the request.
		nowValue = isGp ? ExUserWork.GetNowGp (wkUser, nowDt) : ExUserWork.GetNowBp (wkUser, nowDt);

		if ((nowValue > limitValue)) {
			string	rtitle = Ws.TextResources.GetText("TXT_IL__00027");
			string	rmsg = Ws.TextResources.GetText ("TXT_IL__00028");
			Ws.DialogManager.Instance.ShowDialog (rmsg, Ws.DialogManager.TemplateType.OkOnly, rtitle, null, 999, 0, Ws.DialogManager.SizeType.Small, option: MessageDialog.Option.Default);
			yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActive ());
			_isBusy = false;
			yield break;
		}

		//==================================================
		// アイテム使用実行
		//==================================================
		uint itemId = localData.itemId;

		// Only the item id is sent; the coroutine waits for the response before reading its result
		// below.
		yield return Ws.Net.WebApiManager.Request<Ws.Net.User.UseRecoveryItem> (new Ws.Net.User.UseRecoveryItem{
			ItemId = itemId
		});

		//---------- GP,BPが回復しなかった場合
		if( !Ws.WorkData.Work.Result.User.UseRecoveryItem.IsRecovery ){
			// The server's result tells whether recovery happened; if it did not, the same notice
			// as for the limit check is shown and the screen is not rebuilt.
			string	rtitle = Ws.TextResources.GetText("TXT_IL__00027");
			string	rmsg = Ws.TextResources.GetText ("TXT_IL__00028");
			Ws.DialogManager.Instance.ShowDialog (rmsg, Ws.DialogManager.TemplateType.OkOnly, rtitle, null, 999, 0, Ws.DialogManager.SizeType.Small, option: MessageDialog.Option.Default);
			yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActive ());
			_isBusy = false;
			yield break;
		}

		//==================================================
		// GP,BP回復に成功！
		//==================================================
		USnd.AudioManager.Play (Ws.SoundManager.SE_RECOVER);

		// Success dialog with the item name filled into its text resource.
		title = Ws.TextResources.GetText("TXT_IL__00016");
		msg = string.Format (Ws.TextResources.GetText("TXT_IL__00017"), itemName);
		Ws.DialogManager.Instance.ShowDialog (msg, Ws.DialogManager.TemplateType.OkOnly, title, null, 999, 0, Ws.DialogManager.SizeType.Small, option: MessageDialog.Option.Default);

		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActive ());

		//==================================================
		// アイテム情報再作成
		//==================================================
		_isBusy = false;
		// The rebuild reflects the lowered count and removes the panel if none are left.
		rebuildScreenObject(_currentTab);
	}

}
