/*
 * Runs the card directory top screen. Init fetches the card book from the server and then opens
 * the EJECT tab. Each list refresh in UpdateObj filters MasterData.Card by tab, filter dictionary
 * and search text, and sorts it by the saved sort key and order. It then turns the result into a
 * map from card id to whether the card is shown unmasked, updates the obtained count and
 * percentage, and hands the map to DTTopScrollObj. Sort, order and filters are read from and
 * written to LocalSaveData on every property access, so they persist between visits. Most tap
 * handlers set _isClick, and the coroutine they start clears it when it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;
using static Constants.Card;
using Ws;
using static Constants.Menu.Common;
using USnd;

/// <summary>
/// Implements IBackKeyMessage so that the device back key goes through the same handler as the back
/// button.
/// </summary>
public class DTTopBaseObj : MonoBehaviour,IBackKeyMessage
{
	/// <summary>
	/// The count of filter label slots, TXT_FILATER1 to TXT_FILATER4. UpdateTextFilter writes "etc"
	/// into the last slot when more filters are active than this.
	/// </summary>
	private const int FILTER_NUM = 4;

	public	  GameObject			scroll;
	private   DTTopScrollObj		_scroll;
	
	[SerializeField]
	private	  GameObject			_noPossessCheckBox;
	[SerializeField]
	private	  GameObject			_noPossessCollider;
	[SerializeField]
	private	  InputField			_searchInputField;

	public	  GameObject			TXT_SEARCH;
	public	  GameObject			TXT_CARD_NUM;
	public	  GameObject			TXT_CARD_RATIO;
	public	  GameObject			TXT_FILATER1;
	public	  GameObject			TXT_FILATER2;
	public	  GameObject			TXT_FILATER3;
	public	  GameObject			TXT_FILATER4;
	public	  GameObject			TXT_DT__00001;
	public	  GameObject			TXT_DT__00002;
	public	  GameObject			TXT_DT__00043;
	public	  GameObject			TXT_DT__00045;
	public	  GameObject			TXT_DT__00046;
	public	  GameObject			TXT_DT__00050;
	public	  GameObject			TXT_DT__00051;
	public	  GameObject			TXT_DT__00052;

	public	  ButtonSwitch			ButtonSwitchSort;

	[SerializeField]
	private	  GameObject[]			_modeButtons;

	[SerializeField]
	private	  GameObject			_DTTopBodyContent;
	[SerializeField]
	private	  GameObject			_DTTopBodyScrollView;
	[SerializeField]
	private	  GameObject			_ScrollViewCollider;
	private	  TransitionLeader		_leader;
	private	  DTDataManager.MODE	_mode;
	/// <summary>
	/// Holds one cache per tab, indexed by (int)mode - 1. Init creates the entries, so Cache and
	/// ChangeMode must not run before Init.
	/// </summary>
	private	  ModeCache[]			_modeCache = new ModeCache[DTDataManager.ModeMax];

	private   TextInfo.List			_TextInfoList;
	/// <summary>
	/// Built lazily on first access because it pairs the text keys with serialized GameObjects.
	/// Init calls Set() on it once.
	/// </summary>
	private   TextInfo.List			_textInfoList
	{
		get
		{
			if(_TextInfoList == null)
			{
				_TextInfoList = new TextInfo.List
				{
					dic = new Dictionary<string,TextInfo.Replace>()
					{
						{ DTDataManager.TXT_DT__00001,new TextInfo.Replace() { id = DTDataManager.TXT_DT__00001, obj = TXT_DT__00001 } },
						{ DTDataManager.TXT_DT__00043,new TextInfo.Replace() { id = DTDataManager.TXT_DT__00043, obj = TXT_DT__00043 } },
						{ DTDataManager.TXT_DT__00045,new TextInfo.Replace() { id = DTDataManager.TXT_DT__00045, obj = TXT_DT__00045 } },
						{ DTDataManager.TXT_DT__00046,new TextInfo.Replace() { id = DTDataManager.TXT_DT__00046, obj = TXT_DT__00046 } },
						{ DTDataManager.TXT_DT__00050,new TextInfo.Replace() { id = DTDataManager.TXT_DT__00050, obj = TXT_DT__00050 } },
						{ DTDataManager.TXT_DT__00051,new TextInfo.Replace() { id = DTDataManager.TXT_DT__00051, obj = TXT_DT__00051 } },
						{ DTDataManager.TXT_DT__00052,new TextInfo.Replace() { id = DTDataManager.TXT_DT__00052, obj = TXT_DT__00052 } }
					}
				};
			}
			
			return _TextInfoList;
		}
		set
		{
			
		}
	}
	
	/// <summary>
	/// Per-tab state saved when leaving a tab and restored when returning to it: the black-out
	/// toggle and the list's content offset.
	/// </summary>
	private class ModeCache
	{
		public bool		IsNoPossess;

		public Vector3	DTBodyScrollPosition = Vector3.zero;
	}

	/// <summary>
	/// When true, cards that have not been obtained are masked in the list. Init sets it to false
	/// before the first refresh.
	/// </summary>
	private bool	_isNoPossess					= true;

	/// <summary>
	/// Busy flag shared by the tap handlers. While it is set those handlers ignore taps, and the
	/// coroutine they started clears it at its end.
	/// </summary>
	private bool	_isClick						= false;

	/// <summary>
	/// Every get does a full load from LocalSaveData, and every set does a load followed by a save.
	/// </summary>
	private ORDER	_Order
	{
		get
		{
			var   param = LocalSaveData.LoadDirectorySortFilterParam();
			return param.Order;
		}
		
		set
		{
			var   param = LocalSaveData.LoadDirectorySortFilterParam();
			param.Order = value;
			LocalSaveData.SaveDirectorySortFilterParam(param);
		}
	}

	private SORT _Sort
	{
		get
		{
			var   param = LocalSaveData.LoadDirectorySortFilterParam();
			return param.Sort;
		}
		
		set
		{
			var   param = LocalSaveData.LoadDirectorySortFilterParam();
			param.Sort = value;
			LocalSaveData.SaveDirectorySortFilterParam(param);
		}
	}

	/// <summary>
	/// Static, so the list is built once and shared by every instance. The getter rebuilds it only
	/// while the list is empty.
	/// </summary>
	private static List<SORT> 	_listSort			= new List<SORT>();
	private List<SORT> _ListSort
	{
		get
		{
			if(_listSort.Count <= 0)
			{
				_listSort = SortFilterPopup.CreateSortItemList(new SORT[]
					{
						SORT.LEVEL,
						SORT.GET,
						SORT.LBCNT,
						SORT.FAVORITE,
						SORT.STASUB,
						SORT.DISPOSABLE,
						SORT.CARDPLAYERID,
						SORT.KNACKADDCNT,
						SORT.LBPOSSIBLE
				    });
			}
			return _listSort;
		}
		set
		{
			
		}
	}

	/// <summary>
	/// When the saved dictionary is empty, the getter stores the default filters and saves them, so
	/// later reads return a non-empty dictionary.
	/// </summary>
	private Dictionary<FILTER,List<object>>		_DicFilter
	{
		get
		{
			var   param = LocalSaveData.LoadDirectorySortFilterParam();
			if(param.DicFilter.Count <= 0)
			{
				param.DicFilter = SortFilterPopup.GetInitFilterDic();
				LocalSaveData.SaveDirectorySortFilterParam(param);
			}
			return param.DicFilter;
		}

		set
		{
			var   param = LocalSaveData.LoadDirectorySortFilterParam();
			param.DicFilter = value;
			LocalSaveData.SaveDirectorySortFilterParam(param);
		}
	}

	private System.Collections.BitArray _flagGet;
	private System.Collections.BitArray _FlagGet
	{
		get
		{
			// Decoded once from the base64 card book flags; it stays null if the card book is
			// missing or the flags are empty, and then no card counts as obtained.
			if(_flagGet == null)
			{
				if(WorkData.Work.Result.User.GetCardBook.Exists()
				&& !string.IsNullOrEmpty(WorkData.Work.Result.User.GetCardBook.CardBookFlags)  )
				{
					// Bit i of the decoded bytes is the obtained flag for BookId i. BitArray reads
					// each byte from its least significant bit, so BookId 9 is bit 1 of byte 1.
					var bites = System.Convert.FromBase64String( WorkData.Work.Result.User.GetCardBook.CardBookFlags );
					_flagGet = new System.Collections.BitArray(bites);
				}
			}
			return _flagGet;
		}
		set
		{
			
		}
	}
	
	/// <summary>
	/// Read from the grid on every call. UpdateObj divides the restored scroll offset by this
	/// height.
	/// </summary>
	public Vector2 CellSize
	{
		get { return _DTTopBodyContent.GetComponent< UnityEngine.UI.GridLayoutGroup >().cellSize; }
	}

	/// <summary>
	/// Steps run in a fixed order. The caches must exist before ChangeNoPossess and ChangeEject use
	/// them, and the card book request must finish before the first list build reads _FlagGet.
	/// </summary>
	public IEnumerator Init(TransitionLeader leader)
	{
		for(int i = 0; i < DTDataManager.ModeMax; i++ )
		{
			_modeCache[i] = new ModeCache();
		}
		_leader							= leader;
		_mode							= DTDataManager.MODE.NONE;
		_scroll							= scroll.GetComponent< DTTopScrollObj >();
		// 使用文言を確保
		_textInfoList.Set();
		
		for(int i = 1; i <= FILTER_NUM; i++)
		{
			SetTextFilter(i, string.Empty);
		}
		
		// 図鑑取得データをまず取得し、持ってなければ獲得した瞬間に黒塗りを消す
		yield return StartCoroutine(GetCardBook());

		// Finishing an edit in the search field runs a search, which is ignored while another
		// action is busy.
		_searchInputField.onEndEdit.AddListener( ( text ) =>
			{
				OnClickSerach();
			}
		);

		// 初期状態はNoPossessを無効にする
		_isNoPossess = false;
		ChangeNoPossess(_isNoPossess);

		// 最初に昇順降順チェック
		if( _Order == ORDER.ASC )
		{
			// Only ASC changes the switch; for DESC the switch keeps its serialized state.
			ButtonSwitchSort.ChangeState(ButtonSwitch.STATE.OFF);
		}

		// 最初にフィルター日本語表記を変える
		UpdateTextFilter();
		
		// Not awaited, so Init returns while the first list build is still running. _mode is still
		// NONE at this point, so Cache skips it.
		StartCoroutine(ChangeEject());
	}
	
	private IEnumerator GetCardBook()
	{
		// The obtained flags are not taken from this call's result; _FlagGet reads them from
		// WorkData afterwards.
		yield return StartCoroutine(Ws.Net.WebApiManager.Request(new Ws.Net.User.GetCardBook(), true, true));
		yield return 1;
	}

	/// <summary>
	/// The Where and OrderBy lambdas run only when the result is enumerated, so _DicFilter, the
	/// sort key and the search text are reread per card at that time.
	/// </summary>
	private IEnumerable<MasterCard> GetMasterSortedFilteredSearched(IEnumerable<MasterCard> master)
	{
		var now = WTTime.GetNowJST();

		// EJECT keeps cards whose emission window contains now. POSSESS keeps cards that have
		// already started emission, are visible in the book and are obtained. NONE keeps only ids
		// above 999999999.
		switch(_mode)
		{
		case DTDataManager.MODE.EJECT:
			master = master.Where((card) =>
			                      {
				var isVisibleForBook = true; // DBにフラグが存在しないので、モードによって出しわけるのを辞めました。 jira 1772
				return card.EmissionStartDt <= now && now <= card.EmissionEndDt && card.IsVisibleBook == isVisibleForBook;
			});
			break;
		case DTDataManager.MODE.POSSESS:
			master = master.Where((card) =>
			                      {
				return _FlagGet != null && card.BookId < _FlagGet.Length
						&& card.EmissionStartDt <= now 
						&& card.IsVisibleBook
						&& _FlagGet[(int)card.BookId];
			});
			break;
		default:
			master = master.Where((card) =>
			{
				return card.Id > 999999999;
			});
			break;
		}
		
		// 検索フィルタチェック
		master = master.Where( ( card ) => { return CardUtil.IsCorrespondFilterMaster((uint)card.Id,_DicFilter) && ( isCorrespondName(card.CardFullName) || isCorrespondName(card.CardUniformName) == true ); } );
		
		// SPSKILL sorts by three keys in turn; every other sort key uses only the IDX_1 value.
		// LINQ ordering is stable, so ties keep master order.
		switch(_Order)
		{
		case ORDER.ASC:
			switch(_Sort)
			{
			case SORT.SPSKILL:
				master = master.OrderBy( ( card ) => { return CardUtil.GetSortParamMaster((uint)card.Id,_Sort,CSDEF.CARD.SPSKILL.IDX_1); } )
							   .ThenBy(  ( card ) => { return CardUtil.GetSortParamMaster((uint)card.Id,_Sort,CSDEF.CARD.SPSKILL.IDX_2); } )
							   .ThenBy(  ( card ) => { return CardUtil.GetSortParamMaster((uint)card.Id,_Sort,CSDEF.CARD.SPSKILL.IDX_3); } );
				break;
			default: 
				master = master.OrderBy( ( card ) => { return CardUtil.GetSortParamMaster((uint)card.Id,_Sort,CSDEF.CARD.SPSKILL.IDX_1); } );
				break;
			}
			break;
		case ORDER.DESC:
			switch(_Sort)
			{
			case SORT.SPSKILL:
					master = master.OrderByDescending( ( card ) => { return CardUtil.GetSortParamMaster((uint)card.Id,_Sort,CSDEF.CARD.SPSKILL.IDX_1); } )
								   .ThenByDescending(  ( card ) => { return CardUtil.GetSortParamMaster((uint)card.Id,_Sort,CSDEF.CARD.SPSKILL.IDX_2); } )
								   .ThenByDescending(  ( card ) => { return CardUtil.GetSortParamMaster((uint)card.Id,_Sort,CSDEF.CARD.SPSKILL.IDX_3); } );
				break;
			default: 
				master = master.OrderByDescending( ( card ) => { return CardUtil.GetSortParamMaster((uint)card.Id,_Sort,CSDEF.CARD.SPSKILL.IDX_1); } );
				break;
			}
			break;
		}

		return master;
	}

	/// <summary>
	/// An empty search text matches every name; otherwise WSCCommon.IsMatchString decides. The text
	/// is read from the TXT_SEARCH label, and a card is kept if either its full name or its uniform
	/// name matches.
	/// </summary>
	private bool isCorrespondName(string name)
	{
		var			isName			= true;
		var			searchInputText = string.Empty;

		if(TXT_SEARCH != null && TXT_SEARCH.GetComponent<Text>())
		{
			searchInputText = TXT_SEARCH.GetComponent<Text>().text;
		}

		if(!string.IsNullOrEmpty(searchInputText))
		{
			if(WSCCommon.IsMatchString( name, searchInputText ))
			{
				isName		= true;
			}
			else
			{
				isName		= false;
			}
		}

		return isName;
	}
	
	// 表示すべき情報の取得
	private Dictionary<uint,bool> GetDirectoryDisp(IEnumerable<MasterCard> master)
	{
		uint	total		= 0;
		uint	get			= 0;
		uint	ratio		= 0;

		Dictionary<uint,bool> 		dic		= new Dictionary<uint,bool>();

		if(master.Count() <= 0)
		{
			ratio = 0;
		}
		else
		{
			foreach(var card in master)
			{
				total++;
				// A card counts as not obtained when the flags are missing or its BookId lies
				// beyond the flag length.
				var isGet = _FlagGet != null && card.BookId < _FlagGet.Length && _FlagGet[(int)card.BookId];
				if(isGet)
				{
					get++;
				}
				
				if( _isNoPossess )
				{
					dic.Add((uint)card.Id,isGet);
				}
				else
				{
					dic.Add((uint)card.Id,true);
				}
			}
		}

		ratio = total > 0 ? (uint)((float)get / (float)total * 100f) : 0;

		TXT_CARD_NUM.GetComponent<Text>().text		= get + "/" + total;
		TXT_CARD_RATIO.GetComponent<Text>().text	= ratio + "%";

		return dic;
	}

	/// <summary>
	/// The view is hidden with near-zero alpha and input is blocked. The scroll is reset, the code
	/// waits one frame, then the list is rebuilt and filled, and finally the active tab's cached
	/// offset is restored.
	/// </summary>
	private IEnumerator UpdateObj()
	{
		// フェード
		_DTTopBodyScrollView.GetComponent< CanvasGroup >().alpha = 0.001f;
		_ScrollViewCollider.SetActive(true);
		// 初期化生成フラグをオフ
		_scroll.InitVelocity();
		// それを次のフレームで認識させるため待つ
		yield return null;
		// もっかい初期化
		yield return StartCoroutine(_scroll.Init(( cardId,isOpen) => 
		                                          {
			OnClickDetail(cardId,isOpen);
		} ));

		yield return StartCoroutine(_scroll.SetUpElement(GetDirectoryDisp(GetMasterSortedFilteredSearched(MasterData.Card))));

		var key = "TXT_CARD_SORT__" + _Sort.ToString().ToUpper();
		TXT_DT__00002.GetComponent< Text >().text = TextResources.GetText(key);

		yield return null;

		var		scrollPos = _DTTopBodyContent.GetComponent<RectTransform>().localPosition;
		// Requires _mode other than NONE; otherwise the index would be -1.
		scrollPos.y = _modeCache[(int)_mode - 1].DTBodyScrollPosition.y;
		
		_DTTopBodyContent.GetComponent<RectTransform>().localPosition = scrollPos;

		_scroll.IsLoadIcon = false;
		// Example: an offset of 450 with a cell height of 200 gives 2 + 1 = 3 forced updates,
		// which build rows up to the restored position. IsLoadIcon is false during these updates.
		var forceUpdateCount = (int)(scrollPos.y / CellSize.y);
		forceUpdateCount++;
		for(int i = 0;i < forceUpdateCount;i++)
		{
			_scroll.ForceUpdate(1f);
		}
		_scroll.IsLoadIcon = true;
		// 指定位置から画面全体見えてしまうので上10行だけ生成しておく
		for(uint idx = _scroll.RowMaxNow;idx > _scroll.RowMaxNow - Math.Min(_scroll.RowMaxNow, 10u);idx--)
		{
			yield return StartCoroutine(_scroll.SetUpElementRow(idx));
		}

		_ScrollViewCollider.SetActive(false);
		_DTTopBodyScrollView.GetComponent< CanvasGroup >().alpha = 1;
	}
	
	// カードがタップされた
	private void OnClickDetail(uint cardId,bool isGet)
	{
		if(!_isClick)
		{
			_isClick = true;
			AudioManager.Play(SoundManager.SE_OK);
			_leader.IsLoading = true;
			StartCoroutine(DispDetail(cardId,isGet));
		}
	}

	private IEnumerator DispDetail(uint cardId,bool isGet)
	{
		SingletonMonoBehaviour<DialogManager>.Instance.ShowMasterCard(cardId, isGet);
		yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsLoading());
		_leader.IsLoading = false;
		yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
		_isClick = false;
	}

	public void OnClickSortFilter()
	{
		if(!_isClick)
		{
			_isClick = true;
			StartCoroutine(ChangeSortFilter());
		}
	}

	/// <summary>
	/// isReset becomes true only when the dialog returns Ok. The new sort and filters are saved
	/// inside the callback, so any other button leaves them unchanged. The refresh waits until the
	/// dialog closes.
	/// </summary>
	private IEnumerator ChangeSortFilter()
	{
		var isReset = false;
		SingletonMonoBehaviour<DialogManager>.Instance.ShowSortFilter(_Sort, _ListSort, _DicFilter, (info) => 
		                                              	   	 {
				if(info.PushedButtonId == ButtonId.Ok)
				{
					// 選択された値を格納
					_Sort = info.GetSortType();
					_DicFilter = info.GetFilterDic();
					isReset = true;
				}

		});
		
		yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
		
		if(isReset)
		{
			UpdateTextFilter();
			ClearCacheScrollPosition();
			yield return StartCoroutine(UpdateObj());
		}
		
		_isClick = false;
	}

	/// <summary>
	/// Walks FILTER values in enum order and writes the titles of non-empty filters into slots 1 to
	/// 4, then clears the rest. Example: with two active filters, slots 1 and 2 get titles and
	/// slots 3 and 4 are cleared. With five active filters the fifth write is dropped and slot 4 is
	/// overwritten with "etc".
	/// </summary>
	private void UpdateTextFilter()
	{
		var		order = 1;
		var		title = string.Empty;
		var		filters = Enum.GetValues(typeof(FILTER));
		foreach(FILTER filter in filters)
		{
			if(_DicFilter.ContainsKey(filter) && _DicFilter[filter].Count > 0)
			{
				switch(filter)
				{
				case FILTER.RARITY:
					title = TextResources.GetText("TXT_CARD_POPUP__RARITY");
					break;
				case FILTER.TYPE:
					title = TextResources.GetText("TXT_CARD_POPUP__TYPE");		
					break;
				case FILTER.POSITION:
					title = TextResources.GetText("TXT_CARD_POPUP__POSITION");
					break;
				case FILTER.CARD:
					title = TextResources.GetText("TXT_CARD_POPUP__CARD");
					break;
				}
				
				SetTextFilter(order, title);
				order++;
			}
		}
		
		if(order <= FILTER_NUM)
		{
			for(int i = order ; i <= FILTER_NUM ; i++)
			{
				SetTextFilter(i, string.Empty);
			}
		}
		
		// 4以上はetc
		if(FILTER_NUM < order)
		{
			SetTextFilter(FILTER_NUM, "etc");
		}
	}
	
	/// <summary>
	/// Indexes outside 1 to 4 are ignored.
	/// </summary>
	private void SetTextFilter(int index, string text)
	{
		switch(index)
		{
		case 1:
			TXT_FILATER1.GetComponent<Text>().text = text;
			break;
		case 2:
			TXT_FILATER2.GetComponent<Text>().text = text;
			break;
		case 3:
			TXT_FILATER3.GetComponent<Text>().text = text;
			break;
		case 4:
			TXT_FILATER4.GetComponent<Text>().text = text;
			break;
		}
	}
		
	// 並び替えボタンタップ
	public void OnClickOrder()
	{
		if(!_isClick)
		{
			_isClick = true;
			AudioManager.Play(SoundManager.SE_SWITCH);
			StartCoroutine(ChangeOrder());
		}
	}
	
	/// <summary>
	/// The new order is saved at once. Both tabs' scroll offsets are cleared because the list order
	/// changes.
	/// </summary>
	private IEnumerator ChangeOrder()
	{
		if(_Order == ORDER.ASC)
		{
			_Order = ORDER.DESC;
		}
		else
		{
			_Order = ORDER.ASC;
		}
		
		ClearCacheScrollPosition();
		yield return StartCoroutine(UpdateObj());

		_isClick = false;
	}
	
	public void OnClickSerach()
	{
		if(!_isClick)
		{
			_isClick = true;
			AudioManager.Play(SoundManager.SE_OK);
			StartCoroutine(Search());
		}
	}
	
	private IEnumerator Search()
	{
		ClearCacheScrollPosition();
		yield return StartCoroutine(UpdateObj());
		
		_isClick = false;
	}
	
	/// <summary>
	/// Does nothing when the field is already empty; otherwise it clears the field and runs a
	/// search, subject to the busy flag.
	/// </summary>
	public void OnClickClear()
	{
		if(string.IsNullOrEmpty(_searchInputField.text))
		{
			return;
		}
		
		_searchInputField.text = string.Empty;
		
		OnClickSerach();
	}
	
	#region Button
	// バックボタン
	public void OnClickButtonBack()
	{
		// _isClick is never cleared on this path, so every later tap is ignored after a back
		// request.
		if(!_isClick)
		{
			_isClick = true;
			AudioManager.Play(SoundManager.SE_CANCEL);
			
			MainHomeBaseObj.IsShowMenuDefault = true;
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back, null, null, false);
		}
	}
	#endregion

	#region Mode
	// それぞれのタブを切り替え
	public void OnClickEject()
	{
		if(_mode == DTDataManager.MODE.EJECT)
		{
			return;
		}
		
		if(_isClick)
		{
			return;
		}
		
		AudioManager.Play(SoundManager.SE_OK);
		
		StartCoroutine(ChangeEject());
	}
	
	/// <summary>
	/// The outgoing tab's state is stored first. ChangeMode then restores EJECT's black-out state
	/// before the list is rebuilt.
	/// </summary>
	private IEnumerator ChangeEject()
	{
		Cache( _mode );
		_mode = DTDataManager.MODE.EJECT;
		_isClick	= true;
		_noPossessCollider.SetActive(false);
		ChangeMode(_mode);
		yield return StartCoroutine(UpdateObj());
		_isClick	= false;
	}
	
	public void OnClickPossess()
	{
		if(_mode == DTDataManager.MODE.POSSESS)
		{
			return;
		}
		
		if(_isClick)
		{
			return;
		}
		AudioManager.Play(SoundManager.SE_OK);

		// Same sequence as ChangeEject, but done before the coroutine starts, so a repeated tap
		// sees the new mode and the busy flag.
		Cache( _mode );
		_mode = DTDataManager.MODE.POSSESS;
		_isClick = true;
		_noPossessCollider.SetActive(true);
		ChangeMode(_mode);
		StartCoroutine(ChangePossess());
	}
	
	private IEnumerator ChangePossess()
	{
		yield return StartCoroutine(UpdateObj());
		_isClick = false;
	}

	/// <summary>
	/// Makes only the selected tab's child Image opaque and the others transparent. _modeButtons
	/// must be ordered EJECT, then POSSESS.
	/// </summary>
	private void ChangeMode( DTDataManager.MODE mode )
	{
		//モードにヌルが入っていた場合にはリターンさせておきます
		if(mode == DTDataManager.MODE.NONE)
		{
			return;
		}

		foreach( var modeButton in _modeButtons )
		{
			modeButton.transform.FindChild("Image").GetComponent< Image >().color = new Color(1,1,1,0);
		}
		
		_modeButtons[ (int)mode - 1 ].transform.FindChild("Image").GetComponent< Image >().color = new Color(1,1,1,1);

		var modeCache = _modeCache[(int)mode - 1];
		ChangeNoPossess(modeCache.IsNoPossess);
	}
	
	// 黒塗りを起動する
	public void OnClickBlackOutNoPossess(bool flg)
	{
		AudioManager.Play(SoundManager.SE_OK);
		
		ChangeNoPossess(!_isNoPossess);
		
		Cache(_mode);

		var dic = GetDirectoryDisp(GetMasterSortedFilteredSearched(MasterData.Card));

		_scroll.UpdateMask(dic);
	}
	#endregion
	
	private void ChangeNoPossess( bool isNoPossess )
	{
		_isNoPossess							= isNoPossess;
		_noPossessCheckBox.SetActive(_isNoPossess);
	}
	
	/// <summary>
	/// NONE has no cache slot, so it is skipped.
	/// </summary>
	private void Cache( DTDataManager.MODE mode )
	{
		if( mode == DTDataManager.MODE.NONE )
		{
			return;
		}
		
		var modeCache = _modeCache[(int)mode - 1 ];
		modeCache.DTBodyScrollPosition	= _DTTopBodyContent.GetComponent<RectTransform>().localPosition;
		modeCache.IsNoPossess			= _isNoPossess;
	}

	/// <summary>
	/// Resets the offsets of both tabs and keeps their black-out flags.
	/// </summary>
	private void ClearCacheScrollPosition()
	{
		foreach( var modeCache in _modeCache )
		{
			modeCache.DTBodyScrollPosition = Vector3.zero;
		}
	}

	void IBackKeyMessage.OnBackKeyRecieved()
	{
		OnClickButtonBack();
	}
}
