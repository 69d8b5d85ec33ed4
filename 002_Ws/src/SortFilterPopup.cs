/*
 * Popup with two pages: one picks a single card sort key, the other toggles filter values per
 * category. Show copies the given sort list and filter dictionary, builds sort toggles in rows of
 * four, maps each filter category's toggles to their values, and opens the page last used. OK
 * reads the toggles back into the sort type and filter dictionary before invoking the callback.
 * Cancel and the back key invoke the callback without reading the toggles. Either way the callback
 * runs once, and then the popup closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Constants.Menu.Common;

public class SortFilterPopup : MonoBehaviour, Ws.IBackKeyMessage
{
	private enum Page
	{
		Sort = 0,
		Filter = 1,
	}

	[Serializable]
	public class SortFilterParam
	{
		public bool sortReverse;
		public Constants.Card.SORT sortType;
		public Dictionary<Constants.Card.FILTER, List<object>> filter = new Dictionary<Constants.Card.FILTER, List<object>>();

		/// <summary>
		/// Copies the sort fields and gives this instance its own filter dictionary. The value
		/// lists inside are the same list objects as in other.
		/// </summary>
		public void Set(SortFilterParam other)
		{
			this.sortReverse = other.sortReverse;
			this.sortType = other.sortType;
			this.filter = new Dictionary<Constants.Card.FILTER, List<object>>(other.filter);
		}
	}

	/// <summary>
	/// Kept across closes, so reopening shows the page last viewed; starts as Sort because Sort is
	/// 0.
	/// </summary>
	private Page _pageType;
	private Constants.Card.SORT _sortType;
	private List<Constants.Card.SORT> _sortList;
	private Dictionary<Constants.Card.FILTER, List<object>> _filterDic;
	private Action<SortFilterPopup> _callback = null;

	public ButtonId PushedButtonId { get; private set; }

	public bool IsOpened { get; private set; }
	/// <summary>
	/// True only while Show sets up the toggles, which keeps OnValueChangeToggle silent during that
	/// setup.
	/// </summary>
	public bool IsBusy { get; private set; }

	[SerializeField]
	private GameObject _root;
	[SerializeField]
	private GameObject _sortPage;
	[SerializeField]
	private Transform _sortContent;
	[SerializeField]
	private GameObject _linePrefab;
	/// <summary>
	/// Child slots per sort row; a fifth visible key starts a new row made from _linePrefab.
	/// </summary>
	private const int SORT_LINE_ITEM_NUM = 4;
	[SerializeField]
	private GameObject _filterPage;
	[SerializeField]
	private Button _clearButton;

	private Dictionary<Constants.Card.SORT, Toggle> _sortToggleDic = new Dictionary<Constants.Card.SORT, Toggle>();
	[SerializeField]
	private List<GameObject> _filterCategoryLine = new List<GameObject>();
	[SerializeField]
	private List<Toggle> _filterRarityList = new List<Toggle>();
	[SerializeField]
	private List<Toggle> _filterPositionList = new List<Toggle>();
	[SerializeField]
	private List<Toggle> _filterTypeList = new List<Toggle>();
	[SerializeField]
	private List<Toggle> _filterCardList = new List<Toggle>();
	[SerializeField]
	private List<Toggle> _filterLeagueList = new List<Toggle>();
	/// <summary>
	/// Category to (value to toggle). Keys are boxed uint rarity, ROLE4, TYPE, FILTER_CARD or int
	/// league values, and must equal the values stored in the filter lists for setupFilterPage to
	/// find them.
	/// </summary>
	Dictionary<Constants.Card.FILTER, Dictionary<object, Toggle>> _filterToggleDic = new Dictionary<Constants.Card.FILTER, Dictionary<object, Toggle>>();

	public Constants.Card.SORT GetSortType()
	{
		return _sortType;
	}

	public Dictionary<Constants.Card.FILTER, List<object>> GetFilterDic()
	{
		return Ws.Util.DeepClone(_filterDic);
	}

	void Awake()
	{
		_root.SetActive(false);
		// The row template sits under its own parent; hiding that parent keeps the template off
		// screen while copies are made from it.
		_linePrefab.transform.parent.gameObject.SetActive(false);

		var popupbase = _root.GetComponent<PopupBase>();
		popupbase.SetBackKeyMessageTransferObject(this.gameObject);
	}

	/// <summary>
	/// Returns the sort keys in enum order, minus NONE, the caller's removeItems and three keys
	/// that are always dropped. With removeItems null, the result is every SORT value except NONE,
	/// DISPOSABLE, CARDPLAYERID and KNACKADDCNT.
	/// </summary>
	public static List<Constants.Card.SORT> CreateSortItemList(Constants.Card.SORT[] removeItems = null)
	{
		var uniqueSorts = new List<Constants.Card.SORT>();
		var removeSorts = new List<Constants.Card.SORT>();

		if (removeItems != null) removeSorts.AddRange(removeItems);
		removeSorts.Add(Constants.Card.SORT.DISPOSABLE);
		removeSorts.Add(Constants.Card.SORT.CARDPLAYERID);
		removeSorts.Add(Constants.Card.SORT.KNACKADDCNT);

		// True means keep st: false for NONE or for any value found in removeAry.
		Func<Constants.Card.SORT, Constants.Card.SORT[], bool> containsCheck = (Constants.Card.SORT st, Constants.Card.SORT[] removeAry) =>
		{
			if (st == Constants.Card.SORT.NONE)
			{
				return false;
			}
			else if (removeAry == null || removeAry.Length == 0)
			{
				return true;
			}
			foreach (var item in removeAry)
			{
				if (item == st)
				{
					return false;
				}
			}
			return true;
		};

		var values = Enum.GetValues(typeof(Constants.Card.SORT));
		foreach (Constants.Card.SORT val in values)
		{
			if (containsCheck(val, removeSorts.ToArray()))
			{
				uniqueSorts.Add(val);
			}
		}

		return uniqueSorts;
	}

	public void Show(Constants.Card.SORT sort, List<Constants.Card.SORT> sortList, Dictionary<Constants.Card.FILTER, List<object>> filterDic, Action<SortFilterPopup> callback)
	{
		if (this.IsOpened)
		{
			// Opening twice is an error; the popup must first close through OK or Cancel.
			throw new Exception("オープン中に再オープン要求が行われた");
		}

		this.gameObject.SetActive(true);
		_root.SetActive(true);

		this.IsOpened = true;
		this.IsBusy = true;
		this.PushedButtonId = ButtonId.None;
		_sortType = sort;
		_sortList = Ws.Util.DeepClone(sortList);
		_filterDic = Ws.Util.DeepClone(filterDic);
		_callback = callback;

		this.setupSortPage();
		this.setupFilterPage();
		// Reopens on _pageType, so the page last shown comes back, or Sort on the first open.
		this.setActivePage(_pageType);

		this.IsBusy = false;
	}

	private void close()
	{
		if (this.IsBusy) Debug.LogWarning("ビジー中にクローズ要求が行われた");

		_root.SetActive(false);

		this.IsOpened = false;
		this.IsBusy = false;
		this.gameObject.SetActive(false);
	}

	private void setupSortPage()
	{
		_sortToggleDic.Clear();
		foreach (Transform item in _sortContent.transform)
		{
			GameObject.Destroy(item.gameObject);
		}

		int lineCount = 0;
		int lineItemCount = 0;
		GameObject goLine = null;
		foreach (Constants.Card.SORT item in _sortList)
		{
			if (item == Constants.Card.SORT.NONE) continue;

			// A new row starts for the first key and after every fourth. Six keys give rows of 4
			// and 2, and the last row's two unused slots stay hidden.
			if (goLine == null || (lineItemCount >= SORT_LINE_ITEM_NUM))
			{
				goLine = GameObject.Instantiate(_linePrefab, _sortContent.transform, false);
				foreach (Transform line in goLine.transform)
				{
					line.gameObject.SetActive(false);
				}
				++lineCount;
				lineItemCount = 0;
			}

			// The label key is TXT_CARD_SORT__ followed by the enum name in upper case.
			var key = "TXT_CARD_SORT__" + item.ToString().ToUpper();
			var _item = goLine.transform.GetChild(lineItemCount);
			_item.gameObject.SetActive(true);
			var toggle = _item.GetComponent<Toggle>();
			var text = toggle.GetComponentInChildren<Text>();
			text.text = Ws.TextResources.GetText(key);
			// Add throws if _sortList holds the same key twice.
			_sortToggleDic.Add(item, toggle);
			++lineItemCount;
		}

		// Turns on only the toggle for _sortType; if _sortType is not in the list, every toggle
		// stays off.
		this.resetSortValue();
	}

	/// <summary>
	/// Maps the i-th toggle of a category to value i+1, cast to that category's key type, and
	/// switches every toggle off. For example, the third rarity toggle maps to uint 3. A category
	/// outside the five cases gets an empty map.
	/// </summary>
	private void setupFilterValueDic(Constants.Card.FILTER ft)
	{
		var dic = new Dictionary<object, Toggle>();
		switch (ft)
		{
			case Constants.Card.FILTER.RARITY:
				for (int i = 0; i < _filterRarityList.Count; ++i)
				{
					uint key = (uint)(1 + i);
					Toggle toggle = _filterRarityList[i];
					toggle.isOn = false;
					dic.Add(key, toggle);
				}
				break;
			case Constants.Card.FILTER.POSITION:
				for (int i = 0; i < _filterPositionList.Count; ++i)
				{
					CSDEF.CARD.ROLE4 key = (CSDEF.CARD.ROLE4)(1 + i);
					Toggle toggle = _filterPositionList[i];
					toggle.isOn = false;
					dic.Add(key, toggle);
				}
				break;
			case Constants.Card.FILTER.TYPE:
				for (int i = 0; i < _filterTypeList.Count; ++i)
				{
					CSDEF.CARD.TYPE key = (CSDEF.CARD.TYPE)(1 + i);
					Toggle toggle = _filterTypeList[i];
					toggle.isOn = false;
					dic.Add(key, toggle);
				}
				break;
			case Constants.Card.FILTER.CARD:
				for (int i = 0; i < _filterCardList.Count; ++i)
				{
					Constants.Card.FILTER_CARD key = (Constants.Card.FILTER_CARD)(1 + i);
					Toggle toggle = _filterCardList[i];
					toggle.isOn = false;
					dic.Add(key, toggle);
				}
				break;
			case Constants.Card.FILTER.LEAGUE:
				for (int i = 0; i < _filterLeagueList.Count; ++i)
				{
					int key = (1 + i);
					Toggle toggle = _filterLeagueList[i];
					toggle.isOn = false;
					dic.Add(key, toggle);
				}
				break;
		}

		// Add throws if a category is added twice, so setupFilterPage clears the map before
		// rebuilding it.
		_filterToggleDic.Add(ft, dic);
	}

	private void setupFilterPage()
	{
		_filterToggleDic.Clear();

		for (int i = 0; i < _filterCategoryLine.Count; ++i)
		{
			var ft = (Constants.Card.FILTER)(1 + i);
			var line = _filterCategoryLine[i];
			// A category missing from the passed dictionary is hidden and gets no toggle map, so
			// OK leaves it out of the result as well.
			if (_filterDic.ContainsKey(ft) == false)
			{
				line.SetActive(false);
				continue;
			}

			line.SetActive(true);
			this.setupFilterValueDic(ft);

			var toggleDic = (_filterToggleDic[ft]);
			var valueDic = _filterDic[ft];
			foreach (var value in valueDic)
			{
				// Boxed keys match only on both type and value, so a stored int 2 does not find
				// the uint 2 rarity key. Values with no matching toggle are skipped.
				if (toggleDic.ContainsKey(value) == true)
				{
					toggleDic[value].isOn = true;
				}
			}
		}
	}

	private void setActivePage(Page page)
	{
		_pageType = page;

		switch (page)
		{
			case Page.Sort:
				{
					_sortPage.SetActive(true);
					_filterPage.SetActive(false);

					// The clear button can be pressed only on the filter page.
					_clearButton.interactable = false;
				}
				break;
			default:
				{
					_sortPage.SetActive(false);
					_filterPage.SetActive(true);

					_clearButton.interactable = true;
				}
				break;
		}
	}

	private void resetSortValue()
	{
		foreach (var pair in _sortToggleDic)
		{
			var key = pair.Key;
			var toggle = pair.Value;
			// _sortType changes only on OK, so this restores the sort passed to Show.
			toggle.isOn = (key == _sortType);
		}
	}

	private void clearAllFilterValue()
	{
		foreach (var valueDic in _filterToggleDic.Values)
		{
			foreach (var toggle in valueDic.Values)
			{
				toggle.isOn = false;
			}
		}
	}

	public void OnSortPageActivate(bool value)
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
		setActivePage(Page.Sort);
	}

	public void OnFilterPageActivate(bool value)
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
		setActivePage(Page.Filter);
	}

	public void OnClearButtonClicked()
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);
		switch (_pageType)
		{
			case Page.Sort:
				this.resetSortValue();
				break;
			case Page.Filter:
				this.clearAllFilterValue();
				break;
		}
	}

	private void updateSortFilterData()
	{
		// Takes the first toggle that is on, in dictionary order. If none is on, _sortType keeps
		// its old value.
		foreach (var pair in _sortToggleDic)
		{
			var toggle = pair.Value;
			if (toggle.isOn == true)
			{
				_sortType = pair.Key;
				break;
			}
		}

		// Rebuilt only from categories that have toggle maps. Each category gets its on values in
		// toggle order, and the list may be empty.
		var dic = new Dictionary<Constants.Card.FILTER, List<object>>();
		foreach (var pair in _filterToggleDic)
		{
			var key = pair.Key;
			var valueDic = pair.Value;

			var valueList = new List<object>();
			foreach (var _pair in valueDic)
			{
				var toggle = _pair.Value;
				if (toggle.isOn == true)
				{
					valueList.Add(_pair.Key);
				}
			}

			dic.Add(key, valueList);
		}

		_filterDic = dic;
	}

	public void OnOkButtonClicked()
	{
		if (_callback != null)
		{
			this.updateSortFilterData();
			this.PushedButtonId = ButtonId.Ok;
			// Runs before close, so the callback can read GetSortType, GetFilterDic and
			// PushedButtonId while the popup is still open.
			_callback(this);
			// Cleared here so that repeat clicks or a back key before close do nothing.
			_callback = null;
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			this.close();
		}
	}

	public void OnCancelButtonClicked()
	{
		if (_callback != null)
		{
			this.PushedButtonId = ButtonId.Cancel;
			_callback(this);
			_callback = null;
			USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);
			this.close();
		}
	}

	public void OnValueChangeToggle()
	{
		// Stays silent during Show, while setup code flips toggles.
		if (this.IsBusy == false)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
		}
	}

	void Ws.IBackKeyMessage.OnBackKeyRecieved()
	{
		// The back key acts as Cancel.
		this.OnCancelButtonClicked();
	}

	/// <summary>
	/// Builds the starting filter: an empty list for each category except NONE and LEAGUE. Passing
	/// it to Show leaves the league line hidden.
	/// </summary>
	public static Dictionary<Constants.Card.FILTER, List<object>> GetInitFilterDic()
	{
		var dic = new Dictionary<Constants.Card.FILTER, List<object>>();
		var values = Enum.GetValues(typeof(Constants.Card.FILTER));
		foreach(Constants.Card.FILTER val in values)
		{
			if (val == Constants.Card.FILTER.NONE) continue;
			if (val == Constants.Card.FILTER.LEAGUE) continue;
			dic.Add(val, new List<object>());
		}
		return dic;
	}
}
