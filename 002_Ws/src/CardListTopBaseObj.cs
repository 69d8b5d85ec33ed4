/*
 * Runs a card-list screen whose body switches between several modes: browsing owned cards,
 * choosing material cards or items for training, upgrading special skills, limit break with an
 * animated sequence and a follow-up sense choice, selling, rare-point max-level-up, and picking a
 * card for another screen. Every transition goes through updateMode, which sets _mode and the base
 * card and rebuilds header, body and footer. In card modes it also rebuilds the filtered, sorted
 * view with createViewCardsDic and then updateViewCards. Server actions are coroutines guarded by
 * _coroutineBusy: a confirm dialog, a web API request, a result display, then cache cleanup and a
 * UI refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Constants;
using Ws;
using Ws.WorkData.Common;

/// <summary>
/// Item, skill, sense and popup objects call back through these explicit interface implementations.
/// Items created here get this gameObject as their notify target. Ws.IBackKeyMessage routes the
/// device back key to OnBackButtonClicked unless a coroutine is running.
/// </summary>
public class CardListTopBaseObj : MonoBehaviour, CardListItemObj.IEventNotify, ItemListItemObj.IEventNotify, SkillListItemObj.IEventNotify, SenseListItemObj.IEventNotify, SenseInfoPlate.IEventNotify, SenseConfirmPopup.IEventNotyfy,
	Ws.IBackKeyMessage
{
	//
	// 定数.
	//
	private const uint FIRST_EXPLAIN_ID_CARDVIEW = 8; // Info_Step_8.
	/// <summary>
	/// Explanation ids for dispFirstExplain, one per mode. Modes with no entry leave explainId at
	/// 0, so no explanation is shown for them.
	/// </summary>
	private const uint FIRST_EXPLAIN_ID_LIMITBREAK = 9; // Info_Step_9.
	private const uint FIRST_EXPLAIN_ID_TRAINIG = 10; // Info_Step_10.
	private const uint FIRST_EXPLAIN_ID_SKILLUP = 11; // Info_Step_11.
	private const uint FIRST_EXPLAIN_ID_SELL = 17; // Info_Step_17.
	private const uint FIRST_EXPLAIN_ID_MAXLVUP = 24; // Info_Step_24.
	/// <summary>
	/// Help page ids turned into URLs by Constants.Menu.Common.GetDetailHelpUrl in the two help
	/// button handlers.
	/// </summary>
	private const uint HELP_ID_FUSION = 32; // WEBVIEW画面(合成ヘルプ)
	private const uint HELP_ID_LIMIT_BREAK = 158; // 限界突破
	/// <summary>
	/// Applied by initializeSortFilterSettings to any sort page whose stored sort type is still
	/// NONE.
	/// </summary>
	private const Card.SORT DEFAULT_SORT_TYPE = Card.SORT.RARITY;
	/// <summary>
	/// Prefixed to each campaign name by getCampaignMessage, so every campaign line in a dialog
	/// starts indented.
	/// </summary>
	private const string CAMPAIGN_BULLET = "    ";
	/// <summary>
	/// Confirm dialogs are 500 high plus this amount per line of appended text. For example, 3
	/// lines of alerts and campaigns gives 500 + 3 * 35 = 605.
	/// </summary>
	private const int DIALOG_APPEND_LINE_HEIGHT = 35;
	/// <summary>
	/// updateHeader uses this as a negated offsetMax.y for the body rectangle in browsing-style
	/// modes. Training uses 500 and sense selection uses 542, both written inline.
	/// </summary>
	private const int BODY_TOP_NORMAL = 330;
	/// <summary>
	/// Body top offset for the limit break, sell and max-level-up selection modes, where the taller
	/// select info plate is shown.
	/// </summary>
	private const int BODY_TOP_SELECTER = 415;


	//
	// シリアライズフィールド.
	//
	[SerializeField] private CanvasGroup _rootCanvasGroup;

	// ヘッダー.
	[SerializeField] private CardInfoPlate _cardInfo;		// カード情報プレート.
	/// <summary>
	/// Receives the selection count, cost and wallet totals from updateSelectInfoPlate. Its
	/// IsFullSelect, IsCoinShortage and IsCoinCounterStop results drive card masking and footer
	/// button state.
	/// </summary>
	[SerializeField] private SelectInfoPlate _selectInfo;	// 選択情報プレート.
	/// <summary>
	/// Holds the senses picked after a limit break by slot index and uniqueNo. It is visible only
	/// in LimitBreakSenseSelect, and its IsSenseFull caps further picks.
	/// </summary>
	[SerializeField] private SenseInfoPlate _senseInfo;		// センス情報プレート.
	/// <summary>
	/// getActiveTabTrainingMode reads the names of these toggles. A toggle named "ToggleItem"
	/// selects the item tab; any other active toggle selects the card tab.
	/// </summary>
	[SerializeField] private ToggleGroup _tabPlateInfo;		// 1以上選択可能なトレーニング素材切り替えプレート.

	// ボディ.
	[SerializeField] private RectTransform _bodyRect;		// ボディ矩形.
	/// <summary>
	/// Active from Awake until OnAppearSceneEnd, covering the body while the screen's appear
	/// sequence runs.
	/// </summary>
	[SerializeField] private GameObject _bodyMaskPanel;		// ボディ用マスクパネル.
	/// <summary>
	/// The scroll view for the card grid. updateViewCards asks CardViewAreaAdjuster to correct it
	/// whenever the number of visible cards changes.
	/// </summary>
	[SerializeField] private ScrollRectEx _cardViewArea;	// カード一覧表示ビュー.
	/// <summary>
	/// Carries the GridLayoutGroup that updateCursorSelectCard reads to place the cursor. Child
	/// order here equals the current sort order.
	/// </summary>
	[SerializeField] private RectTransform _cardViewContent;// カード一覧表示ビューコンテンツ.
	/// <summary>
	/// Positioned over a card only in CardViewSelect. It shows the training, skill and limit break
	/// buttons that updateCursorSelectCard enables.
	/// </summary>
	[SerializeField] private CardListCursorObj _cardViewCursor;// カーソルオブジェクト
	/// <summary>
	/// Instantiated once per locally cached card in setupCardItems. Each instance stays alive until
	/// deleteTargetCard destroys it.
	/// </summary>
	[SerializeField] private GameObject _cardViewItemPrefab;// カードアイテムプレハブ
	/// <summary>
	/// The template objects are deactivated in Start so that they do not occupy a grid cell.
	/// </summary>
	[SerializeField] private GameObject _cardViewTemplate;	// カードアイテムリストで使用されるテンプレート(プレハブ)
	[SerializeField] private CardListHaveNumObj _cardViewHaveNumObj;// カード所持数
	/// <summary>
	/// The training item scroll area. It is shown as body page 1, only in TrainerItemSelect.
	/// </summary>
	[SerializeField] private ScrollRectEx _itemSelectArea;	// トレーニングアイテム選択表示ビュー.
	[SerializeField] private RectTransform _itemSelectAreaContent;// トレーニングアイテム選択コンテンツ.
	/// <summary>
	/// Item rows are created lazily, one per owned card experience item, the first time
	/// initTrainingMode runs.
	/// </summary>
	[SerializeField] private GameObject _itemSelectItemPrefab;// トレーニングアイテムプレハブ
	[SerializeField] private GameObject _itemSelectTemplate;// トレーニングアイテムリストで使用されるテンプレート(プレハブ)
	/// <summary>
	/// Body page 2. It holds the three rows that initSkillUpMode creates once and then reuses.
	/// </summary>
	[SerializeField] private GameObject _skillSelectArea;	// スキル強化選択表示エリア.
	[SerializeField] private RectTransform _skillListContent;// スキルリストコンテンツ.
	[SerializeField] private GameObject _skillListItemPrefab;// スキルアイテムプレハブ
	[SerializeField] private GameObject _skillListTemplate;	// スキルアイテムリストで使用されるテンプレート(プレハブ)
	/// <summary>
	/// Body page 3. setupSenseSelectList rebuilds it every time LimitBreakSenseSelect is entered.
	/// </summary>
	[SerializeField] private GameObject _senseSelectArea;	// センスセット選択表示エリア
	[SerializeField] private RectTransform _senseListContent;// センスリストコンテンツ
	[SerializeField] private GameObject _senseListItemPrefab;// センスリストアイテムプレハブ
	/// <summary>
	/// Used only for the base card's fixed sense. It is always the last row, preceded by a single
	/// headline from _senseListFixHeadlinePrefab.
	/// </summary>
	[SerializeField] private GameObject _senseListFixItemPrefab;// センスリスト固定アイテムプレハブ
	[SerializeField] private GameObject _senseListFixHeadlinePrefab;// センスリスト固定アイテム見出しプレハブ
	[SerializeField] private GameObject _senseListTemplate;	// センスリストアイテムリストで使用されるテンプレート(プレハブ)

	// フッター.
	[SerializeField] private Image _footerBasePlateImage;	// フッター用プレートイメージ.
  /// <summary>
  /// Footer groups 0 to 7 are switched by index in updateFooter. This group is index 0, shown in
  /// CardViewSelect.
  /// </summary>
  [SerializeField] private GameObject _pageTopViewGroup;           // トップビューUI
  /// <summary>
  /// Set to value 1 when the user owns at least 50000 rare points, otherwise 0. This is done in
  /// updateFooterTopViewButtons.
  /// </summary>
  [SerializeField] private ImageSelecter _pageTopMaxLevelUpButtonImageSelecter;// トップビューのコイン限界突破ボタン
  /// <summary>
  /// Shows how many 50000 rare point steps the user owns. It is empty at zero and capped at "99+".
  /// </summary>
  [SerializeField] private PreferredBadge _pageTopMaxLevelUpBadge;   // トップビューのコイン限界突破ボタンのバッジ
  [SerializeField] private GameObject _pageTrainerSelectGroup;	// トレーナー選択UI.
	/// <summary>
	/// Enabled only when the selection yields experience and coins are not short. See
	/// updateFooterTrainingButtons.
	/// </summary>
	[SerializeField] private Button _execTrainserSelectButton;// 決定ボタン(トレーニング)
	[SerializeField] private GameObject _errorTextTraining;// エラーテキスト(コイン不足)
	[SerializeField] private GameObject _pageSkillUpSelectGroup;	// スキル強化対象選択UI.
	[SerializeField] private GameObject _pageSellCardSelectGroup;		// 売却対象選択UI.
	/// <summary>
	/// Enabled while at least one card is selected for sale.
	/// </summary>
	[SerializeField] private Button _execSellButton;		// 決定ボタン(売却)
	[SerializeField] private GameObject _pageLimitBreakCardSelectGroup;	// 限界突破対象選択.
	/// <summary>
	/// Enabled when a material card is selected and the limit break cost does not exceed the user's
	/// coins.
	/// </summary>
	[SerializeField] private Button _execLimitBreakButton;	// 決定ボタン(限界突破)
	[SerializeField] private GameObject _errorTextFusion; // エラーテキスト(融合コイン不足)
	[SerializeField] private GameObject _pageExternalCardSelectGroup;	// 外部カード選択.
	[SerializeField] private GameObject _pageMaxLevelUpCardSelectGroup;	// MAX LVup対象選択.
	/// <summary>
	/// Enabled when a card is selected and at least 50000 rare points are owned.
	/// </summary>
	[SerializeField] private Button _execMaxLevelUpButton;	// 決定ボタン(MAX LVup)
	[SerializeField] private GameObject _errorTextMaxLevelUp;// エラーテキスト(覚醒枚数不足)
	[SerializeField] private GameObject _pageLimitBreakSenseSelectGroup;	// 限界突破後センス選択.
	/// <summary>
	/// The sense decision button. updateFooterSenseSelectButtons enables it when the plate is full
	/// or every non-fixed sense is picked.
	/// </summary>
	[SerializeField] private Button _execDecideSenseSelectButton;	// 決定ボタン(限界突破後センス選択)
	[SerializeField] private Button _clearSenseSelectButton;	// クリアボタン(限界突破後センス選択)

	// ソートフィルタ(フッター).
	[SerializeField] private GameObject _sortGroup;			// ソートグループ親オブジェクト
	[SerializeField] private Text _textFilter;				// フィルタ設定変更ボタン テキスト
	/// <summary>
	/// The toggle is kept equal to !sortReverse, so isOn means the non-reversed order.
	/// </summary>
	[SerializeField] private Toggle _sortDirToggle;			// ソート向き変更ボタン

	// センスセット選択用確認ポップアップ
	[SerializeField] private SenseConfirmPopup _senseConfirmPopupRoot;	// ポップアップ本体
	/// <summary>
	/// senseConfirmPopupProc empties this container and fills it with copies of the chosen sense
	/// rows each time the popup opens.
	/// </summary>
	[SerializeField] private RectTransform _senseConfirmContent;	// センスリスト親


	//
	// 内部クラス.
	//
	/////////////////////////////////////////////////////////
	///<summary>アイテム付加情報</summary>
	private class ItemElm
	{
		/// <summary>
		/// The card's list view. It lives in _itemElmDic, keyed by user card id, from
		/// setupCardItems until deleteTargetCard removes it.
		/// </summary>
		public CardListItemObj itemObj { get; set; }// アイテムオブジェクト
	}


	/////////////////////////////////////////////////////////
	///<summary>表示付加情報</summary>
	private class ViewElm
	{
		/// <summary>
		/// Set to -1 when the entry is built and given its sorted position by updateViewCards.
		/// searchGridIndex and cursor placement read it.
		/// </summary>
		public int index { get; set; }		// 表示順次(ローカルカードリストで変更される場合があるため注意)
		/// <summary>
		/// True only in sell, training-card and limit-break-card modes, for cards whose local data
		/// reports they are not disposable.
		/// </summary>
		public bool isLock { get; set; }		// ロック状態
		/// <summary>
		/// Copied from LocalCard.IsLimitBreakable and shown as an exclamation mark on the card
		/// view.
		/// </summary>
		public bool isExclamation { get; set; }	// エクスクラメーション状態
		/// <summary>
		/// Recomputed by setMaskNonSelectViewCards: a selected card is never masked, and an
		/// unselected one is masked when locked or when the whole list is masked.
		/// </summary>
		public bool isMask { get; set; }		// マスク状態
		/// <summary>
		/// Mirrors membership in _selectUserCardIds. It is set by setSelectUserCard and cleared by
		/// the clear methods.
		/// </summary>
		public bool isSelect { get; set; }		// 選択状態
		/// <summary>
		/// The check mark follows _isSelectAndCheckMode when a card is selected, so only the
		/// training-card and sell modes show it.
		/// </summary>
		public bool isCheck { get; set; }		// チェック(売却確認状態)
	}


	/////////////////////////////////////////////////////////
	/// <summary>トレーニング用アイテム付加情報</summary>
	private class TrainingItemElm
	{
		/// <summary>
		/// Duplicates the dictionary key in _selectTrainingItemDic. The request arrays are built
		/// from itemObj.ItemId instead.
		/// </summary>
		public uint itemId { get; set; }							// アイテムID
		public ItemListItemObj itemObj { get; set; }				// アイテムオブジェクト
	}


	/////////////////////////////////////////////////////////
	/// <summary>(LimitBreak用)センス候補抽出時の作業用クラス</summary>
	private class KnackLotteryElm
	{
		/// <summary>
		/// Lottery entry for the sense roulette. id and rank come from master data.
		/// </summary>
		public uint id { get; set; }		// センスID
		public uint rank { get; set; }		// センスランクID
		/// <summary>
		/// The draw weight. Setting it to 0 removes the entry from any later lotteryKnack call that
		/// re-enumerates the candidates.
		/// </summary>
		public uint prob { get; set; }		// 抽出確率
	}


	/////////////////////////////////////////////////////////
	///<summary>限界突破後センスキャッシュデータ</summary>
	private class SenseElm
	{
		/// <summary>
		/// Numbered from 1 in setupSenseSelectList, so the same sense id coming from the base and
		/// from the trainer stays distinguishable.
		/// </summary>
		public uint uniqueNo { get; set; }// センスオブジェクトを一意に識別する通番
		public uint senseId { get; set; }// センスID
		/// <summary>
		/// Category decides the display order: New first, then Base, then Trainer.
		/// </summary>
		public SenseListItemObj.Category cate { get; set; }// センス区分
		public SenseListItemObj item { get; set; }// オブジェクト
		/// <summary>
		/// Marks the base card's own sense, which is appended last. It is excluded from the
		/// selected count and from the ids sent to the server.
		/// </summary>
		public bool fixSense { get; set; }// 固定センスであるか
	}


	/////////////////////////////////////////////////////////
	///<summary>ボディ表示の進行状態/summary>
	private enum Mode
	{
		/// <summary>
		/// updateMode passes _mode != None to setInternalEnable, so this mode alone leaves the root
		/// canvas non-interactive.
		/// </summary>
		None,						// なし
		/// <summary>
		/// The only mode that shows the card cursor. It is also the target of back and cancel from
		/// the selection modes.
		/// </summary>
		CardViewSelect,				// カード一覧表示.
		/// <summary>
		/// Shares the footer and header with TrainerItemSelect. Switching between the two keeps the
		/// current selections.
		/// </summary>
		TrainerCardSelect,			// トレーナーカードモードへ移行(経験値加算対象選択.
		TrainerItemSelect,			// トレーナーアイテムモードへ移行(経験値加算対象選択.
		SkillUpSelect,				// スキル強化(強化対象選択.
		LimitBreakCardSelect,		// 限界突破(限界突破対象選択.
		/// <summary>
		/// Entered after limit break playback, or at Setup when the server still holds an unsettled
		/// limit break result.
		/// </summary>
		LimitBreakSenseSelect,		// 限界突破(センスセット選択.
		SellCardSelect,				// 売却対象選択.
		/// <summary>
		/// Entered when another screen reserved a card pick through CardListCommon. The decide
		/// button hands the choice back and navigates back.
		/// </summary>
		ExternalCardSelect,			// 外部からカードが指定された(ソート条件は最上位を使う
		/// <summary>
		/// Costs a flat 50000 rare points. Cards whose LbCnt has reached 10 are filtered out of
		/// this list.
		/// </summary>
		MaxLevelUpCardSelect,		// レアPT交換でMAXLVUP(対象選択)
	}


	/////////////////////////////////////////////////////////
	///<summary>ソートフィルタページ/summary>
	private enum SortPage
	{
		/// <summary>
		/// Passing None to getSortFilterParam or setSortFilterParam means the current _sortPage.
		/// </summary>
		None = -1,
		/// <summary>
		/// Index 0. This is the only page read from and written to LocalSaveData.
		/// </summary>
		Top,						// 一覧表示画面で適用するソートフィルタ条件ページ
		/// <summary>
		/// Index 1, held in memory only. changeSortFilterPage refills it from Top whenever the
		/// screen leaves the Top page.
		/// </summary>
		Sub,							// カード選択モードで適用するソートフィルタ条件ページ
	}


	/////////////////////////////////////////////////////////
	///<summary>限界突破演出用ページ/summary>
	private enum LB_SCENE
	{
		/// <summary>
		/// Set by onLimitBreakLwfEvent as the playback advances. OnLimitBreakSkipTouched uses it to
		/// choose where a skip jumps.
		/// </summary>
		None,						// なし
		Start,						// 序盤
		LimitBreak,					// 限界突破数表示演出
		UnlockBonus,				// ボーナスセンスアンロック
		Roulette,					// センスルーレット
		SenseDisp,					// 確定センス表示演出
		/// <summary>
		/// The Pt variants are the rare point max-level-up version of the opening and count scenes.
		/// </summary>
		StartPt,					// 序盤
		LimitBreakPt,				// 限界突破数表示演出
	}


	//
	// プロパティ.
	//
	/////////////////////////////////////////////////////////
	///<summary>現在モードの変更(setterはprivateです)</summary>
	private Mode _mode { get; set; } = Mode.None;


	/////////////////////////////////////////////////////////
	///<summary>初期モードが外部カード選択モード(プロパティ)</summary>
	public bool IsExternalCardSelect { get { return _mode == Mode.ExternalCardSelect; } }


	/////////////////////////////////////////////////////////
	///<summary>指定ページのソートフィルタ条件を取得</summary>
	private SortFilterPopup.SortFilterParam getSortFilterParam(SortPage page = SortPage.None)
	{
		// An explicit page wins over _sortPage. Any index outside 0..1 falls back to 0, the Top
		// page.
		int idx = (int)((page != SortPage.None) ? page : _sortPage);
		if (idx < 0 || idx >= MAX_SORT_PAGE)
		{
			idx = 0;
		}
		// The Top page is reloaded from local save data on every read and replaces the cached
		// entry. Callers therefore get what setSortFilterParam last saved.
		if (idx == 0)
		{
			// トップページはLocalSaveDataからの読み込みを行う.
			_sortParamAry[idx] =  Ws.LocalSaveData.LoadCardListSortFilterParam();
		}
		// The object is returned without copying, so a caller that edits it and then calls
		// setSortFilterParam writes those edits back.
		return _sortParamAry[idx];
	}


	/////////////////////////////////////////////////////////
	///<summary>指定ページのソートフィルタ条件を設定</summary>
	private void setSortFilterParam(SortFilterPopup.SortFilterParam sfp, SortPage page = SortPage.None)
	{
		// Resolves the page the same way getSortFilterParam does, with None meaning the current
		// page.
		int idx = (int)((page != SortPage.None) ? page : _sortPage);
		if (idx < 0 || idx >= MAX_SORT_PAGE)
		{
			idx = 0;
		}
		_sortParamAry[idx] = sfp;
		// Only the Top page is persisted. The Sub page exists only for this instance's lifetime.
		if (idx == 0)
		{
			// 設定はトップページ状態のみを保存する.
			Ws.LocalSaveData.SaveCardListSortFilterParam(_sortParamAry[idx]);
		}
	}


	//
	// Unity コールバック.
	//
	/////////////////////////////////////////////////////////
	// 初期化(アクティブ化される前に呼ばれる)
  private void Awake()
	{
    // The LWF mask stays hidden until limitBreakProductionProc shows it for playback. The body
    // mask blocks taps until OnAppearSceneEnd.
    _lwfMask.gameObject.SetActive(false);
		_bodyMaskPanel.SetActive(true);
	}


	/////////////////////////////////////////////////////////
	// 初期化(初回Update動作前に呼ばれる)
	void Start()
	{
		// Templates are turned off so that they do not appear in the lists that their content
		// containers lay out.
		_cardViewTemplate.SetActive(false);
		_itemSelectTemplate.SetActive(false);
		_skillListTemplate.SetActive(false);
		_senseListTemplate.SetActive(false);
		_bodyMaskPanel.SetActive(true);
		// The sense confirm popup starts closed. senseConfirmPopupProc opens it, and OnNotifyEvent
		// closes it.
		_senseConfirmPopupRoot.gameObject.SetActive(false);
	}


	/////////////////////////////////////////////////////////
	// 破棄
	void OnDestroy()
	{
		// この画面のいかなる状態でも高速回転インジケータをリセットする.
		resetSpinner();
	}


	//
	// 共通メソッド.
	//
	/////////////////////////////////////////////////////////
	///<summary>退出時処理を行うプロセス.</summary>
	public IEnumerator OnDisappearProc()
	{
		// この画面が登場時にしか登録しないボイスをアンロードする.
		yield return releaseVoiceProc();
	}


	/////////////////////////////////////////////////////////
	///<summary>ボイス設定プロセス.</summary>
	private IEnumerator setupVoiceProc()
	{
		// Voice data is set up at most once per load. _setupVoice stays true until
		// releaseVoiceProc runs, so repeated calls only return.
		if (_setupVoice)
		{
			yield break;
		}

		// The bundle is unloaded right after its XML has been handed to the audio manager, so it
		// is not kept resident.
		AssetBundles.AssetBundleLoadAssetOperation assetLoad = Ws.AsBundleManager.LoadAssetAsync("ws/sound/ws_sound_cardlist", "VOICE.xml", typeof(TextAsset));
		yield return assetLoad;

		TextAsset xml = assetLoad.GetAsset<TextAsset>();
		if (xml != null)
		{
			// The label XML is read from the bundle bytes. The coroutine waits for load status
			// FINISH before the using block disposes the stream.
			using (var ms = new System.IO.MemoryStream(xml.bytes))
			{
				USnd.AudioManager.LoadLabelXml(17485920, ms);
				yield return new WaitWhile(()=>{return USnd.AudioManager.GetLoadXmlStatus() != USnd.AudioDefine.LOAD_XML_STATUS.FINISH;});
			}
			// The flag is set only when the XML asset was found. If it is missing, the next call
			// tries again.
			_setupVoice = true;
		}
		Ws.AsBundleManager.UnloadAssetBundle("ws/sound/ws_sound_cardlist");

		// The per-language voice files for _voiceLabels are loaded through _mountVoice with the
		// user's voice language option. This runs whether or not the XML was found.
		uint lang = Ws.WorkData.Work.User.Option.LanguageVoiceId;
		yield return _mountVoice.LoadVoice(lang, _voiceLabels);
	}



	/////////////////////////////////////////////////////////
	///<summary>ボイス削除プロセス.</summary>
	private IEnumerator releaseVoiceProc()
	{
		// Nothing to release when setup never completed.
		if (!_setupVoice)
		{
			yield break;
		}

		// Labels are removed first, then the audio data under the same load id, waiting for FINISH
		// after each. Only then is the mounted voice unloaded.
		USnd.AudioManager.RemoveLabelLoadId(17485920);
		yield return new WaitWhile(()=>{return USnd.AudioManager.GetLoadXmlStatus() != USnd.AudioDefine.LOAD_XML_STATUS.FINISH;});
		USnd.AudioManager.UnloadAudioDataLoadId(17485920);
		yield return new WaitWhile(()=>{return USnd.AudioManager.GetLoadXmlStatus() != USnd.AudioDefine.LOAD_XML_STATUS.FINISH;});

		_mountVoice.UnloadVoice();

		_setupVoice = false;
	}


	/////////////////////////////////////////////////////////
	///<summary>カードアイテムリストで表示しているすべてのアイテムの選択を解除します.</summary>
	private void clearSelectUserCardAll()
	{
		// All 20 slots are scanned, not just _selectUserCardIdNum of them, because cleared slots
		// leave holes. Mask flags are left alone; the next updateViewCards recomputes them.
		for (int i = 0; i < _selectUserCardIds.Length; i++)
		{
			ulong userCardId = _selectUserCardIds[i];
			if (userCardId != 0)
			{
				ViewElm viewElm;
				if (_viewElmDic.TryGetValue(userCardId, out viewElm))
				{
					viewElm.isSelect = false;
					viewElm.isCheck = false;
				}
				ItemElm itemElm;
				if (_itemElmDic.TryGetValue(userCardId, out itemElm))
				{
					// The view object is updated directly as well as its cache entry, so the frame
					// disappears without waiting for a full view rebuild.
					itemElm.itemObj.ActiveFrame = false;
					itemElm.itemObj.ActiveCheck = false;
				}
				_selectUserCardIds[i] = 0;
			}
		}
		_selectUserCardIdNum = 0;
	}


	/////////////////////////////////////////////////////////
	///<summary>アイテムリストで表示しているすべてのアイテムの選択を解除します.</summary>
	private void clearSelectItemAll()
	{
		// Every cached training item is reset to zero picks and its plus button is re-enabled,
		// then items with nothing to offer are hidden.
		foreach (KeyValuePair<uint, TrainingItemElm> kv in _selectTrainingItemDic)
		{
			ItemListItemObj itemObj = kv.Value.itemObj;
			itemObj.Reset();
			itemObj.DisablePlus = false;
		}
		updateTrainingItemPlate();
	}


	/////////////////////////////////////////////////////////
	///<summary>アイテムリストで表示しているすべての追加ボタン有効状態を設定.</summary>
	private void setEnablePlusSelectItemAll(bool enable)
	{
		// checkSelectableState calls this to block adding more items once the card would reach max
		// level or coins run short.
		foreach (KeyValuePair<uint, TrainingItemElm> kv in _selectTrainingItemDic)
		{
			ItemListItemObj itemObj = kv.Value.itemObj;
			itemObj.DisablePlus = !enable;
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>アイテムリストで表示しているすべてのアイテムプレートの表示判定を行う.</summary>
	private void updateTrainingItemPlate()
	{
		// An item whose MaxItemNum is 0 is hidden, so items the user cannot use do not take a row.
		foreach (KeyValuePair<uint, TrainingItemElm> kv in _selectTrainingItemDic)
		{
			ItemListItemObj itemObj = kv.Value.itemObj;
			itemObj.gameObject.SetActive(itemObj.MaxItemNum != 0);
		}
	}


	private ulong getSelectUserCardId()
	{
		// Returns the first non-empty selected id, or 0 when nothing is selected. The
		// single-selection modes use it as the chosen card.
		ulong userCardId = 0;
		foreach (var id in getSelectUserCardIds())
		{
			if (id != 0)
			{
				userCardId = id;
				break;
			}
		}
		return userCardId;
	}


	/////////////////////////////////////////////////////////
	///<summary>counterが0でない項目のみで構成されたリストを返却します.</summary>
	private ulong[] getSelectUserCardIds()
	{
		// Compacts the holey slot array. For example, slots [0, 7, 0, 9] with a count of 2 give
		// [7, 9]. The loop stops once h reaches the count, and the result length trusts
		// _selectUserCardIdNum.
		ulong[] res = new ulong[_selectUserCardIdNum];
		for (int i = 0, h = 0; i < MAX_SELECT_CARD_NUM && h < _selectUserCardIdNum; i++)
		{
			if (_selectUserCardIds[i] != 0)
			{
				res[h] = _selectUserCardIds[i];
				h++;
			}
		}
		return res;
	}


	/////////////////////////////////////////////////////////
	///<summary>引数のuserCardIdが含まれているキーを検索する. 見つかったらインデックス、見つからなかったら-1が返却される</summary>
	private int searchSelectUserCard(ulong userCardId)
	{
		// 0 marks an empty slot, so searching for 0 returns -1 instead of matching a hole.
		if (userCardId != 0)
		{
			for (int j = 0; j < _selectUserCardIds.Length; j++)
			{
				if (_selectUserCardIds[j] == userCardId)
				{
					return j;
				}
			}
		}
		return -1;
	}


	/////////////////////////////////////////////////////////
	/// <summary>カードの選択を解除する.</summary>
	private void clearSelectUserCard(ulong userCardId)
	{
		// The count drops only when the id really occupied a slot. The view and item flags are
		// cleared either way.
		int idx = searchSelectUserCard(userCardId);
		if (idx >= 0)
		{
			_selectUserCardIdNum--;
			_selectUserCardIds[idx] = 0;
		}
		ViewElm viewElm;
		if (_viewElmDic.TryGetValue(userCardId, out viewElm))
		{
			viewElm.isSelect = false;
			viewElm.isCheck = false;
		}
		ItemElm itemElm;
		if (_itemElmDic.TryGetValue(userCardId, out itemElm))
		{
			itemElm.itemObj.ActiveFrame = false;
			itemElm.itemObj.ActiveCheck = false;
		}
	}


	/////////////////////////////////////////////////////////
	/// <summary>カードを選択する.</summary>
	private int setSelectUserCard(ulong userCardId)
	{
		// Returns the slot used, or -1 for id 0 or when no slot is free.
		int idx = -1;
		if (userCardId != 0)
		{
			// 重複検査＆リストへの追加.
			for (int i = 0; i < _selectUserCardIds.Length; i++)
			{
				// A card already selected returns its existing slot at once. The count and view
				// state are left as they are, so a repeated call cannot double count.
				if (_selectUserCardIds[i] == userCardId)
				{
					return i;
				}
				// The first free slot seen is remembered. For example, slots [5, 0, 8] selecting 3
				// stores it at slot 1, while selecting 8 returns 2.
				if (idx < 0 && _selectUserCardIds[i] == 0)
				{
					idx = i;
				}
			}
		
			// 配列に空きがあればその位置へ設定を行う.
			if (idx >= 0)
			{
				_selectUserCardIdNum++;
				_selectUserCardIds[idx] = userCardId;
			}

			ViewElm viewElm;
			if (_viewElmDic.TryGetValue(userCardId, out viewElm))
			{
				viewElm.isSelect = true;
				// The check mark is shown only when the current mode selects with a check. A newly
				// selected card is always unmasked.
				viewElm.isCheck = _isSelectAndCheckMode;
				viewElm.isMask = false;
			}
			ItemElm itemElm;
			if (_itemElmDic.TryGetValue(userCardId, out itemElm))
			{
				itemElm.itemObj.ActiveFrame = true;
				itemElm.itemObj.ActiveCheck = _isSelectAndCheckMode;
				itemElm.itemObj.ActiveMask = false;
			}
		}
		return idx;
	}


	/////////////////////////////////////////////////////////
	///<summary>売却時に増減するコイン数と、レア数を計算する.</summary>
	///<param name="totalCoin">売却による増減ゴールド量</param>
	///<param name="totalRarePt">売却による増減レアPT量</param>
	private void calcSelectCardSellCoin(out int totalCoin, out int totalRarePt)
	{
		// Both totals start at zero, so an empty selection shows no change.
		totalCoin = 0;
		totalRarePt = 0;
		for (int i = 0; i < MAX_SELECT_CARD_NUM; i++)
		{
			ulong userCardId = _selectUserCardIds[i];
			if (userCardId != 0)
			{
				CardWork wkCard = Ws.WorkData.Work.User.Cards[userCardId];
				MasterCard mstCard = Ws.MasterData.Card[wkCard.CardId];
				MasterCardRarity mstCardRarity = Ws.MasterData.CardRarity[mstCard.CardRarityId];
				MasterCardLevel mstCardLevel = Ws.MasterData.CardLevel[wkCard.Level];
				// The coin value is the rarity's base sell money times level times the level's
				// rate, divided by 100. For example, 200 * 10 * 150 / 100 = 3000.
				totalCoin += (int)((mstCardRarity.BaseSellMoney * (uint)wkCard.Level * mstCardLevel.SellMoneyRate) / 100);
				// Glory cards are valued as rarity 1 whatever their real rarity.
				uint rarityId = mstCard.IsGlory ? 1u : mstCard.CardRarityId;
				int rarePt = 0;
				switch (rarityId)
				{
				case 1: rarePt = 1; break;
				case 2: rarePt = 1; break;
				case 3: rarePt = 100; break;
				case 4: rarePt = 500; break;
				// Rarity 5 pays 10000 rare points, or 50000 when CardGrade is 96 or higher.
				// Rarities outside 1 to 5 add nothing.
				case 5: rarePt = (mstCard.CardGrade >= 96) ? 50000 : 10000; break;
				}
				totalRarePt += rarePt;
			}
		}
	}


  /// <summary>トレーニング時に増減するコイン数を計算する.</summary>
  private int calcSelectCardTrainingCoin()
	{
		// The fee is base coin times level times (100 + 10 per full 10000 exp) / 100. For example,
		// base 50, level 3 and 25000 exp give commission 120 and a fee of 50 * 3 * 120 / 100 =
		// 180.
		System.Func<ulong, ulong, uint, ulong> calcMoney = ((ulong baseRarityCoin, ulong trainingExp, uint trainerLv) =>
		{
			ulong commission = 100 + ((trainingExp / 10000) * 10);
			return baseRarityCoin * trainerLv * commission / 100;
        });

        CardWork wkBaseCard = Ws.WorkData.Work.User.Cards[_baseUserCardId];
        MasterCard mstBaseCard = Ws.MasterData.Card[wkBaseCard.CardId];
        MasterCardRarity mstBaseCardRarity = Ws.MasterData.CardRarity[mstBaseCard.CardRarityId];

        // The base card's rarity sets the unit fee for every material, whether card or item.
        ulong baseRarityCorin = mstBaseCardRarity.BaseTrainingMoney;
		int sumCoin = 0;

		for (int i = 0; i < MAX_SELECT_CARD_NUM; i++)
		{
			ulong trainerUserCardId = _selectUserCardIds[i];
			if (trainerUserCardId != 0)
			{
				CardWork wkTrainerCard = Ws.WorkData.Work.User.Cards[trainerUserCardId];
				// Material cards are charged on their experience computed with a base id of 0, so
				// the same-position bonus in getTrainerExp does not raise the fee.
				ulong expCorin = calcMoney(baseRarityCorin, getTrainerExp(trainerUserCardId, 0), wkTrainerCard.Level);
				sumCoin += (int)expCorin;
			}
		}

		foreach (KeyValuePair<uint, TrainingItemElm> kv in _selectTrainingItemDic)
		{
			ItemListItemObj itemObj = kv.Value.itemObj;
			uint itemId = itemObj.ItemId;
			MasterItemCardExp mstItemCardExp = Ws.MasterData.ItemCardExp[itemId];
			// Items are priced as level 1 on their master BaseExp, then multiplied by the picked
			// count.
			ulong expCorin = calcMoney(baseRarityCorin, mstItemCardExp.BaseExp, 1);
			uint count = itemObj.SelectItemNum;
			sumCoin += (int)(expCorin * count);
		}

		// Returned as a negative number because the select plate shows costs as a change to the
		// wallet.
		return -sumCoin;
  }

  /// <summary>トレーナーカードの経験値を算出する.</summary>
  /// <remarks>
  /// トレーナーカードを削除した後に参照される可能性があるため、baseUserCardIdのみ有効範囲のパラメータです.
  /// </remarks>
  private ulong getTrainerExp(ulong trainerUserCardId, ulong baseUserCardId = 0)
	{
		// 0 means no card, and it yields no experience.
		if (trainerUserCardId == 0)
		{
			return 0;
		}
		CardWork wkTrainerCard = Ws.WorkData.Work.User.Cards[trainerUserCardId];
		MasterCard mstTrainerCard = Ws.MasterData.Card[wkTrainerCard.CardId];
		MasterCardRarity mstTrainerCardRarity = Ws.MasterData.CardRarity[mstTrainerCard.CardRarityId];
		MasterCardLevel mstTrainerCardLevel = Ws.MasterData.CardLevel[wkTrainerCard.Level];
		ulong baseExp = mstTrainerCardRarity.TrainerBaseExp;
		ulong expCorrection = mstTrainerCardLevel.TrainerExpRate;
		ulong expValue = 0;
		// With a base card, the rate is 150% when the base and trainer share a PosCatId, otherwise
		// 100%, divided by 10000. For example, 100 * 5 * 120 * 150 / 10000 = 900.
		if (baseUserCardId != 0)
		{
			CardWork wkBaseCard = Ws.WorkData.Work.User.Cards[_baseUserCardId];
			MasterCard mstBaseCard = Ws.MasterData.Card[wkBaseCard.CardId];
			ulong corr = (ulong)((mstBaseCard.PosCatId == mstTrainerCard.PosCatId) ? 150 : 100);
			expValue = (baseExp * wkTrainerCard.Level * expCorrection * corr) / 10000;
		}
		else
		{
			// Without a base card, the value is base exp times level times the level rate / 100.
			// For example, 100 * 5 * 120 / 100 = 600.
			expValue = (baseExp * wkTrainerCard.Level * expCorrection) / 100;
		}
		return expValue;
	}


	/////////////////////////////////////////////////////////
	/// <summary>トレーナーアイテムの経験値を算出する.</summary>
	/// <remarks>
	/// 現在経験値上限は変化しない内容なのでマスタデータから直接計算する.
	/// 将来の経験値上限が変化するコンテンツになった場合は傭兵時に使用したアイテムeffect_parameterをapi_result.du_user_item_cardを通して受信する必要があります.
	/// 現在の経験値上限は、Lv1ステータスのTotal値の10倍です.
	/// </remarks>
	private ulong getItemExp(uint expItemId, ulong baseUserCardId)
	{
		// Either id being 0 yields no experience.
		if (baseUserCardId == 0 || expItemId == 0)
		{
			return 0;
		}
		MasterItemCardExp mstItemCardExp = Ws.MasterData.ItemCardExp[expItemId];
		ulong baseExp = mstItemCardExp.BaseExp;
		ulong corr = 100;
		uint filterGroupId = mstItemCardExp.CardFilterGroupId;
		// A filter group of 0 means the item has no bonus target.
		if (filterGroupId != 0)
		{
			if (Ws.CardUtil.IsCorrespondingFilterTarget(baseUserCardId, filterGroupId))
			{
				corr = 150;
			}
		}
		// For example, an item with BaseExp 1000 used on a card matching its filter group gives
		// 1000 * 150 / 100 = 1500.
		return (baseExp * corr) / 100;
	}


	/////////////////////////////////////////////////////////
	///<summary>選択したトレーナーアイテムから取得する経験値を計算する</summary>
	private ulong calcSelectCardTrainingExp()
	{
		// Sums the experience of the selected material cards, with the base card's position bonus,
		// and of each picked item times its count.
		ulong sumExp = 0;

		// カードアイテムから得られる経験値を算出.
		for (int i = 0; i < MAX_SELECT_CARD_NUM; i++)
		{
			ulong trainerUserCardId = _selectUserCardIds[i];
			if (trainerUserCardId != 0)
			{
				sumExp += getTrainerExp(trainerUserCardId, _baseUserCardId);
			}
		}

		// アイテムから得られる経験値を算出.
		foreach (KeyValuePair<uint, TrainingItemElm> kv in _selectTrainingItemDic)
		{
			ItemListItemObj itemObj = kv.Value.itemObj;
			ulong num = itemObj.SelectItemNum;
			if (num != 0)
			{
				// Items with zero picks are skipped. Each unit gives getItemExp for the current
				// base card.
				sumExp += num * getItemExp(itemObj.ItemId, _baseUserCardId);
			}
		}
		return sumExp;
	}


	/////////////////////////////////////////////////////////
	///<summary>限界突破時の確認ダイアログ用数値(取得選択コイン)を制御する.</summary>
	private int calcSelectCardLimitBreakCoin()
	{
		// Yields 0 when there is no base card or when the base was already deleted locally.
		if (_baseUserCardId == 0)
		{
			return 0;
		}
		CardWork wkBaseCard = Ws.WorkData.Work.User.Cards[_baseUserCardId];
		if (wkBaseCard.IsDeleted())
		{
			return 0;
		}

		MasterCard mstBaseCard = Ws.MasterData.Card[wkBaseCard.CardId];
		uint baseRarityId = mstBaseCard.CardRarityId;
		// The cost is looked up for the count the base card will reach, one past its current
		// LbCnt.
		uint newLimitBreakCount = wkBaseCard.LbCnt + 1;
		int allCoin = 0;

		// 1枚しか選択できない可能性が高いので、いきなり判定を行う.
		for (int i = 0; i < MAX_SELECT_CARD_NUM; i++)
		{
			ulong trainerUserCardId = _selectUserCardIds[i];
			if (trainerUserCardId == 0)
			{
				continue;
			}
			CardWork wkTrainerCard = Ws.WorkData.Work.User.Cards[trainerUserCardId];
			if (wkTrainerCard.IsDeleted())
			{
				continue;
			}
			MasterCard mstTrainerCard = Ws.MasterData.Card[wkTrainerCard.CardId];
			uint trainerRarityId = mstTrainerCard.CardRarityId;
			uint cost = 0;
			// A glory material that cannot raise max level uses the glory cost table. Every other
			// pairing uses the rarity cost at the new limit break count.
			if (!Ws.CardUtil.IsMaxLevelUpable(wkBaseCard.CardId, wkTrainerCard.CardId) && mstTrainerCard.IsGlory)
			{
				cost = Ws.MasterData.CardLimitBreakCost.GetCostForGlory(baseRarityId, trainerRarityId);
			}
			else
			{
				cost = Ws.MasterData.CardLimitBreakCost.GetCost(baseRarityId, trainerRarityId, newLimitBreakCount);
			}
			Ws.Log.Info(Ws.Log.Category.CardList, string.Format("限界突破: ベース(UCID={0},CID={1},Rarity={2},LnCnt={3}), トレーナー(UCID={4},CID={5},Rarity={6}) 費用={7}",
				_baseUserCardId, wkBaseCard.CardId, baseRarityId, newLimitBreakCount,
				trainerUserCardId, wkTrainerCard.CardId, trainerRarityId, cost),
				gameObject);
			// Negated so the plate shows it as a deduction, like the other cost calculators.
			allCoin = -(int)cost;
			break;
		}
		return allCoin;
	}


	/////////////////////////////////////////////////////////
	///<summary>MAX LVupに消費するRarePtの計算を行います</summary>
	private int calcSelectCardMaxLevelUpRarePt()
	{
		// The cost is a flat 50000 rare points once any card is picked, otherwise nothing.
		ulong userCardId = getSelectUserCardId();
		return (userCardId != 0) ? -50000 : 0;
	}


	/////////////////////////////////////////////////////////
	///<summary>制御モードに応じて実行開始可能な状態かを判定して内部状態の変更を行います.</summary>
	private void checkSelectableState()
	{
		// Defaults to selectable. Only the training and sell modes can turn selection off.
		_isSelectable = true;
		switch (_mode)
		{
		case Mode.TrainerCardSelect:
		case Mode.TrainerItemSelect:
			// Training stops accepting material when the base card is already at max level or the
			// shown coin cost exceeds the wallet. The item plus buttons follow the same flag.
			_isSelectable = !(_cardInfo.IsMaxLevel || _selectInfo.IsCoinShortage());
			{
				setEnablePlusSelectItemAll(_isSelectable);
			}
			break;
		case Mode.SellCardSelect:
			// Selling stops accepting more cards once the select plate reports that its coin
			// counter has stopped.
			_isSelectable = !_selectInfo.IsCoinCounterStop();
			break;
		}
	}


	/////////////////////////////////////////////////////////
	/// <summary>ソートフィルタ設定を初期化.</summary>
	private void initializeSortFilterSettings()
	{
		// The sortable item list is rebuilt every call. The page array is built only on the first
		// call, so later Setups keep the in-memory Sub page.
		_enableSortItemList = SortFilterPopup.CreateSortItemList(null);
		if (_sortParamAry == null)
		{
			_sortParamAry = new SortFilterPopup.SortFilterParam[MAX_SORT_PAGE];
			for (int i = 0; i < MAX_SORT_PAGE; i++)
			{
				// 初回のみローカルデータへの保存値を読み込みを行う.
				SortFilterPopup.SortFilterParam sfp = i == 0 ? Ws.LocalSaveData.LoadCardListSortFilterParam() : null;
				if (sfp == null)
				{
					// ベクターが無かったら新規作成する.
					sfp = new SortFilterPopup.SortFilterParam();
				}

				// ソート条件の初期化.
				if (sfp.sortType == Card.SORT.NONE)
				{
					sfp.sortType = DEFAULT_SORT_TYPE;
					sfp.filter.Add(Card.FILTER.RARITY, new List<object>());
					sfp.filter.Add(Card.FILTER.POSITION, new List<object>());
					sfp.filter.Add(Card.FILTER.TYPE, new List<object>());
					sfp.filter.Add(Card.FILTER.CARD, new List<object>());
				}
				setSortFilterParam(sfp, (SortPage)i);
			}
		}
	}


	/////////////////////////////////////////////////////////
	/// <summary>ソートフィルタのページを変更する.</summary>
	private void changeSortFilterPage(SortPage page)
	{
		// Leaving the Top page copies its conditions into Sub first, so each selection mode
		// entered from Top starts with the browsing sort and filter.
		if (_sortPage != page)
		{
			if (_sortPage == SortPage.Top)
			{
				copySortFilterSub();
			}
			_sortPage = page;
		}
	}


	/////////////////////////////////////////////////////////
	/// <summary>取得元ページの条件を先ページへ複製する.</summary>
	private void copySortFilterSub()
	{
		// The filter is deep-cloned, so later edits on the Sub page cannot change the persisted
		// Top conditions.
		SortFilterPopup.SortFilterParam src = getSortFilterParam(SortPage.Top);
		SortFilterPopup.SortFilterParam dst = getSortFilterParam(SortPage.Sub);
		dst.sortType = src.sortType;
		dst.sortReverse = src.sortReverse;
		dst.filter = Ws.Util.DeepClone( src.filter );
	}


	//
	// イベント.
	//
	/////////////////////////////////////////////////////////
	// セットアップ
	public void Setup()
	{
		// Sort pages must exist before any mode reads them, and _mode is forced to None so that
		// updateMode sees a fresh start.
		initializeSortFilterSettings();
		_mode = Mode.None;
		ulong baseUserCardId = 0;
		Mode nextMode = Mode.CardViewSelect;
		Ws.WorkData.Result.Mode.Card.DoLimitBreakWork wkDoLimitBreak = Ws.WorkData.Work.Result.Mode.Card.DoLimitBreak;
		// An unsettled limit break result on the server takes priority: the screen reopens
		// straight into sense selection for that base card.
		if (wkDoLimitBreak != null && wkDoLimitBreak.BaseUserCardId != 0)
		{
			Ws.Log.Info(Ws.Log.Category.CardList, "センス未設定: センス選択モードへ遷移", gameObject);
			_selectUserCardId = wkDoLimitBreak.BaseUserCardId;
			baseUserCardId = _selectUserCardId;
			nextMode = Mode.LimitBreakSenseSelect;
		}
		else if(CardListCommon.IsSelectCardMode() && CardListCommon.SelectUserCardId != 0)
		{
			CardListCommon.Mode reservedMode = CardListCommon.GetSelectCardMode();
			_selectUserCardId = CardListCommon.SelectUserCardId;
			CardListCommon.ClearSelectCardMode();

			// External selection keeps base id 0. The other reserved modes treat the reserved card
			// as the base card.
			switch (reservedMode)
			{
			case CardListCommon.Mode.ExtSelect:
				nextMode = Mode.ExternalCardSelect;
				break;
			case CardListCommon.Mode.Training:
				baseUserCardId = _selectUserCardId;
				nextMode = Mode.TrainerCardSelect;
				break;
			case CardListCommon.Mode.SkillUp:
				baseUserCardId = _selectUserCardId;
				nextMode = Mode.SkillUpSelect;
				break;
			case CardListCommon.Mode.LimitBreak:
				baseUserCardId = _selectUserCardId;
				nextMode = Mode.LimitBreakCardSelect;
				break;
			}

			Ws.Log.Info(Ws.Log.Category.CardList, string.Format("外部からモード({0})が指定された UserCardId={1} 初期モード({2})へ遷移", reservedMode, _selectUserCardId, nextMode),
				gameObject);
		}
		else
		{
			Ws.Log.Info(Ws.Log.Category.CardList, "通常モード(TopView)へ遷移", gameObject);
		}
		//  外部指定の場合のBGMは指定しない。
		if (nextMode != Mode.ExternalCardSelect)
		{
			Ws.SoundManager.PlayBgm(SoundManager.BGM_TYPE.EditMode);
		}

		// 取得したリストをフィルタ処理を行いキャッシュします.
		setupLocalData();
		setupCardItems();
		if (_selectUserCardId != 0)
		{
			// The info plate shows the reserved or pending card before the first mode draws.
			_cardInfo.Set(_selectUserCardId);
		}
		updateMode(nextMode, baseUserCardId);
	}


	/////////////////////////////////////////////////////////
	/// <summary>画面表示シーケンス終了時に呼ばれる(パネル移動アニメーション終了時)</summary>
	public void OnAppearSceneEnd()
	{
		// Runs after the panel animation finishes. It shows any first-time explanation, releases
		// one external lock and removes the body mask.
		dispFirstExplain();
		SetExternalLock(false);
		_bodyMaskPanel.SetActive(false);
	}


	/////////////////////////////////////////////////////////
	///<summary>初会話を表示する</summary>
	///<remarks>既に見ていても再度見れるように制御されます</remarks>
	private void dispFirstExplain()
	{
		// Maps the current mode to its explanation id. Modes without one keep 0 and show nothing.
		uint explainId = 0;
		switch (_mode)
		{
		case Mode.CardViewSelect:
			explainId = FIRST_EXPLAIN_ID_CARDVIEW;
			break;
		case Mode.LimitBreakCardSelect:
			explainId = FIRST_EXPLAIN_ID_LIMITBREAK;
			break;
		case Mode.TrainerCardSelect:
			explainId = FIRST_EXPLAIN_ID_TRAINIG;
			break;
		case Mode.SkillUpSelect:
			explainId = FIRST_EXPLAIN_ID_SKILLUP;
			break;
		case Mode.SellCardSelect:
			explainId = FIRST_EXPLAIN_ID_SELL;
			break;
		case Mode.MaxLevelUpCardSelect:
			explainId = FIRST_EXPLAIN_ID_MAXLVUP;
			break;
		}
		// No explanation starts while another coroutine holds _coroutineBusy. It then shows if it
		// was never seen or the manager forces display.
		if (!_coroutineBusy && explainId != 0)
		{
			if (!Ws.FirstExplainManager.IsAlreadyDisp(explainId) || Ws.FirstExplainManager.IsForceDisp())
			{
				_coroutineBusy = true;
				StartCoroutine(firstExplainProc(explainId));
			}
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>初回説明会話プロセス.</summary>
	///<param name="explainId">説明ID.</param>
	private IEnumerator firstExplainProc(uint explainId)
	{
		// _coroutineBusy is released only after the explanation closes, so taps wait until then.
		yield return Ws.FirstExplainManager.ShowExplain(explainId);
		_coroutineBusy = false;
	}


	/////////////////////////////////////////////////////////
	/// <summary>ローカルカードキャッシュを作成します.<summary>
	/// <remarks> セットアップ時のみ実行する予定</remarks>
	private void setupCardItems()
	{
		// One view is created per cached card, regardless of filters. updateViewCards later
		// decides which ones are active.
		foreach (KeyValuePair<ulong, LocalCardData.LocalCard> kv in _localCardDic)
		{
			ulong userCardId = kv.Key;

			//	アイテム作成処理
			int itemIdx = _itemElmDic.Count;
			GameObject itemObj = Instantiate(_cardViewItemPrefab, _cardViewContent.transform, false);
			// Names get a 4-digit index from the creation count; for example, the thirteenth view
			// ends in "_0012".
			itemObj.name = string.Format("{0}_{1:d4}", _cardViewItemPrefab.name, itemIdx);
			CardListItemObj cardItemObj = itemObj.GetComponent<CardListItemObj>();
			ItemElm template = new ItemElm();
			template.itemObj = cardItemObj;
			_itemElmDic.Add(userCardId, template);
			cardItemObj.NotifyTarget = gameObject;
			// Views start with sort type NONE. updateCardItemParam gives them the real display
			// parameter when a mode is entered.
			cardItemObj.Setup(userCardId, Card.SORT.NONE);
		}
	}


	/////////////////////////////////////////////////////////
	/// <summary>ローカルカードキャッシュを作成します.<summary>
	/// <remarks> セットアップ時のみ実行する予定</remarks>
	private void setupLocalData()
	{
		// The deck user card cache is fetched only once per instance. Later changes come through
		// deleteTargetCard.
		if (_localCardDic == null)
		{
			_localCardDic = LocalCardData.LocalCardData.getLocalCardData(LocalCardData.DATA_TYPE.DECK_USER, 0);
		}
	}

	/////////////////////////////////////////////////////////
	/// <summary>ローカルカードキャッシュを作成します.<summary>
	private void createViewCardsDic(SortFilterPopup.SortFilterParam sfp)
	{
		// Sell, training-card and limit-break-card modes show locks on non-disposable cards.
		bool isViewSelectMode = false;
		if (_mode == Mode.SellCardSelect || _mode == Mode.TrainerCardSelect || _mode == Mode.LimitBreakCardSelect)
		{
			isViewSelectMode = true;
		}
		// ロック表示条件.
		bool lockRefDispos = (_mode == Mode.SellCardSelect || _mode == Mode.TrainerCardSelect);
		// 限界突破が可能かのフラグを立てる為の条件
		bool isExclamationRef = true;

		// Filtering produces a new dictionary, so the removals below never touch _localCardDic.
		_viewCardDic = LocalCardData.LocalCardData.Filtering(_localCardDic, sfp.filter);
		// The base card cannot be its own material, so it is dropped from the candidates.
		if (_baseUserCardId != 0 && _viewCardDic.ContainsKey(_baseUserCardId))
		{
			// トレーナー選択やレアPT MAXLV up の時 誤ってベースIDが含まれているケースがあるため
			_viewCardDic.Remove(_baseUserCardId);
		}

		// 限界突破カード選択モードの時、覚醒カードは選択できないので、リストから除外する.
		List<ulong> removeUserCardIds = new List<ulong>();
		switch (_mode)
		{
		case Mode.LimitBreakCardSelect:
			foreach (KeyValuePair<ulong, LocalCardData.LocalCard> kv in _viewCardDic)
			{
				ulong userCardId = kv.Key;
				// In limit-break-card mode, cards that CardUtil says cannot limit break the base
				// card are not offered.
				if (!Ws.CardUtil.IsLimitBreakable(_baseUserCardId, userCardId))
				{
					removeUserCardIds.Add(userCardId);
				}
			}
			break;
		case Mode.MaxLevelUpCardSelect:
			foreach (KeyValuePair<ulong, LocalCardData.LocalCard> kv in _viewCardDic)
			{
				ulong userCardId = kv.Key;
				if (userCardId == 0 || !Ws.WorkData.Work.User.Cards.ContainsKey(userCardId))
				{
					continue;
				}
				CardWork wkCard = Ws.WorkData.Work.User.Cards[userCardId];
				// In max-level-up mode, cards whose limit break count is already 10 or more are
				// hidden. Entries missing from user work are skipped rather than looked up.
				if (wkCard.LbCnt >= 10)
				{
					removeUserCardIds.Add(userCardId);
				}
			}
			break;
		}
		foreach (ulong userCardId in removeUserCardIds)
		{
			_viewCardDic.Remove(userCardId);
		}

		// 表示情報キャッシュテーブルを作成する
		_viewElmDic.Clear();
		// Each visible card gets a fresh view cache entry. The selection flags are filled in by
		// the loop below.
		foreach (ulong userCardId in _viewCardDic.Keys)
		{
			LocalCardData.LocalCard cardInfo = _localCardDic[userCardId];
			bool lockRef = isViewSelectMode && !cardInfo.IsDisposable();
			bool exclamationRef = isExclamationRef && cardInfo.IsLimitBreakable();
			_viewElmDic.Add(userCardId, new ViewElm
			{
				index = -1,
				isLock = lockRef,
				isExclamation = exclamationRef,
				isMask = lockRef,
				// 当該ビューはローカルキャッシュのリスト情報でソート条件を適用後、リストに追加している.
				// 選択状態とマスク条件は現在表示しているリストからキャッシュに再度反映する必要がある.
			});
		}
		// Selected cards are re-added even when the new filter hides them, so changing filters
		// never drops a selection. updateViewCards later clears their mask.
		for (int i = 0; i < MAX_SELECT_CARD_NUM; i++)
		{
			ulong userCardId = _selectUserCardIds[i];
			if (userCardId != 0)
			{
				ViewElm viewElm;
				if (!_viewElmDic.TryGetValue(userCardId, out viewElm))
				{
					LocalCardData.LocalCard cardInfo = _localCardDic[userCardId];
					bool lockRef = isViewSelectMode && !cardInfo.IsDisposable();
					bool exclamationRef = isExclamationRef && cardInfo.IsLimitBreakable();
					viewElm = new ViewElm
					{
						index = -1,
						isLock = lockRef,
						isExclamation = exclamationRef,
					};
					_viewElmDic.Add(userCardId, viewElm);
					_viewCardDic.Add(userCardId, cardInfo);
				}
				viewElm.isMask = true;
				viewElm.isSelect = true;
				viewElm.isCheck = lockRefDispos;
			}
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>内部キャッシュの選択中以外のマスク値を設定します</summary>
	private void setMaskNonSelectViewCards(bool isMask)
	{
		// For example, an unselected locked card is masked whatever isMask says, while a selected
		// card is never masked.
		foreach (KeyValuePair<ulong, ViewElm> kv in _viewElmDic)
		{
			ViewElm viewEnm = kv.Value;
			viewEnm.isMask = !viewEnm.isSelect && (viewEnm.isLock || isMask);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>選択枚数がマックスであるかを判定する.</summary>
	///<returns>現在の選択状態の枚数が選択可能枚数を超過しているとき真</returns>
	private bool isFullSelectCard()
	{
		// The plate's limit counts only when the plate is shown; browsing modes hide it.
		return _selectInfo.gameObject.activeSelf && _selectInfo.IsFullSelect;
	}


	/////////////////////////////////////////////////////////
	///<summary>選択状態などから伝搬してマスク情報を解決(ロックは含まない)を解決します.</summary>
	private bool isAllMaskedCard()
	{
		// The whole list is masked when the mode disallows selection or the selection limit has
		// been reached.
		return !_isSelectable || isFullSelectCard();
	}


	/////////////////////////////////////////////////////////
	///<summary>指定したソート条件でソートフィルタリングして再表示を行います.<summary>
	///<param name="sfp">ソート条件を格納した構造体</param>
	private void updateViewCards(SortFilterPopup.SortFilterParam sfp)
	{
		// Mask flags are recomputed before the views read them below.
		bool activeAllMask = isAllMaskedCard();
		setMaskNonSelectViewCards(activeAllMask);

		List<LocalCardData.LocalCard.SortParam> gsps = LocalCardData.LocalCard.GetGamingSortParams(sfp.sortType);

		// In sell, training-card and limit-break-card modes, disposability becomes the first sort
		// key, ahead of the user's chosen order.
		if (_mode == Mode.SellCardSelect || _mode == Mode.TrainerCardSelect || _mode == Mode.LimitBreakCardSelect)
		{
			// 売却。融合時はロックをソート条件に含む
			gsps.Insert(0, LocalCardData.LocalCard.CreateGamingSortParam(Card.SORT.DISPOSABLE));
		}

		List<ulong> sortedKeys = LocalCardData.LocalCardData.GetSortedList(_viewCardDic, gsps, sfp.sortReverse);

		int orgVisibleNum = 0;
		int nextVisibleNum = sortedKeys.Count;

		// Views that exist but are not in the sorted result are collected so they can be
		// deactivated.
		HashSet<ulong> nextVisibleIds = new HashSet<ulong>(sortedKeys);
		HashSet<ulong> nextHidenIds = new HashSet<ulong>(_itemElmDic.Keys);
		nextHidenIds.ExceptWith(nextVisibleIds);

		// 1.表示していたカードアイテムのVisibleカウントと移動.
		int nextIndex = 0;
		// Each view is moved to the end of its parent in sort order, so the grid layout shows them
		// in that order. The running index matches the grid position.
		foreach (ulong userCardId in sortedKeys)
		{
			ViewElm viewElm = _viewElmDic[userCardId];
			CardListItemObj cardItemObj = _itemElmDic[userCardId].itemObj;
			if (cardItemObj.gameObject.activeSelf)
			{
				orgVisibleNum++;
			}
			else
			{
				cardItemObj.gameObject.SetActive(true);
			}
			cardItemObj.transform.SetAsLastSibling();
			cardItemObj.ActiveMask = viewElm.isMask;
			cardItemObj.ActiveFrame = viewElm.isSelect;
			cardItemObj.ActiveLock = viewElm.isLock;
			cardItemObj.ActiveExclamaiton = viewElm.isExclamation;
			cardItemObj.ActiveCheck = viewElm.isCheck;
            viewElm.index = nextIndex;
			nextIndex++;
		}

		// 2.表示対象ではないカードプレートのVisibleフラグを落とす.
		foreach (ulong userCardId in nextHidenIds)
		{
			if (userCardId == 0 || !_itemElmDic.ContainsKey(userCardId))
			{
				continue;
			}
			CardListItemObj cardItemObj = _itemElmDic[userCardId].itemObj;
			if (cardItemObj.gameObject.activeSelf)
			{
				orgVisibleNum++;
				cardItemObj.gameObject.SetActive(false);
			}
		}

		// OriginalVsible混在数とリスト走査で変化したVisibleな項目数が違う場合はビューのスナップを行います.
		if (orgVisibleNum != nextVisibleNum)
		{
			Ws.Log.Info(string.Format("表示項目数変化 スクロールビュー調整実行; 変更前={0} 変更後={1}", orgVisibleNum, nextVisibleNum), null);
			CardViewAreaAdjuster.Request(_cardViewArea);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>ソートフィルタ選択ボタンの表示テキストを更新します.
	private void updateFilterSettingButton(SortFilterPopup.SortFilterParam sfp)
	{
		// The sort type name becomes a text id. For example, RARITY reads "TXT_CARD_SORT__RARITY".
		string textId = "TXT_CARD_SORT__" + sfp.sortType.ToString().ToUpper();
		_textFilter.text = Ws.TextResources.GetText(textId);
	}


	/////////////////////////////////////////////////////////
	///<summary>カードアイテム表示パラメータを変更します.</summary>
	private void updateCardItemParam(Card.SORT sortType)
	{
		// This changes only the value each card view displays. Sort order is decided separately in
		// updateViewCards.
		_itemObjSortType = sortType;
		foreach (KeyValuePair<ulong, ItemElm> kv in _itemElmDic)
		{
			kv.Value.itemObj.sortType = sortType;
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>カードアイテム表示パラメータを変更します.</summary>
	private void updateCardItemParam(SortFilterPopup.SortFilterParam sfp)
	{
		updateCardItemParam(sfp.sortType);
	}


	/////////////////////////////////////////////////////////
	///<summary>カードアイテム表示パラメータを変更します.</summary>
	private void updateCardItemParam(ulong userCardId)
	{
		// Redraws one view from current data, for example after training or a max-level-up. Ids
		// with no view are ignored.
		CardListItemObj cardItemObj = getCardListItem(userCardId);
		if (cardItemObj != null)
		{
			cardItemObj.Reflesh();
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>ソート向き切り替えボタンの表示状態を更新します.</summary>
	private void updateSortDirButton(SortFilterPopup.SortFilterParam sfp)
	{
		// The toggle is changed without firing its event, so a refresh cannot re-enter
		// OnDirButtonClicked.
		if (sfp.sortReverse == _sortDirToggle.isOn)
		{
			ExtToggle.SetValueNoEvent(_sortDirToggle, !sfp.sortReverse);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>ソート向き切り替えボタンのイベントハンドラー.
	public void OnDirButtonClicked()
	{
		if (_coroutineBusy)
		{
			return;
		}

		USnd.AudioManager.Play(SoundManager.SE_SWITCH);

		// The new direction is saved to the current page before the list is re-sorted. The cursor
		// keeps its card without scrolling.
		SortFilterPopup.SortFilterParam sfp = getSortFilterParam();
		sfp.sortReverse = !_sortDirToggle.isOn;
		setSortFilterParam(sfp);
		updateSortDirButton(sfp);
		updateViewCards(sfp);
		updateCursorSelectCard(_selectUserCardId, false);
	}


	/////////////////////////////////////////////////////////
	///<summary>ソートフィルタ設定ボタンのイベントハンドラー.
	public void OnSortButtonClicked()
	{
		if (_coroutineBusy)
		{
			return;
		}
		// The busy flag is released by sortFilterPopupProc once the dialog closes.
		_coroutineBusy = true;
		StartCoroutine(sortFilterPopupProc());
	}


	/////////////////////////////////////////////////////////
	///<summary>ソートフィルタ設定ポップアップのプロセス.</summary>
	private IEnumerator sortFilterPopupProc()
	{
		// 現在条件を取得.
		SortFilterPopup.SortFilterParam sfp = getSortFilterParam();
		Ws.DialogManager dm = SingletonMonoBehaviour<Ws.DialogManager>.Instance;

		// ダイアログの表示終了時通知してソート条件を判断をする.
		dm.ShowSortFilter(sfp.sortType, _enableSortItemList, sfp.filter, (SortFilterPopup info) =>
		{
			if (info.PushedButtonId == Menu.Common.ButtonId.Ok)
			{
				sfp.sortType = info.GetSortType();
				sfp.filter = info.GetFilterDic();
				setSortFilterParam(sfp);
				updateFilterSettingButton(sfp);
				updateCardItemParam(sfp);
				createViewCardsDic(sfp);
				updateViewCards(sfp);
				updateCursorSelectCard(_selectUserCardId, true);
			}
		});

		// ダイアログが閉じるのを待つ.
		yield return new WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());
		_coroutineBusy = false;
	}


	/////////////////////////////////////////////////////////
	///<summary>ローカルカードリストからそのインデックスを検索する.</summary>
	///<returns>UserCardIdが該当する要素の位置(GridLayoutGroupが認識している順序に基づいた位置).一致する要素がない場合は-1が返却される.
	private int searchGridIndex(ulong userCardId)
	{
		// 0 and cards not in the current view return -1.
		ViewElm viewElm;
		if (userCardId == 0 || !_viewElmDic.TryGetValue(userCardId, out viewElm))
		{
			return -1;
		}
		return viewElm.index;
	}

	/////////////////////////////////////////////////////////
	/// <summary>カードカーソルの位置と状態とをカードのIDから設定する.<summary>
	/// <remarks>userCardIdに0を指定するとカーソル非表示になる</remarks>
	/// <remarks>userCardIdで特定の値(自分以外)を指定すると、そのカードにカーソルが移動します</remarks>
	private void updateCursorSelectCard(ulong userCardId, bool adjustCursor)
	{
		// Only card browsing shows the cursor. Every other mode hides it and leaves the selection
		// untouched.
		if (_mode != Mode.CardViewSelect)
		{
			// カードビュー状態以外だった場合は無効にして即終了
			_cardViewCursor.SetActive(false);
			return;
		}

		// 指定されたカードが所定の表示枠内ならばカーソル表示
		int userCardIdIndex = searchGridIndex(userCardId);
		// A card that has been filtered out is treated as no selection, so the info plate clears
		// and the cursor hides.
		if (userCardIdIndex < 0)
		{
			userCardId = 0; // 表示リスト外のカードはIdを強制的にクリアします.
		}

		// isUpdateUI records whether the selected card changed. The cursor buttons are reopened
		// only for a newly selected card.
		bool isUpdateUI = _selectUserCardId != userCardId;
		_selectUserCardId = userCardId;
		CardListCursorObj.ButtonFlags cursorAvailableFlags = CardListCursorObj.ButtonFlags.None;
		_buttonFlags = CardListCursorObj.ButtonFlags.None;

		if (userCardId != 0)
		{
			// 可能ボタンフラグの作成.
			LocalCardData.LocalCard localCardData = _localCardDic[userCardId];
			// All three buttons are always laid out. cursorAvailableFlags marks which ones the
			// selected card can actually use.
			_buttonFlags = CardListCursorObj.ButtonFlags.Training | CardListCursorObj.ButtonFlags.SpTraining | CardListCursorObj.ButtonFlags.LimitBreak;
			if (localCardData.IsTrainable())
			{
				cursorAvailableFlags |= CardListCursorObj.ButtonFlags.Training;
			}
			if (localCardData.IsSkillUpable())
			{
				cursorAvailableFlags |= CardListCursorObj.ButtonFlags.SpTraining;
			}
			if (localCardData.IsLimitBreakable())
			{
				cursorAvailableFlags |= CardListCursorObj.ButtonFlags.LimitBreak;
			}
		}

		// プレートの表示を更新する.
		_cardInfo.Set(userCardId);
		if (isUpdateUI && userCardId != 0)
		{
			_cardViewCursor.ButtonDisp = true;
		}

		if (userCardIdIndex >= 0)
		{
			// For example, with 5 columns, index 7 sits in column 2, row 1. With padding left 10,
			// cell width 200 and spacing 8, x is 10 + 400 + 16 = 426; y is negated for the
			// downward grid.
			Func<GridLayoutGroup, int, Vector2> calcGridCell = ((GridLayoutGroup gridLayout, int cursorIndex) =>
			{
				// カードのグリッド(表示順 IDダイアログの順序で制御されるユーザカード一覧表示)における座標計算
				int gridIndexX = 0, gridIndexY = 0;
				if (cursorIndex >= 0)
				{
					int gridLc = gridLayout.constraintCount;
					gridIndexX = cursorIndex % gridLc;
					gridIndexY = cursorIndex / gridLc;
				}

				int posX = gridLayout.padding.left + (int)gridLayout.cellSize.x * gridIndexX + (int)gridLayout.spacing.x * gridIndexX;
				int posY = gridLayout.padding.top + (int)gridLayout.cellSize.y * gridIndexY + (int)gridLayout.spacing.y * gridIndexY;
				return new Vector2(posX, -posY);
			});
			RectTransform cursorRt = _cardViewCursor.GetComponent<RectTransform>();
			cursorRt.anchoredPosition = calcGridCell(_cardViewContent.GetComponent<GridLayoutGroup>(),userCardIdIndex);
		}

		// 計算結果に基づいて各種ボタンを制御を行います.
		_cardViewCursor.SetButtons(_buttonFlags, cursorAvailableFlags);
		_cardViewCursor.SetActive(userCardIdIndex >= 0);

		// Only callers that asked for it scroll the view so the cursor buttons are visible.
		if (adjustCursor)
		{
			cursorSettingScroll();
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>スクロールバーを調整する(ソートテーブル切り替えタイミング、カード選択タイミング)</summary>
	private void onUpdateScroll(float rate)
	{
		// iTween calls this by name every frame of the scroll tween started in
		// cursorSettingScroll.
		_cardViewArea.verticalNormalizedPosition = rate;
	}


	/////////////////////////////////////////////////////////
	///<summary>リストから高速にデータを参照できる形で持っているカードアイテムを取得する</summary>
	private CardListItemObj getCardListItem(ulong userCardId)
	{
		// Returns null for ids with no view, for example cards already deleted.
		ItemElm elm;
		if (_itemElmDic.TryGetValue(userCardId, out elm))
		{
			return elm.itemObj;
		}
		return null;
	}


	/////////////////////////////////////////////////////////
	/// <summary>カードアイテムのマスク状態を一括設定する.</summary>
	private void setMaskCardListItemAll(bool isMask)
	{
		// Bulk masking skips views that are hidden, selected or locked, so a selected or locked
		// card's look is never overridden.
		foreach (KeyValuePair<ulong, ViewElm> kv in _viewElmDic)
		{
			ulong userCardId = kv.Key;
			ViewElm viewElm = kv.Value;
			ItemElm itemElm = _itemElmDic[userCardId]; // 操作時点で必ず初期化されているため確実に存在する.
			CardListItemObj itemObj = itemElm.itemObj;
			if (itemObj.gameObject.activeSelf && !itemObj.ActiveFrame && !itemObj.ActiveLock)
			{
				// Only views whose mask differs from the target are touched, and the cache is kept
				// in step with them.
				if (isMask ^ itemObj.ActiveMask)
				{
					viewElm.isMask = isMask;
					itemObj.ActiveMask = isMask;
				}
			}
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>カードライブラリ一覧から呼ばれるイベントハンドラ(単タップ)</summary>
	void CardListItemObj.IEventNotify.OnClickCard(CardListItemObj cardItemObj)
	{
		// 無効な状態では受け入れない
		if (!_rootCanvasGroup.interactable || _coroutineBusy)
		{
			// Taps are ignored while the root canvas is locked or a coroutine runs.
			return;
		}
		ulong userCardId = cardItemObj.UserCardId;
		switch (_mode)
		{
		case Mode.CardViewSelect:
			// 一覧表示画面: カードをタップしたら、カードの情報を表示する(Along:EDIT 131)
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			// A tap on a new card moves the cursor and scrolls to it. A second tap on the same
			// card toggles the cursor buttons.
			if (_cardInfo.UserCardId != userCardId)
			{
				// ユーザーカードIDの状態を見てカーソルの状態と表示状態の切り替えを決定する.
				updateCursorSelectCard(userCardId, true);
			}
			else
			{
				_cardViewCursor.ButtonDisp = !_cardViewCursor.ButtonDisp;
				cursorSettingScroll();
			}
			break;
		case Mode.TrainerCardSelect:
			// The list-wide mask state is read before and after the change, so a bulk remask runs
			// only when it flips.
			bool beforeAllMask = isAllMaskedCard();
			// A masked card cannot be toggled. A selected card is unselected, and an unselected
			// one is added only while the plate's maximum is not reached.
			if(!cardItemObj.ActiveMask)
			{
				int idx = searchSelectUserCard(userCardId);
				if (idx >= 0)
				{
					USnd.AudioManager.Play(SoundManager.SE_CARD_UNMARK);
					clearSelectUserCard(userCardId);
				}
				else if(_selectUserCardIdNum < _selectInfo.MaxSelectNum)
				{
					USnd.AudioManager.Play(SoundManager.SE_CARD_MARK);
					setSelectUserCard(userCardId);
				}
			}
			updateSelectInfoPlate();
			updateFooterTrainingButtons();
			bool afterAllMask = isAllMaskedCard();
			// For example, selecting the card that fills the last slot flips the result to masked,
			// so all other unselected cards are masked at once.
			if(beforeAllMask ^ afterAllMask)
			{
				setMaskCardListItemAll(afterAllMask);
			}
			break;
		// Sell mode toggles like training but also shows the tapped card on the info plate.
		case Mode.SellCardSelect:
			bool beforeAllMask2 = isAllMaskedCard();
			if(!cardItemObj.ActiveMask)
			{
				int idx2 = searchSelectUserCard(userCardId);
				if (idx2 >= 0)
				{
					USnd.AudioManager.Play(SoundManager.SE_CARD_UNMARK);
					clearSelectUserCard(userCardId);
				}
				else if(_selectUserCardIdNum < _selectInfo.MaxSelectNum)
				{
					USnd.AudioManager.Play(SoundManager.SE_CARD_MARK);
					setSelectUserCard(userCardId);
				}
			}
			_cardInfo.Set(userCardId);
			updateSelectInfoPlate();
			updateFooterSellButtons();
			bool afterAllMask2 = isAllMaskedCard();
			if(beforeAllMask2 ^ afterAllMask2)
			{
				setMaskCardListItemAll(afterAllMask2);
			}
			break;
		case Mode.LimitBreakCardSelect:
			// Only the lock blocks taps here, not the mask, so tapping another card while one is
			// selected replaces the selection.
			if (!cardItemObj.ActiveLock)
			{
				bool beforeAllMask3 = isAllMaskedCard();
				bool forceSwitch = false; // 選択カードの入れ替えが発生したか
				// Limit break holds at most one material card, found in slot 0.
				ulong oldUserCardId = _selectUserCardIdNum != 0 ? _selectUserCardIds[0] : 0;
				if (oldUserCardId == userCardId)
				{
					USnd.AudioManager.Play(SoundManager.SE_CARD_UNMARK);
					clearSelectUserCard(userCardId);
				}
				else
				{
					USnd.AudioManager.Play(SoundManager.SE_CARD_MARK);
					if (oldUserCardId != 0)
					{
						forceSwitch = true;
						clearSelectUserCard(oldUserCardId);
					}
					setSelectUserCard(userCardId);
				}
				updateSelectInfoPlate();
				updateFooterLimitBreakButtons();
				bool afterAllMask3 = isAllMaskedCard();
				// A swap keeps the list-wide mask state the same, so forceSwitch makes sure the
				// remask still runs for the released card.
				if (beforeAllMask3 ^ afterAllMask3 || forceSwitch)
				{
					setMaskCardListItemAll(afterAllMask3);
				}
			}
			break;
		case Mode.ExternalCardSelect:
			{
				// 外部指定時は現在対象となっているカードは選択しない.
				int currentIdx = searchSelectUserCard(userCardId);
				// Tapping the already-chosen card does nothing. Any other card replaces the
				// choice.
				if (currentIdx < 0)
				{
					USnd.AudioManager.Play(SoundManager.SE_SWITCH);
					clearSelectUserCardAll();
					setSelectUserCard(userCardId);
					_cardInfo.Set(userCardId);
					updateSelectInfoPlate();
				}
			}
			break;
		// Max-level-up uses the same single-card swap as limit break but also updates the info
		// plate.
		case Mode.MaxLevelUpCardSelect:
			{
				bool beforeAllMask4 = isAllMaskedCard();
				bool forceSwitch = false; // 選択カードの入れ替えが発生したか
				ulong oldUserCardId = _selectUserCardIdNum != 0 ? _selectUserCardIds[0] : 0;
				if (oldUserCardId == userCardId)
				{
					USnd.AudioManager.Play(SoundManager.SE_CARD_UNMARK);
					clearSelectUserCard(userCardId);
				}
				else
				{
					USnd.AudioManager.Play(SoundManager.SE_CARD_MARK);
					if (oldUserCardId != 0)
					{
						forceSwitch = true;
						clearSelectUserCard(oldUserCardId);
					}
					setSelectUserCard(userCardId);
				}
				_cardInfo.Set(userCardId);
				updateSelectInfoPlate();
				updateFooterMaxLevelUpButtons();
				bool afterAllMask4 = isAllMaskedCard();
				if (beforeAllMask4 ^ afterAllMask4 || forceSwitch)
				{
					setMaskCardListItemAll(afterAllMask4);
				}
			}
			break;
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>カードライブラリ一覧から呼ばれるイベントハンドラ(長押し)</summary>
	void CardListItemObj.IEventNotify.OnLongTouchCard(CardListItemObj cardItemObj)
	{
		// 無効な状態では受け入れない
		if (!_rootCanvasGroup.interactable)
		{
			return;
		}
		ulong userCardId = cardItemObj.UserCardId;
		showUserCardDetail(userCardId);
	}


	/////////////////////////////////////////////////////////
	///<summary>アイテムリストから呼び出されるコールバック.</summary>
	void ItemListItemObj.IEventNotify.OnNumChanged(ItemListItemObj itemObj)
	{
		// Item count changes alter both the experience total and the coin cost, so the plate and
		// footer are refreshed together.
		updateSelectInfoPlate();
		updateFooterTrainingButtons();
	}


	/////////////////////////////////////////////////////////
	///<summary>スキルリストから呼び出されるコールバック.</summary>
	void SkillListItemObj.IEventNotify.OnExecSkillUp(SkillListItemObj itemObj)
	{
		// 無効な状態では受け入れない
		if (_coroutineBusy)
		{
			return;
		}
		_coroutineBusy = true;
		StartCoroutine(skillupExecProc(itemObj.SpIndex));
	}


	/////////////////////////////////////////////////////////
	///<summary>スキルリストから呼び出されるコールバック.ここでは素材の説明を起動します</summary>
	void SkillListItemObj.IEventNotify.OnExplainSkillUpMaterial(SkillListItemObj itemObj, uint itemId)
	{
		// 無効な状態では受け入れない
		if (_coroutineBusy)
		{
			return;
		}
		_coroutineBusy = true;
		StartCoroutine(skillupExplainProc(itemId));
	}


	/////////////////////////////////////////////////////////
	///<summary>スキルアップ素材説明表示プロセス.</summary>
	private IEnumerator skillupExplainProc(uint itemId)
	{
		// The icon loads through a callback. The coroutine waits for it, and with no icon no
		// dialog is shown.
		bool isWait = true;
		Sprite itemIcon = null;
		Ws.TextureLoader.ItemIconAgent.ExecSprite(spr =>
		{
			isWait = false;
			itemIcon = spr;
		}, CSDEF.ITEM.CATE.SP_SKILL_MATERIAL, itemId);
		yield return new WaitWhile(()=>{return isWait;});

		if (itemIcon != null)
		{
			Ws.DialogManager.IconInfo icon = new Ws.DialogManager.IconInfo();
			icon.spriteList = new Sprite[] {itemIcon};
			string title = Ws.ItemUtil.GetRewardName(CSDEF.REWARD.CATE.ITEM, 2, itemId, 0, 0);
			string message = Ws.ItemUtil.GetRewardObtain(CSDEF.REWARD.CATE.ITEM, 2, itemId);
			MessageDialog.Option opt = new MessageDialog.Option(MessageDialog.Option.Default)
			{
				lineSpacing = 1.2f,
				leftalign = true
			};
			SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(message, Ws.DialogManager.TemplateType.OkOnly, title, null, 999, 0, Ws.DialogManager.SizeType.Default, null, icon, opt);
			// ダイアログが閉じるのを待つ.
			yield return new WaitWhile(()=>{return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();});
		}

		// Released whether or not a dialog was shown.
		_coroutineBusy = false;
	}


	/////////////////////////////////////////////////////////
	///<summary>スキルアップ実行.</summary>
	private IEnumerator skillupExecProc(int skillIndex)
	{
		MessageDialog.Option opt = new MessageDialog.Option(MessageDialog.Option.Default)
		{
			lineSpacing = 1.2f,
		};

		// スキル名取得.
		int skillNo = skillIndex + 1;
		uint skillId;
		CSDEF.SPSKILL.LV skillLv;
		Ws.CardUtil.GetSpSkill(_baseUserCardId, skillNo, out skillId, out skillLv);
		MasterCardSpSkill mstSkill = Ws.MasterData.CardSpSkill[skillId];
		string skillNameBefore = mstSkill.GetSpSkillName(skillLv);
		// The level-after name is built up front so both the confirm and completion messages can
		// name the upgrade.
		string skillNameAfter = mstSkill.GetSpSkillName(skillLv + 1);

		// 確認ダイアログ.
		string title = Ws.TextResources.GetText("TXT_PC__00009");
		string message;
		// A skill at LV0 is being unlocked, so it gets its own single-name wording.
		if (skillLv == CSDEF.SPSKILL.LV.LV0)
		{
			message = string.Format(Ws.TextResources.GetText("TXT_PC__00075"), skillNameBefore);
		}
		else
		{
			message = string.Format(Ws.TextResources.GetText("TXT_PC__00017"), skillNameBefore, skillNameAfter);
		}
		DateTime nowDt = Ws.WTTime.GetNowJST();
		string campaignText = getCampaignMessage(nowDt, Ws.WorkData.Work.Mode.Card.SkillUpCampaigns, CAMPAIGN_BULLET);
		List<GameObject> append = new List<GameObject>();
		if (!string.IsNullOrEmpty(campaignText))
		{
			append.Add(MessageDialog.CreateAddItem(30));
			append.Add(MessageDialog.CreateAddItem(campaignText, TextAnchor.MiddleLeft));
		}
		// The height grows with the number of campaign lines. With no campaign the text is empty
		// and the dialog keeps its base height.
		int height = 500 + (Ws.Util.GetLineNum(campaignText) * DIALOG_APPEND_LINE_HEIGHT);
		int result = -1;
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(message, Ws.DialogManager.TemplateType.CancelOk, title, (int id) =>
		{
			result = id;
		}, 999, height, Ws.DialogManager.SizeType.Default, null, null, opt, append.ToArray());
		yield return new WaitWhile(()=>{return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();});
		// Any result other than OK cancels and frees the screen.
		if (result != (int)Constants.Menu.Common.ButtonId.Ok)
		{
			_coroutineBusy = false;
			yield break;
		}

		// API通信
		CSDEF.CARD.SPSKILL spIdx = (CSDEF.CARD.SPSKILL)(skillIndex);
		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Card.DoSkillup>(new Ws.Net.Mode.Card.DoSkillup
		{
			UserCardId = _baseUserCardId,
			SpSkillIdx = spIdx,
		});

		// UI.
		CardWork wkCardBefore = Ws.WorkData.Work.Before.User.Cards[_baseUserCardId];
		CardWork wkCardLast = Ws.WorkData.Work.User.Cards[_baseUserCardId];
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowUserCard(wkCardBefore, wkCardLast);

		// ダイアログが閉じるのを待つ.
		yield return new WaitWhile(()=>{return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();});
		
		// スキルリストUI更新
		initSkillUpMode();
		_cardInfo.Reflesh();

		// 完了メッセージ.
		title = Ws.TextResources.GetText("TXT_PC__00073");
		// The completion wording follows the same LV0 split as the confirmation.
		if (skillLv == CSDEF.SPSKILL.LV.LV0)
		{
			message = string.Format(Ws.TextResources.GetText("TXT_PC__00076"), skillNameBefore);
		}
		else
		{
			message = string.Format(Ws.TextResources.GetText("TXT_PC__00074"), skillNameBefore, skillNameAfter);
		}
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(message, Ws.DialogManager.TemplateType.OkOnly, title, null, 999, 0, Ws.DialogManager.SizeType.Default, null, null, opt);
		yield return new WaitWhile(()=>{return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();});
		_coroutineBusy = false;
	}


	/////////////////////////////////////////////////////////
	///<summary>カード一覧画面を追加した戻るボタンのハンドラ</summary>
	public void OnBackButtonClicked()
	{
		if (_coroutineBusy)
		{
			return;
		}
		// Busy coroutines block back navigation.
		switch(_mode)
		{
		// From browsing, back leaves the screen.
		case Mode.CardViewSelect:
			{
				Ws.SceneManager sm = SingletonMonoBehaviour<Ws.SceneManager>.Instance;
				sm.RequestScene(Ws.SceneManager.Action.Back);
			}
			break;
		case Mode.TrainerCardSelect:
		case Mode.TrainerItemSelect:
		case Mode.SkillUpSelect:
		case Mode.LimitBreakCardSelect:
		case Mode.SellCardSelect:
		case Mode.MaxLevelUpCardSelect:
			// The selection modes return to browsing. updateMode clears the selections and
			// restores the Top sort page.
			USnd.AudioManager.Play(SoundManager.SE_CANCEL);
			updateMode(Mode.CardViewSelect);
			break;
		case Mode.ExternalCardSelect:
			// 現在は一覧表示の外部起動のみ可能な為遷移する.
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Back);
			break;
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>外部カード選択モードの決定ボタンのイベントハンドラ</summary>
	public void OnExternalCardSelectDecideButtonClicked()
	{
		if (_coroutineBusy)
		{
			return;
		}
		if (_mode == Mode.ExternalCardSelect)
		{
			USnd.AudioManager.Play(SoundManager.SE_OK);

			// 戻るとOnAppearが呼ばれ再初期化されるためCardListCommonを経由して外部から指定させる.
			ulong selectUserCardId = getSelectUserCardId();
			if(selectUserCardId != 0)
			{
				CardListCommon.SelectUserCardId = selectUserCardId;
			}
			Ws.SceneManager sm = SingletonMonoBehaviour<Ws.SceneManager>.Instance;
			// 何も選択されていなくても決定ボタンを押して戻ることを許可している現状ではOnAppearで専用フラグを外部に伝える必要がある.
			Ws.SceneManager.SceneOptions opt = new Ws.SceneManager.SceneOptions();
			opt.Add("NoSeCall", true);
			sm.RequestScene(Ws.SceneManager.Action.Back, null, null, opt);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>MAX LvupカードライブラリからMAX LvUp選択UIへ遷移処理</summary>
	public void OnMaxLevelUpCardSelectButtonClicked()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_OK);
			updateMode(Mode.MaxLevelUpCardSelect);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>詳細ボタンのイベントハンドラ</summary>
	public void OnDetailButtonClicked()
	{
		// Opens details for the card currently on the info plate. 0 means no card and opens
		// nothing.
		showUserCardDetail(_cardInfo.UserCardId);
	}


	private void showUserCardDetail(ulong userCardId)
	{
		// Only browsing opens the editable popup. Its buttons can then switch mode or change the
		// favorite flag.
		if (userCardId != 0 && !_coroutineBusy)
		{
			_coroutineBusy = true;
			bool editable = _mode == Mode.CardViewSelect;
			StartCoroutine(userCardDetailPopupProc(userCardId, editable));
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>クリアボタンのイベントハンドラ</summary>
	public void OnClearButtonClicked()
	{
		if (_coroutineBusy)
		{
			return;
		}
		USnd.AudioManager.Play(SoundManager.SE_CANCEL);
		// Clear acts per mode: item picks in the item tab, card picks in card training and
		// selling, and sense picks in sense selection.
		switch (_mode)
		{
		case Mode.TrainerItemSelect:
			clearSelectItemAll();
			updateSelectInfoPlate();
			updateFooterTrainingButtons();
			break;
		case Mode.TrainerCardSelect:
		case Mode.SellCardSelect:
			clearSelectUserCardAll();
			updateSelectInfoPlate();
			updateFooterSellButtons();
			updateFooterTrainingButtons();
			// The list is redrawn so that cleared cards lose their frames and masks.
			updateViewCards(getSortFilterParam());
			break;
		case Mode.LimitBreakSenseSelect:
			clearSenseSelectList();
			updateFooterSenseSelectButtons();
			break;
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>ヘルプを開くボタン(Fusion)のイベントハンドラ</summary>
	public void OnFusionHelpButtonClicked()
	{
		if (!_coroutineBusy)
		{
			WebViewManager.OpenWebViewWcSite(Constants.Menu.Common.GetDetailHelpUrl(HELP_ID_FUSION));
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>ヘルプを開くボタン(limitbreak)のイベントハンドラ</summary>
	public void OnLimitBreakHelpButtonClicked()
	{
		if (!_coroutineBusy)
		{
			WebViewManager.OpenWebViewWcSite(Constants.Menu.Common.GetDetailHelpUrl(HELP_ID_LIMIT_BREAK));
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>アラートがダイアログ表示に必要な値に吸い出す</summary>
	private string getAlertMessage(List<Ws.CardUtil.ALERT> alertList)
	{
		// Returns null for an empty list. Alerts not listed below add no line, and if none map,
		// null is returned as well.
		if (alertList.Count == 0)
		{
			return null;
		}
		List<string> msgs = new List<string>();
		foreach (Ws.CardUtil.ALERT alert in alertList)
		{
			string key = null;
			switch (alert)
			{
			case Ws.CardUtil.ALERT.Rarity_Rank5: key = "TXT_PC__00048"; break;
			case Ws.CardUtil.ALERT.Rarity_Rank4: key = "TXT_PC__00049"; break;
			case Ws.CardUtil.ALERT.Rarity_Rank3: key = "TXT_PC__00050"; break;
			case Ws.CardUtil.ALERT.Kira_Card: key = "TXT_PC__00051"; break;
			case Ws.CardUtil.ALERT.Level_2Over: key = "TXT_PC__00052"; break;
			case Ws.CardUtil.ALERT.Sense_RankA: key = "TXT_PC__00053"; break;
			case Ws.CardUtil.ALERT.Sense_RankB: key = "TXT_PC__00054"; break;
			case Ws.CardUtil.ALERT.Sense_LimitBreaked: key = "TXT_PC__00055"; break;
			case Ws.CardUtil.ALERT.SpSkill_Unlocked: key = "TXT_PC__00056"; break;
			case Ws.CardUtil.ALERT.Training_SameName: key = "TXT_PC__00072"; break;
			}
			if (key != null)
			{
				msgs.Add(Ws.TextResources.GetText(key));
			}
		}
		if (msgs.Count == 0)
		{
			return null;
		}
		// Lines are joined with newlines and wrapped in a red rich-text color tag.
		return string.Format("<color=red>{0}</color>", string.Join("\n", msgs.ToArray()));
	}
	
	
	/////////////////////////////////////////////////////////
	// テキスト取得IDと警告メッセージを連結する.
	private string getDialogMessageWithAlert(string textId, string alertMsg)
	{
		string msg = Ws.TextResources.GetText(textId);
		// An empty or null alert leaves just the base text. Otherwise a blank line separates the
		// alert from it.
		if (!string.IsNullOrEmpty(alertMsg))
		{
			msg += "\n\n" + alertMsg;
		}
		return msg;
	}


	/////////////////////////////////////////////////////////
	///<summary>売却確認ダイアログ実行.</summary>
	private IEnumerator sellCardExecProc()
	{
		// メッセージ作成
		// . Alert取得
		MessageDialog.Option opt = new MessageDialog.Option(MessageDialog.Option.Default)
		{
			lineSpacing = 1.2f,
		};
		// The selected ids are captured before the dialog and used for both the request and the
		// local deletion that follows.
		ulong[] sellCardIds = getSelectUserCardIds();
		string alertMsg = getAlertMessage(Ws.CardUtil.GetAlertStatusList(sellCardIds));
		// . 確認メッセージ
		string title = Ws.TextResources.GetText("TXT_PC__00029");
		string msg = getDialogMessageWithAlert("TXT_PC__00030", alertMsg);
		int result = -1;
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(msg, Ws.DialogManager.TemplateType.CancelOk, title, (int id) =>
		{
			result = id;
		}, 999, 0, Ws.DialogManager.SizeType.Default, null, null, opt);
		yield return new WaitWhile(()=>{return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();});
		if (result != (int)Constants.Menu.Common.ButtonId.Ok)
		{
			_coroutineBusy = false;
			yield break;
		}

		// API通信
		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Card.SellCards>(new Ws.Net.Mode.Card.SellCards
		{
			UserCardIds = sellCardIds,
		});
		// Cards are removed locally only after the request returns, so their views and cache
		// entries disappear together.
		foreach (ulong userCardId in sellCardIds)
		{
			deleteTargetCard(userCardId);
		}

		_cardViewHaveNumObj.Reflesh();
		clearSelectUserCardAll();
		clearSelectItemAll();
		updateSelectInfoPlate();
		updateFooterSellButtons();
		updateViewCards(getSortFilterParam());

		// 完了画面 + ゴールド・RarePt増減結果表示.
		// コイン値取得
		Ws.WorkData.User.UserWork wkUserBefore = Ws.WorkData.Work.Before.User;
		Ws.WorkData.User.UserWork wkUserAfter = Ws.WorkData.Work.User;
		uint moneyBefore = wkUserBefore.Money;
		uint moneyAfter = wkUserAfter.Money;

		uint rarePtBefore = wkUserBefore.RarePt;
		uint rarePtAfter = wkUserAfter.RarePt;

		title = Ws.TextResources.GetText("TXT_PC__00031");
		msg = Ws.TextResources.GetText("TXT_PC__00032");
		GameObject[] append = new GameObject[]
		{
			MessageDialog.CreateAddItem(40),
			MessageDialog.AlignNaV(MessageDialog.CreateAddItem(Ws.TextResources.GetText("TXT_NAME__00002"), moneyBefore, moneyAfter), 0.4f),
			MessageDialog.CreateAddItem(20),
			MessageDialog.AlignNaV(MessageDialog.CreateAddItem(Ws.TextResources.GetText("TXT_NAME__00009"), rarePtBefore, rarePtAfter), 0.4f)
		};
		// The result dialog shows money and rare points as before-and-after rows.
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(msg, Ws.DialogManager.TemplateType.OkOnly, title, null, 999, 0, Ws.DialogManager.SizeType.Default, null, null, opt, append);

		yield return new WaitWhile(()=>{return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();});
		_coroutineBusy = false;
	}


	/////////////////////////////////////////////////////////
	///<summary>売却決定ボタンのイベントハンドラ</summary>
	public void OnSellExecButtonClicked()
	{
		if (_coroutineBusy)
		{
			return;
		}
		
		// サーバー通信開始.
		_coroutineBusy = true;
		USnd.AudioManager.Play(SoundManager.SE_OK);
		StartCoroutine(sellCardExecProc());
	}


	/////////////////////////////////////////////////////////
	///<summary>指定日時に開催中のキャンペーン名を列挙したメッセージを返す.</summary>
	///<param name="bullet">各キャンペーン名の先頭に挿入する文字列</param>
	///<returns>無ければ空の文字列で返却する.</returns>
	private string getCampaignMessage(DateTime checkDt, Ws.WorkData.WorkNodeDic<Ws.WorkData.Common.CampaignWork> campaigns, string bullet = "")
	{
		// 1つでも見つかったら返却する.
		var mcl = from e in campaigns where Ws.Util.ComparePeriod(checkDt, e.StartDt, e.EndDt) == 0 select bullet + Ws.MasterData.Campaign[e.CampaignId].CampaignName;
		if (!mcl.Any())
		{
			return string.Empty;
		}
		// 見つかった場合はメッセージを作成して返す.
		string S = Ws.TextResources.GetText("TXT_PC__CAMPAIGN_S");
		string M = Ws.TextResources.GetText("TXT_ST__00103") + "\n";
		string E = Ws.TextResources.GetText("TXT_PC__CAMPAIGN_E");
		// The result is the start text, a heading line, one bulleted name per line, then the end
		// text.
		return S + M + string.Join("\n", mcl.ToArray() ) + E;
	}


	/////////////////////////////////////////////////////////
	///<summary>トレーニング実行ダイアログ</summary>
	private IEnumerator trainingExecProc()
	{
		// メッセージ作成
		// . Alert取得
		MessageDialog.Option opt = new MessageDialog.Option(MessageDialog.Option.Default)
		{
			lineSpacing = 1.2f,
		};
		// The selected material ids are captured once and reused for the alert check, the request
		// and the deletion.
		ulong[] trainerCardIds = getSelectUserCardIds();
		string alertMsg = getAlertMessage(Ws.CardUtil.GetAlertStatusListForTraining(_baseUserCardId, trainerCardIds));
		
		// . キャンペーン取得
		DateTime nowDt = Ws.WTTime.GetNowJST();
		string campaignText = getCampaignMessage(nowDt, Ws.WorkData.Work.Mode.Card.TrainingCampaigns, CAMPAIGN_BULLET);
		if(!string.IsNullOrEmpty(campaignText))
		{
			// Campaign text goes above the alerts, separated by a blank line. Either one alone is
			// used as it is.
			alertMsg = string.IsNullOrEmpty(alertMsg) ? campaignText : campaignText + "\n\n" + alertMsg;
		}
		// The height grows by 35 per line of the combined text.
		int height = 500 + (Ws.Util.GetLineNum(alertMsg) * DIALOG_APPEND_LINE_HEIGHT);

		// . 確認メッセージ
		string title = Ws.TextResources.GetText("TXT_PC__00009");
		string msg = Ws.TextResources.GetText("TXT_PC__00010");
		List<GameObject> append = new List<GameObject>();
		if(!string.IsNullOrEmpty(alertMsg))
		{
			append.Add(MessageDialog.CreateAddItem(30));
			append.Add(MessageDialog.CreateAddItem(alertMsg, TextAnchor.MiddleLeft));
		}

		int result = -1;
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(msg, Ws.DialogManager.TemplateType.CancelOk, title, (int id) =>
		{
			result = id;
		}, 999, height, Ws.DialogManager.SizeType.Default, null, null, opt, append.ToArray());
		yield return new WaitWhile(()=>{return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();});
		if (result != (int)Constants.Menu.Common.ButtonId.Ok)
		{
			_coroutineBusy = false;
			yield break;
		}

		// ダイアログ演出用ボイス.
		if (!_setupVoice)
		{
			startSpinner();
			yield return setupVoiceProc();
			stopSpinner();
		}

		// 素材IDとトレーニング枚数の配列を作成して送信.
		List<uint> itemIdList = new List<uint>();
		List<uint> itemNumList = new List<uint>();
		foreach (KeyValuePair<uint, TrainingItemElm> kv in _selectTrainingItemDic)
		{
			ItemListItemObj itemObj = kv.Value.itemObj;
			if (itemObj.SelectItemNum != 0)
			{
				itemIdList.Add(itemObj.ItemId);
				itemNumList.Add(itemObj.SelectItemNum);
			}
		}
		uint[] useItemIds = itemIdList.ToArray();
		uint[] useItemNums = itemNumList.ToArray(); 

		// API通信
		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Card.DoTraining>(new Ws.Net.Mode.Card.DoTraining
		{
			BaseUserCardId = _baseUserCardId,
			TrainerUserCardIds = trainerCardIds,
			UseItemIds = useItemIds,
			UseItemNums = useItemNums,
		});

		// ダイアログ.
		Ws.WorkData.Result.Mode.Card.DoTrainingWork wkResult = Ws.WorkData.Work.Result.Mode.Card.DoTraining;
		Ws.Log.Info(Ws.Log.Category.CardList, "トレーニング結果: " + wkResult.TrainingResult.ToString(), gameObject);
		string voice;
		// Any result outside the three listed cases plays the normal success voices.
		switch (wkResult.TrainingResult)
		{
		default:
		case CSDEF.CARD.TRAINING_RESULT.SUCCESS:
			voice = randomLabel(VID_TR_NORMAL01, VID_TR_NORMAL02);
			break;
		case CSDEF.CARD.TRAINING_RESULT.GREAT_SUCCESS:
			voice = randomLabel(VID_TR_GREAT01, VID_TR_GREAT02);
			break;
		case CSDEF.CARD.TRAINING_RESULT.ULTRA_SUCCESS:
			voice = randomLabel(VID_TR_ULTRA01, VID_TR_ULTRA02);
			break;
		}

		// スキップ処理
		bool directionEnd = false;
		CardWork wkCardBefore = Ws.WorkData.Work.Before.User.Cards[_baseUserCardId];
		CardWork wkCardLast = Ws.WorkData.Work.User.Cards[_baseUserCardId];
		Dictionary<string, object> directionOption = new Dictionary<string, object>();
		directionOption.Add("TrainingResult", wkResult.TrainingResult);
		directionOption.Add("TrainingVoice", voice);
		// directionEnd is set by the dialog's callback when the card's growth animation finishes.
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowUserCard(wkCardBefore, wkCardLast, null, () => directionEnd = true, directionOption);
		// 投影可能になるまで
		yield return null;

		// イベントを受けるオブジェクトをプロセス単位で作る
		GameObject cvTouch = SingletonMonoBehaviour<Ws.CanvasManager>.Instance.GetCanvas(Ws.CanvasManager.CANVAS_ID.Overlap2);
		// A full-screen catcher is created on the Overlap2 canvas so a tap anywhere can request a
		// skip.
		GameObject goTouch = new GameObject("TouchWaitObj", new System.Type[]{ typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(UnityEngine.EventSystems.EventTrigger)});
		goTouch.transform.SetParent(cvTouch.transform, false);
		goTouch.transform.SetAsLastSibling();
		
		RectTransform rectTouch = goTouch.GetComponent<RectTransform>();
		rectTouch.anchorMin = Vector2.zero;
		rectTouch.anchorMax = Vector2.one;
		rectTouch.offsetMin = Vector2.zero;
		rectTouch.offsetMax = Vector2.zero;

		UnityEngine.UI.Image img = goTouch.GetComponent<UnityEngine.UI.Image>();
		// Fully transparent but still an Image, so it receives pointer events without hiding the
		// animation.
		img.color = Color.clear;
		
		UnityEngine.EventSystems.EventTrigger etrig = goTouch.GetComponent<UnityEngine.EventSystems.EventTrigger>();
		UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
		entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
		bool isTouched = false;
		entry.callback.AddListener((UnityEngine.EventSystems.BaseEventData dt) => 
		{
			// A tap counts only if the dialog reports skipping is allowed at that moment. Earlier
			// taps leave the flag false.
			isTouched=SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsEnableSkipUserCard();
		});
		etrig.triggers.Add(entry);

		// スキップ可能状態へ遷移を確認しつづけ、その状態になったらスキップ命令を出す。
		// スキップ処理の中でDirectionEndコールバックが発火する
		bool skipRequested = false;
		// The skip is sent at most once. The wait ends only when the animation reports it has
		// finished, which a skip also triggers.
		yield return new WaitWhile(() => 
		{
			if(!skipRequested && isTouched)
			{
				skipRequested = true;
				SingletonMonoBehaviour<Ws.DialogManager>.Instance.SkipUserCard();
			}
			return !directionEnd; 
		});
		// The catcher is destroyed before waiting for the dialog to close, so later taps reach the
		// dialog.
		Destroy(goTouch);
		goTouch = null;

		// ダイアログが閉じるのを待つ.
		yield return new WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());


		// 消費カードを全て削除する。
		foreach (ulong userCardId in trainerCardIds)
		{
			deleteTargetCard(userCardId);
		}
		clearSelectUserCardAll();
		clearSelectItemAll();
		_cardInfo.Reflesh();
		_cardViewHaveNumObj.Reflesh();
		updateSelectInfoPlate();
		updateFooterTrainingButtons();
		updateViewCards(getSortFilterParam());
		updateCardItemParam(_baseUserCardId);

		// トレーニングが終わったのにトレーニング対象カードを選択したままの場合は閲覧モードへ戻る.
		if (!Ws.CardUtil.IsTrainable(_baseUserCardId))
		{
			updateMode(Mode.CardViewSelect);
		}
		_coroutineBusy = false;
	}


	/////////////////////////////////////////////////////////
	///<summary>トレーニング実行ボタンのイベントハンドラ</summary>
	public void OnTrainingExecButtonClicked()
	{
		if (!_coroutineBusy)
		{
			_coroutineBusy = true;
			USnd.AudioManager.Play(SoundManager.SE_OK);
			StartCoroutine(trainingExecProc());
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>現在選択中のタブトレーニングモードを判別します.
	private Mode getActiveTabTrainingMode()
	{
		Mode res = Mode.None;
		// Returns the first active toggle only. The "ToggleItem" name, compared
		// case-insensitively, means the item tab.
		foreach (Toggle toggle in _tabPlateInfo.ActiveToggles())
		{
			if (string.Compare(toggle.name, "ToggleItem", true) == 0)
			{
				res = Mode.TrainerItemSelect;
			}
			else
			{
				res = Mode.TrainerCardSelect;
			}
			break;
		}
		// With no active toggle, the last training tab used is kept. It starts as the card tab.
		if (res == Mode.None)
		{
			res = _lastTrainingMode;
		}
		return res;
	}


	/////////////////////////////////////////////////////////
	///<summary>トレーニングモード切り替えボタンのイベントハンドラ</summary>
	public void OnTrainingModeChnageButtonClicked()
	{
		if (!_coroutineBusy)
		{
			Mode nextMode = getActiveTabTrainingMode();
			// Switching keeps the base card, and updateMode keeps selections when moving between
			// the two training tabs.
			if (_mode != nextMode)
			{
				USnd.AudioManager.Play(SoundManager.SE_SWITCH);
				updateMode(nextMode, _baseUserCardId);
			}
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>限界突破演出を実行する</summary>
	///<remarks>プロダクションのバーを表示するかの制御が行われます</remarks>
	public bool IsEnableLimitBreakProduction()
	{
		// A developer config flag can turn off the production.
		return !Ws.ConfigManager.Dev().IsSkipLimitBreakProduction;
	}


	/////////////////////////////////////////////////////////
	///<summary>[LimitBreak]一枚の排出IDを抽選する.
	private static KnackLotteryElm lotteryKnack(IEnumerable<KnackLotteryElm> candidates)
	{
		// A weighted draw. For example, weights 10, 0 and 30 sum to 40; a roll of 25 passes the
		// first (running total 10) and lands on the third (running total 40 > 25).
		int sumProb = candidates.Sum(e => (int)e.prob);
		// Returns null when nothing has weight left, which ends the callers' fill loops.
		if (sumProb <= 0)
		{
			return null;
		}
		int chance = UnityEngine.Random.Range(0, sumProb);
		int current = 0;
		foreach (KnackLotteryElm e in candidates)
		{
			// Zero-weight entries are skipped so they can never be returned.
			if (e.prob == 0)
			{
				continue;
			}
			current += (int)e.prob;
			if (current > chance)
			{
				return e;
			}
		}
		return null;
	} 


	/////////////////////////////////////////////////////////
	///<summary>[LimitBreak]センス抽選IDを決定する.</summary>
	public static List<uint> CreateProductKnackIds(uint baseCardKnackProbGroupId, uint trainerRarity, uint newKnackId)
	{
		//  候補抽出.
		int rareityIndex = (int)(trainerRarity > 0 ? trainerRarity - 1 : 0);
		// Candidates are the base card's probability group entries with a nonzero weight for the
		// trainer's rarity column. Rarity 0 uses the first column.
		Dictionary<uint, KnackLotteryElm> baseCardKnackProbs = new Dictionary<uint, KnackLotteryElm>();
		foreach (MasterCardKnackProb mstKnackProb in Ws.MasterData.CardKnackProb)
		{
			if (mstKnackProb.KnackProbGroupId != baseCardKnackProbGroupId)
			{
				continue;
			}
			uint odd = mstKnackProb.GetProbs()[rareityIndex];
			if (odd == 0)
			{
				continue;
			}
			MasterCardKnack mstKnack = Ws.MasterData.CardKnack[mstKnackProb.KnackId];
			baseCardKnackProbs.Add(mstKnackProb.KnackId, new KnackLotteryElm {
				id = mstKnackProb.KnackId, rank = mstKnack.CardKnackRank, prob = odd
			});
		}

		//	抽選.
		KnackLotteryElm selKnack = baseCardKnackProbs[newKnackId];	// 指定必ず抽選するID
		List<uint> res;
		// With 12 or fewer candidates, every candidate is listed once. The rest is filled by
		// weighted draws with replacement, because weights are not cleared. For example, 5
		// candidates give 5 ids plus 7 repeats.
		if (baseCardKnackProbs.Count <= SELECT_KNACK_NUM)
		{
			// 候補数が表示枠以下の場合.
			res = baseCardKnackProbs.Keys.ToList();
			IEnumerable<KnackLotteryElm> candidate = baseCardKnackProbs.Select(kv => kv.Value);
			int sumProb = (int)candidate.Sum(k => (long)k.prob);
			while(res.Count < SELECT_KNACK_NUM)
			{
				KnackLotteryElm selKey = lotteryKnack(candidate);
				if (selKey == null)
				{
					break;
				}
				res.Add(selKey.id);
			}
		}
		else
		{
			// 指定のセンスを先頭に追加する.
			res = new List<uint>();
			// With more than 12 candidates, the granted sense comes first and its weight is
			// cleared so it cannot be drawn again.
			res.Add(selKnack.id);
			selKnack.prob = 0;

			// 候補抽選のセットランクを取得(重複はさせない)
			IEnumerable<uint> cateRanks = baseCardKnackProbs.Where(kv => kv.Value.rank != selKnack.rank).Select(kv => kv.Value.rank).Distinct();
			// One sense is drawn from each other rank and its weight cleared. This way every rank
			// except the granted one's appears at least once.
			foreach (uint rank in cateRanks)
			{
				// 現在のランクの抽選を行う
				IEnumerable<KnackLotteryElm> candidate = baseCardKnackProbs.Where(kv => kv.Value.rank == rank).Select(kv => kv.Value);
				KnackLotteryElm selKey = lotteryKnack(candidate);
				if (selKey != null)
				{
					res.Add(selKey.id);
					selKey.prob = 0;
				}
			}

			// 最後に残り全体の抽選を行う.
			IEnumerable<KnackLotteryElm> finalCand = baseCardKnackProbs.Where(kv => kv.Value.prob != 0).Select(kv => kv.Value);
			while (res.Count < SELECT_KNACK_NUM)
			{
				KnackLotteryElm selKey = lotteryKnack(finalCand);
				if (selKey == null)
				{
					break;
				}
				res.Add(selKey.id);
				selKey.prob = 0;
			}
		}
		return res;
	}


	/////////////////////////////////////////////////////////
	///<summary>[LimitBreak]指定ランク以下のセンスを候補から抜く(指定センスは残す)</summary>
	public static List<uint> TruncateProductKnackIds(uint newKnackId, List<uint> srcKnackIds, CSDEF.SPSKILL.RANK truncateRank)
	{
		// Keeps the granted sense and every sense ranked above truncateRank. Lower-ranked ones are
		// removed.
		int trcRank = (int)truncateRank;
		List<uint> trancKyates = srcKnackIds
			.Where(kid => kid == newKnackId || (int)Ws.MasterData.CardKnack[kid].CardKnackRank > trcRank)
			.ToList();
		
		// Truncate後の全件が指定数量なら削減完了. シャッフル返却
		if (srcKnackIds.Count == trancKyates.Count)
		{
			return trancKyates.Shuffle().ToList() ;
		}
		
		// 同じ項目でSELECT_KNACK_NUMになるまで詰め続ける処理.
		List<uint> res = new List<uint>(trancKyates);
		// Otherwise the list is padded back to 12 by repeating a shuffled copy of the kept ids.
		// For example, 5 kept gives 5, then 10, then 12.
		List<uint> ehs = trancKyates.Shuffle().ToList();
		while (res.Count < SELECT_KNACK_NUM)
		{
			int getNum = SELECT_KNACK_NUM - res.Count;
			if (getNum > ehs.Count)
			{
				getNum = ehs.Count;
			}
			res.AddRange(ehs.GetRange(0, getNum));
		}
		return res.Shuffle().ToList();
	}


	/////////////////////////////////////////////////////////
	///<summary>[LimitBreak]演出プロダクション実行</summary>
	private IEnumerator limitBreakProductionProc(uint baseCardId, bool isBaseKira, uint trainerCardId = 0, bool isTrainerKira = false)
	{
		// 1.プロダクションに必要な材料の制御.
		// レアPTから1アップさせた時.
		bool isRarePtMode = (trainerCardId == 0);

		// トレーナーレアリティとMAXLVUP可否を取得
		MasterCard mstBaseCard = Ws.MasterData.Card[baseCardId];
		uint trainerRarity = 0;
		// A rare point raise always raises max level. With a material card, it depends on the base
		// and trainer pairing.
		bool isMaxLvUp = isRarePtMode;
		if (!isRarePtMode)
		{
			MasterCard mstTrainerCard = Ws.MasterData.Card[trainerCardId];
			trainerRarity = mstTrainerCard.CardRarityId;
			isMaxLvUp = Ws.CardUtil.IsMaxLevelUpable(baseCardId, trainerCardId);
		}

		// ベースカードのボーナスセンスがアンロック可能かどうか
		_lbBonusSenseId = (!isRarePtMode && _lbAddSenseCount < 5) ? mstBaseCard.KnackId : 0;

		// センスIdを決めるに必要なデータ群.
		uint knackProbGid = mstBaseCard.KnackProbGroupId;

		// キラ継承フラグの取得.
		bool isInheritKira = !isBaseKira && isTrainerKira;

		// 限界突破によりアンロックした排出センス最大数.
		int addSenseNum = (isRarePtMode || _lbBonusSenseId == 0) ? 0 : Ws.Util.Clamp<int>(_lbAddSenseCount + 1, 0, 5);

		// ローディング表示
		startSpinner();

		// 真っ白画面へ.
		Ws.FadeManager.StartFade(Color.white, 0.5f);
		// The screen fades to white and the background music stops while assets load.
		Ws.SoundManager.StopBgm();

		// ボイス読み込み.
		yield return setupVoiceProc();

		// Texture取得.
		Texture2D texBase = null;
		Texture2D texTrainer = null;
		Texture2D texBonusSense = null;
		// Textures arrive through callbacks. The coroutine waits for them further below before
		// swapping them into the movie.
		Ws.TextureLoader.CardAgent.Exec(tex => texBase = tex, baseCardId, CSDEF.CARD.SIZE.LARGE);
		if (trainerCardId != 0)
		{
			Ws.TextureLoader.CardAgent.Exec(tex => texTrainer = tex, trainerCardId, CSDEF.CARD.SIZE.MIDDLE);
		}
		if (_lbBonusSenseId != 0)
		{
			Ws.TextureLoader.SenseIconAgent.Exec(tex => texBonusSense = tex, _lbBonusSenseId, CSDEF.KNACK.SIZE.LARGE, true);
		}
		
		Func<uint, string> senseToS = (sid) =>
		{
			return string.Format("{0}[{1}]", sid , (CSDEF.SPSKILL.RANK)(int)Ws.MasterData.CardKnack[sid].CardKnackRank);
		};
		
		// 追加センスIDとランク追加
		Texture2D texAddSense = null;
		CSDEF.SPSKILL.RANK addSenseRank = CSDEF.SPSKILL.RANK.NONE;

		// センスIDの候補抽選
		Dictionary<uint, Texture2D> senseTexDic = new Dictionary<uint, Texture2D>();	// 抽選対象IDのTexture管理
		List<List<uint>> sidsList = new List<List<uint>>();
		// Roulette lists are built only when a new sense was granted. maxLevelupExecProc resets
		// _lbAddSenseId to 0 and leaves it there, so rare point raises skip this part.
		if (_lbAddSenseId != 0)
		{
			MasterCardKnack mstSenseId = Ws.MasterData.CardKnack[_lbAddSenseId];
			Ws.Log.Info(Ws.Log.Category.CardList, string.Format("追加センス: {0}", senseToS(_lbAddSenseId)), gameObject);
			addSenseRank = (CSDEF.SPSKILL.RANK)mstSenseId.CardKnackRank;
			Ws.TextureLoader.SenseIconAgent.Exec(tex => texAddSense = tex, _lbAddSenseId, CSDEF.KNACK.SIZE.LARGE, true);

			// 第一段抽選.
			sidsList.Add(CreateProductKnackIds(knackProbGid, trainerRarity, _lbAddSenseId));
			Ws.Log.Info(Ws.Log.Category.CardList, string.Format("=== センスID候補({0}回) ===; {1}", 
				sidsList.Count(), string.Join(", ", sidsList.Last().Select(e => senseToS(e)).ToArray() )), gameObject);
			int svNum = 0;
			// The granted sense's rank decides how many narrowing rounds follow: D adds none, C
			// adds one, and any other rank adds two.
			switch(addSenseRank)
			{
				case CSDEF.SPSKILL.RANK.D: svNum = 0; break;
				case CSDEF.SPSKILL.RANK.C: svNum = 1; break;
				default: svNum = 2; break;
			}

			//  演出上の最大数をもとに抽選Idを抽出.
			List<uint> roulett = sidsList.FirstOrDefault();
			for (int i = 0; i < svNum; i++)
			{
				// Round i removes senses at rank value 1 + i or below from the previous round's
				// list, always keeping the granted sense.
				CSDEF.SPSKILL.RANK trf = (CSDEF.SPSKILL.RANK)(1 + i);
				roulett = TruncateProductKnackIds(_lbAddSenseId, roulett, trf);
				sidsList.Add(roulett);
				Ws.Log.Info(Ws.Log.Category.CardList, string.Format("=== センスID候補({0}回) ===; {1}", 
					sidsList.Count(), string.Join(", ", sidsList.Last().Select(e => senseToS(e)).ToArray() )), gameObject);
			}
			foreach (uint candId in sidsList[0])
			{
				MasterCardKnack mstCand = Ws.MasterData.CardKnack[candId];
				CSDEF.SPSKILL.RANK candSenseRank = (CSDEF.SPSKILL.RANK)mstCand.CardKnackRank;
				// Each distinct candidate icon from the first round is requested once. Null
				// placeholders mark icons still loading.
				if (senseTexDic.ContainsKey(candId) == false)
				{
					senseTexDic.Add(candId, null);
					// keyId is copied into a local so each callback writes its own dictionary
					// slot.
					uint keyId = candId;
					Ws.TextureLoader.SenseIconAgent.Exec(tex => senseTexDic[keyId] = tex, candId, CSDEF.KNACK.SIZE.SMALL, true);
				}
			}
		}

		// 素材読み込み待ち
		yield return new WaitWhile(() => texBase == null);
		if (_lbAddSenseId != 0)
		{
			yield return new WaitWhile(() => texTrainer == null || (_lbBonusSenseId != 0 && texBonusSense == null) || texAddSense == null || senseTexDic.Values.Any(tex => tex == null));
		}
		
		// LWF生成.
		yield return new WaitWhile(Ws.FadeManager.IsFade);
		_lwfBusy = true;
		// Later runs reuse the loaded movie and only rewind the root to frame 1.
		if (_lwfObj != null)
		{
			// 2回目以降は最初に再生する演出だけ動かしておく.
			_lwfMask.gameObject.SetActive(true);
			_lwfObj.gameObject.SetActive(true);
			_lwfObj.GotoAndStopMovie("_root", 1);
		}
		else
		{
			// 1回目はLWF生成&ムービークリップのロード.
			int mc_load_count = 0; // ロードカウントはmc_scene01などが読み込まれた際に++される.
			
			// 読み込まれたのを見てカウント部分を送る処理.
			System.Action<LWFObject, string> postEvent = (obj, mcName) =>
			{
				int resId = 0;
				resId = obj.lwf.AddMovieEventHandler(mcName, null, mv =>
				{
					Ws.Log.Info(Ws.Log.Category.CardList, string.Format("postEvent: mc_load_count={0} mcName={1}", mc_load_count,mcName), gameObject);
					obj.lwf.RemoveMovieEventHandler("_root."+ mcName, resId);
					++mc_load_count;
				});
			};
			
			Ws.Log.Info(Ws.Log.Category.CardList, "rootムービークリップの読み込み開始", gameObject);
			
			LWFLoader.CreateLWF(_lwfRoot, 
				"ws/menu/card/ws_menu_card_sub", 
				LB_LWF_NAME, 
				LB_INF_NAME, 0, null, (int id, LWFObject obj) =>
			{
				_lwfObj = obj;
				ExtLWFDebug.AppendEventCallback(_lwfObj.lwf, onLimitBreakLwfEvent);// イベントコールバックを設定.
				postEvent(obj, "mc_scene01");
				postEvent(obj, "mc_limit_break");
				postEvent(obj, "mc_limit_num");
				postEvent(obj, "mc_bonus");
				postEvent(obj, "mc_scene03_front");
				postEvent(obj, "mc_scene03_back");
				postEvent(obj, "mc_scene04");
				postEvent(obj, "card_main");
				postEvent(obj, "card_sub");
				postEvent(obj, "mc_scene02");
				postEvent(obj, "mc_main_kira");
			}, 0);

			// Waits for the loader to hand back the LWF object before touching it.
			yield return new WaitWhile(() => _lwfObj==null);	// ロード部分だけを見る.

			_lwfMask.gameObject.SetActive(true);
			// 続いてムービークリップのロード.
			Ws.Log.Info(Ws.Log.Category.CardList, "rootムービークリップの読み込み完了", gameObject);
			_lwfObj.GotoAndStopMovie("_root", 1);	// _root自身の停止。

			// Waits until 9 of the registered clips have reported in.
			yield return new WaitWhile(() => mc_load_count < 9);
			Ws.Log.Info(Ws.Log.Category.CardList, string.Format("制御用ムービークリップの読み込み完了({0})", mc_load_count), gameObject);
		}
		stopSpinner();

		// テクスチャの置換.
		System.Action<string, Texture2D> replaceLwfTex = ((string repName, Texture2D repTex) =>
		{
			// Missing textures are skipped, so the movie keeps its own placeholder art for them.
			if (repTex != null)
			{
				LWFLoader.ReplaceTexture(LB_LWF_NAME, repName, repTex);
			}
		});
		
		Ws.Log.Info(Ws.Log.Category.CardList, "Texture置換実行", gameObject);
		replaceLwfTex("dummy_card_l_size", texBase);
		replaceLwfTex("dummy_card_m_size", texTrainer);
		replaceLwfTex("Card_ico_bonus_sence_dummy", texBonusSense);
		replaceLwfTex("Card_ico_sence_dummy", texAddSense);
		// Up to 3 roulette rounds of up to 12 icons each fill slots named by round and position.
		// For example, round 2 position 3 is "ico_sence_dummy_lv2_03".
		for (int level = 0; level < 3 && level < sidsList.Count; level++)
		{
			List<uint> lvSenses = sidsList[level];
			for (int roulettIndex = 0; roulettIndex < lvSenses.Count && roulettIndex < SELECT_KNACK_NUM; roulettIndex++)
			{
				uint candId = lvSenses[roulettIndex];
				string repName = string.Format("ico_sence_dummy_lv{0}_{1:d2}", (level+1), (roulettIndex+1));
				replaceLwfTex(repName, senseTexDic[candId]);
			}
		}

		// ラベルジャンプ.
		System.Action<LWFObject, string, string> setLwfParam = ((obj, mcName, frameLable) =>
		{
			Ws.Log.Info(Ws.Log.Category.CardList, string.Format("setLwfParam; {0}: Str=[{1}]", mcName, frameLable), gameObject);
			obj.lwf.GotoAndStopMovie("_root."+ mcName, frameLable);
		});
		
		Func<bool, string> kiraParam = (bool flg) => flg ? "kira" : "kira0";
		
		// The opening variant depends on whether a material card is used.
		string fr_scene01 = isRarePtMode ? "fr_scene01_strt2" : "fr_scene01_strt1";
		string fr_limit;
		// No max-level gain shows txt4. At 10 or more limit breaks beforehand, txt2 is used only
		// when kira is inherited, else txt4. Otherwise txt1.
		if (!isMaxLvUp)
		{
			fr_limit = "fr_limit_txt4";
		}
		else if (_lbBeforeCount >= 10)
		{
			fr_limit = isInheritKira ? "fr_limit_txt2" : "fr_limit_txt4";
		}
		else
		{
			fr_limit = "fr_limit_txt1";
		}
		// For example, 3 limit breaks beforehand shows fr_num4. Anything from 10 up shows
		// fr_num11.
		string fr_num = string.Format("fr_num{0}", _lbBeforeCount >= 10 ? 11 : _lbBeforeCount + 1);
		string fr_bonus = string.Format("fr_bonus{0}", addSenseNum);
		// The roulette frame follows the number of rounds, clamped to 1..3. With no granted sense
		// the list is empty and fr_lot1 is used.
		string fr_lot = string.Format("fr_lot{0}", Ws.Util.Clamp<int>(sidsList.Count, 1, 3));
		string fr_sense = "fr_sense_d";
		if (addSenseRank != CSDEF.SPSKILL.RANK.NONE)
		{
			// A granted sense shows the frame for its rank name in lower case. With none, the D
			// frame is used.
			fr_sense = string.Format("fr_sense_{0}", addSenseRank.ToString().ToLower());
		}
		
		setLwfParam(_lwfObj, "mc_scene01", fr_scene01);
		setLwfParam(_lwfObj, "mc_limit_break", fr_limit);
		setLwfParam(_lwfObj, "mc_limit_num", fr_num);
		setLwfParam(_lwfObj, "mc_bonus", fr_bonus);
		setLwfParam(_lwfObj, "mc_scene03_front", fr_lot);
		setLwfParam(_lwfObj, "mc_scene03_back", fr_lot);
		setLwfParam(_lwfObj, "mc_scene04", fr_sense);
		setLwfParam(_lwfObj, "card_main", kiraParam(isBaseKira));
		setLwfParam(_lwfObj, "card_sub", kiraParam(isTrainerKira));
		// Constant部分の上書き.
		setLwfParam(_lwfObj, "mc_scene01.card_main01", kiraParam(isBaseKira));
		setLwfParam(_lwfObj, "mc_scene01.card_sub01", kiraParam(isTrainerKira));
		setLwfParam(_lwfObj, "mc_scene02", kiraParam(isInheritKira));
		setLwfParam(_lwfObj, "mc_main_kira", kiraParam(isBaseKira || isTrainerKira));
		
		// ヘッダフッタを隠す。
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetHeaderActive(false);
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetFooterActive(false);
		
		// スキップ状態の初期化.
		_lbScene = LB_SCENE.None;
		_lbSkipEnable = false;
		_lbSkipped = false;

		// こうしないとフリーズしたように見えるので一律で実行する
		Ws.FadeManager.StartFade(Color.clear, 0.5f);

		// 演出開始→終了待ち.
		Ws.Log.Info(Ws.Log.Category.CardList, "LWFの再生開始", gameObject);
		_lwfObj.GotoAndPlayMovie("_root", "strt_frame");
		
		// _lwfBusyをイベント発火でOFFにできる.
		Ws.Log.Info(Ws.Log.Category.CardList, "LWFの再生完了待ち", gameObject);
		// _lwfBusy is cleared only by the "uniEnd" event in onLimitBreakLwfEvent.
		yield return new WaitWhile(() => _lwfBusy);
		Ws.Log.Info(Ws.Log.Category.CardList, "LWFの再生完了", gameObject);

		// 白飛びフェードから通常画面へ.
		Ws.FadeManager.StartFade(Color.white, 0.5f);
		Ws.SoundManager.StopBgm();

		// センスゲットポップアップが表示されているならそれが閉じるのを待ち、フェードが完了するのを待つ。
		yield return new WaitWhile(() => _sensePopup.IsActive || Ws.FadeManager.IsFade());
		_lwfObj.gameObject.SetActive(false);
		_lwfMask.gameObject.SetActive(false);

		// 真っ白画面無しに通常画面へ.
		Ws.FadeManager.StartFade(Color.clear, 0.5f);
		Ws.SoundManager.PlayBgm(SoundManager.BGM_TYPE.EditMode);

		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetHeaderActive(true);
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetFooterActive(true);
	}


	/////////////////////////////////////////////////////////
	///<summary>限界突破実行</summary>
	private IEnumerator limitBreakExecProc()
	{
		// 素材選択チェック
		ulong trainerUserCardId = getSelectUserCardId();
		// A missing material selection ends without a dialog and releases the busy flag.
		if (trainerUserCardId == 0)
		{
			_coroutineBusy = false;
			yield break;
		}

		// ステータス取得
		MessageDialog.Option opt = new MessageDialog.Option(MessageDialog.Option.Default)
		{
			lineSpacing = 1.2f,
		};
		CardWork wkBaseCard = Ws.WorkData.Work.User.Cards[_baseUserCardId];
		CardWork wkTrainerCard = Ws.WorkData.Work.User.Cards[trainerUserCardId];
		uint baseCardId = wkBaseCard.CardId;
		uint trainerCardId = wkTrainerCard.CardId;
		MasterCard mstBaseCard = Ws.MasterData.Card[baseCardId];
		MasterCard mstTrainerCard = Ws.MasterData.Card[trainerCardId];
		bool isBaseKira = wkBaseCard.IsKira;
		bool isTrainerKira = wkTrainerCard.IsKira;
		// シーケンス前のMAXLVと後のMAXLVは数値自体がドラスティックに変わる事があるので予め保存しておく.
		uint maxLv0 = Ws.CardUtil.GetLevelMax(baseCardId, wkBaseCard.LbCnt);
		uint maxLv1 = 0;
		if (Ws.CardUtil.IsMaxLevelUpable(baseCardId, trainerCardId))
		{
			// A pairing that raises max level goes up by 1, unless the card already has 10 limit
			// breaks.
			maxLv1 = wkBaseCard.LbCnt < 10 ? maxLv0 + 1 : maxLv0;
		}
		// For example, 2 extra senses shows "2/5" becoming "3/5". At 5 the value becomes -1 and
		// that row is omitted.
		int addCnt = (wkBaseCard.KnackAddCnt < 5) ? (int)wkBaseCard.KnackAddCnt : -1;

		// 確認メッセージ.
		// . Alert取得
		string alertMsg = getAlertMessage(Ws.CardUtil.GetAlertStatusList(new ulong[] {trainerUserCardId}));

		// . キャンペーン取得
		DateTime nowDt = Ws.WTTime.GetNowJST();
		string campaignText = getCampaignMessage(nowDt, Ws.WorkData.Work.Mode.Card.LimitBreakCampaigns, CAMPAIGN_BULLET);
		if(!string.IsNullOrEmpty(campaignText))
		{
			// Campaign text goes above any alerts, the same as in training.
			alertMsg = string.IsNullOrEmpty(alertMsg) ? campaignText : campaignText + "\n\n" + alertMsg;
		}

		// . 確認メッセージ
		string title = Ws.TextResources.GetText("TXT_PC__00019");
		string message = Ws.TextResources.GetText("TXT_PC__00020");
		int height = 500 + (Ws.Util.GetLineNum(alertMsg) * DIALOG_APPEND_LINE_HEIGHT);

		List<GameObject> append = new List<GameObject>();
		append.Add(MessageDialog.CreateAddItem(30));

		if (maxLv1 != 0)
		{
			string titleMaxLv = Ws.TextResources.GetText("TXT_PC__00078");
			append.Add(MessageDialog.CreateAddItem(titleMaxLv, maxLv0, maxLv1));
			append.Add(MessageDialog.CreateAddItem(10));
		}
		append.Add(MessageDialog.CreateAddItem(Ws.TextResources.GetText("TXT_PC__00079"), TextAnchor.MiddleCenter));

		if (addCnt >= 0)
		{
			string title0 = Ws.TextResources.GetText("TXT_PC__00047");
			string val0acv = string.Format("{0}/{1}", addCnt, 5);
			string val0bfr = string.Format("{0}/{1}", addCnt+1, 5);
			append.Add(MessageDialog.CreateAddItem(10));
			append.Add(MessageDialog.CreateAddItem(title0, val0acv, val0bfr));
		}

		// 警告 とキャンペーン
		append.Add(MessageDialog.CreateAddItem(20));
		append.Add(MessageDialog.CreateAddItem(alertMsg, TextAnchor.MiddleLeft));

		int result = -1;
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(message, Ws.DialogManager.TemplateType.CancelOk, title, (int id) =>
		{
			result = id;
		}, 999, height, Ws.DialogManager.SizeType.Default, null, null, opt, append.ToArray());
		yield return new WaitWhile(()=>{return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();});
		if (result != (int)Constants.Menu.Common.ButtonId.Ok)
		{
			_coroutineBusy = false;
			yield break;
		}
		// Input is locked for the request and the production. updateMode into sense selection
		// restores the internal flag because that mode is not None.
		setInternalEnable(false);// 無効化.
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetInteractable(false);

		// 限界突破前のレベルとセンス増加枚数の保存.
		_lbBeforeCount = (int)wkBaseCard.LbCnt;
		_lbAddSenseCount = (int)wkBaseCard.KnackAddCnt;
		_lbAddSenseId = 0;// 前に取得したのが残ってたら演出が見れないので.

		// API通信実行.
		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Card.DoLimitBreak>(new Ws.Net.Mode.Card.DoLimitBreak
		{
			BaseUserCardId = _baseUserCardId,
			TrainerUserCardId = trainerUserCardId,
		});

		// 演出パート.
		{
			Ws.WorkData.Result.Mode.Card.DoLimitBreakWork wkDLB = Ws.WorkData.Work.Result.Mode.Card.DoLimitBreak;
			// The sense the server granted drives the roulette lists and the final reveal.
			_lbAddSenseId = wkDLB.NewKnackId;
			yield return limitBreakProductionProc(baseCardId, isBaseKira, trainerCardId, isTrainerKira);
		}

		// 限界突破完了画面.
		deleteTargetCard(trainerUserCardId);
		clearSelectUserCardAll();
		_cardInfo.Reflesh();
		_cardViewHaveNumObj.Reflesh();
		updateSelectInfoPlate();
		updateFooterLimitBreakButtons();
		updateViewCards(getSortFilterParam());
		updateCardItemParam(_baseUserCardId);
		// The screen moves on to choosing which senses the card keeps.
		updateMode(Mode.LimitBreakSenseSelect, _baseUserCardId);

		_coroutineBusy = false;
	}


	/////////////////////////////////////////////////////////
	///<summary>2つのラベルからランダムに1つを選ぶ.</summary>
	private string randomLabel(string labelA, string labelB)
	{
		string ret = string.Empty;
		int result = UnityEngine.Random.Range(0, 1000);
		ret = (result < 500) ? labelA : labelB;
		Ws.Log.Info(Ws.Log.Category.CardList, string.Format("ランダムラベル Value={0} Result=[{1}]", result, ret));
		return ret;
	}


	/////////////////////////////////////////////////////////
	/// <summary>
	/// 背景: 汎用読み込みシーン(LOAD)でやられてるやり方をペシる
	/// </summary>
	private void onLwfSimpleSeCall(string name)
	{
		const string LWF_SE_CALL_EVENT = "seCall_"; // 演出部分から指定される任意のサウンド鳴らすための命令
		// Any event named "seCall_" plus a label plays that label. The length check ignores the
		// bare prefix.
		if (!string.IsNullOrEmpty(name) && name.StartsWith(LWF_SE_CALL_EVENT) && name.Length > LWF_SE_CALL_EVENT.Length)
		{
			string sndLabel = name.Substring(LWF_SE_CALL_EVENT.Length);
			USnd.AudioManager.Play(sndLabel);
		}
	}


	////////////////////////////////////////////////////////
	///<summary>限界突破演出イベントコールバック</summary>
	private void onLimitBreakLwfEvent(LWF.LWF lwf, string name)
	{
		// 単体サウンド命令.
		onLwfSimpleSeCall(name);

		switch (name)
		{
		case "unionStrt":
			// 序盤演出.
			Ws.Log.Info(Ws.Log.Category.CardList, "Scene01: 序盤演出", gameObject);
			// Each scene start records the scene for skipping and closes any open skip window.
			_lbScene = LB_SCENE.Start;
			_lbSkipEnable = false;
			_lbSkipped = false;
			break;
		case "seWhistle":
			USnd.AudioManager.Play(SoundManager.SE_LB_WHISTLE);
			USnd.AudioManager.Play(SoundManager.SE_LB_DRIBBLE1);
			break;
		case "bgm01Strt":
			// 疑似BGM.
			Ws.SoundManager.PlayBgm(SoundManager.BGM_TYPE.LimitBreak1);
			break;
		case "buttSkip":
			// Scene01スキップ可能になった.
			_lbSkipEnable = true;
			_lbSkipped = false;
			break;
		case "cutIn1":
		case "cutIn2":
		case "cutIn3":
			// カードイン効果音.
			USnd.AudioManager.Play(SoundManager.SE_LB_CUTIN);
			break;
		case "seDribble01":
			USnd.AudioManager.Play(SoundManager.SE_LB_DRIBBLE1);
			break;
		case "seDribble02":
			USnd.AudioManager.Play(SoundManager.SE_LB_DRIBBLE2);
			break;
		case "seRan01":
			USnd.AudioManager.Play(SoundManager.SE_LB_RUN1);
			break;
		case "seRan02":
			USnd.AudioManager.Play(SoundManager.SE_LB_RUN2);
			break;
		case "unionLoad":
			// 限界突破数演出
			Ws.Log.Info(Ws.Log.Category.CardList, "Scene02: 限界突破数演出(キラ継承含む)", gameObject);
			_lbScene = LB_SCENE.LimitBreak;
			_lbSkipEnable = false;
			_lbSkipped = false;
			// The flash sound handle is kept so the roulette start can fade it out.
			_lbFlashSe = USnd.AudioManager.Play(SoundManager.SE_LB_FLASH);
			break;
		case "seCardHit01":	// セット表示.
			USnd.AudioManager.Play(SoundManager.SE_LB_CARD_HIT);
			break;
		case "seNumber01":	// 矢印+数字表示.
			USnd.AudioManager.Play(SoundManager.SE_LB_NUMBER);
			break;
		case "seVoice01":	// Voice「限界突破を果たしました」
			USnd.AudioManager.Play(randomLabel(VID_MAX_LEVEL01, VID_MAX_LEVEL02));
			break;
		case "kiraThrough":
		case "kiraStrt":
			_lbSkipEnable = false;
			// Both kira events close the skip window. Only "kiraStrt" plays the sound.
			if(name == "kiraStrt")
			{
				USnd.AudioManager.Play(SoundManager.SE_LB_KIRA1);
			}
			break;
		case "seKira02":
			USnd.AudioManager.Play(SoundManager.SE_LB_KIRA2);
			break;
		case "mc2Bonus":		// Scene03前半
		case "bonusStrt":
			// Re-entering the bonus scene does not reset skip state. The second event name only
			// logs the first time.
			if (_lbScene != LB_SCENE.UnlockBonus)
			{
				Ws.Log.Info(Ws.Log.Category.CardList, "Scene03: ボーナスセンスカウント(1～4回)", gameObject);
				_lbScene = LB_SCENE.UnlockBonus;
				_lbSkipEnable = false;
				_lbSkipped = false;
			}
			break;
		case "bonusThrough":
		case "bonusIcoStrt":	// Scene03後半.
			Ws.Log.Info(Ws.Log.Category.CardList, name=="bonusIcoStrt"? "Scene03: ボーナスセンスアンロック" : "Scene03: ボーナスセンスアンロック(スルー)", gameObject);
			_lbScene = LB_SCENE.UnlockBonus;
			_lbSkipEnable = false;
			_lbSkipped = false;
			break;
		case "se02Start":
			USnd.AudioManager.Play(SoundManager.SE_LB_CHAIN);
			break;
		case "bonusIcoFrst":	// スキップが可能になった地点.
			_lbSkipEnable = true;
			break;
		case "se04Start":		// 「パネルバチン」音(ボーナスセンス解放)
			USnd.AudioManager.Play(SoundManager.SE_LB_UNLOCK);
			break;
		case "se05Start":		// アイコン弾け音.
			USnd.AudioManager.Play(SoundManager.SE_LB_SENSE);
			break;
		case "bonusWindow":		// プロダクション用ボーナスセンスポップアップ 
			// ex:限界突破により新たにボーナスセンスが解放されました。
			USnd.AudioManager.Play(VID_BONUS_SENSE_GET);
			// Shows the bonus sense chosen in limitBreakProductionProc and closes skipping while
			// the popup is up.
			_sensePopup.Open(_lbBonusSenseId);
			_lbSkipEnable = false;
			break;
		case "se02End":			// ポップアップを閉じる処理が来たタイミング.
			_sensePopup.Close();
			break;
		case "roulette1Strt":	// Scene04: 初回抽選.
		case "roulette2Strt":	// 2回目抽選.
		case "roulette3Strt":	// 3回目抽選.
			Ws.Log.Info(Ws.Log.Category.CardList, "Scene04: センスルーレット", gameObject);
			_lbScene = LB_SCENE.Roulette;
			_lbSkipEnable = false;
			_lbSkipped = false;
			// A still-playing flash sound is faded out over 0.1 seconds, then its handle is
			// cleared.
			if (_lbFlashSe > 0)
			{
				USnd.AudioManager.Stop(_lbFlashSe, 0.1f);
				_lbFlashSe = 0;
			}
			break;
		case "roulette1":		// ルーレット開始 1回目
			USnd.AudioManager.Play(SoundManager.SE_LB_TAP);
			Ws.SoundManager.PlayBgm(SoundManager.BGM_TYPE.LimitBreak2);
			break;
		case "roulette2":		// ルーレット開始 2回目
			USnd.AudioManager.Play(SoundManager.SE_LB_TAP);
			Ws.SoundManager.PlayBgm(SoundManager.BGM_TYPE.LimitBreak3);
			break;
		case "roulette3":		// ルーレット開始 3回目
			USnd.AudioManager.Play(SoundManager.SE_LB_TAP);
			Ws.SoundManager.PlayBgm(SoundManager.BGM_TYPE.LimitBreak4);
			break;
		case "seSpin01":		// 再生終了1回目
			USnd.AudioManager.Play(SoundManager.SE_LB_SPIN1);
			break;
		case "seSpin02":		// 再生終了2回目
			USnd.AudioManager.Play(SoundManager.SE_LB_SPIN2);
			break;
		case "seSpin03":		// 再生終了3回目
			USnd.AudioManager.Play(SoundManager.SE_LB_SPIN3);
			break;
		case "seHeart01":		// 鼓動音.
			USnd.AudioManager.Play(SoundManager.SE_LB_HEARTBEAT);
			break;
		case "senseGetStrt":	// Scene05: センス画面開始
			Ws.Log.Info(Ws.Log.Category.CardList, "Scene05: 確定センス演出", gameObject);
			_lbScene = LB_SCENE.SenseDisp;
			_lbSkipEnable = false;
			_lbSkipped = false;
			USnd.AudioManager.Play(SoundManager.SE_LB_TAP);
			
			break;
		case "buttEffectSkip":	// 演出スキップ可能になったタイミング.
			// The energy sound handle is kept so that "seSense01" can fade it out over one second.
			_lbEnergySe = USnd.AudioManager.Play(SoundManager.SE_LB_ENERGY);
			_lbSkipEnable = true;
			_lbSkipped = false;
			break;
		case "EffectSkipEnd":	// 演出スキップ可能が終わったタイミング.
			_lbSkipEnable = false;
			break;
		case "seSense01":		// センスゲット効果音.
			if (_lbEnergySe > 0)
			{
				USnd.AudioManager.Stop(_lbEnergySe, 1.0f);
				_lbEnergySe = 0;
			}
			USnd.AudioManager.Play(SoundManager.SE_LB_SENSE);
			break;
		case "senseWindow":		// センス表示.
			// voice
			MasterCardKnack mstKnack = Ws.MasterData.CardKnack[_lbAddSenseId];
			// The voice pair depends on the granted sense's rank. C and D share a pair.
			switch ((CSDEF.SPSKILL.RANK)(int)mstKnack.CardKnackRank)
			{
			case CSDEF.SPSKILL.RANK.A:
				USnd.AudioManager.Play(randomLabel(VID_SENSE_GET_A01, VID_SENSE_GET_A02));
				break;
			case CSDEF.SPSKILL.RANK.B:
				USnd.AudioManager.Play(randomLabel(VID_SENSE_GET_B01, VID_SENSE_GET_B02));
				break;
			case CSDEF.SPSKILL.RANK.C:
			case CSDEF.SPSKILL.RANK.D:
				USnd.AudioManager.Play(randomLabel(VID_SENSE_GET_C01, VID_SENSE_GET_C02));
				break;
			}
			_sensePopup.Open(_lbAddSenseId);
			break;
		case "uniEnd":			// プロダクション終了&ポップアップを閉じる処理が来たタイミング.
			_sensePopup.Close();
			USnd.AudioManager.Play(SoundManager.SE_OK);
			Ws.SoundManager.StopBgm();
			// Ends the wait in limitBreakProductionProc.
			_lwfBusy = false;
			break;
		case "unionStrtPoint":		// Scene01-Point.
			Ws.Log.Info(Ws.Log.Category.CardList, "Scene01-Pt: 序盤演出(ポイント版)", gameObject);
			_lbScene = LB_SCENE.StartPt;
			_lbSkipEnable = false;
			_lbSkipped = false;
			break;
		case "buttSkip2":
			// Scene01スキップ可能になった.
			_lbSkipEnable = true;
			_lbSkipped = false;
			break;
		case "unionLoad2":	// Scene02-Point.
			Ws.Log.Info(Ws.Log.Category.CardList, "Scene02-Pt: 限界突破数演出(ポイント版)", gameObject);
			_lbScene = LB_SCENE.LimitBreakPt;
			_lbSkipEnable = false;
			_lbSkipped = false;
			_lbFlashSe = USnd.AudioManager.Play(SoundManager.SE_LB_FLASH);
			break;
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>演出のスキップ状態の送信.</summary>
	public void OnLimitBreakSkipTouched()
	{
		// One skip per window: _lbSkipped stays set until an event reopens skipping.
		if(_lbSkipEnable && !_lbSkipped)
		{
			string movePath = string.Empty;
			string frameLable = string.Empty;
			switch(_lbScene)
			{
			case LB_SCENE.Start:	// 序盤cutin_skip
			case LB_SCENE.LimitBreak:
				movePath = "mc_scene01";
				frameLable = "cutin_skip";
				break;
			case LB_SCENE.UnlockBonus:
				movePath = "mc_bonus.bosets.bonus";
				// The bonus skip lands on a different end frame when fewer than 4 extra senses
				// were unlocked beforehand.
				frameLable = _lbAddSenseCount < 4 ? "fr_bonus_end2" : "fr_bonus_end";
				break;
			case LB_SCENE.Roulette:
				// ルーレット中はスキップしない.
				break;
			case LB_SCENE.SenseDisp:
				movePath = "mc_scene04.sense.mc_sense";
				frameLable = "fr_icon_get";
				break;
			case LB_SCENE.StartPt:	// 序盤cutin_skip2
				movePath = "mc_scene01";
				frameLable = "cutin_skip2";
				break;
			}
			if (!string.IsNullOrEmpty(movePath) && !string.IsNullOrEmpty(frameLable))
			{
				Ws.Log.Info(Ws.Log.Category.CardList, string.Format("アニメスキップ要求受付 Scene=[{0}] Mc=[{1}] Label=[{2}]",
					_lbScene,  movePath, frameLable), null);
				_lwfObj.GotoAndPlayMovie("_root." + movePath, frameLable);
			}
			_lbSkipped = true;
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>限界突破実行ボタンのイベントハンドラ</summary>
	public void OnLimitBreakExecButtonClicked()
	{
		if (_coroutineBusy)
		{
			return;
		}
		_coroutineBusy = true;
		USnd.AudioManager.Play(SoundManager.SE_OK);
		StartCoroutine(limitBreakExecProc());
	}


	/////////////////////////////////////////////////////////
	/// <summary>指定したUserCardIdのカードをアイテム表示状態で削除する</summary>
	private void deleteTargetCard(ulong userCardId, bool noDelete = false)
	{
		// The info plate is cleared first if it shows the card.
		if(userCardId == _cardInfo.UserCardId)
		{
			_cardInfo.Clear();
		}
		// With noDelete, the local data and view survive and the card is only removed from the
		// view caches, so the next updateViewCards hides it.
		if(!noDelete)
		{
			_localCardDic.Remove(userCardId);
		}
		_viewCardDic.Remove(userCardId);
		_viewElmDic.Remove(userCardId);
		if(!noDelete)
		{
			// The view object is destroyed and its cache entry removed. The card must have a view
			// here, or the dictionary indexer throws.
			Destroy(_itemElmDic[userCardId].itemObj.gameObject);
			_itemElmDic.Remove(userCardId);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>MAX LVup実行ボタンのイベントハンドラ</summary>
	public void OnMaxLevelUpExecButtonClicked()
	{
		if (_coroutineBusy)
		{
			return;
		}
		_coroutineBusy = true;
		USnd.AudioManager.Play(SoundManager.SE_OK);
		StartCoroutine(maxLevelupExecProc());
	}


	/////////////////////////////////////////////////////////
	/// <summary>カードMAX LVup実行プロセス.</summary>
	private IEnumerator maxLevelupExecProc()
	{
		// 素材選択チェック
		ulong targetUserCardId = getSelectUserCardId();
		if (targetUserCardId == 0)
		{
			_coroutineBusy = false;
			yield break;
		}

		// ステータス取得
		MessageDialog.Option opt = new MessageDialog.Option(MessageDialog.Option.Default)
		{
			lineSpacing = 1.2f,
		};

		// 確認メッセージ.
		string title = Ws.TextResources.GetText("TXT_PC__00011");
		string message = Ws.TextResources.GetText("TXT_PC__00012");
		
		// 各種値の取得.
		CardWork wkCard = Ws.WorkData.Work.User.Cards[targetUserCardId];
		// The confirmation shows the current max level and that level plus one.
		int lvBefore = (int)Ws.CardUtil.GetLevelMax(wkCard.CardId, wkCard.LbCnt);
		int lvAfter = lvBefore + 1;
		string lvName = Ws.TextResources.GetText("TXT_PC__00078");
		int ptBefore = _selectInfo.TotalRarePt;
		// The rare point rows show the plate's total and that total minus 50000.
		int ptAfter = ptBefore - 50000;
		string ptName = Ws.ItemUtil.GetRewardName(CSDEF.REWARD.CATE.RARE_PT, 0, 0, 0, 0);

		List<GameObject> append = new List<GameObject>();
		append.Add(MessageDialog.CreateAddItem(40));
		append.Add(MessageDialog.CreateAddItem(lvName, lvBefore, lvAfter));
		append.Add(MessageDialog.CreateAddItem(20));
		append.Add(MessageDialog.CreateAddItem(ptName, ptBefore, ptAfter));

		int result = -1;
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(message, Ws.DialogManager.TemplateType.CancelOk, title, (int id) =>
		{
			result = id;
		}, 999, 0, Ws.DialogManager.SizeType.Default, null, null, opt, append.ToArray());
		yield return new WaitWhile(()=>{return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();});
		if (result != (int)Constants.Menu.Common.ButtonId.Ok)
		{
			_coroutineBusy = false;
			yield break;
		}

		setInternalEnable(false);// 無効化.
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetInteractable(false);

		// 演出に必要な各種レベル・カードIDデータの取得.
		uint targetCardId = wkCard.CardId;
		bool isTargetKira = wkCard.IsKira;

		// 演出前素材取得
		MasterCard mstCard = Ws.MasterData.Card[targetCardId];

		// 演出前の限界突破数とセンス追加数を取得しておく
		_lbBeforeCount = (int)wkCard.LbCnt;
		_lbAddSenseCount = (int)wkCard.KnackAddCnt;
		_lbAddSenseId = 0;// 前に取得したのが残ってたら演出が見れないので.

		// API通信実行.
		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Card.DoMaxLvUp>(new Ws.Net.Mode.Card.DoMaxLvUp
		{
			UserCardId = targetUserCardId,
		});
		
		// Called without a trainer card, which selects the rare point variant of the production.
		yield return limitBreakProductionProc(targetCardId, isTargetKira);
		
		// 限界突破数が上限に達したカードは一覧から除外する.
		if(_lbBeforeCount >= 9)
		{
			deleteTargetCard(targetUserCardId, true);
		}
		clearSelectUserCardAll();
		_cardInfo.Reflesh();
		_cardViewHaveNumObj.Reflesh();
		updateSelectInfoPlate();
		updateFooterMaxLevelUpButtons();
		updateViewCards(getSortFilterParam());
		updateCardItemParam(targetUserCardId);

		// 有効化
		setInternalEnable(true);
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetInteractable(true);

		_coroutineBusy = false;
	}


	/////////////////////////////////////////////////////////
	///<summary>センスセット選択用確定画面ポップアップのコールバック</summary>
	void SenseConfirmPopup.IEventNotyfy.OnNotifyEvent(Ws.SceneControllerMessage.BASIC_ACTION.TYPE type)
	{
		// Any action other than OK counts as cancel. Closing the popup ends the wait in
		// senseConfirmPopupProc.
		_senseConfirmDecide = (type == Ws.SceneControllerMessage.BASIC_ACTION.TYPE.OK);
		_senseConfirmPopupRoot.gameObject.SetActive(false);
		_senseConfirmPopupRoot.NotifyTarget = null;
	}


	/////////////////////////////////////////////////////////
	///<summary>センスセット選択用確定画面ポップアップ</summary>
	private IEnumerator senseConfirmPopupProc()
	{
		// 古い項目の削除.
		foreach (Transform child in _senseConfirmContent)
		{
			Destroy(child.gameObject);
		}

		// ポップアップ表示.
		_senseConfirmPopupRoot.NotifyTarget = gameObject;
		_senseConfirmPopupRoot.gameObject.SetActive(true);

		// 選択候補を引数に与えて該当するただ1つのオブジェクトを返す.
		Func<uint, SenseListItemObj> searchSenseItemObj = (uint uno) =>
		{
			SenseElm e = _selectSenseItemList.FirstOrDefault(elm => elm.uniqueNo == uno);
			return e != null ? e.item : null;
		};
		// 固定アイテムだけを検出して返すメソッド.
		Func<SenseListItemObj> searchFixSenseItemObj = () =>
		{
			SenseElm e = _selectSenseItemList.LastOrDefault(elm => elm.fixSense);
			return e != null ? e.item : null;
		};

		// 選択されたセンスの一覧を作成する.
		List<SenseListItemObj> itemList = new List<SenseListItemObj>(4);
		// The first three plate slots are read in order. Only rows still marked selected are
		// copied.
		for (int i = 0; i < 3; i++)
		{
			uint senseId;
			uint uniqueNo;
			if (_senseInfo.GetSenseIdAndUniqueNo(i, out senseId, out uniqueNo))
			{
				SenseListItemObj e = searchSenseItemObj(uniqueNo);
				if(e != null && e.IsSelected)
				{
					itemList.Add(e);
				}
			}
		}
		// The fixed sense is always shown last in the confirmation if it exists.
		SenseListItemObj fixItemObj = searchFixSenseItemObj();
		if (fixItemObj != null)
		{
			itemList.Add(fixItemObj);
		}
		List<uint> senseIds = new List<uint>();
		foreach (SenseListItemObj item in itemList)
		{
 			// The popup shows copies of the rows, and each copy has its forced-selected look
 			// cleared.
 			GameObject obj = Instantiate(item.gameObject, _senseConfirmContent, false);
			SenseListItemObj itemObj = obj.GetComponent<SenseListItemObj>();
			itemObj.SetForceSelected(false);
		}


		// 非同期ポップアップ完了待ち.
		_senseConfirmDecide = false;
		yield return new WaitWhile(() => _senseConfirmPopupRoot.gameObject.activeSelf);
	}


	/////////////////////////////////////////////////////////
	///<summary>センスセット選択プロセス.</summary>
	private IEnumerator senseSelectDecideProc()
	{
		// 確認ダイアログ表示
		yield return senseConfirmPopupProc();
		// Cancelling releases the busy flag and keeps the current picks.
		if (!_senseConfirmDecide)
		{
			_coroutineBusy = false;
			yield break;
		}

		// 選択したセンスIDの配列を作る. 固定センスは含めない.
		List<uint> senseIds = new List<uint>();
		foreach (SenseElm elm in _selectSenseItemList)
		{
			if (!elm.fixSense && elm.item.IsSelected)
			{
				senseIds.Add(elm.senseId);
			}
		}
		if (senseIds.Count == 0)
		{
			_coroutineBusy = false;
			yield break;
		}

		// API通信実行.
		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Card.SelectKnacks>(new Ws.Net.Mode.Card.SelectKnacks
		{
			KnackIds = senseIds.ToArray(),
		});
		
		// ダイアログ表示.
		string msg = Ws.TextResources.GetText("TXT_PC__00063");
		string title = Ws.TextResources.GetText("TXT_PC__00062");

		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(msg, Ws.DialogManager.TemplateType.OkOnly, title, null, 999, 0, Ws.DialogManager.SizeType.Small, null, null, MessageDialog.Option.Default);

		// ダイアログが閉じるのを待つ.
		yield return new WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());
		_cardInfo.Reflesh();
		clearSenseSelectList();
		// Menu interaction, turned off on entering sense selection, is restored once the choice is
		// saved.
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetInteractable(true);
		// Returns to material selection for the same base card, so another limit break can follow.
		updateMode(Mode.LimitBreakCardSelect, _baseUserCardId);
		_coroutineBusy = false;
	}


	/////////////////////////////////////////////////////////
	///<summary>センスセット選択決定ボタンのイベントハンドラ</summary>
	public void OnSenseSelectDecideButtonClicked()
	{
		// senseSelectDecideProc releases the busy flag on every exit path.
		if (!_coroutineBusy)
		{
			_coroutineBusy = true;
			USnd.AudioManager.Play(SoundManager.SE_OK);
			StartCoroutine(senseSelectDecideProc());
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>売却ボタンのイベントハンドラ</summary>
	public void OnSellButtonClicked()
	{
		if (!_coroutineBusy)
		{
			// Starts sell selection with no base card.
			USnd.AudioManager.Play(SoundManager.SE_OK);
			updateMode(Mode.SellCardSelect);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>トレーニングボタンのイベントハンドラ(カーソルより)</summary>
	public void OnTrainingButtonClickedFromCursor()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_OK);
			// The cursor's card becomes the base card, and the last used training tab decides the
			// mode.
			updateMode(getActiveTabTrainingMode(), _selectUserCardId);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>スキル強化ボタンのイベントハンドラ(カーソルより)</summary>
	public void OnSkillUpButtonClickedFromCursor()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_OK);
			// The cursor's card becomes the skill upgrade target.
			updateMode(Mode.SkillUpSelect, _selectUserCardId);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>限界突破ボタンのイベントハンドラ(カーソルより)</summary>
	public void OnLimitBreakButtonClickedFromCursor()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_OK);
			// The cursor's card becomes the base card for limit break.
			updateMode(Mode.LimitBreakCardSelect, _selectUserCardId);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>ユーザーカード詳細表示プロセス.</summary>
	///<param name="editable">詳細ポップアップを修正可能フラグ</param>
	private IEnumerator userCardDetailPopupProc(ulong userCardId, bool editable)
	{
		bool faviconChange = false;
		bool isFavorite = false;
		// reqMode starts as the current mode, so closing the popup without a mode button keeps the
		// screen where it is.
		Mode reqMode = _mode;
		CardWork wkCard = Ws.WorkData.Work.User.Cards[userCardId];
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowUserCard(wkCard, info =>
		{
			// お気に入りの状態.
			if (editable && info.FaviconChangeStatus != UserCardDetailInfoPopup.FaviconChange.None)
			{
				Ws.Log.Info(Ws.Log.Category.CardList, "お気に入りの状態が変更されたのでサーバーへ通知: " + info.FaviconChangeStatus.ToString(), null);
				faviconChange = true;
				isFavorite = (info.FaviconChangeStatus == UserCardDetailInfoPopup.FaviconChange.FromOffToOn);
			}

			// カードの遷移処理.
			if (editable)
			{
				switch (info.PushedButtonId)
				{
				case UserCardDetailInfoPopup.ButtonId.Training:
					reqMode = getActiveTabTrainingMode();
					break;
				case UserCardDetailInfoPopup.ButtonId.SkillTraining:
					reqMode = Mode.SkillUpSelect;
					break;
				case UserCardDetailInfoPopup.ButtonId.LimitBreak:
					reqMode = Mode.LimitBreakCardSelect;
					break;
				}
			}
		}, editable ? UserCardDetailInfoPopup.EditMode.Edit : UserCardDetailInfoPopup.EditMode.Normal);

		// ダイアログが閉じるのを待つ.
		yield return new WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());

		// API通信1: お気に入り状態が変更されていれば通知する
		if (editable)
		{
			if (faviconChange)
			{
				yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Card.SetFavoriteCard>(new Ws.Net.Mode.Card.SetFavoriteCard
				{
					UserCardId = userCardId,
					IsFavorite = isFavorite,
				});
				// アイテムの更新.
				CardListItemObj itemObj = _itemElmDic[userCardId].itemObj;
				// The card view is rebuilt with the current sort type so the favorite change
				// shows.
				itemObj.Setup(userCardId, getSortFilterParam().sortType);
			}

			// 遷移を要求されたモードへ切り替える
			if (_mode != reqMode)
			{
				_selectUserCardId = userCardId;
				_cardInfo.Set(userCardId);
				updateMode(reqMode, userCardId);
			}
		}
		_coroutineBusy = false;
	}


	/////////////////////////////////////////////////////////
	///<summary>スクロールビューを必要に応じてスムースに調整.</summary>
	///<remarks>計算はCardRectTransform基準の計算数値の絶対値を使うようにしてください、
	///マイナスは上にスクロール,プラスは下向きにスクロールの表記です</remarks>
	private void cursorSettingScroll()
	{
		// Scrolls only while the cursor buttons are shown and any exist.
		if (_cardViewCursor.ButtonDisp && _buttonFlags != CardListCursorObj.ButtonFlags.None )
		{
			Vector2 sp = _cardViewCursor.GetCursorPosY(_buttonFlags);
			float checkBtmY = sp.y;
			float curScrlValY = _cardViewContent.localPosition.y;
			float viewMaxY = _cardViewContent.rect.height;
			RectTransform rtView = _cardViewArea.GetComponent<RectTransform>();
			float viewHeight = rtView.rect.height;

			// beyond is how far below the viewport top the buttons' lowest point sits. The
			// content's local y is how far it has been scrolled.
			float beyond = -(checkBtmY + curScrlValY);
			// For example, with a button bottom at -1500, scroll 200, viewport 1000 and content
			// 3000: beyond is 1300 and the excess is 300. The ratio is (200 + 300) / 2000 = 0.25,
			// so the target normalized position is 0.75.
			if (beyond > viewHeight && viewMaxY > viewHeight)
			{
				float nextPosY = beyond - viewHeight;
				float nextRoc = (curScrlValY + nextPosY) / (viewMaxY - viewHeight);
				float toNormalizedPositionY = Mathf.Clamp01(1.0f - nextRoc);
				Hashtable ht = iTween.Hash(
				"from", _cardViewArea.verticalNormalizedPosition,
				"to", toNormalizedPositionY,
				"time", 0.3f,
				"easeType", iTween.EaseType.linear,
				"onupdate", "onUpdateScroll"
				);
				// Tweens from the current normalized position to the target over 0.3 seconds,
				// calling onUpdateScroll each frame.
				iTween.ValueTo(gameObject, ht);
			}
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>トレーニングモードの初期化処理(アイテムリストの作成),
	///<remarks>この関数はトレーニング選択モードに移行するたびに呼ばれます</remarks>
	private void initTrainingMode()
	{
		// Item rows are created once, one per owned card experience item. Later entries reuse
		// them.
		if (!_selectTrainingItemDicInitialized)
		{
			_selectTrainingItemDicInitialized = true;
			Ws.WorkData.WorkNodeDic<Ws.WorkData.WorkNodeDic<Ws.WorkData.Common.ItemWork>> allItems = Ws.WorkData.Work.User.Items;
			if (allItems.ContainsKey((uint)CSDEF.ITEM.CATE.CARD_EXP))
			{
				foreach (Ws.WorkData.Common.ItemWork itemWork in allItems[(uint)CSDEF.ITEM.CATE.CARD_EXP])
				{
					GameObject obj = Instantiate(_itemSelectItemPrefab, _itemSelectAreaContent.transform, false);
					ItemListItemObj itemObj = obj.GetComponent<ItemListItemObj>();
					itemObj.Setup(gameObject, CSDEF.ITEM.CATE.CARD_EXP, itemWork.ItemId);
				
					TrainingItemElm template = new TrainingItemElm();
					template.itemId = itemWork.ItemId;
					template.itemObj = itemObj;
					_selectTrainingItemDic.Add(itemWork.ItemId, template);
				}
			}
		}
		// 状態が切り替わるたびに状態をクリアする
		clearSelectUserCardAll();
		clearSelectItemAll();
	}


	/////////////////////////////////////////////////////////
	/// <summary>スキルリストの表示準備を行う</summary>
	private void initSkillUpMode()
	{
		// Three rows are created on first use, then reused for every base card.
		if (_skillListItemList.Count == 0)
		{
			// 初回初期化のみ行ってキャッシュする.
			for (int i = 0; i < 3; i++)
			{
				GameObject obj = Instantiate(_skillListItemPrefab, _skillListContent.transform, false);
				SkillListItemObj itemObj = obj.GetComponent<SkillListItemObj>();
				itemObj.NotifyTarget = gameObject;
				_skillListItemList.Add(itemObj);
			}
		}

		CardWork wkBaseCard = Ws.WorkData.Work.User.Cards[_baseUserCardId];
		MasterCard mstBaseCard = Ws.MasterData.Card[wkBaseCard.CardId];

		// Each row is set up for the base card's slot i and hidden when that slot holds no valid
		// skill.
		for (int i = 0; i < 3; i++)
		{
			SkillListItemObj itemObj = _skillListItemList[i];
			itemObj.Setup(_baseUserCardId, i);
			itemObj.gameObject.SetActive(itemObj.IsValidSkill());
		}
	}



	/////////////////////////////////////////////////////////
	///<summary>状態遷移</summary>
	private void updateMode(Mode nextMode, ulong baseUserCardId = 0)
	{
		// The previous mode and base are kept so some branches can behave differently by origin.
		Mode curMode = _mode;
		ulong lastBaseUserCardId = _baseUserCardId;
		_mode = nextMode;
		// Callers that omit the base pass 0, which clears the base card.
		_baseUserCardId = baseUserCardId;

		// なし状態以外は操作可能
		setInternalEnable(_mode != Mode.None);

		// カード選択遷移前にソートモード切り替え.
		_isSelectAndCheckMode = false;

		switch (_mode)
		{
		case Mode.None:
			changeSortFilterPage(SortPage.Top);
			clearSelectUserCardAll();
			clearSelectItemAll();
			updateHeader();
			updateBody();
			updateFooter();
			break;

		// Browsing always restores the Top page and clears selections before building the view.
		case Mode.CardViewSelect:
			_isSelectable = true;
			changeSortFilterPage(SortPage.Top);
			clearSelectUserCardAll();
			clearSelectItemAll();
			updateSelectInfoPlate();
			updateHeader();
			updateBody();
			updateFooter();
			{
				SortFilterPopup.SortFilterParam sfp = getSortFilterParam();
				updateCardItemParam(sfp);
				updateSortDirButton(sfp);
				createViewCardsDic(sfp);
				updateViewCards(sfp);

				// 未選択の場合は表示順の先頭のカードを選択する.
				if (_selectUserCardId == 0)
				{
					foreach (KeyValuePair<ulong, ViewElm> kv in _viewElmDic)
					{
						ViewElm viewElm = kv.Value;
						if (viewElm.index == 0)
						{
							_selectUserCardId = kv.Key;
							break;
						}
					}
				}
				updateCursorSelectCard(_selectUserCardId, true);
			}
			break;

		case Mode.TrainerCardSelect:
			// The tab is remembered so a later entry or detail button reopens it.
			_lastTrainingMode = _mode;
			_isSelectAndCheckMode = true;
			changeSortFilterPage(SortPage.Sub);
			// Coming back from the item tab skips initTrainingMode, so the picks made in both tabs
			// survive.
			if (curMode != Mode.TrainerItemSelect)
			{
				initTrainingMode();
			}
			updateHeader();
			updateBody();
			updateFooter();
			{
				SortFilterPopup.SortFilterParam sfp = getSortFilterParam();
				updateCardItemParam(sfp);
				updateSortDirButton(sfp);
				createViewCardsDic(sfp);
				updateViewCards(sfp);
				_cardViewCursor.SetActive(false);
				updateCursorSelectCard(_selectUserCardId, false);
			}
			break;

		case Mode.TrainerItemSelect:
			_lastTrainingMode = _mode;
			updateHeader();
			updateBody();
			updateFooter();
			break;

		case Mode.SkillUpSelect:
			initSkillUpMode();
			updateHeader();
			updateBody();
			updateFooter();
			_cardViewCursor.SetActive(false);
			updateCursorSelectCard(_selectUserCardId, false);
			break;

		case Mode.LimitBreakCardSelect:
			// Coming from browsing keeps the Top page's sort and filter. Other origins switch to
			// the Sub page.
			_isSelectable = true;
			// 限界突破モードは一覧表示からできるようにしたため
			if (curMode != Mode.CardViewSelect)
			{
				changeSortFilterPage(SortPage.Sub);
			}
			clearSelectUserCardAll();
			clearSelectItemAll();
			updateHeader();
			updateBody();
			updateFooter();
			{
				SortFilterPopup.SortFilterParam sfp = getSortFilterParam();
				updateCardItemParam(sfp);
				updateSortDirButton(sfp);
				createViewCardsDic(sfp);
				updateViewCards(sfp);
				_cardViewCursor.SetActive(false);
				// No card is preselected. The user picks the material.
				updateCursorSelectCard(0, false);
			}
			break;

		case Mode.LimitBreakSenseSelect:
			// The sense list is rebuilt from the server's limit break result on every entry.
			setupSenseSelectList();
			updateHeader();
			updateBody();
			updateFooter();
			_cardViewCursor.SetActive(false);
			_cardInfo.Set(_selectUserCardId);
			break;

		case Mode.SellCardSelect:
			_isSelectAndCheckMode = true;
			changeSortFilterPage(SortPage.Sub);
			clearSelectUserCardAll();
			clearSelectItemAll();
			updateHeader();
			updateBody();
			updateFooter();
			{
				SortFilterPopup.SortFilterParam sfp = getSortFilterParam();
				updateCardItemParam(sfp);
				updateSortDirButton(sfp);
				createViewCardsDic(sfp);
				updateViewCards(sfp);
				_cardViewCursor.SetActive(false);
				updateCursorSelectCard(_selectUserCardId, false);
			}
			break;

		case Mode.ExternalCardSelect:
			_isSelectable = true;
			changeSortFilterPage(SortPage.Top);
			clearSelectUserCardAll();
			clearSelectItemAll();
			updateSelectInfoPlate();
			updateHeader();
			updateBody();
			updateFooter();
			{
				SortFilterPopup.SortFilterParam sfp = getSortFilterParam();
				updateCardItemParam(sfp);
				updateSortDirButton(sfp);
				createViewCardsDic(sfp);
				updateViewCards(sfp);
				_cardViewCursor.SetActive(false);
				updateCursorSelectCard(_selectUserCardId, false);
				_cardInfo.Set(_selectUserCardId);
				// The reserved card is selected after the view is built, so its cache entry exists
				// to show the frame.
				setSelectUserCard(_selectUserCardId);
			}
			break;
		case Mode.MaxLevelUpCardSelect:
			_isSelectable = true;
			changeSortFilterPage(SortPage.Sub);
			clearSelectUserCardAll();
			clearSelectItemAll();
			updateSelectInfoPlate();
			updateHeader();
			updateBody();
			updateFooter();
			{
				SortFilterPopup.SortFilterParam sfp = getSortFilterParam();
				updateCardItemParam(sfp);
				updateSortDirButton(sfp);
				createViewCardsDic(sfp);
				updateViewCards(sfp);
				_cardViewCursor.SetActive(false);
				updateCursorSelectCard(_selectUserCardId, false);
			}
			// Each mode change may show its first-time explanation.
			break;
		}

		// モード切り替え時は毎回チェックを行う
		dispFirstExplain();
	}


	/////////////////////////////////////////////////////////
	///<summary>限界突破後センス選択リスト用処理.</summary>
	private void clearSenseSelectList()
	{
		// Fixed senses cannot be deselected. The plate's picks are reset together with the rows.
		foreach (SenseElm elm in _selectSenseItemList)
		{
			if (!elm.fixSense)
			{
				elm.item.IsSelected = false;
			}
		}
		_senseInfo.ResetSenseId();
	}


	/////////////////////////////////////////////////////////
	///<summary>限界突破後センス選択リスト用処理.</summary>
	private int getSelectedSenseCount()
	{
		// Counts picked rows, leaving out the fixed sense.
		int ret = 0;
		foreach (SenseElm elm in _selectSenseItemList)
		{
			if (!elm.fixSense && elm.item.IsSelected)
			{
				ret++;
			}
		}
		return ret;
	}


	/////////////////////////////////////////////////////////
	///<summary>限界突破後センス選択リスト用処理.</summary>
	private void setupSenseSelectList()
	{
		// The server's limit break result supplies the base, trainer and new sense ids.
		Ws.WorkData.Result.Mode.Card.DoLimitBreakWork wkDoLimitBreak = Ws.WorkData.Work.Result.Mode.Card.DoLimitBreak;

		// 古い項目の削除.
		foreach (Transform child in _senseListContent.transform)
		{
			Destroy(child.gameObject);
		}
		_selectSenseItemList.Clear();
		// The list scroll is reset to the top for the new contents.
		_senseListContent.transform.localPosition = Vector2.zero;
		
		// 選択用構造体リストの内部作成
		uint uniqueNo = 1;
		// Zero ids mark empty sense slots and are skipped.
		var baseSenseList = wkDoLimitBreak.BaseCardKnackIds.Where(e => e.Value != 0);

		foreach (var e in baseSenseList)
		{
			uint senseId = e.Value;
			_selectSenseItemList.Add(new SenseElm()
			{
				uniqueNo = uniqueNo,
				senseId = senseId,
				cate = SenseListItemObj.Category.Base,
			});
			uniqueNo++;
		}

		var trainerSenseList = wkDoLimitBreak.TrainerCardKnackIds.Where(e => e.Value != 0);
		foreach (var e in trainerSenseList)
		{
			uint senseId = e.Value;
			_selectSenseItemList.Add(new SenseElm()
			{
				uniqueNo = uniqueNo,
				senseId = senseId,
				cate = SenseListItemObj.Category.Trainer,
			});
			uniqueNo++;
		}

		if (wkDoLimitBreak.NewKnackId != 0)
		{
			_selectSenseItemList.Add(new SenseElm()
			{
				uniqueNo = uniqueNo,
				senseId = wkDoLimitBreak.NewKnackId,
				cate = SenseListItemObj.Category.New,
			});
			uniqueNo++;
		}

		// あらかじめ規定されたソート関数内でソート.
		Func<SenseListItemObj.Category, int> cate2pri = ((cate) => 
		{
			int ret = 0;
			switch(cate)
			{
			case SenseListItemObj.Category.New: ret = 1; break;
			case SenseListItemObj.Category.Base: ret = 2; break;
			case SenseListItemObj.Category.Trainer: ret = 3; break;
			}
			return ret;
		});
		_selectSenseItemList.Sort((a, b) =>
		{
			if(a.uniqueNo == b.uniqueNo)
			{
				return 0;
			}
			if(a.cate != b.cate)
			{
				return cate2pri(a.cate) - cate2pri(b.cate);
			}
			if(a.senseId != b.senseId)
			{
				MasterCardKnack mk0 = Ws.MasterData.CardKnack[a.senseId];
				MasterCardKnack mk1 = Ws.MasterData.CardKnack[b.senseId];
				if(mk0.CardKnackRank != mk1.CardKnackRank)
				{
					return (mk0.CardKnackRank < mk1.CardKnackRank) ? 1 : -1;
				}
				if(mk0.OrderPriority != mk1.OrderPriority)
				{
					return (mk0.OrderPriority < mk1.OrderPriority) ? 1 : -1;
				}
				return (a.senseId > b.senseId) ? 1 : -1;
			}
			return (a.uniqueNo > b.uniqueNo) ? 1 : -1;
		});

		// 固定センスの項目
		CardWork wkBaseCard = Ws.WorkData.Work.User.Cards[wkDoLimitBreak.BaseUserCardId];
		MasterCard mstBaseCard = Ws.MasterData.Card[wkBaseCard.CardId];
		_selectSenseItemList.Add(new SenseElm()
		{
			uniqueNo = uniqueNo,
			senseId = mstBaseCard.KnackId,
			cate = SenseListItemObj.Category.Base,
			fixSense = true,
		});

		// 固定センスチェック
		bool updateFixSense = !Ws.CardUtil.IsFixSenseUnlocked(wkDoLimitBreak.BaseUserCardId);

		// リストアイテムの生成.
		bool isCheckedUnlockTitle = false;
		foreach (SenseElm elm in _selectSenseItemList)
		{
			// A single headline is placed before the first fixed row.
			if (elm.fixSense && !isCheckedUnlockTitle)
			{
				isCheckedUnlockTitle = true;
				Instantiate(_senseListFixHeadlinePrefab, _senseListContent.transform, false);
			}
			GameObject obj = Instantiate(elm.fixSense ? _senseListFixItemPrefab : _senseListItemPrefab, _senseListContent.transform, false);
			elm.item = obj.GetComponent<SenseListItemObj>();
			elm.item.Setup(elm.uniqueNo, elm.senseId, elm.cate, elm.fixSense, (elm.fixSense && updateFixSense), gameObject);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>選択情報プレートを制御処理. 選択カードが変更されたタイミングで呼ばれる</summary>
	private void updateSelectInfoPlate()
	{
		// Wallet totals read 0 when the work data is not available.
		Ws.WorkData.User.UserWork wkUser = Ws.WorkData.Work.Instance != null ? Ws.WorkData.Work.User : null;
		_selectInfo.SelectNum = _selectUserCardIdNum;
		if (wkUser != null)
		{
			_selectInfo.TotalCoinNum = (int)wkUser.Money;
			_selectInfo.TotalRarePt = (int)wkUser.RarePt;
		}
		else
		{
			_selectInfo.TotalCoinNum = 0;
			_selectInfo.TotalRarePt = 0;
		}
		int curCoinNum = 0;
		ulong curTrainExp = 0;
		int curRarePt = 0;
		// Costs come from the calculator for the current mode. Browsing and skill modes show zero
		// cost and no experience.
		switch (_mode)
		{
		case Mode.TrainerCardSelect:
		case Mode.TrainerItemSelect:
			curCoinNum = calcSelectCardTrainingCoin();
			curTrainExp = calcSelectCardTrainingExp();
			break;
		case Mode.LimitBreakCardSelect:
			curCoinNum = calcSelectCardLimitBreakCoin();
			break;
		case Mode.SellCardSelect:
			calcSelectCardSellCoin(out curCoinNum, out curRarePt);
			break;
		case Mode.MaxLevelUpCardSelect:
			curRarePt = calcSelectCardMaxLevelUpRarePt();
			break;
		}
		_selectInfo.CostCoinNum = curCoinNum;
		_selectInfo.CostRarePt = curRarePt;
		_cardInfo.AddExp = curTrainExp;

		// 選択可能状態の情報を制御
		checkSelectableState();
	}


	/////////////////////////////////////////////////////////
	///<summary>ヘッダー更新(表示エリア切り替え)</summary>
	private void updateHeader()
	{
		// Each mode sets the body's top offset and which header plates are shown.
		switch (_mode)
		{
		default:
			_bodyRect.offsetMax = new Vector2(0f, -BODY_TOP_NORMAL);
			_selectInfo.Setup(false, 1, false, false);
			_tabPlateInfo.gameObject.SetActive(false);
			_senseInfo.gameObject.SetActive(false);
			break;
		case Mode.LimitBreakSenseSelect:
			_bodyRect.offsetMax = new Vector2(0f, -542f);
			_selectInfo.Setup(false, 1, false, false);
			_tabPlateInfo.gameObject.SetActive(false);
			_senseInfo.gameObject.SetActive(true);
			// A missing limit break result leaves the sense plate as it was.
			Ws.WorkData.Result.Mode.Card.DoLimitBreakWork wkDoLimitBreak = Ws.WorkData.Work.Result.Mode.Card.DoLimitBreak;
			if (wkDoLimitBreak != null)
			{
				CardWork wkBaseCard = Ws.WorkData.Work.User.Cards[wkDoLimitBreak.BaseUserCardId];
				MasterCard mstBaseCard = Ws.MasterData.Card[wkBaseCard.CardId];
				_senseInfo.Setup(mstBaseCard.KnackId, wkBaseCard.KnackAddCnt, mstBaseCard.CardRarityId);
			}
			break;
		case Mode.TrainerCardSelect:
		case Mode.TrainerItemSelect:
			_bodyRect.offsetMax = new Vector2(0f, -500f);
			// Training allows up to 20 material cards and shows coins.
			_selectInfo.Setup(true, MAX_SELECT_CARD_NUM, true, false);
			_tabPlateInfo.gameObject.SetActive(true);
			_senseInfo.gameObject.SetActive(false);
			updateSelectInfoPlate();// エラーUIの制御を行う.
			break;
		case Mode.LimitBreakCardSelect:
		case Mode.SellCardSelect:
		case Mode.MaxLevelUpCardSelect:
			_bodyRect.offsetMax = new Vector2(0f, -BODY_TOP_SELECTER);
			// Selling allows 20 cards, the others 1. Gold is hidden for max-level-up, and the uses
			// row is hidden for limit break.
			int selectMax = (_mode == Mode.SellCardSelect) ? MAX_SELECT_CARD_NUM : 1;
			bool isShowGold = (_mode != Mode.MaxLevelUpCardSelect);
			bool isUses = (_mode != Mode.LimitBreakCardSelect);
			_selectInfo.Setup(true, selectMax, isShowGold, isUses);
			_tabPlateInfo.gameObject.SetActive(false);
			_senseInfo.gameObject.SetActive(false);
			updateSelectInfoPlate();// エラーUIの制御を行う.
			break;
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>ボディ更新</summary>
	private void updateBody()
	{
		GameObject[] bodyPages = new GameObject[]
		{
			_cardViewArea.gameObject,
			_itemSelectArea.gameObject,
			_skillSelectArea,
			_senseSelectArea,
		};
		// Shows only the page at index no. -1 hides them all.
		System.Action<int> changePage = (no =>
		{
			for (int i = 0; i < bodyPages.Length; i++)
			{
				GameObject page = bodyPages[i];
				if (page != null)
				{
					page.SetActive(i == no);
				}
			}
		});

		switch (_mode)
		{
		case Mode.None:
			changePage(-1);
			break;
		case Mode.CardViewSelect:
		case Mode.TrainerCardSelect:
		case Mode.LimitBreakCardSelect:
		case Mode.SellCardSelect:
		case Mode.ExternalCardSelect:
		case Mode.MaxLevelUpCardSelect:
			changePage(0);
			break;
		case Mode.TrainerItemSelect:
			changePage(1);
			break;
		case Mode.SkillUpSelect:
			changePage(2);
			break;
		case Mode.LimitBreakSenseSelect:
			changePage(3);
			break;
		}
		// The card count display is refreshed on every body change.
		_cardViewHaveNumObj.Reflesh();
	}


	/////////////////////////////////////////////////////////
	///<summary>フッター更新</summary>
	private void updateFooter()
	{
		GameObject[] footerPages = new GameObject[]
		{
			_pageTopViewGroup,
			_pageTrainerSelectGroup,
			_pageSkillUpSelectGroup,
			_pageSellCardSelectGroup,
			_pageLimitBreakCardSelectGroup,
			_pageLimitBreakSenseSelectGroup,
			_pageExternalCardSelectGroup,
			_pageMaxLevelUpCardSelectGroup,
		};
		// Shows only the footer group at index no. -1 hides them all.
		System.Action<int> changePage = (no => 
		{
			for (int i = 0; i < footerPages.Length; i++)
			{
				GameObject page = footerPages[i];
				if (page != null)
				{
					page.SetActive(i == no);
				}
			}
		});
		System.Action<bool> setFooterBasicPlate = (enable =>
		{
			_footerBasePlateImage.enabled = enable;
		});
		System.Action<bool> setSortMenuVisible = (sortEnable =>
		{
			_sortGroup.SetActive(sortEnable);
			if (sortEnable)
			{
				SortFilterPopup.SortFilterParam sfp = getSortFilterParam();
				updateFilterSettingButton(sfp);
				updateSortDirButton(sfp);
			}
		});

		bool baseEnable = true;
		switch (_mode)
		{
		case Mode.None:
			changePage(-1);
			setSortMenuVisible(false);
			break;
		case Mode.CardViewSelect:
			changePage(0);
			setSortMenuVisible(true);
			updateFooterTopViewButtons();
			break;
		case Mode.TrainerCardSelect:
		case Mode.TrainerItemSelect:
			changePage(1);
			// The sort controls show only on the card tab of training.
			setSortMenuVisible(_mode == Mode.TrainerCardSelect);
			updateFooterTrainingButtons();
			break;
		case Mode.SellCardSelect:
			changePage(3);
			setSortMenuVisible(true);
			updateFooterSellButtons();
			break;
		case Mode.SkillUpSelect:
			changePage(2);
			setSortMenuVisible(false);
			// Skill upgrade hides the footer base plate.
			baseEnable = false;
			break;
		case Mode.LimitBreakCardSelect:
			changePage(4);
			setSortMenuVisible(true);
			updateFooterLimitBreakButtons();
			break;
		case Mode.LimitBreakSenseSelect:
			changePage(5);
			setSortMenuVisible(false);
			updateFooterSenseSelectButtons();
			break;
		case Mode.ExternalCardSelect:
			changePage(6);
			setSortMenuVisible(true);
			break;
		case Mode.MaxLevelUpCardSelect:
			changePage(7);
			setSortMenuVisible(true);
			updateFooterMaxLevelUpButtons();
			break;
		}
		setFooterBasicPlate(baseEnable);

		// レイヤー指定を下げているのでその時だけ解除を行えるように制御をしておく.
		if (_mode != Mode.None)
		{
			// Menu interaction is turned off in sense selection, so the choice must be completed
			// first. senseSelectDecideProc turns it back on.
			SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetInteractable(_mode != Mode.LimitBreakSenseSelect);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>フッター内売却ボタン群更新</summary>
	private void updateFooterSellButtons()
	{
		// Selling needs at least one card. Coin limits are handled by masking, not here.
		_execSellButton.interactable = (_selectUserCardIdNum > 0);
	}


	/////////////////////////////////////////////////////////
	///<summary>フッター内限界突破ボタン群更新</summary>
	private void updateFooterLimitBreakButtons()
	{
		bool shortage = _selectInfo.IsCoinShortage();
		bool interactable = _selectUserCardIdNum > 0 && !shortage;
		_execLimitBreakButton.interactable = interactable;
		// The coin shortage text is shown whether or not a card is picked.
		_errorTextFusion.SetActive(shortage);
	}


	/////////////////////////////////////////////////////////
	///<summary>フッター内MAX LV UPボタン群更新</summary>
	private void updateFooterMaxLevelUpButtons()
	{
		// The threshold is the flat 50000 rare point cost, checked against the live wallet.
		bool shortage = Ws.WorkData.Work.User.RarePt < 50000;
		bool interactable = _selectUserCardIdNum > 0 && !shortage;
		_execMaxLevelUpButton.interactable = interactable;
		_errorTextMaxLevelUp.SetActive(shortage);
	}


	/////////////////////////////////////////////////////////
	///<summary>フッター内限界突破後Sense選択の有効を設定.</summary>
	private void updateFooterSenseSelectButtons()
	{
		// For example, four choosable senses plus the fixed one gives an active count of 4. Decide
		// is enabled when the plate is full or all 4 are picked.
		int activeCount = _selectSenseItemList.Count - 1;// 固定カードを含めた数なので一つ減らす.
		int selCount = getSelectedSenseCount();
		_execDecideSenseSelectButton.interactable = activeCount > 0 && (_senseInfo.IsSenseFull() || selCount >= activeCount);
		_clearSenseSelectButton.interactable = selCount > 0;
	}


	/////////////////////////////////////////////////////////
	/// <summary>トップビューのボタンの状態を更新</summary>
	private void updateFooterTopViewButtons()
	{
		int val = (Ws.WorkData.Work.User.RarePt >= 50000) ? 1 : 0;
		_pageTopMaxLevelUpButtonImageSelecter.Value = val;
    // For example, 125000 rare points shows "2". 5000000 would be 100, so it shows "99+".
    uint resetCount = Ws.WorkData.Work.User.RarePt / 50000;
    _pageTopMaxLevelUpBadge.Text = ((resetCount == 0) ? (string.Empty) : ((resetCount > 99) ? ("99+") : (resetCount.ToString())));
	}

	/////////////////////////////////////////////////////////
	///<summary>フッター内トレーニングボタン群更新</summary>
	private void updateFooterTrainingButtons()
	{
		bool shortage = _selectInfo.IsCoinShortage();
		// Requires the selection to yield experience, so an empty selection cannot be sent.
		bool interactable = (_cardInfo.AddExp != 0) && !shortage;
		_execTrainserSelectButton.interactable = interactable;
		_errorTextTraining.SetActive(shortage);
	}


	/////////////////////////////////////////////////////////
	///<summary>デバイスのBackボタンのOverride</summary>
	void Ws.IBackKeyMessage.OnBackKeyRecieved()
	{
		// While busy, the back key only plays the error sound.
		if (!_coroutineBusy)
		{
			OnBackButtonClicked();
		}
		else
		{
			USnd.AudioManager.Play(SoundManager.SE_NG);
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>センスリストアイテムから呼び出されるコールバック.</summary>
	void SenseListItemObj.IEventNotify.OnSensePlateClicked(SenseListItemObj itemObj)
	{
		// 選択枠が埋まっている場合は新たに選択しない.
		if (!itemObj.IsSelected && _senseInfo.IsSenseFull())
		{
			return;
		}
		
		USnd.AudioManager.Play(SoundManager.SE_SWITCH);
		itemObj.IsSelected = !itemObj.IsSelected;
		if (itemObj.IsSelected)
		{
			// The plate records the row's uniqueNo so it can later find the exact row again.
			_senseInfo.AddSenseId(itemObj.SenseId, itemObj.UniqueNo);
		}
		else
		{
			_senseInfo.RemoveSenseId(itemObj.SenseId, itemObj.UniqueNo);
		}
		updateFooterSenseSelectButtons();
	}


	/////////////////////////////////////////////////////////
	///<summary>センス候補のクリアイベントハンドラ.</summary>
	void SenseInfoPlate.IEventNotify.OnClickSensePlate(int index)
	{
		uint senseId;
		uint uniqueNo;
		// Tapping a plate slot unpicks the row with the same uniqueNo. An empty slot does nothing.
		if (_senseInfo.GetSenseIdAndUniqueNo(index, out senseId, out uniqueNo))
		{
			foreach (SenseElm elm in _selectSenseItemList)
			{
				if (elm.uniqueNo == uniqueNo)
				{
					USnd.AudioManager.Play(SoundManager.SE_SWITCH);
					elm.item.IsSelected = false;
					_senseInfo.RemoveSenseId(senseId, uniqueNo);
					updateFooterSenseSelectButtons();
					break;
				}
			}
		}
	}


	/////////////////////////////////////////////////////////
	///<summary>ルート更新</summary>
	private void updateRootInteractable()
	{
		// The canvas is interactive only when the internal flag is on and no external lock is
		// held.
		_rootCanvasGroup.interactable = _internalEnableFlag && (_externalLockCount == 0);
	}


	/////////////////////////////////////////////////////////
	///<summary>UI操作無効制御.</summary>
	public void SetExternalLock(bool isLock)
	{
		// Locks are counted, so two locks need two releases. A release with none held is ignored.
		if (isLock)
		{
			_externalLockCount++;
		}
		else if (_externalLockCount > 0)
		{
			_externalLockCount--;
		}
		updateRootInteractable();
	}
	private void setInternalEnable(bool enable)
	{
		_internalEnableFlag = enable;
		updateRootInteractable();
	}


	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_POSITION()
	{
		// These handlers only change the value each card shows. Order and filters stay as they
		// are.
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			updateCardItemParam(Card.SORT.POSITION);
		}
	}
	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_GRADE()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			updateCardItemParam(Card.SORT.GRADE);
		}
	}
	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_LEVEL()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			updateCardItemParam(Card.SORT.LEVEL);
		}
	}
	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_TYPE()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			updateCardItemParam(Card.SORT.TYPE);
		}
	}
	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_STASUB()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			updateCardItemParam(Card.SORT.STASUB);
		}
	}
	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_TOTAL()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			updateCardItemParam(Card.SORT.TOTAL);
		}
	}
	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_OFFENCE()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			updateCardItemParam(Card.SORT.OFFENCE);
		}
	}
	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_DEFENCE()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			updateCardItemParam(Card.SORT.DEFENCE);
		}
	}
	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_TECHNIQUE()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			updateCardItemParam(Card.SORT.TECHNIQUE);
		}
	}
	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_POWER()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			updateCardItemParam(Card.SORT.POWER);
		}
	}
	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_SPEED()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			updateCardItemParam(Card.SORT.SPEED);
		}
	}
	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_STAMINA()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			updateCardItemParam(Card.SORT.STAMINA);
		}
	}
	/////////////////////////////////////////////////////////
	///<summary>カードアイテムのビュー切り替え.</summary>
	public void OnParamChange_OTHER()
	{
		if (!_coroutineBusy)
		{
			USnd.AudioManager.Play(SoundManager.SE_SWITCH);
			// Cycles RARITY, STASUB, LBCNT, BORN, FAVORITE and back to RARITY. Any type outside
			// this list, such as POSITION, restarts at RARITY.
			Card.SORT[] types = new Card.SORT[]
			{
				Card.SORT.RARITY,
				Card.SORT.STASUB,
				Card.SORT.LBCNT,
				Card.SORT.BORN,
				Card.SORT.FAVORITE,
			};
			int idx = System.Array.IndexOf(types, _itemObjSortType);
			if (idx >= 0)
			{
				idx++;
			}
			if (idx < 0 || idx >= types.Length)
			{
				idx = 0;
			}
			updateCardItemParam(types[idx]);
		}
	}

  /// <summary>スピナーを開始する。</summary>
  private void startSpinner()
	{
		// Each start is counted, so stopSpinner and resetSpinner stop exactly as many times as it
		// was started.
		++_spinnerCount;
		SingletonMonoBehaviour<Ws.SpinnerManager>.Instance.StartSpinner(Ws.SpinnerManager.PosType.RightBottom);
	}

  /// <summary>スピナーを停止する。</summary>
  private void stopSpinner()
	{
		// Extra stops are ignored once the count reaches zero.
		if (_spinnerCount > 0)
		{
			SingletonMonoBehaviour<Ws.SpinnerManager>.Instance.StopSpinner();
			--_spinnerCount;
		}
	}

  /// <summary>スピナーを強制的に停止する。</summary>
  private void resetSpinner()
	{
		// Called from OnDestroy, so a spinner started by an interrupted coroutine does not outlive
		// the screen.
		while (_spinnerCount > 0)
		{
			stopSpinner();
		}
	}


	//
	// インスタンスメンバ.
	//
	/// <summary>最後に選択されたトレーニングモード.</summary>
	private CardListTopBaseObj.Mode _lastTrainingMode = CardListTopBaseObj.Mode.TrainerCardSelect;

	/// アイテムキャッシュ
	private Dictionary<ulong, ItemElm> _itemElmDic = new Dictionary<ulong, ItemElm>();

	/// 描画キャッシュ
	private Dictionary<ulong, ViewElm> _viewElmDic = new Dictionary<ulong, ViewElm>();

	/// <summary>コルーチン処理中フラグ.</summary>
	private bool _coroutineBusy = false;


	/// <summary>選択時にチェック表示を行うモードか.</summary>
	private bool _isSelectAndCheckMode = false;


	/// <summary>外部ロックの回数.</summary>
	private int _externalLockCount = 0;


	/// <summary>内部制御ロックの状態 真=アクティブ 偽:非アクティブ.</summary>
	private bool _internalEnableFlag = false;


	/////////////////////////////////////////////////////////
	// カード一覧表示モードパート群(CardViewSelectMode)
	//

	/// <summary>カードアイテムで選択されているカードのセレクトID.</summary>
	private ulong _selectUserCardId = 0;

	/// <summary>カードカーソルで有効化されているボタン群.</summary>
	private CardListCursorObj.ButtonFlags _buttonFlags = CardListCursorObj.ButtonFlags.None;


	/////////////////////////////////////////////////////////
	// ソートフィルタ複数対応の変更部分

	// ソート項目リスト.
	private List<Card.SORT> _enableSortItemList = null;


	/////////////////////////////////////////////////////////
	/// <summary>最大ソートページ定義数.</summary>
	private const int MAX_SORT_PAGE = 2;


	/////////////////////////////////////////////////////////
	/// <summary>ソートフィルタ状態保存メンバ.</summary>
	private SortPage _sortPage = SortPage.Top;


	/////////////////////////////////////////////////////////
	/// <summary>ソートフィルタ状態保存メンバ.</summary>
	private SortFilterPopup.SortFilterParam[] _sortParamAry = null;


	/////////////////////////////////////////////////////////
	/// <summary>ローカルにキャッシュしたデータテーブル.</summary>
	private Dictionary<ulong, LocalCardData.LocalCard> _localCardDic = null;


	/////////////////////////////////////////////////////////
	///<summary>選択中項目数.</summary>
	private int _selectUserCardIdNum = 0;

	/////////////////////////////////////////////////////////
	///<summary>最大選択数</summary>
	private const int MAX_SELECT_CARD_NUM = 20;


	/////////////////////////////////////////////////////////
	///<summary>選択中UserCardId配列.</summary>
	private ulong[] _selectUserCardIds = new ulong[MAX_SELECT_CARD_NUM];




	/////////////////////////////////////////////////////////
	///<summary>現在の選択状態が選択可能な状態かのフラグ
	private bool _isSelectable = true;


	/////////////////////////////////////////////////////////
	// 強化パート群(TrainerCardSelectMode)
	//

	/////////////////////////////////////////////////////////
	///<summary>トレーニング用アイテムリストの初期化済フラグ</summary>
	private bool _selectTrainingItemDicInitialized = false;


	/////////////////////////////////////////////////////////
	///<summary>アイテムのキャッシュ.</summary>
	private Dictionary<uint, TrainingItemElm> _selectTrainingItemDic = new Dictionary<uint, TrainingItemElm>();


	/////////////////////////////////////////////////////////
	// スキルアップパート群(SkillActiveSelectMode)
	//

	/////////////////////////////////////////////////////////
	///<summary>ベースカードUserCardId.</summary>
	ulong _baseUserCardId = 0;


	/////////////////////////////////////////////////////////
	///<summary>スキルアイテムリスト.</summary>
	private List<SkillListItemObj> _skillListItemList = new List<SkillListItemObj>();


	/////////////////////////////////////////////////////////
	// カード覚醒パート群(LimitBreakCardSelect)
	//

	/////////////////////////////////////////////////////////
	///<summary>フィルタ条件を満たすローカルカードデータ.</summary>
	///<remarks>限界突破などの一部のカード選択モードの場合は一部のカードをここから除外してリストで表示しなくなる</remarks>
	private Dictionary<ulong, LocalCardData.LocalCard> _viewCardDic = new Dictionary<ulong, LocalCardData.LocalCard>();


	/////////////////////////////////////////////////////////
	///<summary>限界突破後センス選択リスト.</summary>
	private List<SenseElm> _selectSenseItemList = new List<SenseElm>();


	/////////////////////////////////////////////////////////
	///<summary>確認ダイアログで決定を選択したか.</summary>
	private bool _senseConfirmDecide = false;


	/////////////////////////////////////////////////////////
	// センスアニメーションパート群(ProductMode)
	//

	/////////////////////////////////////////////////////////
	///<summary>LWFマスク</summary>
	[SerializeField] private Image _lwfMask;


	/////////////////////////////////////////////////////////
	///<summary>LWFルート</summary>
	[SerializeField] private RectTransform _lwfRoot;


	/////////////////////////////////////////////////////////
	///<summary>ボーナスセンスポップアップ.</summary>
	[SerializeField] private CardListSensePopup _sensePopup;


	/////////////////////////////////////////////////////////
	///<summary>LimitBreak制御用LWFオブジェクト</summary>
	private LWFObject _lwfObj = null;


	/////////////////////////////////////////////////////////
	///<summary>LWF進行制御.</summary>
	private bool _lwfBusy = false;


	/////////////////////////////////////////////////////////
	///<summary>限界突破を実施したカードの限界突破数演出開始位置.</summary>
	private int _lbBeforeCount = 0;


	/////////////////////////////////////////////////////////
	///<summary>限界突破により新たにアンロックされたボーナスセンス.</summary>
	private uint _lbBonusSenseId = 0;


	/////////////////////////////////////////////////////////
	///<summary>限界突破前にアンロックされていた追加センスの数</summary>
	private int _lbAddSenseCount = 0;


	/////////////////////////////////////////////////////////
	///<summary>限界突破により新たにアンロックされた分追加センス.</summary>
	private uint _lbAddSenseId = 0;


	/////////////////////////////////////////////////////////
	///<summary>演出エネルギSE.</summary>
	private int _lbEnergySe = 0;


	/////////////////////////////////////////////////////////
	///<summary>フラッシュSE.</summary>
	private int _lbFlashSe = 0;


	/////////////////////////////////////////////////////////
	///<summary>LWFムービークリップ限界突破演出WSLWF.</summary>
	private const string LB_LWF_NAME = "Card_ani_limit_break3_lwf";
	/// <summary>
	/// The LWF movie and info names given to LWFLoader. LB_LWF_NAME also addresses texture
	/// replacement.
	/// </summary>
	private const string LB_INF_NAME = "Card_ani_limit_break3_info";
	

	/////////////////////////////////////////////////////////
	///<summary>ボイス.</summary>
	private const string VID_TR_NORMAL01 = "sd_voice_241";
	/// <summary>
	/// Voice labels come in pairs picked by randomLabel. Every label is listed in _voiceLabels so
	/// setupVoiceProc loads it.
	/// </summary>
	private const string VID_TR_NORMAL02 = "sd_voice_242";
	private const string VID_TR_GREAT01 = "sd_voice_243";
	private const string VID_TR_GREAT02 = "sd_voice_244";
	private const string VID_TR_ULTRA01 = "sd_voice_245";
	private const string VID_TR_ULTRA02 = "sd_voice_246";
	private const string VID_MAX_LEVEL01 = "sd_voice_247";
	private const string VID_MAX_LEVEL02 = "sd_voice_248";
	private const string VID_BONUS_SENSE_GET = "sd_voice_256";
	private const string VID_SENSE_GET_A01 = "sd_voice_249";
	private const string VID_SENSE_GET_A02 = "sd_voice_250";
	private const string VID_SENSE_GET_B01 = "sd_voice_251";
	private const string VID_SENSE_GET_B02 = "sd_voice_252";
	private const string VID_SENSE_GET_C01 = "sd_voice_253";
	private const string VID_SENSE_GET_C02 = "sd_voice_254";

	/// <summary>この画面で読み込むボイスラベル一覧.</summary>
	private string[] _voiceLabels = new string[]
	{
		VID_TR_NORMAL01, VID_TR_NORMAL02, VID_TR_GREAT01, VID_TR_GREAT02, VID_TR_ULTRA01, VID_TR_ULTRA02,
		VID_MAX_LEVEL01, VID_MAX_LEVEL02, VID_BONUS_SENSE_GET,
		VID_SENSE_GET_A01, VID_SENSE_GET_A02, VID_SENSE_GET_B01, VID_SENSE_GET_B02, VID_SENSE_GET_C01, VID_SENSE_GET_C02,
	};

	/// <summary>ボイスの読み込み管理.</summary>
	private CardListMountVoice _mountVoice = new CardListMountVoice();

	/// <summary>ボイスのセットアップ済みフラグ.</summary>
	private bool _setupVoice = false;


	/////////////////////////////////////////////////////////
	///<summary>限界突破演出スキップ用状態フラグ.</summary>
	private LB_SCENE _lbScene = LB_SCENE.None;


	/////////////////////////////////////////////////////////
	///<summary>スキップタッチ状態.</summary>
	private bool _lbSkipEnable = false;


	/////////////////////////////////////////////////////////
	///<summary>スキップを要求する.</summary>
	private bool _lbSkipped = false;


	/////////////////////////////////////////////////////////
	///<summary>スピナー起動回数.</summary>
	private int _spinnerCount = 0;


	/////////////////////////////////////////////////////////
	///<summary>現在のアイテムオブジェクト群処理のソートモード.</summary>
	private Constants.Card.SORT _itemObjSortType;


	/////////////////////////////////////////////////////////
	///<summary>センス抽選の候補数.</summary>
	private const int SELECT_KNACK_NUM = 12;

	private const string LWF_SE_CALL_EVENT = "seCall_"; // 演出部分から指定される任意のサウンド鳴らすための命令
}
