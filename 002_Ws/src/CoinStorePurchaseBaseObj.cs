/*
 * Runs the coin store purchase screen, including listing the items, filtering them, and the
 * exchange flow. Setup reads the active store id, shows the store name and coin count, resets the
 * filter toggle, and rebuilds the item plates in a coroutine while input is blocked. Each plate is
 * registered in _itemPlateDic by item id, and the filter and tradability checks read from that
 * dictionary. A plate tap arrives through IEventNotify and starts exchangeItemProc. That coroutine
 * checks tradability, loops through the quantity popup and the confirmation dialog, sends the
 * purchase request, shows the result, and rebuilds the list. _exchangeBusy serializes the
 * first-explain coroutine, the exchange flow and the back request: each one starts only while the
 * flag is false and sets it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コインストア：購入画面
/// </summary>
public class CoinStorePurchaseBaseObj : MonoBehaviour
	, CoinStorePurchaseItemPlateObj.IEventNotify
{
	/// <summary>
	/// Copied from CoinStoreCommon.ActiveStoreId in Setup, and used afterwards for the store name,
	/// the coin count and the coin name.
	/// </summary>
	private CSDEF.COIN_STORE.STORE_ID _storeId;

	/// <summary>
	/// Result of getTradableItemState. Only Tradable lets the exchange continue, and LimitOver
	/// selects different dialog texts from NotCoin and Invalid.
	/// </summary>
	private enum TradableState
	{
		Tradable,		///< 購入可能
		NotCoin,		///< コイン不足
		LimitOver,		///< 重複制限
		Invalid,		///< アイテムID不正
		
	};

	[SerializeField]
	private Text _storeNameText;
	[SerializeField]
	private CoinNumPanelObj _totalCoinNum;

	[SerializeField]
	private RectTransform _content;
	[SerializeField]
	private GameObject _template;
	[SerializeField]
	private GameObject _prefab;

	[SerializeField]
	private GameObject _popupRoot;

	[SerializeField]
	private CoinStorePurchaseNumSelectPopup _selectPopup;

	[SerializeField]
	private ToggleGroup _filterToggleGroup;

	[SerializeField]
	private Toggle _toggleAll;

	/// <summary>
	/// Must be on the same object. setupPurchaseItemList turns it off, and createShopItemProc turns
	/// it back on once every plate is ready.
	/// </summary>
	private CanvasGroup _selfCanvasGroup;

	/// <summary>
	/// Cleared when the explain coroutine or exchangeItemProc ends. The back request path never
	/// clears it, so later taps and back keys stay ignored.
	/// </summary>
	private bool _exchangeBusy;
	public bool IsBusy { get { return this._exchangeBusy; } }

	/// <summary>
	/// Item ids from master data for the current store, and their order is the plate order.
	/// </summary>
	private List<uint> _buyableItemList = new List<uint>();

	/// <summary>
	/// Keyed by item id. Dictionary.Add throws if GetBuyableItemIds returns the same id twice.
	/// </summary>
	private Dictionary<uint, CoinStorePurchaseItemPlateObj> _itemPlateDic = new Dictionary<uint, CoinStorePurchaseItemPlateObj>();

	/// <summary>
	/// True while only tradable items are shown, and changed only through updateFilterStatus.
	/// </summary>
	private bool _isTradableOnly;

	////////////////////////////////////////////////////////////////////////////
	/// Unity API.

	private void Awake ()
	{
		this._selfCanvasGroup = this.GetComponent<CanvasGroup>();
	}

	// Use this for initialization
	private void Start ()
	{
		// Plates are instantiated from _prefab, so the template object only needs to stay hidden.
		this._template.SetActive(false);
		this._popupRoot.SetActive(false);
		this._selectPopup.gameObject.SetActive(false);
	}

	////////////////////////////////////////////////////////////////////////////

	public void Setup ()
	{
		// 表示するCOINストアID取得.
		this._storeId = CoinStoreCommon.ActiveStoreId;

		// ストア名設定.
		this._storeNameText.text = CoinStoreCommon.GetCoinStoreName(this._storeId);

		// 所持コイン表示.
		this._totalCoinNum.StoreId = this._storeId;

		// トグル初期化.
		this._filterToggleGroup.NotifyToggleOn(this._toggleAll);

		// 交換可能リストの構築.
		this.setupPurchaseItemList();
	}

	/// <summary>
	/// Called by the controller when the scene finishes appearing, and it skips the explanation if
	/// another flow already holds the busy flag.
	/// </summary>
	public void OnAppearSceneEnd ()
	{
		if ( this._exchangeBusy == false ) {
			this._exchangeBusy = true;
			this.StartCoroutine(this.firstExplainProc());
		}
	}

	private IEnumerator firstExplainProc ()
	{
		// Busy stays set until the explain coroutine completes, so plate taps and back are ignored
		// while it shows.
		yield return Ws.FirstExplainManager.ShowExplain(13u);

		this._exchangeBusy = false;
	}

	/// <summary>
	/// 交換可能マスタデータからオブジェクトの一覧を生成.
	/// </summary>
	private void setupPurchaseItemList ()
	{
		// 操作不可にする.
		this._selfCanvasGroup.interactable = false;
		// Menu-level input is blocked as well, and both are restored only at the end of
		// createShopItemProc.
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetInteractable(false);

		// コイン設定.
		this._totalCoinNum.CoinNum = CoinStoreCommon.GetStoreCoinNum(this._storeId);

		// マスタから交換可能アイテムIDリストの取得.
		this._buyableItemList = CoinStoreCommon.GetBuyableItemIds(_storeId);

		// 交換可能アイテム生成.
		this.StartCoroutine(this.createShopItemProc());
	}

	/// <summary>
	/// Replaces all plates with fresh ones for _buyableItemList, and it runs again after every
	/// completed exchange.
	/// </summary>
	private IEnumerator createShopItemProc ()
	{
		// キーを初期化.
		this._itemPlateDic.Clear();

		// 交換可能アイテムを消去.
		if( this._content.childCount > 0 ){
			// Destroy takes effect only after the current frame, so the single yield lets the old
			// plates disappear before new ones are added.
			foreach( Transform child in this._content.transform ){
				GameObject.Destroy(child.gameObject);
			}
			yield return null;
		}

		// プレートの個数設定.
		foreach ( uint itemId in this._buyableItemList ) {
			// worldPositionStays is false so the plate takes the content's layout space instead of
			// keeping the prefab's world position.
			GameObject go = GameObject.Instantiate<GameObject>(this._prefab, this._content.transform, false);
			CoinStorePurchaseItemPlateObj itemObj = go.GetComponent<CoinStorePurchaseItemPlateObj>();
			Button btn = go.GetComponent<Button>();

			// ボタン無効にします.
			btn.interactable = false;

			// 辞書登録.
			this._itemPlateDic.Add(itemId, itemObj);

			// 表示/非表示.
			setItemActivate(itemId);
			
			// 交換可能アイテム生成.
			yield return itemObj.Setup(itemId, this.gameObject);
		}
		// ボタンを全て有効にします.
		foreach( CoinStorePurchaseItemPlateObj itemObj in _itemPlateDic.Values ){
			Button btn = itemObj.GetComponent<Button>();
			btn.interactable = true;
		}
		// 操作可能にする.
		this._selfCanvasGroup.interactable = true;
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetInteractable(true);
	}

	/// <summary>
	/// アイテム個別に交換可能かどうか.
	/// </summary>
	private TradableState getTradableItemState(uint itemId)
	{
		if ( itemId == 0 ) {
			return TradableState.Invalid;
		}

		Ws.MasterCoinStoreItem mstItem = Ws.MasterData.CoinStoreItem[itemId];
		string str1, str2;
		uint num1, num2;
		// The return value decides which check runs. If it is false and the fourth output is
		// nonzero, the item is LimitOver; if it is false and that output is zero, only the coin
		// check below applies; if it is true, ownership of the reward decides.
		bool chkCount = CoinStoreCommon.GetPurchaseItemInfo(itemId, out str1, out str2, out num1, out num2);

		/// 購入回数チェックを優先します（0表示を回避）
		if( chkCount == false ){
			if( num2 != 0 ){
				return TradableState.LimitOver;
			}
		} else {
			/// リワードの種類別に所有権をチェック.
			CSDEF.REWARD.CATE cate1 = mstItem.RewardCat1;
			uint cate2 = mstItem.RewardCat2;
			uint cate3 = mstItem.RewardCat3;

			// 既に所有しているか.
			if ( Ws.ItemUtil.CheckItemGetMax(1, cate1, cate2, cate3) ) {
				return TradableState.LimitOver;
			}
		}

		// コイン足りているか.
		if ( this._totalCoinNum.CoinNum < mstItem.Price ) {
			return TradableState.NotCoin;
		}

		return TradableState.Tradable;
	}

	/// <summary>
	/// Ids without a plate are ignored.
	/// </summary>
	private void setItemActivate(uint itemId)
	{
		CoinStorePurchaseItemPlateObj itemObj = null;
		if( this._itemPlateDic.TryGetValue(itemId, out itemObj) ){
			// With the All filter every plate is shown. In tradable-only mode a plate is shown
			// only when its state is Tradable, so an item costing 50 with 30 coins held is hidden.
			bool flgActive = !this._isTradableOnly || this.getTradableItemState(itemId) == TradableState.Tradable;
			itemObj.gameObject.SetActive(flgActive);
		}
	}

	private void updateFilterMode()
	{
		// Re-evaluates every plate against the current coin count and limits.
		foreach( uint itemId in this._itemPlateDic.Keys ){
			this.setItemActivate(itemId);
		}
	}

	public void OnClickBackButton ()
	{
		// 排他制御.
		if ( this._exchangeBusy == false ) {
			this._exchangeBusy = true;
			// メニューへ戻る.
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Back, null, null, false);
		}
	}

	private void updateFilterStatus(bool isTradableOnly)
	{
		// Re-filters only when the mode actually changes, so repeated toggle events do not walk
		// the plates again.
		if( this._isTradableOnly != isTradableOnly ){
			this._isTradableOnly = isTradableOnly;
			this.updateFilterMode();
		}
	}

	public void OnValueChangeFilterToggle(bool state)
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
		bool flgAll = false;
		// Only the first active toggle is examined. If none is active, flgAll stays false and the
		// list switches to tradable-only.
		foreach( Toggle toggle in this._filterToggleGroup.ActiveToggles() ){
			flgAll = toggle == this._toggleAll;
			break;
		}
		this.updateFilterStatus( !flgAll );
	}

	////////////////////////////////////////////////////////////////////////////
	/// [notifyEvent].

	/// <summary>
	/// アイテムプレートがタップされた.
	/// </summary>
	void CoinStorePurchaseItemPlateObj.IEventNotify.OnClickItemPlate(CoinStorePurchaseItemPlateObj itemObj)
	{
		// 排他制御.
		if ( this._exchangeBusy == false ) {

			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			this._exchangeBusy = true;
			this.StartCoroutine(exchangeItemProc(itemObj.ItemId));
		}
	}

	/// <summary>
	/// アイテムプレートがタップされた後の処理.
	/// </summary>
	private IEnumerator exchangeItemProc(uint itemId)
	{
		// Copied from the default options with wider line spacing, and shared by every dialog in
		// this flow.
		MessageDialog.Option dialogOption = new MessageDialog.Option( MessageDialog.Option.Default );
		dialogOption.lineSpacing = 1.2f;

		TradableState state = this.getTradableItemState(itemId);

		if ( state != TradableState.Tradable ) {
			string message;
			string title;
			if ( state == TradableState.LimitOver ) {
				message = Ws.TextResources.GetText("TXT_ST__00108");
				title = Ws.TextResources.GetText("TXT_ST__00107");
			} else {
				message = Ws.TextResources.GetText("TXT_ST__00070");
				title = Ws.TextResources.GetText("TXT_ST__00069");
			}

			SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(
				message,
				Ws.DialogManager.TemplateType.OkOnly,
				title,
				null,
				999,
				0,
				Ws.DialogManager.SizeType.Small,
				null,
				null,
				dialogOption
			);

			// The busy flag is released only after the player closes the refusal dialog.
			yield return new WaitWhile( () => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() );

			this._exchangeBusy = false;
			yield break;
		}

		// 交換用アイテム情報.
		Ws.MasterCoinStoreItem mstItem = Ws.MasterData.CoinStoreItem[itemId];
		CSDEF.REWARD.CATE rewardCat1 = mstItem.RewardCat1;
		uint rewardCat2 = mstItem.RewardCat2;
		uint rewardCat3 = mstItem.RewardCat3;

		// 交換用アイテム名.
		string itemName = Ws.ItemUtil.GetRewardName(rewardCat1, rewardCat2, rewardCat3);

		// アイテムの現在の所持状態.
		uint beforeItemNum;
		// The holding before the exchange is kept for the result dialog, and isCountable changes
		// how GetPurchaseItemName builds the label.
		bool isCountable = Ws.ItemUtil.GetRewardHaveNum(out beforeItemNum, rewardCat1, rewardCat2, rewardCat3);

		string purchaseName = CoinStoreCommon.GetPurchaseItemName(itemName, mstItem.RewardNum, isCountable);
		
		// ストアのコインの所持状態.
		string coinName = CoinStoreCommon.GetStoreCoinName(this._storeId);
		// Read once before the popup opens, and used in both the confirmation and the result
		// dialogs.
		uint beforeCoinNum = CoinStoreCommon.GetStoreCoinNum(this._storeId);

		this._popupRoot.SetActive(true);
		this._selectPopup.Open(itemId);

		uint exchangeNum = 0;

		// Each pass rearms the popup and waits for a choice. A cancel in the popup leaves the loop
		// with 0, OK on the confirmation (button id 1) leaves with the chosen quantity, and any
		// other button returns to the popup.
		while( true ) {
			this._selectPopup.SetStart();
			yield return new WaitWhile( () => _selectPopup.Result == CoinStorePurchaseNumSelectPopup.RESULT.None );
			// Any result other than Change counts as a cancel and gives 0.
			exchangeNum = ( this._selectPopup.Result == CoinStorePurchaseNumSelectPopup.RESULT.Change )? this._selectPopup.SelectTime: 0;

			// キャンセル.
			if( exchangeNum == 0 ){
				break;
			}

			// ストアコインの消費数.
			uint costCoinNum = exchangeNum * mstItem.Price;

			// ダイアログ設定.
			int buttonId = -1;
			string title = Ws.TextResources.GetText("TXT_ST__00048");
			string message = string.Format(Ws.TextResources.GetText("TXT_ST__00049"), coinName, costCoinNum);
			
			List<GameObject> append = new List<GameObject>();
			append.Add(MessageDialog.CreateAddItem(40));

			// コインの消費状態.
			append.Add(MessageDialog.CreateAddItem(coinName, beforeCoinNum, Ws.Util.USub(beforeCoinNum, costCoinNum)));

			append.Add(MessageDialog.CreateAddItem(20));
			
			// リワードの増加状態.
			append.Add(MessageDialog.CreateAddItem( purchaseName + "\n" + string.Format(Ws.TextResources.GetText("TXT_ST__00092"), exchangeNum), UnityEngine.TextAnchor.MiddleCenter));

			// ダイアログ表示.
			SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(			
				message,
				Ws.DialogManager.TemplateType.CancelOk,
				title,
				(int id) => {
					buttonId = id;
				},
				0,
				0,
				Ws.DialogManager.SizeType.Default,
				null,
				null,
				dialogOption,
				append.ToArray()
			);
			
			yield return new WaitWhile( () => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() );

			// Any other button id, including the -1 left when the callback did not run, goes back
			// to the quantity popup.
			if( buttonId == 1 ) break;
		}
		this._selectPopup.Close();
		// The root is hidden only after the popup reports that it has fully closed.
		yield return new WaitWhile( () => _selectPopup.IsActive() );
		this._popupRoot.SetActive(false);

		// キャンセル.
		if( exchangeNum == 0 ){
			this._exchangeBusy = false;
			yield break;
		}

		// 交換コマンド送信(終了はコールバックを待つ).
		uint value = this._selectPopup.SelectTime;
		// The counts below are read only after the request coroutine finishes, so the result
		// dialog shows the holdings after the purchase.
		yield return Ws.Net.WebApiManager.Request( new Ws.Net.Mode.CoinStore.BuyCoinStoreItem(){ CoinStoreItemId = itemId, Value = value}, true, true );
		
		// [PlateReward].
		uint afterCoinNum = CoinStoreCommon.GetStoreCoinNum(this._storeId);
		uint afterItemNum;
		Ws.ItemUtil.GetRewardHaveNum(out afterItemNum, rewardCat1, rewardCat2, rewardCat3);

		// ダイアログ設定.
		{
			string title = Ws.TextResources.GetText("TXT_ST__00050"); // コイン交換完了しました
			{
				string message = Ws.TextResources.GetText("TXT_ST__00051"); // 以下のアイテムを交換しました
				{
					List<GameObject> append = new List<GameObject>();
					append.Add(MessageDialog.CreateAddItem(40));

					// コインの消費状態.
					append.Add(MessageDialog.CreateAddItem(coinName, beforeCoinNum, afterCoinNum));
		
					append.Add(MessageDialog.CreateAddItem(10));
	
					// リワードの増加状態.
					append.Add(MessageDialog.CreateAddItem(itemName, beforeItemNum, afterItemNum));

					// ダイアログ表示.
					SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(			
						message,
						Ws.DialogManager.TemplateType.OkOnly,
						title,
						null,
						999,
						0,
						Ws.DialogManager.SizeType.Default,
						null,
						null,
						dialogOption,
						append.ToArray()
					);

					// The sound plays 0.2 seconds of real time after the dialog opens, so it is
					// not affected by Time.timeScale.
					yield return new WaitForSecondsRealtime(0.2f);

					// 効果音.
					USnd.AudioManager.Play(Ws.SoundManager.SE_ITEM_GET);
				}
			}
		}

		yield return new WaitWhile( () => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() );

		// Rebuilding the list refreshes coin counts, limits and filter visibility, and it blocks
		// input again until the plates are ready.
		this._exchangeBusy = false;

		this.setupPurchaseItemList();
	}
	////////////////////////////////////////////////////////////////////////////
}
