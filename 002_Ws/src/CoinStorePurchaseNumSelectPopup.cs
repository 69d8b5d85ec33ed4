/*
 * Lets the player pick how many times to exchange one coin-store item. Open reads the item's
 * master data and takes the lowest of several limits as the maximum count: coins held divided by
 * price, exchanges still needed to reach the maximum holding, the exchange-limit count, and 999.
 * The slider and the plus and minus buttons all change the count through the slider, whose
 * callback calls updateNowChangeTime to recompute cost, gained amount and button states. Change or
 * Cancel sets Result once, until Open or SetStart puts it back to None. Close plays the window's
 * close animation before it deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using USnd;
using UnityEngine;
using UnityEngine.UI;
using Ws;

/// <summary>
/// [UI] コインストア購入品選択時数値選択ポップアップ
/// </summary>
public class CoinStorePurchaseNumSelectPopup : PopupBase
{
	/// <summary>
	/// Final upper bound on the computed maximum, so the count never exceeds 999 however many coins
	/// are held.
	/// </summary>
	private const uint MAX_CHANGE_TIME = 999;

	public enum RESULT
	{
		None,
		Change,
		Cancel,
	}
	/// <summary>
	/// Only the first Change or Cancel after Open or SetStart sets this; later presses leave it
	/// unchanged.
	/// </summary>
	public RESULT Result { get; private set; }

	/// <summary>
	/// Open resets this to 1 when a different item id is opened; otherwise the last choice is
	/// reused, clamped to the new maximum.
	/// </summary>
	public uint SelectTime { get; set; }
	public uint ItemId { get; private set; }

	[SerializeField]
	private Text _itemName;
	[SerializeField]
	private Text _itemDesc;
	[SerializeField]
	private Image _itemIcon;
	[SerializeField]
	private CoinStoreIcon _storeIcon;

	[SerializeField]
	private GameObject _haveRoot;
	[SerializeField]
	private Text _haveItemNumText;
	[SerializeField]
	private Text _haveAddNumText;

	[SerializeField]
	private Text _changeTimeText;
	[SerializeField]
	private Text _changeMaxText;

	[SerializeField]
	private Text _totalCoinNumText;
	[SerializeField]
	private Text _costCoinNumText;

	[SerializeField]
	private Slider _slider;

	[SerializeField]
	private GameObject _noteRoot;
	[SerializeField]
	private Text _noteText;

	[SerializeField]
	private Button _plusButton;
	[SerializeField]
	private Button _minusButton;
	[SerializeField]
	private Button _changeButton;
	[SerializeField]
	private WindowAction	_window;
	

	// 交換可能個数の保持情報
	private bool _isCountableItemNum;
	private uint _addItemNumValue;
	private uint _haveItemNumValue;
	private uint _maxChangeTimeValue;
	private uint _nowChangeTimeValue;
	private uint _totalCoinNumValue;
	private uint _costCoinNumValue;
	/// <summary>
	/// Coins charged for one exchange; cost is count × price.
	/// </summary>
	private uint _costCoinPrice;
	/// <summary>
	/// Amount of the item gained from one exchange; the "(+n)" display is count × this.
	/// </summary>
	private uint _unitRewardNum;

	private bool _coroutineBusy;


	public bool IsActive()
	{
		return gameObject.activeSelf;
	}

	private void Awake()
	{
		// Hidden until Open knows whether the item has description text.
		_itemDesc.transform.parent.gameObject.SetActive(false);
		_window.SetActive(false);
	}

	public void SetStart()
	{
		Result = RESULT.None;
	}

	public void Open( uint itemId)
	{
		Result = RESULT.None;
		gameObject.SetActive(true);
		_window.Open();

		// アイテム情報の設定
		if(ItemId != itemId)
		{
			SelectTime = 1;	// アイテムが変わったら初期化
		}
		ItemId = itemId;

		Ws.MasterCoinStoreItem item = Ws.MasterData.CoinStoreItem[ ItemId ];

		_storeIcon.StoreId = ( CSDEF.COIN_STORE.STORE_ID)item.CoinStoreId;

		CSDEF.REWARD.CATE cate = item.RewardCat1;
		uint categoryNo = item.RewardCat2;
		uint elementNo = item.RewardCat3;

		_costCoinPrice = item.Price;
		string nowName;
		string nowDesc;
		// Fills name, description, per-exchange amount and held amount; the returned flag decides
		// whether the held-count row is shown.
		_isCountableItemNum = CoinStoreCommon.GetPurchaseItemInfo(ItemId,
			out nowName, out nowDesc, out _unitRewardNum, out _haveItemNumValue);
		_itemName.text = nowName;
		_itemDesc.text = nowDesc;

		// 説明文がなければ非表示
		_itemDesc.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(nowDesc));

		_haveItemNumText.text = _haveItemNumValue.ToString();
		_haveRoot.SetActive(_isCountableItemNum);
		uint maxHaveItemNum = Ws.ItemUtil.GetRewardMaxHaveNum(cate, categoryNo, elementNo);

		// uint.MaxValue means no limit from holding, which stays in effect when the item is
		// already at its maximum or the unit amount is 0.
		uint maxChangeByHaveNum = uint.MaxValue;
		if (maxHaveItemNum > _haveItemNumValue && _unitRewardNum != 0)
		{
			// Ceiling division gives the exchanges needed to reach the cap, so the last one may
			// overshoot it: max 100, held 95, unit 10 gives (5 + 9) / 10 = 1.
			maxChangeByHaveNum = (maxHaveItemNum - _haveItemNumValue + _unitRewardNum - 1) / _unitRewardNum;
		}

		_totalCoinNumValue = CoinStoreCommon.GetStoreCoinNum(_storeIcon.StoreId);
		_totalCoinNumText.text = _totalCoinNumValue.ToString();
		// For example, 250 coins at price 30 gives 8; a price of 0 gives a maximum of 0.
		_maxChangeTimeValue = (_costCoinPrice != 0) ? (_totalCoinNumValue / _costCoinPrice) : 0;
		if (maxChangeByHaveNum != 0 && maxChangeByHaveNum < _maxChangeTimeValue)
		{
			_maxChangeTimeValue = maxChangeByHaveNum;
		}

		// 交換回数制限を簡易チェック
		int capTime = CoinStoreCommon.GetExchangeTimeNum(ItemId);

		// A negative value from GetExchangeTimeNum skips this limit.
		if (0 <= capTime && capTime < _maxChangeTimeValue)
		{
			_maxChangeTimeValue = (uint)capTime;
		}

		_maxChangeTimeValue = Ws.Util.Clamp(_maxChangeTimeValue, MAX_CHANGE_TIME); // 交換回数上限は999
		_changeMaxText.text = string.Format("/{0}", _maxChangeTimeValue);
		_nowChangeTimeValue = Ws.Util.Clamp(SelectTime, _maxChangeTimeValue);
		// _nowChangeTimeValue is set before the slider is touched, so a slider callback that
		// reports the same value is ignored by OnValueChangeSlider and plays no sound.
		updateNowChangeTime(_nowChangeTimeValue);
		_slider.value = _nowChangeTimeValue;
		_slider.minValue = 1;
		_slider.maxValue = _maxChangeTimeValue;

		List<string> note = new List<string>();

		// A limit of 0 adds no line. Lines go in the order monthly, weekly, daily, then total.
		System.Action<List<string>, uint, string> addNote = (list, maxValue, textId) =>
		{
			if (maxValue != 0)
			{
				list.Add(string.Format(TextResources.GetText(textId), maxValue));
			}
		};

		addNote(note, item.MaxMonthlyBuyCnt, "TXT_ST__00088");
		addNote(note, item.MaxWeeklyBuyCnt, "TXT_ST__00089");
		addNote(note, item.MaxDailyBuyCnt, "TXT_ST__00090");
		addNote(note, item.MaxBuyCnt, "TXT_ST__00091");

		if (note.Count == 0)
		{
			_noteText.text = string.Empty;
			_noteRoot.SetActive(false);
		}
		else
		{
			_noteText.text = string.Join("\n", note.ToArray());
			_noteRoot.SetActive(true);
		}


		// Text and panel visibility changed above, so the layout is rebuilt to fit them.
		LayoutRebuilder.MarkLayoutForRebuild(this.transform as RectTransform);

		// The icon arrives through a callback, which sets the sprite when it is ready.
		TextureLoader.IconAgent.ExecSprite(
			obj => ExtImage.SetSpriteAndEnabled(_itemIcon, obj), 
			cate, categoryNo, elementNo);

	}

	public void Close()
	{
		// Stops a second close coroutine from starting while the first is still waiting on the
		// window.
		if( !_coroutineBusy)
		{
			_coroutineBusy = true;
			StartCoroutine( windowCloseProc());
		}
	}

	private IEnumerator windowCloseProc()
	{
		_window.Close();
		// Deactivating before the window finishes closing would cut off its close animation.
		yield return new WaitWhile(() => _window.IsBusy);
		
		gameObject.SetActive( false);
		_coroutineBusy = false;
	}

	///<summary>
	///交換可能個数表示更新
	///</summary>
	private void updateAddItemNum()
	{
		string addItemNumStr = string.Empty;
		// A count of 0 shows nothing instead of "(+0)".
		if (_addItemNumValue != 0)
		{
			addItemNumStr = string.Format("(+{0})", _addItemNumValue);
		}
		_haveAddNumText.text = addItemNumStr;
	}

	///<summary>
	///交換コイン数表示更新
	///</summary>
	private void updateCostCoinNum()
	{
		// Cost is shown as a deduction, so 90 coins displays as "-90".
		int costCoinShowNum = -(int)_costCoinNumValue;
		_costCoinNumText.text = costCoinShowNum.ToString();
	}

	///<summary>
	///交換回数変更
	///</summary>
	private void updateNowChangeTime(uint value)
	{
		_nowChangeTimeValue = value;

		_changeTimeText.text = _nowChangeTimeValue.ToString();
		// For example, count 3 at price 30 with unit 10 gives cost 90 and a gain of 30.
		_costCoinNumValue = _nowChangeTimeValue * _costCoinPrice;
		_addItemNumValue = _nowChangeTimeValue * _unitRewardNum;
		updateAddItemNum();
		updateCostCoinNum();
		updateButtonState();
	}
	///<summary>
	///ボタン活性更新
	///</summary>
	private void updateButtonState()
	{
		// Minus stops at 1 to match the slider minimum, and plus stops at the maximum. Change is
		// off at 0, which happens when the maximum is 0.
		_minusButton.interactable = (_nowChangeTimeValue > 1);
		_plusButton.interactable = (_nowChangeTimeValue < _maxChangeTimeValue);
		_changeButton.interactable = (_nowChangeTimeValue != 0);
	}


	/// <summary>
	/// コールバック スライダー
	/// </summary>
	public void OnValueChangeSlider()
	{
		// The slider holds a float, which is rounded to a whole count before it is compared.
		uint sliderValue = (uint)Mathf.RoundToInt( _slider.value);
		if ( sliderValue != _nowChangeTimeValue)
		{// スライダー移動時加算時の音
			AudioManager.Play(SoundManager.SE_SWITCH);
			
			updateNowChangeTime(sliderValue);
		}
	}
	/// <summary>
	/// コールバック プラスボタン
	/// </summary>
	public void OnClickPlusButton()
	{
		if (_nowChangeTimeValue < _maxChangeTimeValue)
		{
			// The buttons only move the slider; OnValueChangeSlider then plays the sound and
			// updates the display.
			_slider.value = _nowChangeTimeValue + 1;
		}
	}

	/// <summary>
	/// コールバック マイナスボタン
	/// </summary>
	public void OnClickMinusButton()
	{
		if (_nowChangeTimeValue > 0)
		{
			_slider.value = _nowChangeTimeValue - 1;
		}
	}

	/// <summary>
	/// Copies the current count into SelectTime, so the next Open of the same item starts from it.
	/// </summary>
	private void onClickCloseButton(RESULT res)
	{
		if( Result == RESULT.None)
		{
			Result = res;
			SelectTime = _nowChangeTimeValue;
		}
	}
	

	/// <summary>
	/// コールバック 交換ボタン
	/// </summary>
	public void OnClickChangeButton()
	{
		AudioManager.Play(SoundManager.SE_OK );
		onClickCloseButton(RESULT.Change);
	}

	/// <summary>
	/// コールバック キャンセルボタン
	/// </summary>
	public void OnClickCancelButton()
	{
		AudioManager.Play(SoundManager.SE_CANCEL );
		onClickCloseButton(RESULT.Cancel);
	}

	public override void OnBackKeyRecieved()
	{
		// The back key always cancels here.
		base.OnBackKeyRecieved();
		// 選択ポップアップの戻るボタンでは、必ずキャンセル
		OnClickCancelButton();
	}
}
