/*
 * Popup that lists coin rewards row by row and counts the totals up. Open copies the data, sizes
 * the list, shifts the total panel, picks the frame for the store, resets both counters and starts
 * mainControllProc. That coroutine loads the store icon, shows the popup, and runs
 * allCoinUpdateProc so the overall total follows the initial value plus the counted reward. It
 * then adds title and value rows, waiting on each count-up unless Skip was requested. IsBusy stays
 * true until the sequence ends; Close throws before then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using U = Ws.Util;

public class StoreCoinRewardObj : PopupBase
{
	/// <summary>
	/// List height bounds. Open uses the default when the height is 0 and clamps any other value
	/// into 260..800.
	/// </summary>
	public const uint MIN_LIST_HEIGHT = 260;
	public const uint MAX_LIST_HEIGHT = 800;
	public const uint DEFAULT_LIST_HEIGHT = 700;

	/// <summary>
	/// Store id that selects the tournament frame and hides the title background.
	/// </summary>
	private const uint TOURNAMENT_SHOP_STORE_ID = 5;

	[Serializable]
	public class ItemParam
	{
		public ItemParam(){}
		public enum Type : int
		{
			Nonmal = 0,
			Title,
		}
		public Type type { get; set; }
		public string text{ get; set; }
		public int value { get; set; }
	}

	[Serializable]
	public class DataParam
	{
		public DataParam() { }
		public uint storeId { get; set; }
		public uint height { get; set; }
		public int initTotalValue { get; set; }
		public string title { get; set; }
		
		private List<ItemParam> _itemList = new List<ItemParam>();
		public List<ItemParam> itemList { get { return _itemList; } }
	}

	[SerializeField]
	private GameObject _root;

	[SerializeField]
	private RectTransform _rectList;
	[SerializeField]
	private Text _rewardListTitle;
	[SerializeField]
	private GameObject _listContent;
	[SerializeField]
	private GameObject _normalItemPrefab;
	[SerializeField]
	private GameObject _titleItemPrefab;
	[SerializeField]
	private GameObject _totalPanelPrefab;

	[SerializeField]
	private NumberPlate _rewardTotalNum;
	[SerializeField]
	private Image _rewardTotalIcon;
	[SerializeField]
	private NumberPlate _allTotalNum;
	[SerializeField]
	private Image _allTotalIcon;

	[SerializeField]
	private Image _titleBG = null;
	[SerializeField]
	private Image _frame = null;
	[SerializeField]
	private Sprite _frameNormal = null;
	[SerializeField]
	private Sprite _frameTournament = null;

	DataParam _dataParam = null;
	bool _skipRequest = false;

	[SerializeField]
	private float _startDelaySec = 0.2f;
	[SerializeField]
	private float _valueChangeSec = 1f;
	[SerializeField]
	private float _reverbItemSec = 0.2f;
	[SerializeField]
	private float _reverbAllSec = 0.5f;

	private Sprite _iconSprite = null;
	/// <summary>
	/// The panel's position at the first Open, kept so later opens offset from it and not from an
	/// already shifted spot.
	/// </summary>
	private Vector3? _totalPanelBasePos = null;
	public bool IsOpened { get; private set; }
	public bool IsBusy { get; private set; }

	private Action _callbackOnBackKey = null;

	void Awake()
	{
		_root.SetActive(false);
	}

	public void Open(DataParam data, Action callbackOnBackKey = null)
	{
		if (this.IsOpened) { throw new Exception("オープン中に再オープン要求がありました"); }
		this.IsOpened = true;
		this.IsBusy = true;
		_skipRequest = false;
		_callbackOnBackKey = callbackOnBackKey;

		_dataParam = U.DeepClone(data);

		// A height of 0 becomes 700, 1000 clamps to 800, and 100 clamps to 260.
		var itemListHeight = (int)_dataParam.height;
		if (itemListHeight == 0)
		{
			itemListHeight = (int)DEFAULT_LIST_HEIGHT;
		}
		itemListHeight = Mathf.Clamp(itemListHeight, (int)MIN_LIST_HEIGHT, (int)MAX_LIST_HEIGHT);

		_rectList.sizeDelta = new Vector2(_rectList.sizeDelta.x, (float)itemListHeight);

		if (_totalPanelPrefab != null)
		{
			RectTransform rectTrasform = _totalPanelPrefab.GetComponent<RectTransform>();
			if (_totalPanelBasePos == null) { _totalPanelBasePos = rectTrasform.localPosition; }
			// Shifts the panel by the default height minus the actual one. A 500-high list moves
			// it up 200, and an 800-high list moves it down 100.
			rectTrasform.localPosition = _totalPanelBasePos.Value + new Vector3(0, (float)((long)DEFAULT_LIST_HEIGHT - itemListHeight), 0);
		}

		if (_frame != null && _titleBG != null)
		{
			uint storeID = data.storeId;
			switch (storeID)
			{
				case TOURNAMENT_SHOP_STORE_ID:
					{
						_frame.sprite = _frameTournament;
						_titleBG.enabled = false;
					}
					break;
				default:
					{
						_frame.sprite = _frameNormal;
						_titleBG.enabled = true;
					}
					break;
			}

		}

		// The reward total starts at 0 and the overall total at the initial value;
		// allCoinUpdateProc keeps the overall total equal to their sum.
		_rewardTotalNum.SetDispNum(0);
		_allTotalNum.SetDispNum(_dataParam.initTotalValue);

		foreach (Transform child in _listContent.transform)
		{
			GameObject.Destroy(child.gameObject);
		}

		StartCoroutine(mainControllProc());
	}

	public void Close()
	{
		if (this.IsBusy) { throw new Exception("ビジー中にクローズ要求が行われました"); }
		_root.SetActive(false);
		this.IsOpened = false;
		this.IsBusy = false;
	}

	public void Skip()
	{
		// Only sets a flag. The coroutine reads it between rows and inside each count-up wait.
		if (this.IsBusy) _skipRequest = true;
	}

	private IEnumerator allCoinUpdateProc()
	{
		float seTimer = 0;
		while (true)
		{
			seTimer -= Time.deltaTime;

			// The target is initTotalValue plus the reward counter's shown value, passed through
			// U.Clamp with 99999999. While the number changes, the sound plays at most once per
			// 0.1 s.
			int total = U.Clamp(_dataParam.initTotalValue + _rewardTotalNum.DispNum, 99999999);
			if (total != _allTotalNum.DispNum)
			{
				if(seTimer <= 0)
				{
					USnd.AudioManager.Play(Ws.SoundManager.SE_CARD_GET);
					seTimer = 0.1f;
				}
				_allTotalNum.SetDispNum(total);
			}

			yield return null;
		}
	}

	private IEnumerator mainControllProc()
	{
		// The store coin name is the default title; a non-empty DataParam.title replaces it.
		var coinName = Ws.MasterData.CoinStore[_dataParam.storeId].StoreCoinName;
		_rewardListTitle.text = coinName;
		if (string.IsNullOrEmpty(_dataParam.title) == false)
		{
			_rewardListTitle.text = _dataParam.title;
		}

		var isLoaded = false;
		Ws.TextureLoader.StoreIconAgent.ExecSprite((Sprite spr) =>
		{
			_iconSprite = spr;
			isLoaded = true;
			return;
		},
		_dataParam.storeId, true);

		// Waits for the icon callback. Until it runs, the popup stays hidden and busy.
		yield return new WaitWhile(() =>
		{
			return !isLoaded;
		});

		this.setStoreIcon(_rewardTotalIcon);
		this.setStoreIcon(_allTotalIcon);

		_root.SetActive(true);
		var coroutine = this.allCoinUpdateProc();
		StartCoroutine(coroutine);
		yield return new WaitForSeconds(_startDelaySec);

		// The ScrollRect is taken from two levels above the list content.
		var scrollView = _listContent.transform.parent.parent.GetComponent<ScrollRect>();
		var scrollBar = scrollView.verticalScrollbar;
		scrollView.enabled = true;
		var waitSec = new WaitForSeconds((float)_reverbItemSec);

		foreach (var item in _dataParam.itemList)
		{
			switch (item.type)
			{
				case ItemParam.Type.Title:
					{
						GameObject goTitle = GameObject.Instantiate(_titleItemPrefab, _listContent.transform, false);
						var titleText = goTitle.GetComponentInChildren<Text>();
						titleText.text = item.text;

						if (_skipRequest == false)
						{
							yield return waitSec;
						}
					}
					break;
				case ItemParam.Type.Nonmal:
					{
						GameObject goItem = GameObject.Instantiate(_normalItemPrefab, _listContent.transform, false);
						var itemImg = goItem.transform.FindChild("Icon").GetComponent<Image>();
						this.setStoreIcon(itemImg);

						var itemText = goItem.transform.FindChild("Text").GetComponent<Text>();
						itemText.text = item.text;

						var itemValue = goItem.transform.FindChild("Value").GetComponent<NumberPlate>();
						itemValue.SetDispNum(0);

						if (_skipRequest == false)
						{
							itemValue.SetGoalNum(item.value, _valueChangeSec);
							// The reward total aims at its current goal plus this row, so rows add
							// up: values 100 and 50 give goals of 100 and then 150.
							_rewardTotalNum.SetGoalNum(_rewardTotalNum.GoalNum + item.value, _valueChangeSec);

							yield return new WaitWhile(() =>
							{
								// Holds the scrollbar at 0 on every frame of the count.
								scrollBar.value = 0;
								if (this._skipRequest)
								{
									// A skip during the count jumps both counters to their goals,
									// which ends the wait.
									itemValue.Skip();
									_rewardTotalNum.Skip();
								}
								return itemValue.IsBusy;
							});

							if (_skipRequest == false)
							{
								yield return waitSec;
							}
						}
						else
						{
							// After a skip, each remaining row and the reward total are set at
							// once, with no count-up and no delay.
							itemValue.SetDispNum(item.value);
							_rewardTotalNum.SetDispNum(_rewardTotalNum.GoalNum + item.value);
						}
					}
					break;
			}

			if (_skipRequest == false)
			{
				scrollBar.value = 0;
			}
		}

		// Waits until the overall counter has caught up with the final reward, because
		// allCoinUpdateProc updates it a frame behind.
		yield return new WaitWhile(() =>
		{
			return !(_allTotalNum.DispNum == U.Clamp(_rewardTotalNum.DispNum + _dataParam.initTotalValue, 99999999));
		});

		// Stops the per-frame total update once the totals match.
		StopCoroutine(coroutine);
		yield return new WaitForSeconds(0.2f);

		scrollBar.value = 0;

		// 一覧が画面外になっていたら画面内になるように調整
		var viewH = scrollView.viewport.rect.height;
		var listH = _listContent.GetComponent<RectTransform>().rect.height;

		// Scrolling stays on only when the list is taller than the viewport.
		scrollView.enabled = (listH > viewH);

		if (_reverbAllSec > 0)
		{
			yield return new WaitForSeconds(_reverbAllSec);
		}
		// Close is allowed only from this point on.
		this.IsBusy = false;
	}

	private void setStoreIcon(Image img)
	{
		if (img != null) { img.SetSpriteAndEnabled(_iconSprite); }
	}

	public override void OnBackKeyRecieved()
	{
		base.OnBackKeyRecieved();
		// Ignored when the popup is not open. While busy, the back key skips the animation instead
		// of calling the caller's action.
		if (IsOpened == false) { return; }
		if (this.IsBusy)
		{
			Skip();
		}
		else if (_callbackOnBackKey != null)
		{
			_callbackOnBackKey.Invoke();
		}
	}
}
