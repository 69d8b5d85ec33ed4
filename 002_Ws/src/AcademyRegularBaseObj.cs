/*
 * Drives the academy mission screen, which has a Normal page with Normal, Weekly and Daily tabs
 * plus Beginner, Event and Champ pages. Setup reads the scene options, then rebuildScreenObject
 * rebuilds the local mission data, creates one item panel per mission under the scroll view for
 * its category, and chooses the starting page. setPage and setTab switch which page root is
 * active, which panels are shown and what the time-limit text says. Taps on mission panels, tabs
 * and buttons start coroutines for reward claims, hints and dialogs. The shared _isBusy flag
 * blocks new actions until each coroutine or scene change has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.Net;
using USnd;

//////////////////////////////////////////////////
// AcademyRegularBaseObj.
//////////////////////////////////////////////////
public class AcademyRegularBaseObj :
MonoBehaviour,
MissionPanelItemObj.IEventNotify,
AcademyButtonChanger.IEventNotify
{
	//.........................................
	const string HELP_URL =
		"mode/mission/mission_event_{0}.php";

	//.........................................
	const int MAX_TAB = 3;
	/// <summary>
	/// Length of _pageRoot, one root object per PAGE value from Normal to Champ.
	/// </summary>
	const int MAX_PAGE = 4;
	public enum TAB {
		None = -1,
		Normal,
		Weekly,
		Daily,
	};
	public enum PAGE {
		None = -1,
		Normal,
		Event,
		Beginner,
		Champ,
	};
	
	[Serializable]
	class TabInfo {
		public Toggle		tgl;
		public PreferredBadge		badge;
	};

	[SerializeField]
	GameObject[]		_pageRoot = new GameObject[MAX_PAGE];
	[SerializeField]
	GameObject _normal_limitRoot;
	[SerializeField]
	Text _normal_limitText;

	[SerializeField]
	Text	_event_limitText;
	[SerializeField]
	Text	_champ_limitText;
	[SerializeField]
	Image	_event_bannerImage;
	[SerializeField]
	ScrollRect _beginner_scrollRect;

	[SerializeField]
	RectTransform		_normal_bodyRect;
		[SerializeField]
	ScrollRect			_normal_scrollRect;
	[SerializeField]
	List<TabInfo>		_normal_tabInfos = new List<TabInfo>();
	/// <summary>
	/// Last vertical scroll offset of the normal list for each tab, saved when leaving a tab and
	/// restored when coming back; entries start at 0.
	/// </summary>
	float[]				_contentPos = new float[MAX_TAB];
	[SerializeField]
	ScrollRect			_event_scrollRect;
	[SerializeField]
	ScrollRect			_champ_scrollRect;
	[SerializeField]
	GameObject			_normal_emptyRoot;
	[SerializeField]
	GameObject			_event_emptyRoot;
	[SerializeField]
	Text				_event_emptyText;
		[SerializeField]
	GameObject			_champ_emptyRoot;
	[SerializeField]
	Text				_champ_emptyText;
	[SerializeField]
	GameObject			_templateRoot;
	[SerializeField]
	GameObject			_prefabItem;

	[SerializeField]
	List<AcademyButtonChanger>	_changer_list = new List<AcademyButtonChanger>();

	/// <summary>
	/// Set to true once when a rebuild consumes the championship flag; nothing in this class sets
	/// it back to false, so the champ banner stays inactive afterwards.
	/// </summary>
	bool _championshipMode = false;

	bool _isBusy = false;
	/// <summary>
	/// Page and tab requested through scene options; rebuildScreenObject uses them once and then
	/// resets them to None.
	/// </summary>
	PAGE _initPage = PAGE.None;
	TAB _initTab = TAB.None;
	PAGE _currentPage = PAGE.None;
	TAB _currentTab = TAB.None;
	/// <summary>
	/// True when the current Event or Champ page showed an empty remaining-time string;
	/// eventEndMessageCheck uses it to show the end dialog.
	/// </summary>
	bool _isEventEndDisp = false;

	// アイテムプレハブ管理用.
	Dictionary<uint,MissionPanelItemObj>
		_missionItemDic = new Dictionary<uint, MissionPanelItemObj>();

	/// <summary>
	/// View types offered to every AcademyButtonChanger; Normal is always included, Event and Champ
	/// only while their event state is not None.
	/// </summary>
	List<AcademyButtonChanger.ViewType>
		_enable_type_list = new List<AcademyButtonChanger.ViewType>();

	/// <summary>
	/// True while setTab sets toggle states from code, so the tab click handlers ignore the
	/// callbacks this may cause.
	/// </summary>
	bool _tglStatusChangeBusy = false;

	//=========================================
	// プロパティ
	//=========================================
	public bool IsBusy { get { return _isBusy; } }
	/// <summary>
	/// True only after the close button requested a back transition; mission jumps and the champ
	/// banner set it to false.
	/// </summary>
	public bool IsExecEventNotify { get; private set; }

	//=========================================
	// MonoBehaviour用(ここから).
	//=========================================
	void Start()
	{
		_templateRoot.SetActive(false);
	}

	//=========================================
	// 変換系.
	//=========================================
	AcademyCommon.MissionCategory cateFromTab( TAB tab )
	{
		AcademyCommon.MissionCategory	cate = AcademyCommon.MissionCategory.None;
		switch( tab ){
		case TAB.Normal:cate = AcademyCommon.MissionCategory.Normal; break;
		case TAB.Weekly:cate = AcademyCommon.MissionCategory.Weekly; break;
		case TAB.Daily:cate = AcademyCommon.MissionCategory.Daily;	break;
		}
		return cate;
	}
	TAB tabFromCate( AcademyCommon.MissionCategory cate )
	{
		TAB	tab = TAB.None;
		switch( cate ){
		case AcademyCommon.MissionCategory.Normal:tab = TAB.Normal;break;
		case AcademyCommon.MissionCategory.Weekly:tab = TAB.Weekly;break;
		case AcademyCommon.MissionCategory.Daily:tab = TAB.Daily;break;
		}
		return tab;
	}

	/// <summary>
	/// Destroys every panel GameObject before clearing the dictionary, so no orphaned panels stay
	/// in the scroll views.
	/// </summary>
	void clearMissionItems()
	{
		foreach( KeyValuePair<uint,MissionPanelItemObj> pair in _missionItemDic ){
			MissionPanelItemObj itemObj = pair.Value;
			Destroy( itemObj.gameObject );
		}
		_missionItemDic.Clear();
	}
	/**
		localMissionDic用のアイテムの生成.
	*/
	void createMissionItems()
	{
		// Old panels are removed first; otherwise Add below would throw on a local ID that already
		// exists.
		clearMissionItems();

		foreach( KeyValuePair<uint,AcademyCommon.LocalMissionData> pair in AcademyCommon.GetLocalMissionDic() )
		{
			uint localId = pair.Key;
			AcademyCommon.LocalMissionData data = pair.Value;
			if( data.category == AcademyCommon.MissionCategory.None ){
				continue;
			}
			// Local ID 7 in Daily gives "MissionItemPanel_0007_Daily"; the ID is padded to four
			// digits.
			string itemName = string.Format(
				"MissionItemPanel_{0:d4}_{1}",
				localId,
				data.category.ToString() );

			// 親の決定.
			RectTransform parent = null;
			switch( data.category ){
			case AcademyCommon.MissionCategory.Beginner:parent = _beginner_scrollRect.content;break;
			case AcademyCommon.MissionCategory.EventNormal:parent = _event_scrollRect.content;break;
			case AcademyCommon.MissionCategory.EventChamp:parent = _champ_scrollRect.content;break;
			// Normal, Weekly and Daily all share the normal scroll view; the tab selection hides
			// the panels that don't match.
			default:parent = _normal_scrollRect.content;break;
			}
			GameObject hobj = Instantiate( _prefabItem, parent.transform, false );
			hobj.name = itemName;
			MissionPanelItemObj	itemObj = hobj.GetComponent<MissionPanelItemObj>();
			itemObj.Setup( data, gameObject );
			// The category filter is not applied here; activateMissionItems decides which panels
			// are visible.
			_missionItemDic.Add( localId, itemObj );
		}
	}
	List<uint> getSortedLocalIdList()
	{
		List<uint> localIds = new List<uint>( _missionItemDic.Keys );

		// Deleted missions sort last and cleared missions first, then lower order, then lower
		// missionId. For example, a cleared mission with order 5 comes before an uncleared one
		// with order 1.
		localIds.Sort( (uint idA, uint idB)=>{
			int retVal = 0;
			AcademyCommon.LocalMissionData dataA = AcademyCommon.GetLocalMissionData(idA);
			AcademyCommon.LocalMissionData dataB = AcademyCommon.GetLocalMissionData(idB);
			if( dataA.deleted != dataB.deleted ){
				retVal = (dataA.deleted)? 1 : -1;
			}
			else if( dataA.cleared != dataB.cleared ){
				retVal = (dataA.cleared)? -1 : 1;
			}
			else if( dataA.order != dataB.order ){
				retVal = (dataA.order < dataB.order)? -1 : 1;
			}
			else {
				retVal = (dataA.missionId < dataB.missionId)? -1 : 1;
			}
			return retVal;
		} );
		return localIds;
	}

	void activateMissionItems( AcademyCommon.MissionCategory cate )
	{
		List<uint> localIds = getSortedLocalIdList();
		foreach( uint localId in localIds ){
			MissionPanelItemObj itemObj = _missionItemDic[localId];
			// Moving each panel to the end in sorted order makes the sibling order match the sort
			// order. Every panel is reordered, even those in other categories.
			itemObj.transform.SetAsLastSibling();
			// Only panels in the requested category stay active; all others are hidden.
			itemObj.gameObject.SetActive( itemObj.Category == cate );
		}
	}

	/** リミット表記の更新.
	 */
	bool updateLimitText()
	{
		DateTime nowDt = WTTime.GetNowJST();
		string[] texts = null;

		bool isEndTime = false;
		if( _currentPage == PAGE.Event ||
			_currentPage == PAGE.Champ ){
			bool isChamp = (_currentPage == PAGE.Champ);
			// The event state picks between the in-progress and the not-yet-started text sets;
			// both count toward the same end time.
			AcademyCommon.EventState state = AcademyCommon.GetActiveEventState( isChamp );
			DateTime endDt = AcademyCommon.GetActiveEventEndDt( isChamp );
			if( state == AcademyCommon.EventState.Event ){
				// イベント期間中.
				if( isChamp ){
					texts = new string[]{
						TextResources.GetText("TXT_AC__00041"),
						TextResources.GetText("TXT_AC__00040"),
						TextResources.GetText("TXT_AC__00039"),
					};
				}
				else {
					texts = new string[]{
						TextResources.GetText("TXT_AC__00020"),
						TextResources.GetText("TXT_AC__00019"),
						TextResources.GetText("TXT_AC__00018"),
					};
				}
			}
			else {
				// 実施前.
				texts = new string[]{
					TextResources.GetText("TXT_AC__00023"),
					TextResources.GetText("TXT_AC__00022"),
					TextResources.GetText("TXT_AC__00021"),
				};
			}

			switch( _currentPage ){
			case PAGE.Event:
				_event_limitText.text = Util.GetRestTimeString( nowDt, endDt, texts );
				isEndTime = string.IsNullOrEmpty( _event_limitText.text );
				break;
			case PAGE.Champ:
				_champ_limitText.text = Util.GetRestTimeString( nowDt, endDt, texts );
				isEndTime = string.IsNullOrEmpty( _champ_limitText.text );
				break;
			}
		}
		else {
			// The Daily and Weekly tabs show a limit bar. The body is moved to y -64 with height
			// delta -352, which is 24 units lower and 48 units shorter than the Normal tab layout
			// set below.
			if( _currentTab == TAB.Daily ||
				_currentTab == TAB.Weekly ){
				texts = new string[]{
					TextResources.GetText("TXT_AC__00008"),
					TextResources.GetText("TXT_AC__00007"),
					TextResources.GetText("TXT_AC__00006"),
				};

				_normal_bodyRect.localPosition = new Vector3(
					_normal_bodyRect.localPosition.x, -64f );
				_normal_bodyRect.sizeDelta = new Vector2(
					_normal_bodyRect.sizeDelta.x, -352f );
				_normal_limitRoot.SetActive(true);

				DateTime limitDt;
				// Daily counts down to the next date line; Weekly counts down to the user's weekly
				// end time.
				if( _currentTab == TAB.Daily ){
					// デイリー.
					limitDt = WorkData.Work.Systems.NextDatelineDt;
				}
				else {
					// ウィークリー.
					limitDt = WorkData.Work.User.Mission.WeeklyEndDt;
				}

				string str = Util.GetRestTimeString(
					nowDt, limitDt, texts );
				// An empty string here is replaced with a fixed reset message, so the Normal page
				// never reports an end time.
				if( string.IsNullOrEmpty(str) ){
					// リセット寸前(このままだと表示なしになる).
					str = TextResources.GetText(
						(_currentTab == TAB.Daily)?
						"TXT_AC__00027" :
						"TXT_AC__00028" );
				}
				_normal_limitText.text = str;
			}
			else {
				_normal_bodyRect.localPosition = new Vector3(
					_normal_bodyRect.localPosition.x, -40f );
				_normal_bodyRect.sizeDelta = new Vector2(
					_normal_bodyRect.sizeDelta.x, -304f );
				_normal_limitRoot.SetActive( false );
				_normal_limitText.text = string.Empty;
			}
		}

		return isEndTime;
	}
	/** 表示切り替え.
	 */
	void setPage( PAGE page, TAB tab=TAB.None )
	{
		// 同一ページガード.
		if( _currentPage == page ){
			return;
		}

		_currentPage = page;
		// PAGE.Champ activates only the root named "PageChamp"; PAGE.None would match no root and
		// hide them all.
		string hobjName = "Page" + _currentPage.ToString();
		foreach( GameObject pageObj in _pageRoot ){
			pageObj.SetActive( pageObj.name.CompareTo(hobjName) == 0 );
		}

		// The empty-list text depends on whether the event is running or has not started yet.
		Func<bool,string> setupEndText = (bool isChamp)=>{
			return TextResources.GetText(
				(AcademyCommon.GetActiveEventState(isChamp) == AcademyCommon.EventState.Event)?
					"TXT_AC__00034" :
					"TXT_AC__00025" );
		};

		// Cleared before each page switch, so only an Event or Champ page can set it again through
		// updateLimitText.
		_isEventEndDisp = false;
		switch( _currentPage ){
		case PAGE.Normal:
			setTab( tab );
			break;
		case PAGE.Beginner:
			activateMissionItems( AcademyCommon.MissionCategory.Beginner );
			break;
		case PAGE.Event:
			_event_emptyRoot.SetActive(
				AcademyCommon.GetCategoryTotalNum(
					AcademyCommon.MissionCategory.EventNormal ) == 0 );
			_event_emptyText.text = setupEndText( false );

			_isEventEndDisp = updateLimitText();
			activateMissionItems( AcademyCommon.MissionCategory.EventNormal );
			break;
		case PAGE.Champ:
			_champ_emptyRoot.SetActive(
				AcademyCommon.GetCategoryTotalNum(
					AcademyCommon.MissionCategory.EventChamp ) == 0 );
			_champ_emptyText.text = setupEndText( true );

			_isEventEndDisp = updateLimitText();
			activateMissionItems( AcademyCommon.MissionCategory.EventChamp );
			break;
		}
	}

	/// <summary>
	/// The tab must be Normal, Weekly or Daily, because it indexes _contentPos and picks the
	/// mission category.
	/// </summary>
	void setTab( TAB tab )
	{
		if( _currentTab == tab ){
			return;
		}

		// Stops inertial scrolling first, so the saved offset is not changed by movement that is
		// still going on.
		_normal_scrollRect.StopMovement();
		_event_scrollRect.StopMovement();
		_champ_scrollRect.StopMovement();
		// The current offset is saved and _currentTab changed only on the Normal page. When
		// _currentTab is None, nothing is saved.
		if( _currentPage == PAGE.Normal ){
			if( _currentTab != TAB.None ){
				_contentPos[(int)_currentTab] = _normal_scrollRect.content.localPosition.y;
			}
			_currentTab = tab;
		}
		updateLimitText();

		_tglStatusChangeBusy = true;
		// The toggle whose name is "Toggle" plus the tab name is turned on and all others off. No
		// change events are sent, and the busy flag guards the handlers anyway.
		string targetName = "Toggle" + tab.ToString();
		foreach( TabInfo tabInfo in _normal_tabInfos ){
			bool isOn = (tabInfo.tgl.name.CompareTo(targetName) == 0);
			tabInfo.tgl.SetValueNoEvent( isOn );
		}
		_tglStatusChangeBusy = false;

		AcademyCommon.MissionCategory cate = cateFromTab( tab );
		activateMissionItems( cate );

		uint totalNum = AcademyCommon.GetCategoryTotalNum( cate );
		_normal_emptyRoot.SetActive( totalNum == 0 );

		// Restores the saved offset through the content component's delayed setter instead of
		// writing the position directly.
		float toPos = _contentPos[ (int)tab ];
		DelaySettingVerticalScrollContent content =
			_normal_scrollRect.content.GetComponent<DelaySettingVerticalScrollContent>();
		content.SetDelayLocalPositionY( toPos );
	}

	string getBadgeNumText( params AcademyCommon.MissionCategory[] cateList )
	{
		// クリア数を求める.
		uint clearedNum = AcademyCommon.GetCategorysClearedNum( cateList );
		return AcademyCommon.GetBadgeNumText( clearedNum );
	}

	void updateTabButtonBadge()
	{
		TAB[] tabs = {
			TAB.Normal, TAB.Weekly, TAB.Daily
		};
		// Index i is both the tab and the _normal_tabInfos entry, so the list must have at least
		// three entries in this order.
		for( int i = 0; i < tabs.Length; ++i ){
			TAB tab = tabs[i];
			TabInfo tabInfo = _normal_tabInfos[i];
			tabInfo.badge.Text = getBadgeNumText( cateFromTab(tab) );
		}
	}

	/** 画面オブジェクトを作り直す.
	 */
	void rebuildScreenObject(
		PAGE page=PAGE.None, TAB tab=TAB.None )
	{
		// Local mission data is rebuilt before the panels are created from it; all later page and
		// badge logic reads this rebuilt data.
		AcademyCommon.BuildLocalMissionDic();
		createMissionItems();

		uint bannerNo = AcademyCommon.GetActiveEventBannerNo(false);
		// The event banner sprite is loaded by its banner number through a callback and assigned
		// when it arrives.
		TextureLoader.BannerAgent.ExecSprite( ( Sprite spr )=>{
			_event_bannerImage.SetSpriteAndEnabled( spr );
		},
		bannerNo, CSDEF.OPTION.LANGUAGE.NONE );

		_enable_type_list.Clear();
		_enable_type_list.Add( AcademyButtonChanger.ViewType.Normal );
		if( AcademyCommon.GetActiveEventState(false) != AcademyCommon.EventState.None ){
			_enable_type_list.Add( AcademyButtonChanger.ViewType.Event );
		}
		if( AcademyCommon.GetActiveEventState(true) != AcademyCommon.EventState.None ){
			_enable_type_list.Add( AcademyButtonChanger.ViewType.Champ );
		}
		foreach( AcademyButtonChanger items in _changer_list ){
			items.Setup( _enable_type_list.ToArray() );
		}

		// 初期PAGEの決定.
		//  優先順位：アカデミー初回(Beginner)、チャンピオンシップフラグ、指定されていたページ、通常ページ.
		if( page == PAGE.None ){
			if( AcademyCommon.GetCategoryTotalNum( AcademyCommon.MissionCategory.Beginner ) != 0 ){
				page = PAGE.Beginner;
			}
			else if( AcademyCommon.IsChampionshipMode() ){
				// The championship flag is cleared once it is used, so a later rebuild won't jump
				// to the Champ page again.
				AcademyCommon.SetChampionshipMode( false );
				_championshipMode = true;
				page = PAGE.Champ;
			}
			else if( _initPage != PAGE.None ){
				page = _initPage;
			}
			else {
				page = PAGE.Normal;
			}
		}
		// 初期TABの決定.
		// 優先順位：指定されていたタブ、「デイリー」タブ.
		if( page == PAGE.Normal &&
			tab == TAB.None ){
			// The Normal page without an explicit tab opens the tab from the scene options if one
			// was given, otherwise Daily.
			tab = ( _initTab != TAB.None )? _initTab : TAB.Daily;
		}

		// The requested page and tab are used up here, so a rebuild after a reward claim doesn't
		// go back to them.
		_initPage = PAGE.None;
		_initTab = TAB.None;
		setPage( page, tab );
		// Badges are updated after setPage so they reflect the cleared counts from the rebuilt
		// data.
		updateTabButtonBadge();
	}

	void checkInitPageAndTab()
	{
		_initPage = PAGE.None;
		_initTab = TAB.None;

		SceneManager.SceneOptions opt = SceneManager.Instance.GetActiveSceneOptions();

		switch( opt.GetValueString( "academyPage", string.Empty ) ){
		case "normal":	_initPage = PAGE.Normal; break;
		case "event":	_initPage = PAGE.Event;	 break;
		case "champ":	_initPage = PAGE.Champ;	 break;
		}
		// academyTab is only read when academyPage was absent or "normal". An unknown or missing
		// tab resets the page to None, so "academyPage=normal" without a valid tab falls back to
		// the default choice.
		if( _initPage == PAGE.None || _initPage == PAGE.Normal ){
			switch( opt.GetValueString( "academyTab", string.Empty ) ){
			case "normal":	_initPage = PAGE.Normal; _initTab = TAB.Normal;	break;
			case "daily":	_initPage = PAGE.Normal; _initTab = TAB.Daily;	break;
			case "weekly":	_initPage = PAGE.Normal; _initTab = TAB.Weekly;	break;
			default:		_initPage = PAGE.None;	break;
			}
		}
	}

	// 再構築呼び出し.
	public void Setup()
	{
		// Scene options must be read before the rebuild, because rebuildScreenObject reads
		// _initPage and _initTab.
		checkInitPageAndTab();

		IsExecEventNotify = false;
		rebuildScreenObject();

		// No first-run explanation or end-of-event message starts while another action holds
		// _isBusy.
		if( !_isBusy ){
			// 「アカデミー」初回画面がまだ見ていない時.
			if( !FirstExplainManager.IsAlreadyDisp(1) ){
				// 初回説明開始！.
				_isBusy = true;
				StartCoroutine( begginer1stExplainProc() );
			}
			else {
				// 初回説明は見た後.
				eventEndMessageCheck();
			}
		}
	}

	/// <summary>
	/// Shows the first-run explanation, sets a tutorial flag and sends a daily login request, each
	/// step waiting for the one before. It then stores the login time, releases the busy flag and
	/// checks for an end-of-event message.
	/// </summary>
	IEnumerator begginer1stExplainProc()
	{
		// 初回画像説明を表示する
		yield return FirstExplainManager.ShowExplain(1);
		yield return StartCoroutine(TutorialDataManager.setTutorialFlags(TutorialDataManager.TUTORIAL_FLAGS.FLAG4));
		yield return WebApiManager.Request(new Ws.Net.User.DoDailyLogin(), true, true );

		TitleCommon.LoginTime = WTTime.GetNowJST();
		TitleCommon.IsSyncTimeFinished = true;
		_isBusy = false;
		eventEndMessageCheck();
	}

	// イベント終了メッセージのチェック.
	void eventEndMessageCheck()
	{
		// The message is shown only when nothing else is busy and the current page detected the
		// event end. It takes the busy flag until the dialog closes.
		if( !IsBusy &&
			_isEventEndDisp ){
			_isBusy = true;
			StartCoroutine( eventEndMessageDispProc() );
		}
	}
	IEnumerator eventEndMessageDispProc()
	{
		string msg = TextResources.GetText( "TXT_AC__00025" );
		string title = TextResources.GetText( "TXT_AC__00024" );
		// The same text key is shown for the Event and the Champ page.
		DialogManager.Instance.ShowDialog(
			msg,
			DialogManager.TemplateType.OkOnly,
			title,
			null,
			999,
			0,
			DialogManager.SizeType.Default,
			null,
			null,
			MessageDialog.Option.Default );

		// 画面で出ている間は止める.
		// 戻るを押させない.
		yield return new WaitWhile( ()=>{ 
			return DialogManager.Instance.IsActive();
		});

		_isBusy = false;
		_isEventEndDisp = false;
		// After the dialog closes, the view returns to the Normal page.
		onClickChangeButton( AcademyButtonChanger.ViewType.Normal );
	}

	public void OnTabDailyClicked()
	{
		// Ignores toggle callbacks caused by setTab itself.
		if( !_tglStatusChangeBusy ){
			AudioManager.Play( SoundManager.SE_SWITCH, -1 );
			setTab( AcademyRegularBaseObj.TAB.Daily );
		}
	}

	public void OnTabWeeklyClicked()
	{
		if( !_tglStatusChangeBusy ){
			AudioManager.Play( SoundManager.SE_SWITCH, -1 );
			setTab( AcademyRegularBaseObj.TAB.Weekly );
		}
	}

	public void OnTabNormalClicked()
	{
		if( !_tglStatusChangeBusy ){
			AudioManager.Play( SoundManager.SE_SWITCH, -1 );
			setTab( AcademyRegularBaseObj.TAB.Normal );
		}
	}

	void onClickChangeButton(
		AcademyButtonChanger.ViewType viewType )
	{
		switch( viewType ){
		case AcademyButtonChanger.ViewType.Normal:
			// 通常ボタン.
			_currentTab = TAB.None;
			setPage( AcademyRegularBaseObj.PAGE.Normal, AcademyRegularBaseObj.TAB.Daily );
			break;
		case AcademyButtonChanger.ViewType.Event:
			// イベントボタン.
			setPage( AcademyRegularBaseObj.PAGE.Event );
			// Switching to an event page can show the end message right away if updateLimitText
			// reported the end.
			eventEndMessageCheck();
			break;
		case AcademyButtonChanger.ViewType.Champ:
			// チャンピオンシップボタン.
			setPage( AcademyRegularBaseObj.PAGE.Champ );
			eventEndMessageCheck();
			break;
		}
	}

	// AcademyButtonChanger.IEvnetNotify.
	void AcademyButtonChanger.IEventNotify.OnClickChangeButton(
		AcademyButtonChanger.ViewType viewType )
	{
		onClickChangeButton( viewType );
	}

	public void OnCloseButtonClicked()
	{
		// _isBusy stays set on purpose, since the scene is changing.
		if( !_isBusy ){
			_isBusy = true;
			LocalSaveData.SaveLoginBonusFlag(true);	//前に戻る時にフラグを上げる.
			IsExecEventNotify = true;
			SceneManager.Instance.RequestScene( SceneManager.Action.Back );
		}
	}

	public void OnEventHelpButtonClicked()
	{
		AudioManager.Play( SoundManager.SE_OK, -1 );

		// The help page path is built from the active non-champ event's banner number.
		string urlPath = string.Format(
			HELP_URL,
			AcademyCommon.GetActiveEventBannerNo(false) );
		WebViewManager.OpenWebViewWcSite( urlPath );
	}

	// 各ボタンタップ時の動作.
	void MissionPanelItemObj.IEventNotify.OnClickMissionPanel(
		MissionPanelItemObj itemObj )
	{
		if( !_isBusy ){
			AcademyCommon.LocalMissionData data =
				AcademyCommon.GetLocalMissionData( itemObj.LocalId );
			// Deleted missions and missions without a scene name ignore the tap.
			if( data == null ||
				data.deleted ||
				string.IsNullOrEmpty( data.sceneName ) ){
				// ジャンプ先が無効.
				return;
			}

			// Busy stays set while the scene resets to the mission's target scene.
			_isBusy = true;
			IsExecEventNotify = false;

			AudioManager.Play( SoundManager.SE_OK, -1 );
			// 指定されたシーンに飛ばす.
			SceneManager.Instance.RequestScene(
				SceneManager.Action.Reset,
				data.sceneName );
		}
	}

	public void OnChampBannerClicked()
	{
		if (_isBusy) return;

		// In championship mode the banner tap does nothing.
		if( _championshipMode ){
			//チャンピオンシップモード時はこちら
			return;
		}

		_isBusy = true;
		IsExecEventNotify = false;

		AudioManager.Play( SoundManager.SE_OK, -1 );
		StartCoroutine(ChampBannerClicked());
	}

	IEnumerator ChampBannerClicked()
	{
		if (TMDataManager.CanEnter())
		{
			// The current scene is stored for the return trip before resetting to "TMTop"; _isBusy
			// stays true across the transition.
			TMDataManager.sceneNameBack = SceneManager.Instance.GetNowScene(); //now=Academyが設定される
            SceneManager.Instance.RequestScene(
				SceneManager.Action.Reset,
				"TMTop");
		}
		else
		{
			// When entry is not allowed, the level-limit dialog is shown and the busy flag
			// released once it finishes.
			yield return TMDataManager.ShowDialogLevelLimit(false);
			_isBusy = false;
		}
	}

	void MissionPanelItemObj.IEventNotify.OnClickGetReward( MissionPanelItemObj itemObj )
	{
		if( !_isBusy ){
			_isBusy = true;
			StartCoroutine( getRewardProc( itemObj.LocalId ) );
		}
	}

	void MissionPanelItemObj.IEventNotify.OnClickHintIcon( MissionPanelItemObj itemObj )
	{
		if( !_isBusy ){
			_isBusy = true;
			StartCoroutine( dispHintProc( itemObj.LocalId ) );
		}
	}

	/// <summary>
	/// Claims one mission's reward. It rejects deleted or expired missions, sends the request,
	/// reports overflow or shows the gained item, then rebuilds the screen. Every exit path clears
	/// _isBusy.
	/// </summary>
	IEnumerator getRewardProc( uint localId )
	{
		AcademyCommon.LocalMissionData data =
			AcademyCommon.GetLocalMissionData( localId );
		if( data == null || data.deleted ){
			_isBusy = false;
			yield break;
		}

		AudioManager.Play( SoundManager.SE_OK, -1 );

		// 報酬受取不可時のチェック.
		DateTime nowDt = WTTime.GetNowJST();
		// Once boundaryDt has passed, no request is sent; event missions and other missions get
		// different messages.
		if( data.boundaryDt <= nowDt ){
			string title = "";
			string msg = "";
			if( data.category == AcademyCommon.MissionCategory.EventNormal ||
				data.category == AcademyCommon.MissionCategory.EventChamp ){
				title = TextResources.GetText( "TXT_AC__00024" );
				msg = TextResources.GetText( "TXT_AC__00025" );
			}
			else {
				title = TextResources.GetText( "TXT_AC__00035" );
				msg = TextResources.GetText( "TXT_AC__00037" );
			}
			DialogManager.Instance.ShowDialog(
				msg,
				DialogManager.TemplateType.OkOnly,
				title,
				null,
				999,
				0,
				DialogManager.SizeType.Small,
				null,
				null,
				MessageDialog.Option.Default );
			// 画面で出ている間は止める.
			// 戻るを押させない.
			yield return new WaitWhile( ()=>{ 
				return DialogManager.Instance.IsActive();
			});
			_isBusy = false;
			yield break;
		}

		// The reward fields are read into locals before the request, and the result dialog is
		// built from these locals.
		CSDEF.REWARD.CATE rewardCate1 = data.rewardCate1;
		uint rewardCate2 = data.rewardCate2;
		uint rewardCate3 = data.rewardCate3;
		uint rewardNum = data.rewardNum;

		Ws.Net.Mode.Mission.ReceiveReward req = new Ws.Net.Mode.Mission.ReceiveReward()
		{
			MissionId = data.missionId,
			NormaNo = data.normaNo
		};

		yield return WebApiManager.Request( req, true, true );

		// When the server reports the limit was exceeded, only an error dialog is shown and the
		// screen is not rebuilt.
		if( WorkData.Work.Result.Mode.Mission.ReceiveReward.IsExceeded ){
			// 持てる上限を超えたので報酬受取に失敗.
			string title = TextResources.GetText("TXT_AC__00035");
			string msg = TextResources.GetText("TXT_AC__00036");
			DialogManager.Instance.ShowDialog(
				msg,
				DialogManager.TemplateType.OkOnly,
				title,
				null,
				999,
				0,
				DialogManager.SizeType.Small,
				null,
				null,
				MessageDialog.Option.Default );

			// 画面で出ている間は止める.
			// 戻るを押させない.
			yield return new WaitWhile( ()=>{ 
				return DialogManager.Instance.IsActive();
			});

			_isBusy = false;
			yield break;
		}

		// 報酬獲得画面を出す.
		string msg2 = ItemUtil.GetRewardName( rewardCate1, rewardCate2, rewardCate3, 0, rewardNum );
		// A non-money reward with count 5 reads as its name plus " x5"; money and zero counts get
		// no suffix.
		if( rewardCate1 != CSDEF.REWARD.CATE.MONEY &&
			rewardNum != 0
		){
			msg2 += " x"+ rewardNum;
		}

		string title2 = TextResources.GetText("TXT_AC__00031");	// 報酬獲得.

		ItemGetDialog.RewardItem[] rewards = new ItemGetDialog.RewardItem[]{
			new ItemGetDialog.RewardItem(){
				RewardCat1 = rewardCate1,
				RewardCat2 = rewardCate2,
				RewardCat3 = rewardCate3,
				RewardValue = rewardNum
			}
		};

		SingletonMonoBehaviour<DialogManager>.Instance.ShowItemGet(rewards, msg2, title2);

		// 画面で出ている間は止める.
		// 戻るを押させない.
		yield return new WaitWhile( ()=>{ 
			return DialogManager.Instance.IsActive();
		});

		// When the Beginner category reports exactly one mission after the claim on the Beginner
		// page, an extra confirmation dialog is shown.
		if( _currentPage == PAGE.Beginner &&
			AcademyCommon.GetCategoryTotalNum( AcademyCommon.MissionCategory.Beginner ) == 1 ){
			// 確認のダイアログを表示する.
			string msg_0 = TextResources.GetText("TXT_AC__00030");
			string title_0 = TextResources.GetText("TXT_AC__00029");
			DialogManager.Instance.ShowDialog(
				msg_0,
				DialogManager.TemplateType.OkOnly,
				title_0,
				null,
				999,
				0,
				DialogManager.SizeType.Small,
				null,
				null,
				MessageDialog.Option.Default );
			// 画面で出ている間は止める.
			// 戻るを押させない.
			yield return new WaitWhile( ()=>{ 
				return DialogManager.Instance.IsActive();
			});
		}

		_isBusy = false;

		// 念の為、遷移先を保存.
		PAGE page = PAGE.None;
		TAB tab = TAB.None;
		// Leaving page and tab None after a Beginner claim lets rebuildScreenObject choose again:
		// Beginner if missions remain, otherwise the next rule in its order.
		if( _currentPage != PAGE.Beginner ){
			page = _currentPage;
			tab = _currentTab;
		}
		// Resetting the current page and tab keeps setPage and setTab from skipping the restore as
		// an unchanged page.
		_currentPage = PAGE.None;
		_currentTab = TAB.None;

		// 画面を作り直す.
		rebuildScreenObject( page, tab );
	}

	//ヒント文表示
	IEnumerator dispHintProc( uint localId )
	{
		AcademyCommon.LocalMissionData data =
			AcademyCommon.GetLocalMissionData( localId );
		// Missions without hint text release the busy flag and show nothing.
		if( data == null || data.deleted || string.IsNullOrEmpty(data.hintText)){
			_isBusy = false;
			yield break;
		}

		AudioManager.Play( SoundManager.SE_OK, -1 );

		// 画面で出ている間は止める.
		// 戻るを押させない.
		yield return new WaitWhile( ()=>{ 
			return DialogManager.Instance.IsActive();
		});

		// Same as the default option, but left-aligned with wider line spacing for longer hint
		// text.
		MessageDialog.Option option = new MessageDialog.Option( MessageDialog.Option.Default ){
			lineSpacing = 1.2f,
			leftalign = true
		};

		DialogManager.SizeType size = DialogManager.SizeType.Default;
		string title = TextResources.GetText("TXT_AC__00032");
		string message = data.hintText;
		DialogManager.Instance.ShowDialog(
			message,
			DialogManager.TemplateType.OkOnly,
			title,
			null,
			999,
			0,
			size,
			null,
			null,
			option
		);

		// 画面で出ている間は止める.
		// 戻るを押させない.
		yield return new WaitWhile( ()=>{ 
			return DialogManager.Instance.IsActive();
		});

		_isBusy = false;
	}
}
