/*
 * Fills a card detail plate for one owned card. Set or Reflesh reads the card's saved work data
 * and master data and pushes name, rarity, type, EP, skills and senses into the widgets.
 * updateExpParam then recomputes level and parameters from the base values plus the pending
 * _addExp. Base fields hold the saved state and add fields hold a preview on top of it, so AddExp
 * redraws at once while AddKnackCount only shows on the next Reflesh. Three pages are switched
 * through Page, one sense popup at a time is tracked in _activeSensePopup, and each page change or
 * data reload closes all popups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using USnd;

using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;

public class CardInfoPlate : MonoBehaviour {
	/// <summary>
	/// Page count; it also bounds the special skill row loops, which read three-element arrays.
	/// </summary>
	private const int MAX_PAGE = 3;
	/// <summary>
	/// Shown in numeric and text widgets when there is no card to display.
	/// </summary>
	private const string EMPTY_VALUE_TEXT = "-";

	/// <summary>
	/// False until the first Set, so the first call rebuilds even when the id matches the default
	/// 0.
	/// </summary>
	private bool _alreadySet;

	private ulong _userCardId = 0;
	private uint _cardId = 0;

	private int _activePage = 0;

	/// <summary>
	/// Base and add pairs: base comes from the saved card and add is a preview amount;
	/// updateExpParam sums the exp and limit-break counts and ORs the kira flags.
	/// </summary>
	private ulong _baseExp = 0;
	private ulong _addExp = 0;

	private uint _baseLbCnt = 0;
	private uint _addLbCnt = 0;

	private bool _baseIsKira = false;
	private bool _addIsKira = false;

	private uint _baseFixSenseCnt = 0;
	private uint _addFixSenseCnt = 0;

	/// <summary>
	/// Level stored on the card; updateExpParam copies it into _afterLevel when no card is shown.
	/// </summary>
	private uint _initLevel = 0;
	private uint _afterLevel = 0;

	/// <summary>
	/// True once the previewed level reaches the cap for the current limit-break count.
	/// </summary>
	private bool _isMaxLevel = false;
	public bool IsMaxLevel { get {
		return _isMaxLevel; }}

	[Serializable]
	private class SkillElm {
		public GameObject rootObj = null;

		public Text skillName = null;
		public Image skillIcon = null;

		public GameObject locakPanel = null;
		public GameObject lockIcon = null;
	}
	[Serializable]
	private class SensePopupElm {
		public uint id = 0;
		public Image rankIcon = null;
		public Text name = null;
		public Text explain = null;

		public void SetActive(bool active) { this.rankIcon.transform.parent.gameObject.SetActive(active); }
		public bool activeSelf { get { return this.rankIcon.transform.parent.gameObject.activeSelf; }}
		/// <summary>
		/// Resets id too, so a cleared popup can no longer be opened by a click.
		/// </summary>
		public void Clear() {
			this.id = 0;
			if(this.rankIcon != null) ExtImage.SetSpriteAndEnabled(this.rankIcon, null);
			if(this.name != null) this.name.text = string.Empty;
			if(this.explain != null) this.explain.text = string.Empty;
		}
	}

	[SerializeField] private Button _detailButton = null;

	[SerializeField] private ImageSelecter _titlePanelImageSelecter = null;
	[SerializeField] private RarityStar _rarityStar = null;
	[SerializeField] private Text _playerName = null;

	[SerializeField] private CardView _cardView = null;

	[SerializeField] private PosAptitudeGraph _posAptGraph = null;
	[SerializeField] private RadarChartScript _paramRadar = null;
	[SerializeField] private List<GameObject> _pageList = new List<GameObject>(MAX_PAGE);
	[SerializeField] private List<NumberPlate> _paramValues = new List<NumberPlate>();
	[SerializeField] private NumberPlate _totalValue = null;

	[SerializeField] private List<GameObject> _typePanelList = new List<GameObject>();
	[SerializeField] private NumberPlate _gradeNum = null;

	[SerializeField] private NumberPlate _levelNum = null;
	[SerializeField] private Text _maxLevelNum = null;
	[SerializeField] private Slider _expBar = null;
	[SerializeField] private SwitchRestValue _expRestValue = null;

	[SerializeField] private Image _epMedal = null;
	[SerializeField] private Text _epLevelText = null;
	[SerializeField] private SwitchRestValue _eppRestValue = null;

	[SerializeField] private List<SkillElm> _spSkillList = new List<SkillElm>();

	[SerializeField] private GameObject _teamSkillRoot = null;
	[SerializeField] private Image _teamSkillIcon = null;
	[SerializeField] private Text _teamSkillName = null;

	[SerializeField] private List<GameObject> _senseBaseList = new List<GameObject>();
	[SerializeField] private List<Image> _senseAddIconList = new List<Image>();
	/// <summary>
	/// Entries 0 to 2 belong to the added senses and entry 3 to the fixed sense, so the list needs
	/// at least four entries.
	/// </summary>
	[SerializeField] private List<SensePopupElm> _sensePopupList = new List<SensePopupElm>();
	/// <summary>
	/// Index into _sensePopupList of the open popup, or -1 when none is open.
	/// </summary>
	private int _activeSensePopup = -1;

	[SerializeField] private GameObject _senseFixBase = null;
	[SerializeField] private Image _senseFixIcon = null;
	[SerializeField] private GameObject _senseFixLockObj = null;
	[SerializeField] private NumberPlate _senseFixNowLbCnt = null;
	[SerializeField] private NumberPlate _senseFixMaxLbCnt = null;
	[SerializeField] private Text _senseFixNameText = null;

	public ulong UserCardId { get { return _userCardId; } }
	public uint CardId { get { return _cardId; } }

	public ulong AddExp {
		get { return _addExp; }
		// Redraws only when the value changes and a card is loaded; with id 0 the value is kept
		// for the next updateExpParam.
		set {
			if(_addExp != value) {
				_addExp = value;
				if(_userCardId != 0) {
					this.updateExpParam();
				}
			}
		}
	}
	public uint AddKnackCount {
		get { return _addFixSenseCnt; }
		set {
			if(_addFixSenseCnt != value) {
				_addFixSenseCnt = value;
				// カード数値反映には、外部更新トリガが必要
			}
		}
	}

	/// <summary>
	/// Negative values are ignored but changePage still runs, so a page of -1 keeps the current
	/// page and re-applies its visibility.
	/// </summary>
	public int Page {
		get { return _activePage; }
		private set {
			if(_activePage != value &&
				value >= 0) {
				_activePage = value;
			}
			this.changePage(_activePage);
		}
	}

	private void Awake() {
		// All pages start hidden; one becomes visible only when Page is assigned.
		foreach(var pageObj in _pageList) {
			pageObj.SetActive(false);
		}
	}

	//============================================================
	public void Clear(int page = -1) {
		// The page argument is not used. If id 0 is already set, Set does nothing, so only _addExp
		// is reset, without a redraw.
		this.Set(0, -1);
		_addExp = 0;
	}

	public void Set(UInt64 userCardId, int page = -1) {
		// Skips all work when the same card is set again; Reflesh re-reads it instead.
		if(false == _alreadySet || UserCardId != userCardId) {
			_alreadySet = true;
			_userCardId = userCardId;

			this.updateUserCardInfo();

			this.Page = page;
			this.updateButtonState();
		}
	}

	//============================================================
	public void Reflesh() {
		// Re-reads the card without Set's same-id check, which is how a changed AddKnackCount
		// reaches the display; the visible page is left as is.
		this.updateUserCardInfo();
		this.updateButtonState();
	}

	public void NextPage() {
		int nextPage = _activePage + 1;
		// Wraps around: from page 2 the next value 3 reaches MAX_PAGE and becomes 0.
		if(nextPage >= MAX_PAGE) {
			nextPage = 0;
		}

		this.Page = nextPage;
	}

	public void OnPageChangeButtonClicked() {
		AudioManager.Play(SoundManager.SE_SWITCH);
		this.NextPage();
	}

	private void changePage(int activePage) {
		// Popups sit on page content, so any page switch closes them first.
		this.popupAllClose();
		// Indexes _pageList up to MAX_PAGE, so the list needs at least three entries.
		for(int i = 0 ; i < MAX_PAGE ; i++) {
			var pageObj = _pageList[i];
			pageObj.SetActive(i == activePage);
		}
	}

	//============================================================
	private void updateButtonState() {
		// The detail button works only while a real card is shown.
		_detailButton.interactable = (_userCardId != UserCard.NullId);
	}

	private void updateExpParam () {
		// No card: dash out every value, draw an empty radar and fall back to the stored level.
		if(_userCardId == UserCard.NullId) {
			_totalValue.SetDispText(EMPTY_VALUE_TEXT);
			_levelNum.SetDispText(EMPTY_VALUE_TEXT);
			_maxLevelNum.text = EMPTY_VALUE_TEXT;
			_expBar.value = 0f;
			_expRestValue.text = EMPTY_VALUE_TEXT;

			_paramRadar.setChartData(null, 2500);
			_paramRadar.SetVerticesDirty();

			foreach(CSDEF.CARD.PARAM param in System.Enum.GetValues(typeof(CSDEF.CARD.PARAM))) {
				if(param == CSDEF.CARD.PARAM.NONE) {
					continue;
				}

				// Parameter values start at 1 after NONE, so value minus 1 gives the plate index;
				// indices past _paramValues are skipped.
				var pi = ((int)param) - 1;
				if(pi >= 0 && pi < _paramValues.Count) {
					_paramValues[pi].SetDispText(EMPTY_VALUE_TEXT);
				}
			}

			_afterLevel = _initLevel;
			_isMaxLevel = false;
		}
		else {
			// Current totals: exp and limit-break counts are summed, and kira holds if either side
			// has it.
			uint nowExp = (uint)(_baseExp + _addExp);
			uint nowLbCnt = _baseLbCnt + _addLbCnt;
			bool kira = _baseIsKira || _addIsKira;

			uint levelMax = CardUtil.GetLevelMax(_cardId, nowLbCnt);
			var expMgr = new LevelExpManager();
			// The manager takes the base exp, the added exp and the level table for the current
			// limit-break count, and yields the level after the addition plus the exp inside that
			// level.
			expMgr.SetLevelExpInfo(_baseExp, _addExp, CardUtil.GetLevelExpList(_cardId, nowLbCnt));
			expMgr.Calculate();
			_afterLevel = expMgr.levelAfter;
			_isMaxLevel = (levelMax <= _afterLevel);

			_levelNum.SetDispNum((int)expMgr.levelAfter);
			_maxLevelNum.text = levelMax.ToString();
			// Green marks a cap raised by limit break.
			_maxLevelNum.color = (nowLbCnt == 0 ? Color.white : Color.green);
			_expRestValue.text = expMgr.expNowToNext.ToString();
			// Share of the current level already earned, clamped to 0..1; for example 30 of 120
			// gives 0.25, and a next value of 0 gives an empty bar.
			_expBar.value = Mathf.Clamp01(
				expMgr.expNext > 0 ? (float)expMgr.expPrevToNow / expMgr.expNext
				: 0f
				);

			Dictionary<CSDEF.CARD.PARAM, uint> dic = CardUtil.GetParamsDic(_cardId, nowExp, nowLbCnt, kira, false);
			uint total = CardUtil.GetParamsTotal(_cardId, nowExp, nowLbCnt, kira, false);

			// Radar values follow the dictionary's enumeration order, while the plates below look
			// each parameter up by key.
			uint[] valueArray = (from val in dic.Values select val).ToArray();

			_paramRadar.setChartData(valueArray, 2500);
			_paramRadar.SetVerticesDirty();

			foreach (CSDEF.CARD.PARAM param in System.Enum.GetValues(typeof(CSDEF.CARD.PARAM))) {
				if(param == CSDEF.CARD.PARAM.NONE) {
					continue;
				}

				var pi = ((int)param) - 1;
				if(pi >= 0 && pi < _paramValues.Count) {
					// Needs an entry in dic for every non-NONE parameter, since the indexer throws
					// on a missing key.
					_paramValues[pi].SetDispNum((int)dic[param]);
				}
			}

			_totalValue.SetDispNum((int)total);
		}
	}

	/// <summary>
	/// Blanks every widget and zeroes all card state; reached when the id is the null id.
	/// </summary>
	private void clearUserCardInfo() {
		_userCardId = 0;
		_cardId = 0;

		_baseExp = 0;
		_addExp = 0;
		_baseLbCnt = 0;
		_addLbCnt = 0;
		_baseIsKira = false;
		_addIsKira = false;

		_baseFixSenseCnt = 0;
		_addFixSenseCnt = 0;

		_initLevel = 0;


		this.updateTitlePlate(CSDEF.CARD.ROLE4.NONE);
		_rarityStar.SetDirectRarity(0, false);
		_playerName.text = string.Empty;

		_cardView.SetCard(_userCardId);
		_posAptGraph.SetAppropriateness(0);
		_gradeNum.SetDispText(EMPTY_VALUE_TEXT);

		foreach(var typeObj in _typePanelList) {
			typeObj.SetActive(false);
		}

		ExtImage.SetSpriteAndEnabled(_epMedal, null);
		_epLevelText.text = string.Format(TextResources.GetText("TXT_PC__00057", false), EMPTY_VALUE_TEXT);
		_eppRestValue.text = EMPTY_VALUE_TEXT;

		// Runs after the exp and limit-break fields are zeroed, so the recompute sees the empty
		// state.
		this.updateExpParam();

		// Bounded by both MAX_PAGE and the inspector list size.
		for(int i = 0 ; i < MAX_PAGE && i < _spSkillList.Count ; i++) {
			var elm = _spSkillList[i];
			elm.rootObj.SetActive(false);
			ExtImage.SetSpriteAndEnabled(elm.skillIcon, null);
			elm.skillName.text = string.Empty;

			elm.locakPanel.SetActive(true);
			elm.lockIcon.SetActive(false);
		}

		_teamSkillRoot.SetActive(false);
		ExtImage.SetSpriteAndEnabled(_teamSkillIcon, null);
		_teamSkillName.text = string.Empty;

		for(int i = 0 ; i < _senseBaseList.Count ; i++) {
			var baseObj = _senseBaseList[i];
			baseObj.SetActive(false);
		}
		// The icon list length also indexes _sensePopupList, so the popup list must be at least as
		// long.
		for(int i = 0 ; i < _senseAddIconList.Count ; i++) {
			ExtImage.SetSpriteAndEnabled(_senseAddIconList[i], null);
			_sensePopupList[i].Clear();
		}

		_senseFixBase.SetActive(false);
		ExtImage.SetSpriteAndEnabled(_senseFixIcon, null);
		// Entry 3 is the fixed-sense popup.
		var fixPopup = _sensePopupList[3];
		fixPopup.Clear();

		_senseFixLockObj.SetActive(true);
		_senseFixNowLbCnt.SetDispText(EMPTY_VALUE_TEXT);
		_senseFixMaxLbCnt.SetDispText(EMPTY_VALUE_TEXT);
		_senseFixNameText.text = string.Empty;

		this.popupAllClose();
	}

	private void updateTitlePlate(CSDEF.CARD.ROLE4 role4) {
		// The role enum value is used directly as the selector index.
		var roleImgIndex = (int)role4;
		_titlePanelImageSelecter.Value = roleImgIndex;
	}

	private void updateUserCardInfo() {
		// The null id takes the clearing path; any other id is looked up in the user's card
		// collection.
		if(_userCardId == UserCard.NullId) {
			this.clearUserCardInfo();
			return;
		}

		var c_WorkCards = Work.User.Cards;
		CardWork cardWork = c_WorkCards[_userCardId];

		_cardId = cardWork.CardId;
		_baseExp = cardWork.Exp;
		_baseLbCnt = cardWork.LbCnt;
		_baseIsKira = cardWork.IsKira;
		_baseFixSenseCnt = cardWork.KnackAddCnt;

		_initLevel = cardWork.Level;

		// Static card data keyed by the master id read from the owned card.
		var masterCard = MasterData.Card[_cardId];
		var posType = masterCard.PosCatId;
		var rarity = masterCard.CardRarityId;
		var name = masterCard.CardFullName;
		var grade = masterCard.CardGrade;
		var cardType = masterCard.CardType;

		// Slot order 1 to 3 matches the _spSkillList rows; master ids pair with the levels saved
		// on the owned card.
		uint[] spsMIds = {
			masterCard.SpSkill1Id,
			masterCard.SpSkill2Id,
			masterCard.SpSkill3Id
		};
		uint[] spsLvs = {
			cardWork.SpSkill1Lv,
			cardWork.SpSkill2Lv,
			cardWork.SpSkill3Lv
		};
		uint teamSkillMId = masterCard.TeamSkillId;

		var epNow = cardWork.Epp;
		ulong epLvExpPrev = 0;
		ulong epLvExpNext = 0;
		// The out values bound the current EP level and feed the remaining-EP label below.
		var epLevel = CardUtil.GetEpLevel(epNow, rarity, out epLvExpPrev, out epLvExpNext);

		var rarityData = MasterData.CardRarity[rarity];
		// Number of added-sense slots this rarity opens; slots at or beyond it stay hidden.
		var knackMax = (int)rarityData.MaxKnackNum;
		const int SENSE_MAX = 5;
		// Base plus pending count, capped at SENSE_MAX: a base of 4 with 3 added shows 5.
		var senseFixCnt = Mathf.Clamp((int)(_baseFixSenseCnt + _addFixSenseCnt), 0, SENSE_MAX);
		// Slot 0 holds the card's own sense for the fixed row; slots 1 to 3 receive learned sense
		// ids, with 0 meaning empty.
		uint[] senseIds = { masterCard.KnackId, 0, 0, 0 };
		// 感性リミは、senseFixCntがMAXよりも小さい場合はいつでも開けられるので
		// 無条件で開放できる状態にする
		var senseFixLock = (masterCard.KnackId != 0 && senseFixCnt < SENSE_MAX);

		var knackIds = cardWork.GetKnackIds();
		// At most three learned senses are copied; extra ids are ignored and missing ones stay 0.
		for(var i = 0 ; i < 3 && i < knackIds.Count ; i++) {
			var senseAddIndex = 1 + i;
			senseIds[senseAddIndex] = knackIds[i];
		}

		this.updateTitlePlate(posType);
		_rarityStar.SetDirectRarity(rarity, cardWork.IsKira);
		_playerName.text = name;

		_cardView.SetCard(_userCardId);
		_posAptGraph.SetAppropriateness(_cardId);
		_gradeNum.SetDispNum((int)grade);

		// Only the panel whose object name exactly equals Type_ plus the lowercased type name is
		// shown; all others are hidden.
		var onTypeObjName = "Type_" + cardType.ToString().ToLower();
		foreach(var typeObj in _typePanelList) {
			typeObj.SetActive(typeObj.name.CompareTo(onTypeObjName) == 0);
		}
		// The sprite is applied in the callback, whenever the loader delivers it.
		TextureLoader.EpMedalAgent.ExecSprite(spr => {
			ExtImage.SetSpriteAndEnabled(_epMedal, spr);
		}, epLevel);
		_epLevelText.text = string.Format(TextResources.GetText("TXT_PC__00057", false), epLevel);
		// Remaining EP is next minus prev, clamped to 0..next: 500 and 200 give 300.
		var restEp = Mathf.Clamp((int)(epLvExpNext - epLvExpPrev), 0, (int)epLvExpNext);
		_eppRestValue.text = restEp.ToString();

		// Needs _cardId and the base values read above, so it runs after them.
		this.updateExpParam();

		for(int i = 0 ; i < MAX_PAGE && i < _spSkillList.Count ; i++) {
			var spsMId = spsMIds[i];
			var spsLv = spsLvs[i];

			string spsName = string.Empty;
			// An id of 0 leaves the row hidden and empty; otherwise a level of 0 shows it locked
			// with the lock icon.
			bool spsLocked = true;
			bool spsLockIconOn = false;
			CSDEF.SPSKILL.RANK spsRank = CSDEF.SPSKILL.RANK.NONE;
			if(spsMId != 0) {
				var spsMaster = MasterData.CardSpSkill[spsMId];
				spsName = ExMasterCardSpSkill.GetSpSkillName(spsMaster, spsLv);
				spsLocked = (spsLv == 0);
				spsLockIconOn = spsLocked;
				spsRank = spsMaster.SpSkillRank;
			}

			// elm is declared inside the loop, so each callback captures its own row.
			var elm = _spSkillList[i];
			elm.rootObj.SetActive(spsMId != 0);

			TextureLoader.SkillRankIconAgent.ExecSprite(spr => {
				ExtImage.SetSpriteAndEnabled(elm.skillIcon, spr);
			}, spsRank);
			elm.skillName.text = spsName;

			elm.locakPanel.SetActive(spsLocked);
			elm.lockIcon.SetActive(spsLockIconOn);
		}

		CSDEF.TEAMSKILL.RANK teamSkillRank = CSDEF.TEAMSKILL.RANK.NONE;
		string teamSkillName = string.Empty;
		// The team skill row is shown only when the master card names one.
		if(teamSkillMId != 0) {
			var teamSkillMaster = MasterData.CardTeamSkill[teamSkillMId];
			teamSkillRank = teamSkillMaster.Rank;
			teamSkillName = teamSkillMaster.TeamSkillName;
		}

		_teamSkillRoot.SetActive(teamSkillMId != 0);
		TextureLoader.SkillRankIconAgent.ExecSprite(spr => {
			ExtImage.SetSpriteAndEnabled(_teamSkillIcon, spr);
		}, teamSkillRank);
		_teamSkillName.text = teamSkillName;

		for (int i = 0 ; i < _senseAddIconList.Count ; i++) {
			// Each base starts hidden and is shown from the icon callback only if its index is
			// below the rarity's slot count.
			var baseGo = _senseBaseList[i];
			baseGo.SetActive(false);

			var enableBase = (i < knackMax);

			var senseAddIndex = 1 + i;
			// Slot i reads senseIds[i + 1], so at most three icons can be served.
			var senseMasterId = senseIds[senseAddIndex];

			var secameIcon = _senseAddIconList[i];
			var secamePopup = _sensePopupList[i];

			string sencameName = string.Empty;
			string sencameDesc = string.Empty;
			CSDEF.SPSKILL.RANK rank = CSDEF.SPSKILL.RANK.NONE;

			if(senseMasterId != 0) {
				var knackInfo = MasterData.CardKnack[senseMasterId];
				sencameName = knackInfo.CardKnackName;
				sencameDesc = knackInfo.GetKnackDesc();
				rank = (CSDEF.SPSKILL.RANK)knackInfo.CardKnackRank;
			}

			TextureLoader.SenseIconAgent.ExecSprite(spr => {
				baseGo.SetActive(enableBase);
				ExtImage.SetSpriteAndEnabled(secameIcon, spr);
			}, senseMasterId, 
			CSDEF.KNACK.SIZE.SMALL, false
			);

			// The popup keeps the id even when it is 0, which stops an empty slot from opening.
			secamePopup.id = senseMasterId;
			secamePopup.name.text = sencameName;
			secamePopup.explain.text = sencameDesc;
			TextureLoader.SkillRankIconAgent.ExecSprite(spr => {
				ExtImage.SetSpriteAndEnabled(secamePopup.rankIcon, spr);
			}, rank);
		}

		// 感性リミ
		_senseFixBase.SetActive(false);

		var senseMIdForFix = senseIds[0];
		var popupForFix = _sensePopupList[3];

		string sencameNameForFixed = string.Empty;
		string sencameDescForFixed = string.Empty;
		CSDEF.SPSKILL.RANK rankForFixed = CSDEF.SPSKILL.RANK.NONE;
		if(senseMIdForFix != 0) {
			var knackInfoForFixed = MasterData.CardKnack[senseMIdForFix];
			sencameNameForFixed = knackInfoForFixed.CardKnackName;
			sencameDescForFixed = knackInfoForFixed.GetKnackDesc();
			rankForFixed = (CSDEF.SPSKILL.RANK)knackInfoForFixed.CardKnackRank;
		}

		// Unlike the added slots, the fixed base is shown whenever this callback runs, even for id
		// 0.
		TextureLoader.SenseIconAgent.ExecSprite(spr => {
			_senseFixBase.SetActive(true);
			ExtImage.SetSpriteAndEnabled(_senseFixIcon, spr);
		}, senseMIdForFix, 
		CSDEF.KNACK.SIZE.SMALL, false
		);

		TextureLoader.SkillRankIconAgent.ExecSprite(spr => {
			ExtImage.SetSpriteAndEnabled(popupForFix.rankIcon, spr);
		}, rankForFixed);

		popupForFix.id = senseMIdForFix;
		popupForFix.name.text = sencameNameForFixed;
		popupForFix.explain.text = sencameDescForFixed;

		_senseFixNameText.text = sencameNameForFixed;
		_senseFixLockObj.SetActive(senseFixLock);
		// Shows the capped count against the constant cap of 5.
		_senseFixNowLbCnt.SetDispNum(senseFixCnt);
		_senseFixMaxLbCnt.SetDispNum(SENSE_MAX);

		// Reloaded data changes popup contents, so any open popup is closed.
		this.popupAllClose();
	}

	//============================================================
	public void OnSenseIcon1Clicked(BaseEventData bed) {
		this.onSenseIconClicked(0);
	}
	public void OnSenseIcon2Clicked(BaseEventData bed) {
		this.onSenseIconClicked(1);
	}
	public void OnSenseIcon3Clicked(BaseEventData bed) {
		this.onSenseIconClicked(2);
	}
	public void OnSenseIcon4Clicked(BaseEventData bed) {
		this.onSenseIconClicked(3);
	}
	private void onSenseIconClicked(int senseIndex) {
		string seId = null;

		// Clicking the open icon again toggles it shut (-1); any other icon becomes the new
		// target.
		var newSensePopupIndex = (_activeSensePopup != senseIndex) ? senseIndex : -1;

		// The previous popup closes in both cases.
		if(_activeSensePopup >= 0) {
			var last = _sensePopupList[_activeSensePopup];
			last.SetActive(false);
			_activeSensePopup = -1;
		}

		if(newSensePopupIndex >= 0) {
			var now = _sensePopupList[newSensePopupIndex];
			// Empty slots stay closed and play no sound. With popup 1 open, clicking 1 closes it
			// silently; clicking 2 closes 1 and opens 2 with the open sound.
			if(now.id != 0) {
				now.SetActive(true);
				_activeSensePopup = newSensePopupIndex;
				seId = SoundManager.SE_WINDOW_OPEN;
			}
		}

		if(false == string.IsNullOrEmpty(seId)) {
			AudioManager.Play(seId);
		}
	}

	private void popupAllClose() {
		// Resetting the index lets the next click on any icon open its popup.
		foreach(var popup in _sensePopupList) {
			popup.SetActive(false);
		}
		_activeSensePopup = -1;
	}
}
