/*
 * Runs a popup for selling some count of one held item. Open copies the chosen LocalItemData,
 * limits the sellable count by the coin ceiling, loads the icon asynchronously and opens the
 * window once the icon arrives, then sets up the slider. The slider holds the chosen count: the
 * plus and minus buttons only move it, and OnSliderValueChanged recomputes the coin total and
 * refreshes the text and buttons. Sell and cancel report a count through the callback, and Close
 * clears that callback and deactivates the object once the window stops being busy.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using static CSDEF;
using USnd;

/// <summary>
/// アイテム一覧 売却
/// </summary>
public class ItemListSellPopupObj : PopupBase
{
    public enum Result
    {
        Cancel,
        Sell
    }

    /// <summary>
    /// 表示中かどうか
    /// </summary>
    public bool IsActive { get; private set; }

    [SerializeField]
    private Image _itemIcon;                    // アイテムアイコン
    [SerializeField]
    private Text _itemName;                     // アイテム名
    [SerializeField]
    private Text _itemDesc;                     // アイテム説明
    [SerializeField]
    private Text _haveNumText;                  // 所持数
    [SerializeField]
    private Text _sellNumText;                  // 売却個数
    [SerializeField]
    private Text _sellMaxText;                  // /最大売却個数
    [SerializeField]
    private Slider _sellSlider;                 // 売却スライダー
    [SerializeField]
    private Text _haveCoinText;                 // 所持コイン
    [SerializeField]
    private Text _sellCoinText;                 // 売却コイン
    [SerializeField]
    private Button _plusButton;                 // プラスボタン
    [SerializeField]
    private Button _minusButton;                // マイナスボタン
    [SerializeField]
    private Button _sellButton;                 // 売却ボタン
    /// <summary>
    /// Open is called on this window from the icon load callback, and Close from closeWindowProc.
    /// </summary>
    [SerializeField]
    private WindowAction _window;

    /// <summary>ローカルID</summary>
    private ulong _localId;
    /// <summary>アイテムID</summary>
    private uint _itemId;
    /// <summary>アイテム所持数</summary>
    private uint _itemNum;
    /// <summary>最大売却可能数 所持数と所持上限から</summary>
    private uint _maxItemNum;
    /// <summary>売却設定アイテム数</summary>
    private uint _selectNum;
    /// <summary>売却設定コイン数</summary>
    private uint _selectCoin;
    /// <summary>アイテムカテゴリ</summary>
    private ITEM.CATE _category;
    /// <summary>アイテム売却単価</summary>
    private uint _itemPrice;
    /// <summary>セットアップ中判定</summary>
    private bool _setup;
    /// <summary>コールバック</summary>
    private Action<uint> _callback;
    /// <summary>コルーチン処理中</summary>
    private bool _coroutineBusy;

    /// <summary>
    /// アイテム売却ポップアップ表示
    /// </summary>
    /// <param name="data">選択アイテムデータ</param>
    public void Open(ItemListCommon.LocalItemData data, Action<uint> callback)
    {
        // Ignored while already open, or when the data has a zero local ID, item ID or count, so a
        // second Open during display does nothing.
        if (!IsActive && data.localId != 0 && data.itemId != 0 && data.itemNum != 0)
        {
            IsActive = true;
            // While _setup is set, the slider changes made to fill the popup play no sound.
            _setup = true;
            _localId = data.localId;
            _callback = callback;
            _itemId = data.itemId;
            _itemNum = data.itemNum;
            _category = data.category;
            _itemPrice = data.price;
            // _maxItemNum can be lower than the held count, and is 0 when the price is 0.
            _maxItemNum = calcLimitItemNum(_itemPrice, _itemNum);
            // 表示開始
            gameObject.SetActive(true);
            // The window opens only inside the sprite callback, after the icon has been set.
            Ws.TextureLoader.ItemIconAgent.ExecSprite((Sprite spr) =>
            {
                _itemIcon.SetSpriteAndEnabled(spr);
                _window.Open();
            }, _category, _itemId);
            _itemName.text = ItemUtil.GetRewardName(REWARD.CATE.ITEM, (uint)_category, _itemId, 0, 0);
            _itemDesc.text = ItemUtil.GetRewardDesc(REWARD.CATE.ITEM, (uint)_category, _itemId);
            _haveNumText.text = _itemNum.ToString();
            _haveCoinText.text = WorkData.Work.User.Money.ToString();

            // With nothing sellable the slider is pinned at 0, so the coin total stays 0 and the
            // sell button stays disabled.
            var sliderMin = (_maxItemNum > 0) ? 1 : 0;
            _sellSlider.minValue = sliderMin;
            _sellSlider.maxValue = _maxItemNum;
            _sellSlider.value = sliderMin;
            // Makes OnSliderValueChanged see a change even when the slider value equals the last
            // count, so the text and buttons are refreshed.
            _selectNum = uint.MaxValue;
            _sellMaxText.text = string.Format("/{0}", _maxItemNum);
            OnSliderValueChanged();

            _setup = false;
        }
    }

    /// <summary>
    /// アイテム売却ポップアップ非表示
    /// </summary>
    public void Close()
    {
        // Repeated calls are ignored while the close coroutine is running.
        if (IsActive && !_coroutineBusy)
        {
            _coroutineBusy = true;
            // Dropping the callback makes any sell or cancel press during closing do nothing.
            _callback = null;
            StartCoroutine(closeWindowProc());
        }
    }

    private IEnumerator closeWindowProc()
    {
        _window.Close();

        // IsActive stays true until the window is no longer busy, so Open cannot restart the popup
        // partway through closing.
        yield return new WaitWhile(() => _window.IsBusy);

        _coroutineBusy = false;
        IsActive = false;
        gameObject.SetActive(false);
    }

    private void Awake()
    {
        // Hides the window part before first use; it is opened only from the icon callback in
        // Open.
        _window.SetActive(false);
    }

    private void Start()
    {
        // Hides the Image until a sprite has been assigned.
        _itemIcon.enabled = _itemIcon.sprite != null;
    }

    /// <summary>
    /// 所持コイン上限を考慮した最大売却可能数
    /// </summary>
    private uint calcLimitItemNum(uint price, uint maxNum)
    {
        // A zero price gives 0 sellable items.
        if (price == 0)
            return 0;
        long money = WorkData.Work.User.Money;
        // When IsOverflowValue reports no overflow past 99999999 for the full sale, every held
        // item is sellable.
        if (!Ws.Util.IsOverflowValue(money, price * maxNum, 99999999L))
            return maxNum;
        // Otherwise the count is (99999999 - money) / price rounded up; for example, money
        // 99999900 and price 30 give (99 + 29) / 30 = 4.
        return (uint)((99999999L - money + price - 1) / price);
    }

    /// <summary>
    /// 売却数・売却コインを反映
    /// </summary>
    private void updateItemNum()
    {
        _sellNumText.text = _selectNum.ToString();
        string coin = "0";
        // Shows 0 with no sign, and otherwise the coin total prefixed with +.
        if (_selectCoin != 0)
            coin = "+" + _selectCoin.ToString();
        _sellCoinText.text = coin;
    }

    /// <summary>
    /// ボタンの状態を更新
    /// </summary>
    private void updateButtons()
    {
        _plusButton.interactable = _selectNum < _maxItemNum;
        // Minus stops at 1, the slider minimum whenever anything is sellable; sell needs a nonzero
        // coin total.
        _minusButton.interactable = _selectNum > 1;
        _sellButton.interactable = (_selectCoin != 0);
    }

    /// <summary>
    /// プラスボタンが押された時
    /// </summary>
    public void OnPlusButtonClicked()
    {
        if (_selectNum < _maxItemNum)
        {
            // Only moves the slider; the count and coin total change when OnSliderValueChanged
            // handles the new value.
            _sellSlider.value = _selectNum + 1;
        }
    }

    /// <summary>
    /// マイナスボタンが押された時
    /// </summary>
    public void OnMinusButtonClicked()
    {
        if (_selectNum > 1)
        {
            _sellSlider.value = _selectNum - 1;
        }
    }

    /// <summary>
    /// 売却ボタンが押された時
    /// </summary>
    public void OnSellButtonClicked()
    {
        if (IsActive && _callback != null)
        {
            AudioManager.Play(SoundManager.SE_OK);
            // Passes the chosen count to the callback; the popup does not close itself here.
            _callback(_selectNum);
        }
    }

    /// <summary>
    /// キャンセルボタンが押された時
    /// </summary>
    public void OnCancelButtonClicked()
    {
        if (IsActive && _callback != null)
        {
            AudioManager.Play(SoundManager.SE_CANCEL);
            // Reports a count of 0 through the same callback used for selling.
            _callback(0);
        }
    }

    /// <summary>
    /// スライダーの値が変更された時
    /// </summary>
    public void OnSliderValueChanged()
    {
        // The float slider value is cast to uint, which drops any fraction.
        uint setNum = (uint)_sellSlider.value;

        if (_selectNum != setNum)
        {
            if (!_setup)
            {
                AudioManager.Play(SoundManager.SE_SWITCH);
            }

            _selectNum = setNum;
            // Example: 4 items at a price of 30 give 120 coins.
            _selectCoin = _selectNum * _itemPrice;

            updateItemNum();
            updateButtons();
        }
    }

    /// <summary>
    /// ポップアップが表示されている時に戻るキーが押された時
    /// </summary>
    public override void OnBackKeyRecieved()
    {
        // The back key acts as the cancel button and reports 0 through the callback.
        OnCancelButtonClicked();
    }
}
