/*
 * Keeps the formation screen's shared state in static fields and provides the helpers that build
 * and refresh it. Most of that state is kept per deck in dictionaries keyed by deck id: card id
 * lists, slot views, deck data and match plans. getCardSortFilter filters and sorts
 * _localCardDataAll into _localCardDataSortFilter. dispCardObjectSortFilter then uses that list to
 * lay reserve card views out in pages and redraw the deck slots through setCardData.
 * getDeckParamWork sums six card parameters plus team skill bonuses, and doAutoFormation scores
 * every master formation to pick a deck. The dictionaries and views must be filled before these
 * methods run, because they index them without checks; clearAllStaticData resets most of this
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityObject = UnityEngine.Object;

/// <summary>
/// Apart from the coroutine icon loaders and getCardSortFilter, every member is static, so all
/// screens that use this class read and write the same data.
/// </summary>
public class FormationDataManager
{
	// スプライトテクスチャの読込パス
	public static readonly string FORMATION_MAIN_BUNDLE = "ws/menu/match/formation/formation_main";

	// 選択中のソート情報
	public static List<FormationData.SortData> _sortTarget = new List<FormationData.SortData>();
	// 選択中のフィルター情報
	public static Dictionary<Constants.Card.FILTER, List<object>> _filterTarget = new Dictionary<Constants.Card.FILTER, List<object>>();

	// 全デッキのチーム戦術デッキ
	public static Dictionary<uint, GameObject> _dicAllTeamSkillDecks = new Dictionary<uint, GameObject>();

	/// <summary>
	/// Its integer value is used as an index into a deck's _dicAllMatchPlan list, so CHANGE reads
	/// and writes element 0 and ACTIVE reads and writes element 1.
	/// </summary>
	public enum PLAN
	{
		CHANGE,
		ACTIVE,
	}
	/// <summary>
	/// For each deck id, holds a list of two ints indexed by PLAN. getMatchPlan reads a missing
	/// deck or a null list as 5, and setMatchPlan creates the list on first write.
	/// </summary>
	public static Dictionary<uint, List<int>> _dicAllMatchPlan = new Dictionary<uint, List<int>>();

	// ローカルカードデータ
	public static Dictionary<ulong, LocalCardData.LocalCard> _localCardDataAll;
	// ローカルカードデータフィルター済リスト
	public static List<ulong> _localCardDataSortFilter;

	// 現在編成中のデッキを格納
	public static uint _nowSelectDeckId = Ws.WorkData.Work.User.CurrentDeckId;

	// 前回編成中のデッキを格納
	public static uint _prevSelectDeckId = 0;

	// 現在所有の予備をコピーしたデッキのデッキ番号を格納
	public static uint _nowSelectCopyDeckId = 0;

	// 現在編成中のデッキID管理
	public static Dictionary<uint, List<ulong>> _dicAllDeckUserCardIds = new Dictionary<uint, List<ulong>>();
	// 現在編成中のカードビューデータを格納
	public static Dictionary<uint, List<GameObject>> _dicAllDeckCardView = new Dictionary<uint, List<GameObject>>();
	// 現在編成中のマッチ登録選手IDを格納
	public static Dictionary<uint, List<ulong>> _dicAllMatchRole = new Dictionary<uint, List<ulong>>();

	// 全デッキのデータ
	public static Dictionary<uint, FormationData.DeckData> _dicAllDeckData = new Dictionary<uint, FormationData.DeckData>();
	// 全デッキのフォーメーションのゲームオブジェクトを保持
	public static Dictionary<uint, GameObject> _dicAllFormationObject = new Dictionary<uint, GameObject>();
	// 全デッキの予備選手のビュー
	public static Dictionary<ulong, GameObject> _dicAllDeckReserveCardView = new Dictionary<ulong, GameObject>();

	// 現在の予備選手のカードビュー
	public static GameObject _objReserveCardTop = null;
	/// <summary>
	/// Staging parent for reserve views. dispCardObjectSortFilter creates views here, moves them
	/// back here before it rebuilds the pages, and reads the sorted order from its children.
	/// </summary>
	public static GameObject _objReserveCardTopWork = null;
	/// <summary>
	/// Parent for reserve views hidden by the current filter. Views are moved here instead of being
	/// destroyed, so they can be reused on the next refresh.
	/// </summary>
	public static GameObject _objReserveCardTopDisable = null;
	/// <summary>
	/// Prefab instantiated once per local card the first time reserve views are built. It must
	/// carry SelectCardScript and FormationMainCardInfo.
	/// </summary>
	public static GameObject _objReserveCardItem = null;
	/// <summary>
	/// Prefab for one reserve page container. A new instance is created for every
	/// RESERVE_CARD_DISP_MAX cards and must carry FormationMainReserveTopInfo.
	/// </summary>
	public static GameObject _objReserveCardTopItem = null;
	/// <summary>
	/// Scroll view assigned to every reserve SelectCardScript. Its prevStartIndex is reset to 0
	/// each time the pages are rebuilt.
	/// </summary>
	public static DragScrollRect _objReserveCardScroll = null;

	// 現在選択中のカード
	public static GameObject _objSelectedCard = null;
	public static GameObject _objSelectedCopy = null;

	// 現在のレーダーチャートベースオブジェクト
	public static FormationRadarChartBaseObj _objFormationRadarChartBaseObj = null;

	// 現在の選手データポップアップオブジェクト
	public static FormationMainPopupObj _objFormationPopupBaseObj = null;

	// 現在のフォーメーションメインベースオブジェクト
	public static FormationMainBaseObj _objFormationMainBaseObj = null;

	// デッキページング数
	public static int _deckPageIndexMax = 0;
	public static int _deckPageIndexMin = 0;

	// 所有カードページング数
	public static int _deckReserveShowPages = 0;
	/// <summary>
	/// Total number of reserve pages built, including pages beyond RESERVE_CARD_DISP_PAGE_MAX that
	/// are created inactive.
	/// </summary>
	public static int _deckReserveShowPagesMax = 0;
	public static int _nowSelectReservePage = 0;

	// ドラッグ中かどうかフラグ
	public static bool _bRoleSetting = false;

	// マッチ登録選手一時保存用
	public static List<ulong> _lstTempMatchRole = new List<ulong>();

	// ドラッグモードに入っている場合のフラグ
	public static bool _bDragMode = false;

	// ドラッグモードに入った時の pointerId
	public static int _bDragPointerId = int.MaxValue;

	// ソート昇順・降順制御用
	public static bool _sortAscDesc = false;

	// 予備選手の最大表示数
	public const int RESERVE_CARD_DISP_MAX = 15;
	/// <summary>
	/// Number of reserve pages created active. Pages after this one are instantiated but left
	/// inactive, and only the active ones are counted in _deckReserveShowPages.
	/// </summary>
	public const int RESERVE_CARD_DISP_PAGE_MAX = 5;

	// 予備メンバーのカードは 118px四方で固定する (for NGUI)
	public const int RESERVE_CARD_SIZE = 118;

	/// <summary>
	/// Text resource keys, each with a value equal to its own name. getSortEtcText looks up its
	/// labels through separate literal keys, not through these constants.
	/// </summary>
	public const string TXT_FM_0009 = "TXT_FM_0009";			// パス
	public const string TXT_FM_0010 = "TXT_FM_0010";			// シュート
	public const string TXT_FM_0011 = "TXT_FM_0011";			// クロス
	public const string TXT_FM_0012 = "TXT_FM_0012";			// コーナーキック
	public const string TXT_FM_0013 = "TXT_FM_0013";			// フリーキック
	public const string TXT_FM_0014 = "TXT_FM_0014";			// ターゲット
	public const string TXT_FM_0015 = "TXT_FM_0015";			// スピードスター
	public const string TXT_FM_0016 = "TXT_FM_0016";			// スピードキング
	public const string TXT_FM_0018 = "TXT_FM_0018";			// 特徴
	public const string TXT_FM_0005 = "TXT_FM_0005";			// コーチ
	public const string TXT_FM_0019 = "TXT_FM_0019";			// 予備
	public const string TXT_FM_0020 = "TXT_FM_0020";			// レーダー
	public const string TXT_FM_0021 = "TXT_FM_0021";			// ポジション
	public const string TXT_FM_0022 = "TXT_FM_0022";			// グレード
	public const string TXT_FM_0023 = "TXT_FM_0023";			// レア度
	public const string TXT_FM_0024 = "TXT_FM_0024";			// タイプ
	public const string TXT_FM_0025 = "TXT_FM_0025";			// ゲット日時
	public const string TXT_FM_0026 = "TXT_FM_0026";
	public const string TXT_FM_0027 = "TXT_FM_0027";
	public const string TXT_FM_0028 = "TXT_FM_0028";			// スキル効果いん
	public const string TXT_FM_0029 = "TXT_FM_0029";			// スキル効果いん
	public const string TXT_FM_0030 = "TXT_FM_0030";			// スキル効果いん
	public const string TXT_FM_0031 = "TXT_FM_0031";			// スキル効果いん
	public const string TXT_FM_0032 = "TXT_FM_0032";			// スキル効果いん
	public const string TXT_FM_0033 = "TXT_FM_0033";			// スキル効果いん
	public const string TXT_FM_0034 = "TXT_FM_0034";			// チーム戦術
	public const string TXT_FM_0035 = "TXT_FM_0035";
	public const string TXT_FM_0036 = "TXT_FM_0036";
	public const string TXT_FM_0037 = "TXT_FM_0037";
	public const string TXT_FM_0038 = "TXT_FM_0038";
	public const string TXT_FM_0039 = "TXT_FM_0039";
	public const string TXT_FM_0040 = "TXT_FM_0040";
	public const string TXT_FM_0041 = "TXT_FM_0041";			// ★表示削り用
	public const string TXT_FM_0042 = "TXT_FM_0042";			// スキル効果いん
	public const string TXT_FM_0043 = "TXT_FM_0043";			// スキル効果いん
	public const string TXT_FM_0044 = "TXT_FM_0044";
	public const string TXT_FM_0045 = "TXT_FM_0045";
	public const string TXT_FM_0046 = "TXT_FM_0046";
	public const string TXT_FM_0047 = "TXT_FM_0047";			// 秘伝書使用回数UP
	public const string TXT_FM_0048 = "TXT_FM_0048";			// 素材経験値増加
	public const string TXT_FM_0049 = "TXT_FM_0049";			// ロック用
	public const string TXT_FM_0050 = "TXT_FM_0050";
	public const string TXT_FM_0051 = "TXT_FM_0051";

	/// <summary>
	/// Upper bound passed to the radar chart in setCardDetailData, so each parameter is drawn
	/// relative to this fixed value instead of to the card's own maximum.
	/// </summary>
	public const uint RADAR_CHART_MAX_BASE = 2500;


	// ローカルカードデータ
	// 並び順、フィルター適応後の IDリスト取得
	public void getCardSortFilter(
		Dictionary<ulong, LocalCardData.LocalCard> localCardData,
		List<FormationData.SortData> sort,
		Dictionary<Constants.Card.FILTER, List<object>> filter
	)
	{
		// 絞込み実施
		Dictionary<ulong, LocalCardData.LocalCard> filteringCardData = LocalCardData.LocalCardData.Filtering(_localCardDataAll, filter);
		// Collects only the filtered cards that are not in the current deck, so the reserve list
		// never shows a card that already has a slot.
		Dictionary<ulong, LocalCardData.LocalCard> boxDispCardData = new Dictionary<ulong, LocalCardData.LocalCard>();

		//編成に入っていないカードのみ表示
		foreach(KeyValuePair<ulong, LocalCardData.LocalCard> item in filteringCardData)
		{
			// Throws if _nowSelectDeckId has no entry in _dicAllDeckUserCardIds. IndexOf is a
			// linear search through the deck list for every filtered card.
			if(_dicAllDeckUserCardIds[_nowSelectDeckId].IndexOf(item.Key) >= 0)
			{
				continue;
			}

			boxDispCardData[item.Key] = item.Value;
		}

		// ソート
		bool randomized = false;
		// Only the first sort entry is applied, so sort must hold at least one item. The result
		// replaces _localCardDataSortFilter, which dispCardObjectSortFilter reads afterwards.
		_localCardDataSortFilter = LocalCardData.LocalCardData.GetSortedList(boxDispCardData, sort[0].SortKbn, randomized);
	}

	// 選手カード画像の設定
	public System.Collections.IEnumerator getPlayerImage(GameObject target, uint cardId, bool bKira, CSDEF.CARD.SIZE size)
	{
		// A null target ends the coroutine before the view is touched.
		if(target == null)
		yield break;

		CardView view = target.GetComponent<CardView>();
		if(view != null)
		{
			view.SetCardSize( size );

			// During a match whose formation cannot be edited, the card id is passed through
			// DisguiseCardId before display; otherwise the real id is shown.
			if(MatchFormationManager.IsMatch() && !MatchFormationManager.canEdit)
			{
				view.SetCard(Ws.CardUtil.DisguiseCardId(cardId, true), bKira);
			}
			else
			{
				view.SetCard(cardId, bKira);
			}

		}

		yield break;
	}
	
	/// <summary>
	/// Starts an asynchronous sprite load, suspends until the load callback has run, then assigns
	/// the sprite to target and enables it. If the callback never fires, the coroutine stays
	/// suspended.
	/// </summary>
	public IEnumerator getSkillIcon(GameObject go ,Image target, CSDEF.SPSKILL.RANK rank)
	{
		if(target == null)
		yield break;
		
		Sprite iconTexture = null;
		bool isIconLoadEnd = false;

		Ws.TextureLoader.SkillRankIconAgent.ExecSprite((tex)=> {
			iconTexture = tex;
			isIconLoadEnd = true;
		}, rank);

		// WaitWhile checks the flag once per frame, so the sprite is assigned no earlier than the
		// frame after the callback sets it.
		yield return new WaitWhile(() => isIconLoadEnd == false);

		ExtImage.SetSpriteAndEnabled(target, iconTexture);

		yield break;
	}

	/// <summary>
	/// Same request, wait and assign steps as the special skill overload, but the rank comes from
	/// the team skill enum.
	/// </summary>
	public IEnumerator getSkillIcon(GameObject go ,Image target, CSDEF.TEAMSKILL.RANK rank)
	{
		if(target == null)
		yield break;
		
		Sprite iconTexture = null;
		bool isIconLoadEnd = false;

		Ws.TextureLoader.SkillRankIconAgent.ExecSprite((tex)=> {
			iconTexture = tex;
			isIconLoadEnd = true;
		}, rank);

		yield return new WaitWhile(() => isIconLoadEnd == false);

		ExtImage.SetSpriteAndEnabled(target, iconTexture);

		yield break;
	}

	/// <summary>
	/// Loads the medal sprite for the given EP level using the same request, wait and assign
	/// pattern as the skill icon loaders.
	/// </summary>
	public IEnumerator getEpIcon(GameObject go ,Image target, uint epLevel)
	{	
        if(target == null)
		yield break;

		Sprite iconTexture = null;
		bool isIconLoadEnd = false;
		Ws.TextureLoader.EpMedalAgent.ExecSprite((tex)=> {
			iconTexture = tex;
			isIconLoadEnd = true;
		}, epLevel);

		yield return new WaitWhile(() => isIconLoadEnd == false);

		ExtImage.SetSpriteAndEnabled(target, iconTexture);

		yield break;
	}

	/// <summary>
	/// Loads the small version of the sense icon for senseId, then waits and assigns it like the
	/// other icon loaders.
	/// </summary>
	public IEnumerator getSenseIcon(GameObject go ,Image target, uint senseId)
	{
		if(target == null)
		yield break;
		
		Sprite iconTexture = null;
		bool isIconLoadEnd = false;

		Ws.TextureLoader.SenseIconAgent.ExecSprite((tex)=> {
			iconTexture = tex;
			isIconLoadEnd = true;
		}, senseId, CSDEF.KNACK.SIZE.SMALL, true);

		yield return new WaitWhile(() => isIconLoadEnd == false);

		ExtImage.SetSpriteAndEnabled(target, iconTexture);

		yield break;
	}
	
	/// <summary>
	/// Loads the icon for a formation id and applies it to target once the loader calls back.
	/// </summary>
	public IEnumerator getFormationIcon(GameObject go ,Image target, uint formationId)
	{
		if(target == null)
		yield break;
		
		Sprite iconTexture = null;
		bool isIconLoadEnd = false;

		Ws.TextureLoader.FormationIconAgent.ExecSprite((tex)=> {
			iconTexture = tex;
			isIconLoadEnd = true;
		}, formationId);

		yield return new WaitWhile(() => isIconLoadEnd == false);

		ExtImage.SetSpriteAndEnabled(target, iconTexture);

		yield break;
	}
	/**
	指定デッキに設定されたMatch登録選手番号を返します。

	@param deckId	登録選手を返却するデッキのint型のデッキID
	@return 指定デッキに設定されたMatch登録選手番号。
	*/
	public static int getMatchPlan(uint deckId, PLAN kbn)
	{
		// The stored value is used only when the deck has a non-null list long enough for the PLAN
		// index. Otherwise both branches fall back to 5. For example, a stored {3} gives 3 for
		// CHANGE and 5 for ACTIVE.
		int result;

		if( _dicAllMatchPlan.ContainsKey(deckId) &&
			_dicAllMatchPlan[deckId] != null &&
			_dicAllMatchPlan[deckId].Count > (int)kbn) 
		{
			result = _dicAllMatchPlan[deckId][(int)kbn];
		}
		else if( (int)kbn==(int)PLAN.CHANGE )
		{
			result=5;	// 疑似定数
		}
		else
		{
			result=5;	// 疑似定数
		}

		return result;
	}
	/**
	選手登録値を指定して、指定デッキに設定します。

	@param data		設定する選手登録数。
	@param deckId	設定するデッキのデッキID。
	*/
	public static void setMatchPlan(int data, uint deckId, PLAN kbn)
	{
		// なければデフォルト値で2要素を生成しておく
		if( !_dicAllMatchPlan.ContainsKey(deckId) ) 
		{
			// New decks start with two elements, so both PLAN indexes can be written right away.
			// The value for the other index stays 5 until it is set.
			_dicAllMatchPlan[deckId] = new List<int> { 5, 5 };
		}

		// リストが無ければ作成しておく
		if( _dicAllMatchPlan[deckId] == null )
		{
			// A deck key stored with a null list is also replaced, so the indexed write below has
			// a list to update.
			_dicAllMatchPlan[deckId] = new List<int> { 5, 5 };	// 5は疑似定数
		}
		
		// 値更新
		_dicAllMatchPlan[deckId][(int)kbn] = data;
	}

	/**
	デッキデータを取得取得（ユーザーデータのデッキからか、編成データのデッキか）

	@param deckId	登録選手を返却するデッキのint型のデッキID
	@param bUserWork	他デッキへの参照のフラグ
	@param formationId	フォーメーションID
	@return 指定デッキのパラメータ
	*/
	public static uint[] getDeckParam(uint deckId, bool bUserWork, int formationId = 0)
	{
		uint[] result = new uint[6];

		// Throws if the deck has no entry in _dicAllDeckUserCardIds. The list is used as given,
		// with the slot order matching the formation's position order.
		List<ulong> deckCards = _dicAllDeckUserCardIds[deckId];
		result = getDeckParamWork(deckCards, deckId, bUserWork, formationId);

		return result;
	}


	/// <summary>
	/// Same calculation for a card list supplied by the caller, for example to evaluate a candidate
	/// layout without storing it in _dicAllDeckUserCardIds.
	/// </summary>
	public static uint[] getDeckParam(List<ulong> targetCards, uint deckId, bool bUserWork, int formationId = 0)
	{
		uint[] result = new uint[6];

		result = getDeckParamWork(targetCards ,deckId, bUserWork, formationId);

		return result;
	}

	/// <summary>
	/// Returns six parameter totals, where element index equals the PARAM value minus 1, summed
	/// over every non-zero card in targetCards. When bTeamSkill is true, each card's base values
	/// also get per-mille bonuses from every placed card whose team skill targets its slot. The
	/// formation's role list comes from three places: with bUserWork false and formationId 0, from
	/// the deck's formation in _dicAllDeckData; with bUserWork false and a non-zero formationId,
	/// from that formation; with bUserWork true, from the user's saved deck.
	/// </summary>
	private static uint[] getDeckParamWork(List<ulong> targetCards, uint deckId, bool bUserWork, int formationId = 0, bool bTeamSkill = true)
	{
		uint[] result = new uint[6];
		uint[] cardParamArray = new uint[6];
		uint[] cardAddParamArray = new uint[6];

		// 各カードのポジションを取得する
		FormationData.DeckData tergetDeck =null;
		ReadOnlyCollection<CSDEF.CARD.ROLE> targetDeckRoles = null;
		CSDEF.CARD.ROLE targetRole = CSDEF.CARD.ROLE.NONE;
		if(!bUserWork)
		{
			if(formationId == 0)
			{
				tergetDeck = _dicAllDeckData[deckId];
				targetDeckRoles = Ws.MasterData.Formation[tergetDeck.FormationId].GetPosRoles();
			}
			else
			{
				targetDeckRoles = Ws.MasterData.Formation[formationId].GetPosRoles();
			}
		}
		else
		{
			targetDeckRoles = Ws.MasterData.Formation[(int)Ws.WorkData.Work.User.Decks[deckId].FormationId].GetPosRoles();
		}

		// カードを引数で指定したidのデッキ番号に配置しているものとしてテーム戦術あわせ込んだパラメータを取る
		// =====================================================================================
		// チーム戦術対象かデータを取る
		// =====================================================================================
		Dictionary<ulong, List<uint[]>> targetCardTeamSkills = new Dictionary<ulong, List<uint[]>>();
		// The first pass collects bonuses. For each placed card with a team skill, it checks every
		// slot index from 0 to POSITION_NO.MAX-1 and adds one array of skill values to that slot's
		// card for each match. targetCards must therefore have at least POSITION_NO.MAX entries.
		if(bTeamSkill)
		{
			//チーム戦術データを保持するオブジェクト群
			foreach(ulong item in targetCards)
			{
				//============================
				//1.対象カードの持ち方を取得
				//============================
				// カードが未配置の場合次カードへ
				if(item==0) continue;

				// 対象のスキル効果持っているか？
				LocalCardData.LocalCard tergetLocalCardData = LocalCardData.LocalCardData.localCardData[item];

				// チーム戦術が設定されているかどうか
				if(tergetLocalCardData.MasterCardData.TeamSkillId > 0)
				{
					//==============================
					//2-1.効果が指定ロールに適応内
					//==============================
					Ws.MasterCardTeamSkill tergetTeamSkillMaster = Ws.MasterData.CardTeamSkill[tergetLocalCardData.MasterCardData.TeamSkillId];
					// 対象の効果を取得
					Ws.ReadOnlyDictionary<CSDEF.CARD.PARAM, uint> targetTeameSkillParams = tergetTeamSkillMaster.GetParams();

					// 対象SQIDのカードに対象スキル効果を加算を判定と加算
					for(int i = 0;i<(int)CSDEF.FORMATION.POSITION_NO.MAX;i++)
					{
						//============================
						//2-2.適応内ならスキル効果々乗算
						//============================
						//対象のカードのチーム戦術データを保持するオブジェクトを生成
						if(!targetCardTeamSkills.ContainsKey(targetCards[i]))
						{
							// Empty slots have id 0, so 0 can also get a key here. The summing
							// pass skips id 0, so those entries are never applied.
							targetCardTeamSkills[targetCards[i]] = new List<uint[]>();
						}

						//============================														
						//3-1.対象のSQIDデッキインデックスに対象ロールが紐づくかチェック
						//============================														
						if(LocalCardData.LocalCardData.checkTeamSkillTarget(tergetLocalCardData.MasterCardData.TeamSkillId, targetCards[i], targetDeckRoles[i]))
						{
							//チーム戦術情報を生成
							uint[] teamSkillParms = new uint[6];

							// ============================
							// 2.指定ロールに適応内チェック
							// ============================
							// 効果
							foreach (CSDEF.CARD.PARAM param in Enum.GetValues(typeof(CSDEF.CARD.PARAM)))
							{
								// NONE is skipped, and every other PARAM value is stored at index
								// value-1. This requires the six real parameters to be numbered 1
								// to 6 to fit the six-element arrays.
								if ((int)param == (int)CSDEF.CARD.PARAM.NONE) continue;

								teamSkillParms[(int)param - 1] = targetTeameSkillParams[param];
							}

							//============================
							//3-2.追加効果にリスト形式で保持
							//============================
							targetCardTeamSkills[targetCards[i]].Add(teamSkillParms);
						}
					}
				}
			}
		}
		// チーム戦術の対象データを取る(終)
		// =====================================================================================

		// チーム戦術の対象を含めてすべて足し込む(始)
		// =====================================================================================
		foreach(ulong item in targetCards)
		{
			//============================
			// カードが未配置の場合次カードへ
			//============================
			if(item==0) continue;

			// 現在のカードのローカルでのカードデータ
			LocalCardData.LocalCard tergetLocalCardData = _localCardDataAll[item];

			// 元のパラメータを取得
			if(!bUserWork)
			{
				// The card's slot index is its first position in targetCards. Cards at index
				// POSITION_NO.MAX or later are bench cards and get their parameters for ROLE.NONE.
				int targetInc = targetCards.IndexOf(tergetLocalCardData.UserCardId);

				if(targetInc < (int)CSDEF.FORMATION.POSITION_NO.MAX)
				{
					targetRole = targetDeckRoles[targetInc];
				}
				else
				{
					targetRole = CSDEF.CARD.ROLE.NONE;
				}
				cardParamArray = tergetLocalCardData.PosParamData(targetRole);
			}
			else
			{
				// With bUserWork set, the role-based lookup is replaced by the PosParamData
				// overload that takes the deck id.
				cardParamArray = tergetLocalCardData.PosParamData(deckId);
			}

			// 追加パラメータを初期化
			cardAddParamArray = new uint[6];

			// チーム戦術
			if(bTeamSkill)
			{
				// Each collected skill array gives a bonus computed from the unboosted base value,
				// so several skills add to each other instead of compounding.
				if(targetCardTeamSkills.ContainsKey(item))
				{
					if(targetCardTeamSkills[item].Count > 0)
					{
						List<uint[]> workCardTemSkilles = targetCardTeamSkills[item];

						//persは0.1%単位で返ってくるため0.1%増加ならば1001 1000で除して追加
						foreach(uint[] item2 in workCardTemSkilles)
						{
							// パラメータ加工
							foreach (CSDEF.CARD.PARAM param in Enum.GetValues(typeof(CSDEF.CARD.PARAM)))
							{
								if ((int)param == (int)CSDEF.CARD.PARAM.NONE) continue;

								// Skill values are per-mille, and results round up. Example: base
								// 1200 with skill value 50 gives 1200*50/1000 = 60; base 1234 with
								// value 15 gives 18.51, which rounds up to 19. A value of 0 adds
								// nothing.
								uint addValue = (uint)Math.Ceiling((double)cardParamArray[(int)param - 1] * (double)item2[(int)param - 1] / 1000);
								cardAddParamArray[(int)param - 1] += addValue;
							}
						}
					}
				}
			}

			// パラメータを合算
			foreach (CSDEF.CARD.PARAM param in Enum.GetValues(typeof(CSDEF.CARD.PARAM)))
			{
				if ((int)param == (int)CSDEF.CARD.PARAM.NONE) continue;

				// The deck total for each parameter gets every card's base value plus that card's
				// bonus. Example: base 1200 with a 60 bonus adds 1260.
				result[(int)param - 1] += cardParamArray[(int)param - 1] + cardAddParamArray[(int)param - 1];
			}
		}		

		// チーム戦術の対象を含めてすべて足し混む(終)
		// =====================================================================================

		return result;
	}
	/**
	カードのロール表示フレームを設定
	@param go  設定先
	@param userCardId 画像IDセットするカード番号
	*/
	public static void setRoleCardData(GameObject go, ulong userCardId)
	{
		// The frame is hidden first, so an empty slot (id 0) returns with no role frame showing.
		FormationMainRoleInfo tmpInfo = null;
		tmpInfo = go.GetComponent<FormationMainRoleInfo>();
		tmpInfo._imgFrame.gameObject.SetActive(false);

		if (userCardId == 0)
			return;

		// Throws if the id is not in _localCardDataAll.
		LocalCardData.LocalCard tmpLocalCard = _localCardDataAll[userCardId];

		setRoleColor(tmpInfo._imgFrame, tmpLocalCard.MasterCardData.PosCatId);
	}
	/**
	カードのロール表示フレームの色をセット 
	@param targetImage  設定先
	@param posCatId  変更したい色
	*/
	public static void setRoleColor(Image targetImage, CSDEF.CARD.ROLE4 posCatId)
	{
		// The four known categories get a filled, tinted frame. Any other value, including NONE,
		// gets an unfilled white frame.
		targetImage.fillCenter = true;
		switch (posCatId)
		{
			case CSDEF.CARD.ROLE4.FW:
				targetImage.color = new Color(255 / 255f, 50 / 255f, 0 / 255f);
				break;
			case CSDEF.CARD.ROLE4.MF:
				targetImage.color = new Color(50 / 255f, 230 / 255f, 0 / 255f);
				break;
			case CSDEF.CARD.ROLE4.DF:
				targetImage.color = new Color(0 / 255f, 170 / 255f, 255 / 255f);
				break;
			case CSDEF.CARD.ROLE4.GK:
				targetImage.color = new Color(255 / 255f, 220 / 255f, 0 / 255f);
				break;
			default:
				targetImage.fillCenter = false;
				targetImage.color = new Color(1f, 1f, 1f);
				break;
		}

		// The frame is always activated, even in the default case, so a NONE category still shows
		// an empty white outline.
		targetImage.gameObject.SetActive(true);
	}
	/**
	カード情報の表示
	@param kbn  カテゴリ
	@param go  設定先
	@param userCardId 表示したいカード番号
	@param posNumber ポジション番号
	@param formationId 対象のフォーメーション番号
	*/
	public static void setCardData(Constants.Card.CATEGORY kbn, GameObject go, ulong userCardId, int posNumber, uint formationId, Dictionary<uint, GameObject> positionObjectList = null)
	{
		// Resets the slot's flags, markers and shadow before filling it, so that a view reused for
		// another card does not keep the previous card's state.
		FormationMainCardInfo tmpInfo = null;
		tmpInfo = go.GetComponent<FormationMainCardInfo>();
		tmpInfo._imgFrame.gameObject.SetActive(false);
		tmpInfo._objCardInfo.SetActive(true);
		tmpInfo._objParamDown.SetActive(false);
		tmpInfo._objFavorite.SetActive(false);
		tmpInfo._objNotFavorite.SetActive(false);

		// 各パーツの表示OFFにする
		if (tmpInfo._objCardShadow != null)
		{
			tmpInfo._objCardShadow.SetActive(false);
		}

		// カードデータがない場合
		if (userCardId == 0)
		{
			// An empty slot clears its texts and records only its position number on
			// SelectCardRoleScript, with card id 0, so drop handling still knows which slot it is.
			tmpInfo._txtLevel.text = string.Empty;
			tmpInfo._txtTotalParam.text = string.Empty;
			tmpInfo._txtTotalEtc.text = string.Empty;

			if (go.GetComponent<SelectCardRoleScript>() != null)
			{
				SelectCardRoleScript workTargetRoleScript = go.GetComponent<SelectCardRoleScript>();
				workTargetRoleScript._posNumber = posNumber;
				workTargetRoleScript._targetUserCardId = 0;
			}

			return;
		}

		LocalCardData.LocalCard tmpLocalCard = _localCardDataAll[userCardId];

		tmpInfo._targetUserCardId = userCardId;
		tmpInfo._txtLevel.text = tmpLocalCard.UserCardData.Level.ToString();


		// posNumber -1 marks a reserve card and shows its current total. posNumber from 1 to
		// POSITION_NO.MAX is 1-based, so slot 1 uses role index 0. Larger numbers fall through to
		// the role-less total. Example: with MAX 11, posNumber 12 (the first bench slot) uses
		// ROLE.NONE.
		if (posNumber < 0)
		{
			// 予備枠
			tmpInfo._txtTotalParam.text = tmpLocalCard.NowTotalParam.ToString();
		}
		else if (posNumber <= (int)CSDEF.FORMATION.POSITION_NO.MAX)
		{
			// メイン枠・サブ枠
			ReadOnlyCollection<CSDEF.CARD.ROLE> targetDeckRoles = Ws.MasterData.Formation[(int)formationId].GetPosRoles();
			tmpInfo._txtTotalParam.text = tmpLocalCard.PosTotalParamData(targetDeckRoles[posNumber - 1]).ToString();
			// Only MAIN slots get the aptitude-down marker and the position map, even though the
			// middle branch also runs for other categories.
			if (kbn == Constants.Card.CATEGORY.MAIN)
			{
				// ☆数パラメーターマイナス計算を行う
				if (tmpLocalCard.PosApt(targetDeckRoles[posNumber - 1]) != CSDEF.CARD.ROLE_APPROPRIATENESS.GOOD)
				{
					//パラメーターマイナスを表示
					tmpInfo._objParamDown.SetActive(true);
				}
				else
				{
					tmpInfo._objParamDown.SetActive(false);
				}

				// ポジションマップを作成
				if(positionObjectList != null)
				{
					setPositionMap(tmpLocalCard.MasterCardData, positionObjectList, targetDeckRoles[posNumber - 1]);
				}
			}
		}
		else
		{
			// それ以外はポジションなしで表示
			tmpInfo._txtTotalParam.text = tmpLocalCard.PosTotalParamData(CSDEF.CARD.ROLE.NONE).ToString();
		}

		// ロールの表示
		setRoleColor(tmpInfo._imgFrame,tmpLocalCard.MasterCardData.PosCatId);

		// キラ判定
		tmpInfo._objCardView.GetComponent<CardView>().effectEnable(tmpLocalCard.UserCardData.IsKira);
		
		// シャドウ
		if (tmpInfo._objCardShadow != null)
		{
			tmpInfo._objCardShadow.SetActive(true);
		}

		// _txtTotalEtc 表示スペースは小なのでソート名称は添え物非表示
		if (_sortTarget.Count > 0 && _sortTarget[0] != null)
		{
			// The small extra text follows the first active sort key, so the shown value matches
			// the order the list is sorted by.
			tmpInfo._txtTotalEtc.text = getSortEtcText(_sortTarget[0].SortKbn, userCardId);

			tmpInfo._objFavorite.SetActive(false);
			tmpInfo._objNotFavorite.SetActive(false);
			// When sorting by favourite, exactly one of the two lock icons is shown, depending on
			// the card's Locked flag. Both were hidden above for every other sort.
			if (_sortTarget[0].SortKbn == Constants.Card.SORT.FAVORITE)
			{
				if (tmpLocalCard.UserCardData.Locked)
				{
					tmpInfo._objFavorite.SetActive(true);
				}
				else
				{
					tmpInfo._objNotFavorite.SetActive(true);
				}
			}
		}
		else
		{
			tmpInfo._txtTotalEtc.text = string.Empty;
		}

		// Stores the card id and position on the drop target script, so drag handling can find
		// which card sits in which slot.
		if (go.GetComponent<SelectCardRoleScript>() != null)
		{
			SelectCardRoleScript workTargetRoleScript = go.GetComponent<SelectCardRoleScript>();
			workTargetRoleScript._targetUserCardId = userCardId;
			workTargetRoleScript._posNumber = posNumber;
		}
	}

	/// <summary>
	/// Goes through every role the card has an aptitude for. For each one it hides the panel and
	/// its markers, then shows the panel with a first marker for GOOD or a second marker for
	/// NORMAL. The role given as targetRole always gets the current-position frame and is shown
	/// whatever its aptitude. positionObjectList must hold a key, cast to uint, for every role the
	/// card has an aptitude for.
	/// </summary>
	public static void setPositionMap(Ws.MasterCard msCardData, Dictionary<uint, GameObject> positionObjectList, CSDEF.CARD.ROLE targetRole)
	{
		// ポジションマップ
		Ws.ReadOnlyDictionary<CSDEF.CARD.ROLE,CSDEF.CARD.ROLE_APPROPRIATENESS> positionInfo = msCardData.GetPosApts();

		PosAptitudeGraph posGraphFormation = new PosAptitudeGraph();

		foreach(var position in positionInfo)
		{
			// Throws if positionObjectList has no object for one of the card's aptitude roles.
			FormationMainPositionInfo formationMainPositionInfo = positionObjectList[(uint)position.Key].GetComponent<FormationMainPositionInfo>();
			formationMainPositionInfo._objNowPositionFrame.SetActive(false);
			formationMainPositionInfo._obj1stPosition.SetActive(false);
			formationMainPositionInfo._obj2ndPosition.SetActive(false);

			// 初期化
			positionObjectList[(uint)position.Key].SetActive(false);			

			if(position.Value == CSDEF.CARD.ROLE_APPROPRIATENESS.GOOD || position.Value == CSDEF.CARD.ROLE_APPROPRIATENESS.NORMAL)
			{
				if(position.Value == CSDEF.CARD.ROLE_APPROPRIATENESS.GOOD)
				{
					formationMainPositionInfo._obj1stPosition.SetActive(true);
				}
				else
				{
					formationMainPositionInfo._obj2ndPosition.SetActive(true);
				}

				// 内容
				positionObjectList[(uint)position.Key].SetActive(true);
				
				if(position.Key == targetRole &&  targetRole != CSDEF.CARD.ROLE.NONE)
				{
					formationMainPositionInfo._objNowPositionFrame.SetActive(true);
					
					positionObjectList[(uint)targetRole].SetActive(true);
				}
			}
			else
			{
				// ロールと一致した場合は現在ポジション枠を表示する
				if(position.Key == targetRole &&  targetRole != CSDEF.CARD.ROLE.NONE)
				{
					formationMainPositionInfo._objNowPositionFrame.SetActive(true);
					
					positionObjectList[(uint)targetRole].SetActive(true);
				}
			}
		}
	}

	/**
	ドラッグ開始時選手を移動したいところに上書きして表示
	@param go  設定先
	*/
	public static void dragCardStart(GameObject go)
	{
		// Blanks the slot being dragged from. It hides the card image, the kira effect, the stats
		// block, the down marker and the shadow. Passing ROLE4.NONE sets the frame to its unfilled
		// white outline rather than hiding it.
		FormationMainCardInfo tmpInfo = go.GetComponent<FormationMainCardInfo>();

		// 選手画像を非表示にする
		tmpInfo._objCardView.GetComponent<CardView>()._cardImage.gameObject.SetActive(false);

		// キラを切る
		tmpInfo._objCardView.GetComponent<CardView>().effectEnable(false);

		// ロール色表示を削除
		FormationDataManager.setRoleColor(tmpInfo._imgFrame, CSDEF.CARD.ROLE4.NONE);

		//パラメーターマイナス表示をOFF
		tmpInfo._objParamDown.SetActive(false);

		// スターを非表示
		tmpInfo._objCardInfo.SetActive(false);

		// 影
		if (tmpInfo._objCardShadow != null)
		{
			tmpInfo._objCardShadow.SetActive(false);
		}
	}

	/**
	カード情報の表示(対戦相手用)
	@param kbn  カテゴリ
	@param go  設定先
	@param userCardId 表示したいカード番号
	@param posNumber ポジション番号
	@param formationId 対象のフォーメーション番号
	*/
	public static void setCardDataEnemy(Constants.Card.CATEGORY kbn, GameObject go, ulong userCardId, int posNumber, uint formationId)
	{
		// Fills a slot like setCardData but with fewer steps. It has no empty-slot branch (id 0
		// must not be passed), no kira effect, no favourite icons, no position map and no
		// drop-target update, and the extra text is always cleared.
		FormationMainCardInfo tmpInfo = null;
		tmpInfo = go.GetComponent<FormationMainCardInfo>();
		tmpInfo._imgFrame.gameObject.SetActive(false);

		LocalCardData.LocalCard tmpLocalCard = _localCardDataAll[userCardId];

		tmpInfo._targetUserCardId = userCardId;
		tmpInfo._txtLevel.text = tmpLocalCard.UserCardData.Level.ToString();


		if (posNumber < 0)
		{
			// 予備枠
			tmpInfo._txtTotalParam.text = tmpLocalCard.NowTotalParam.ToString();
		}
		else if (posNumber <= (int)CSDEF.FORMATION.POSITION_NO.MAX)
		{
			// メイン枠・サブ枠
			ReadOnlyCollection<CSDEF.CARD.ROLE> targetDeckRoles = Ws.MasterData.Formation[(int)formationId].GetPosRoles();
			tmpInfo._txtTotalParam.text = tmpLocalCard.PosTotalParamData(targetDeckRoles[posNumber - 1]).ToString();
			if (kbn == Constants.Card.CATEGORY.MAIN)
			{
				// ☆数パラメーターマイナス計算を行う
				if (tmpLocalCard.PosApt(targetDeckRoles[posNumber - 1]) != CSDEF.CARD.ROLE_APPROPRIATENESS.GOOD)
				{
					//パラメーターマイナスを表示
					tmpInfo._objParamDown.SetActive(true);
				}
				else
				{
					tmpInfo._objParamDown.SetActive(false);
				}
			}
		}
		else
		{
			// それ以外はポジションなしで表示
			tmpInfo._txtTotalParam.text = tmpLocalCard.PosTotalParamData(CSDEF.CARD.ROLE.NONE).ToString();
		}

		// ロールの表示
		setRoleColor(tmpInfo._imgFrame,tmpLocalCard.MasterCardData.PosCatId);

		// _txtTotalEtc 表示スペースは小なのでソート名称は添え物非表示
		tmpInfo._txtTotalEtc.text = string.Empty;
	}

	/**
	*カードソートテキストの表示を取得
	@param sortKbn  表示するソート区分
	@param userCardId  ユーザーカードID
	*/
	public static string getSortEtcText(Constants.Card.SORT sortKbn, ulong userCardId)
	{
		// Throws if userCardId is not in _localCardDataAll. Sort kinds with no matching value
		// return an empty string.
		LocalCardData.LocalCard tmpLocalCard = _localCardDataAll[userCardId];

		string retStr = string.Empty;
		switch (sortKbn)
		{
			case Constants.Card.SORT.LEVEL:				// レベル
				retStr = string.Empty;
				break;
			case Constants.Card.SORT.GRADE:				// グレード
				// The label and value are joined with a single space.
				retStr = Ws.TextResources.GetText("TXT_FM__00022") + " " + tmpLocalCard.MasterCardData.CardGrade;
				break;
			case Constants.Card.SORT.RARITY:			// レア度
				retStr = string.Empty;
				// Repeats the star text once for each rarity level. Example: rarity id 3 gives
				// three copies, and 0 gives an empty string.
				for (uint i = 0; i < tmpLocalCard.MasterCardData.CardRarityId; i++)
				{
					retStr += Ws.TextResources.GetText("TXT_FM__00041");
				}
				break;
			case Constants.Card.SORT.TYPE:				// タイプ
				retStr = WSCCommon.getCardTypeText(tmpLocalCard.MasterCardData.CardType);
				break;
			case Constants.Card.SORT.OFFENCE:			// オフェンス力
				retStr = Ws.TextResources.GetText("TXT_FM__00057") + " " + tmpLocalCard.NowOffence;
				break;
			case Constants.Card.SORT.DEFENCE:			// ディフェンス力
				retStr = Ws.TextResources.GetText("TXT_FM__00058") + " " + tmpLocalCard.NowDefence;
				break;
			case Constants.Card.SORT.POWER:				// パワー
				retStr = Ws.TextResources.GetText("TXT_FM__00060") + " " + tmpLocalCard.NowPower;
				break;
			case Constants.Card.SORT.TECHNIQUE:			// テクニック
				retStr = Ws.TextResources.GetText("TXT_FM__00056") + " " + tmpLocalCard.NowTechnique;
				break;
			case Constants.Card.SORT.SPEED:				// スピード
				retStr = Ws.TextResources.GetText("TXT_FM__00059") + " " + tmpLocalCard.NowSpeed;
				break;
			case Constants.Card.SORT.STAMINA:			// スタミナ
				retStr = Ws.TextResources.GetText("TXT_FM__00055") + " " + tmpLocalCard.NowStamina;
				break;
			case Constants.Card.SORT.TOTAL:				// トータル
				retStr = Ws.TextResources.GetText("TXT_FM__00078") + " " + tmpLocalCard.NowTotalParam;
				break;
			case Constants.Card.SORT.GET:				// ゲット日
				retStr = string.Empty;
				break;
			case Constants.Card.SORT.FAVORITE:			// ロック
				retStr = string.Empty;
				break;
			case Constants.Card.SORT.SPSKILL:			// スキルランク
				retStr = string.Empty;
				break;
			case Constants.Card.SORT.TEAMSKILL:			// チーム戦術
				retStr = string.Empty;
				break;
			case Constants.Card.SORT.TEAM:				// 所属クラブ
				retStr = string.Empty;
				break;
			case Constants.Card.SORT.SERIES:			// 出身クラブ
				retStr = string.Empty;
				break;
			case Constants.Card.SORT.LBCNT:				// LB
				// The resource text is used as a format string with LbCnt as argument 0.
				retStr = string.Format(Ws.TextResources.GetText("TXT_FM__00079"), tmpLocalCard.UserCardData.LbCnt);
				break;
			case Constants.Card.SORT.BORN:				// 誕生日
				// The "d" pattern formats the date as a short date in the current culture.
				retStr = tmpLocalCard.MasterCardData.BirthD.ToString("d");
				break;
			case Constants.Card.SORT.POSITION:			// 得意ポジション
				retStr = string.Empty;
				break;
			case Constants.Card.SORT.STASUB:			// スタメン登録
				retStr = string.Empty;
				// Shows the registered label only when StaSubKbn is greater than 0.
				if (tmpLocalCard.StaSubKbn > 0)
				{
					retStr = Ws.TextResources.GetText("TXT_FM__00080");
				}
				break;
			default:
				retStr = string.Empty;
				break;
		}
		return retStr;
	}

	/**
	*PLAYERINFOの表示
	@param playerInfo 表示先
	@param userCardId 表示したいカード番号
	@param deckId PLAYERINFOを表示する対象のデッキ
	@param positionObjectList ポジション表示オブジェクト
	*/
	public static void setCardDetailData(FormationMainPlayerInfo playerInfo, ulong userCardId, uint deckId, Dictionary<uint, GameObject> positionObjectList)
	{
		// All four backgrounds are hidden first, so a category outside the four cases leaves none
		// shown.
		playerInfo._objBgFw.SetActive(false);
		playerInfo._objBgMf.SetActive(false);
		playerInfo._objBgDf.SetActive(false);
		playerInfo._objBgGk.SetActive(false);

		// ユーザーカードIDが0の場合は処理なし
		if (userCardId == 0)
		{
			return;
		}

		// ローカルカードデータ
		LocalCardData.LocalCard tmpLocalCard = _localCardDataAll[userCardId];

		// Throws if deckId is not in _dicAllDeckData. The result decides below whether the
		// parameters shown are positional or plain.
		bool bCurrentDeckCard = _dicAllDeckData[deckId].DeckUserCardIds.Contains(userCardId);

		// カテゴリによる背景
		switch (tmpLocalCard.MasterCardData.PosCatId)
		{
			case CSDEF.CARD.ROLE4.FW:
				playerInfo._objBgFw.SetActive(true);
				break;
			case CSDEF.CARD.ROLE4.MF:
				playerInfo._objBgMf.SetActive(true);
				break;
			case CSDEF.CARD.ROLE4.DF:
				playerInfo._objBgDf.SetActive(true);
				break;
			case CSDEF.CARD.ROLE4.GK:
				playerInfo._objBgGk.SetActive(true);
				break;
			default:
				break;
		}

		// 星の表示
		playerInfo._rarityStar.SetDirectRarity(tmpLocalCard.MasterCardData.CardRarityId, tmpLocalCard.UserCardData.IsKira);

		// 適正ポジション登録
		PosAptitudeGraph posGraphFormation = playerInfo._objAptitudeTop.GetComponent<PosAptitudeGraph>();
		// The aptitude graph takes the master card id, not the user card id.
		posGraphFormation.SetAppropriateness(tmpLocalCard.CardId);

		// パターンタイプの表示
		playerInfo._objTypePower.SetActive(false);
		playerInfo._objTypeSpeed.SetActive(false);
		playerInfo._objTypeTechnique.SetActive(false);
		playerInfo._objTypeBalance.SetActive(false);
		playerInfo._objTypeStamina.SetActive(false);
		switch (tmpLocalCard.MasterCardData.CardType)
		{
			case CSDEF.CARD.TYPE.TECHNIQUE:
				playerInfo._objTypeTechnique.SetActive(true);
				break;
			case CSDEF.CARD.TYPE.POWER:
				playerInfo._objTypePower.SetActive(true);
				break;
			case CSDEF.CARD.TYPE.SPEED:
				playerInfo._objTypeSpeed.SetActive(true);
				break;
			case CSDEF.CARD.TYPE.STAMINA:
				playerInfo._objTypeStamina.SetActive(true);
				break;
			case CSDEF.CARD.TYPE.BALANCE:
				playerInfo._objTypeBalance.SetActive(true);
				break;
			default:
				break;
		}

		// 選手名
		playerInfo._txtPlayerName.text = tmpLocalCard.MasterCardData.CardFullName;

		// グレード
		playerInfo._txtGrade.text = tmpLocalCard.MasterCardData.CardGrade.ToString();

		// レベル
		playerInfo._txtLevel.text = tmpLocalCard.UserCardData.Level.ToString();

		// トータルパラメータ
		playerInfo._txtTotalParam.text = tmpLocalCard.NowTotalParam.ToString();

		// 次レベルまで経験値
		LevelExpManager tmpLevelExpManager = new LevelExpManager();
		// Progress is computed from the card's total experience and the level table for its
		// limit-break count. The slider then runs from the current level's floor to its ceiling.
		tmpLevelExpManager.SetLevelExpInfo(tmpLocalCard.UserCardData.Exp, 0, Ws.CardUtil.GetLevelExpList(tmpLocalCard.CardId, tmpLocalCard.UserCardData.LbCnt));
		tmpLevelExpManager.Calculate();

		playerInfo._txtLabelExp.text = Ws.TextResources.GetText("TXT_FM__00061");	// 次レベルまで経験値
		playerInfo._txtNextExp.text = string.Format(Ws.TextResources.GetText("TXT_FM__00062"), tmpLevelExpManager.expNowToNext.ToString());	// 次レベルへ経験値
		playerInfo._sldExp.minValue = tmpLevelExpManager.expMin;
		playerInfo._sldExp.maxValue = tmpLevelExpManager.expMax;
		playerInfo._sldExp.value = tmpLevelExpManager.expNow;

		// EPレベル
		ulong epLvMax = 0;
		ulong epLvMin = 0;
		// GetEpLevel returns the level and fills both bounds through out parameters. They are
		// shown as max/min in that order.
		uint epLevel = Ws.CardUtil.GetEpLevel(tmpLocalCard.UserCardData.Epp, tmpLocalCard.MasterCardData.CardRarityId, out epLvMax, out epLvMin);
		playerInfo._txtEpLevel.text = Ws.TextResources.GetText("TXT_FM__00063") + "." + epLevel.ToString();
		playerInfo._txtNextEpLevel.text = epLvMax.ToString() + "/" + epLvMin.ToString();

		// offence,technique,stamina,defence,power,speed
		uint[] paramArray = { tmpLocalCard.NowOffence, tmpLocalCard.NowTechnique, tmpLocalCard.NowStamina, tmpLocalCard.NowDefence, tmpLocalCard.NowPower, tmpLocalCard.NowSpeed };
		// The role stays NONE for cards outside the deck or on the bench, and the setPositionMap
		// call at the end highlights that role.
		CSDEF.CARD.ROLE targetRole = CSDEF.CARD.ROLE.NONE;
		// For a card placed in this deck, the plain values are replaced by the values for its
		// slot's role, and the total is recomputed as their sum. Example: positional values 100,
		// 200, 300, 400, 500 and 600 show a total of 2100.
		if(bCurrentDeckCard)
		{
			// メインデッキ編成中にある場合
			FormationData.DeckData targetDeck = _dicAllDeckData[deckId];
			ReadOnlyCollection<CSDEF.CARD.ROLE> targetDeckRoles = Ws.MasterData.Formation[targetDeck.FormationId].GetPosRoles();
			int targetInc = targetDeck.DeckUserCardIds.IndexOf(tmpLocalCard.UserCardId);

			if(targetInc < (int)CSDEF.FORMATION.POSITION_NO.MAX)
			{
				targetRole = targetDeckRoles[targetInc];
			}
			paramArray = tmpLocalCard.PosParamData(targetRole);
			uint totalParam = 0;
			foreach(uint item in paramArray)
			{
				totalParam += item;
			}
			playerInfo._txtTotalParam.text = totalParam.ToString();
		}

		// パラメータの座標とパラメーター表示をセット
		uint radarChartMax = FormationDataManager.RADAR_CHART_MAX_BASE;
		// The chart draws each value relative to RADAR_CHART_MAX_BASE, so values from different
		// cards can be compared on the same scale.
		playerInfo._objRadarChart.setChartData(paramArray, radarChartMax);

		// スキルテロップ(スキル1)
		playerInfo._objNoSpSkill1.SetActive(false);
		// A skill slot with a master id is shown, and its lock image appears while the user's
		// skill level is 0. A slot without a skill shows the empty-slot object instead.
		if (tmpLocalCard.MasterCardData.SpSkill1Id > 0)
		{
			playerInfo._objSpSkill1.SetActive(true);
			playerInfo._txtSpSkillName1.text = Ws.MasterData.CardSpSkill[tmpLocalCard.MasterCardData.SpSkill1Id].GetSpSkillName(tmpLocalCard.UserCardData.SpSkill1Lv);
			if (tmpLocalCard.UserCardData.SpSkill1Lv == 0)
			{
				playerInfo._imgLockSpSkill1.gameObject.SetActive(true);
			}
			else
			{
				playerInfo._imgLockSpSkill1.gameObject.SetActive(false);
			}
		}
		else
		{
			playerInfo._objSpSkill1.SetActive(false);
			playerInfo._objNoSpSkill1.SetActive(true);
		}

		// スキルテロップ(スキル2)
		playerInfo._objNoSpSkill2.SetActive(false);
		if (tmpLocalCard.MasterCardData.SpSkill2Id > 0)
		{
			playerInfo._objSpSkill2.SetActive(true);
			playerInfo._txtSpSkillName2.text = Ws.MasterData.CardSpSkill[tmpLocalCard.MasterCardData.SpSkill2Id].GetSpSkillName(tmpLocalCard.UserCardData.SpSkill2Lv);
			if (tmpLocalCard.UserCardData.SpSkill2Lv == 0)
			{
				playerInfo._imgLockSpSkill2.gameObject.SetActive(true);
			}
			else
			{
				playerInfo._imgLockSpSkill2.gameObject.SetActive(false);
			}
		}
		else
		{
			playerInfo._objSpSkill2.SetActive(false);
			playerInfo._objNoSpSkill2.SetActive(true);
		}

		// スキルテロップ(スキル3)
		playerInfo._objNoSpSkill3.SetActive(false);
		if (tmpLocalCard.MasterCardData.SpSkill3Id > 0)
		{
			playerInfo._objSpSkill3.SetActive(true);
			playerInfo._txtSpSkillName3.text = Ws.MasterData.CardSpSkill[tmpLocalCard.MasterCardData.SpSkill3Id].GetSpSkillName(tmpLocalCard.UserCardData.SpSkill3Lv);
			if (tmpLocalCard.UserCardData.SpSkill3Lv == 0)
			{
				playerInfo._imgLockSpSkill3.gameObject.SetActive(true);
			}
			else
			{
				playerInfo._imgLockSpSkill3.gameObject.SetActive(false);
			}
		}
		else
		{
			playerInfo._objSpSkill3.SetActive(false);
			playerInfo._objNoSpSkill3.SetActive(true);
		}

		// チーム戦術(スキル1)
		playerInfo._objNoTeamSkill1.SetActive(false);
		// Only one team skill slot exists. It is shown when the master card has a team skill id
		// greater than 0.
		if (tmpLocalCard.MasterCardData.TeamSkillId > 0)
		{
			playerInfo._objTeamSkill1.SetActive(true);
			playerInfo._txtTeamSkillName1.text = Ws.MasterData.CardTeamSkill[tmpLocalCard.MasterCardData.TeamSkillId].TeamSkillName;
		}
		else
		{
			playerInfo._objTeamSkill1.SetActive(false);
			playerInfo._objNoTeamSkill1.SetActive(true);
		}

		// センス 1枠(動会即発動センス)
		uint senseData = Ws.MasterData.CardRarity[(int)tmpLocalCard.MasterCardData.CardRarityId].MaxKnackNum;
		// senseData is the maximum number of senses for the card's rarity. An empty slot numbered
		// above it also gets the no-sense marker. Example: with a maximum of 2, empty slots 1 and
		// 2 show only an unclickable icon, and empty slot 3 adds the marker.
		playerInfo._imgIconNoSense1.gameObject.SetActive(false);
		if (tmpLocalCard.UserCardData.Knack1Id > 0)
		{
			// raycastTarget is true only for filled slots, so only they react to taps.
			playerInfo._imgIconSense1.raycastTarget = true;
			playerInfo._imgIconSense1.gameObject.SetActive(true);
			playerInfo._txtSenseName1.text = Ws.MasterData.CardKnack[tmpLocalCard.UserCardData.Knack1Id].CardKnackName;
			playerInfo._txtSenseDescription1.text = Ws.MasterData.CardKnack[tmpLocalCard.UserCardData.Knack1Id].GetKnackDesc();
		}
		else
		{
			playerInfo._imgIconSense1.raycastTarget = false;
			playerInfo._imgIconSense1.gameObject.SetActive(true);
			if (senseData < 1)
			{
				playerInfo._imgIconNoSense1.gameObject.SetActive(true);
			}
		}

		// センス 2枠(動会即発動センス)
		playerInfo._imgIconNoSense2.gameObject.SetActive(false);
		if (tmpLocalCard.UserCardData.Knack2Id > 0)
		{
			playerInfo._imgIconSense2.raycastTarget = true;
			playerInfo._imgIconSense2.gameObject.SetActive(true);
			playerInfo._txtSenseName2.text = Ws.MasterData.CardKnack[tmpLocalCard.UserCardData.Knack2Id].CardKnackName;
			playerInfo._txtSenseDescription2.text = Ws.MasterData.CardKnack[tmpLocalCard.UserCardData.Knack2Id].GetKnackDesc();
		}
		else
		{
			playerInfo._imgIconSense2.raycastTarget = false;
			playerInfo._imgIconSense2.gameObject.SetActive(true);
			if (senseData < 2)
			{
				playerInfo._imgIconNoSense2.gameObject.SetActive(true);
			}
		}

		// センス 3枠(動会即発動センス)
		playerInfo._imgIconNoSense3.gameObject.SetActive(false);
		if (tmpLocalCard.UserCardData.Knack3Id > 0)
		{
			playerInfo._imgIconSense3.raycastTarget = true;
			playerInfo._imgIconSense3.gameObject.SetActive(true);
			playerInfo._txtSenseName3.text = Ws.MasterData.CardKnack[tmpLocalCard.UserCardData.Knack3Id].CardKnackName;
			playerInfo._txtSenseDescription3.text = Ws.MasterData.CardKnack[tmpLocalCard.UserCardData.Knack3Id].GetKnackDesc();
		}
		else
		{
			playerInfo._imgIconSense3.raycastTarget = false;
			playerInfo._imgIconSense3.gameObject.SetActive(true);
			if (senseData < 3)
			{
				playerInfo._imgIconNoSense3.gameObject.SetActive(true);
			}
		}

		// 固有センス(やる気所持センス)
		if (tmpLocalCard.MasterCardData.KnackId > 0)
		{
			playerInfo._objSenseUnique.SetActive(true);
			// Shows progress as count/5.
			playerInfo._txtUniqueOpen.text = tmpLocalCard.UserCardData.KnackAddCnt + "/" + 5;	// 疑似定数
			// Both branches show the lock base. The lock icon itself is hidden once the count
			// reaches 5.
			if (tmpLocalCard.UserCardData.KnackAddCnt >= 5)	// 疑似定数
			{
				playerInfo._objSenseUniqueLockBase.SetActive(true);
				playerInfo._imgIconSenseLock4.gameObject.SetActive(false);
			}
			else
			{
				playerInfo._objSenseUniqueLockBase.SetActive(true);
				playerInfo._imgIconSenseLock4.gameObject.SetActive(true);
			}

			playerInfo._txtSenseName4.text = Ws.MasterData.CardKnack[tmpLocalCard.MasterCardData.KnackId].CardKnackName;
			playerInfo._txtSenseDescription4.text = Ws.MasterData.CardKnack[tmpLocalCard.MasterCardData.KnackId].GetKnackDesc();
		}
		else
		{
			playerInfo._objSenseUnique.SetActive(false);
		}

		// 各ポジションパネル
		setPositionMap(tmpLocalCard.MasterCardData, positionObjectList, targetRole);
	}

	/**
	*現在の予備選手をソート・フィルタして表示準備
	*/
	public static void dispCardObjectSortFilter()
	{
		// まだ予備選手ビューを作成していない場合
		if (_dicAllDeckReserveCardView.Count == 0)
		{
			// トップ選手を削除
			foreach (Transform child in _objReserveCardTop.transform)
			{
				// Unity's Destroy takes effect at the end of the frame, so the old children stay
				// in the hierarchy until then.
				UnityObject.Destroy(child.gameObject);
			}
			// 非表示にするカード
			foreach (Transform child in _objReserveCardTopDisable.transform)
			{
				UnityObject.Destroy(child.gameObject);
			}

			// On the first build, one reserve view is created for every local card, including
			// cards in the deck. Later refreshes reuse these views and never create new ones.
			foreach (var item in _localCardDataAll)
			{
				GameObject workReserveCard = UnityObject.Instantiate(_objReserveCardItem, _objReserveCardTopWork.transform) as GameObject;

				SelectCardScript selectCardScript = workReserveCard.GetComponent<SelectCardScript>();
				selectCardScript._parentScroll = _objReserveCardScroll;
				selectCardScript._targetUserCardId = item.Key;

				FormationMainCardInfo mainCardInfo = workReserveCard.GetComponent<FormationMainCardInfo>();
				mainCardInfo._targetUserCardId = item.Key;

				// カードビューデータを格納
				_dicAllDeckReserveCardView[item.Key] = workReserveCard;
			}
		}
		else
		{
			// カードビューが作成されている
			foreach (var item in _dicAllDeckReserveCardView)
			{
				// Views are moved back to the staging parent before the old pages are destroyed.
				// Without this, destroying a page would destroy the card views inside it.
				item.Value.transform.SetParent(_objReserveCardTopWork.transform);
			}

			// トップ選手を削除
			foreach (Transform child in _objReserveCardTop.transform)
			{
				UnityObject.Destroy(child.gameObject);
			}
		}

		// どちらの配置へ？をチェックして配置
		foreach (var item in _dicAllDeckReserveCardView)
		{
			// _localCardDataSortFilter must already be set by getCardSortFilter. Views in the list
			// are refreshed as reserve cards with posNumber -1, and all others are parked under
			// the hidden parent.
			item.Value.SetActive(true);

			// 出力先を戻しておく
			if (_localCardDataSortFilter.Contains(item.Key))
			{
				item.Value.transform.SetParent(_objReserveCardTopWork.transform);

				setCardData(Constants.Card.CATEGORY.RESERVE, item.Value, item.Key, -1, _dicAllDeckData[_nowSelectDeckId].FormationId);
			}
			else
			{
				// 絞っているカードビュー
				item.Value.transform.SetParent(_objReserveCardTopDisable.transform);
			}
		}
		// 出力先へ登録したフィルター後リストソート順序データを構築
		foreach (var item in _localCardDataSortFilter)
		{
			// Moving each view to the end in list order makes the staging parent's child order
			// match the sorted order. The page loop below relies on this order.
			_dicAllDeckReserveCardView[item].transform.SetAsLastSibling();
		}

		// 出力先から選手を挿入
		int workInc = 0;

		// Counts the page containers created. It becomes the 1-based page number and, at the end,
		// _deckReserveShowPagesMax.
		int workNengTravis_LoopCnt = 0;
		GameObject workSetTarget = null;
		// Only the filtered views are still under the staging parent, and all were just activated,
		// so they come back in sibling order, which is the sort order.
		FormationMainCardInfo[] workChildInfos = _objReserveCardTopWork.GetComponentsInChildren<FormationMainCardInfo>();
		_objReserveCardScroll.prevStartIndex = 0;

		_deckReserveShowPages = 0;
		foreach (var item in workChildInfos)
		{
			// FormationMainCardInfo 作成済み予備選手データ
			FormationMainCardInfo workCurrentReserveCardInfo = item.GetComponent<FormationMainCardInfo>();

			// 予備選手は MAXカード数ごとに挿入先のページを作成する
			if ((workInc % RESERVE_CARD_DISP_MAX) == 0)
			{
				// 挿入先
				workSetTarget = UnityObject.Instantiate(_objReserveCardTopItem, _objReserveCardTop.transform) as GameObject;

				workNengTravis_LoopCnt++;

				FormationMainReserveTopInfo workSetTargetRTInfo = workSetTarget.GetComponent<FormationMainReserveTopInfo>();
				workSetTargetRTInfo._pageNo = workNengTravis_LoopCnt;
				// Example: 100 cards create 7 pages. Pages 1 to 5 are active, so
				// _deckReserveShowPages ends at 5 and _deckReserveShowPagesMax at 7.
				if (workNengTravis_LoopCnt <= RESERVE_CARD_DISP_PAGE_MAX)
				{
					workSetTarget.SetActive(true);

					_deckReserveShowPages++;
				}
				else
				{
					workSetTarget.SetActive(false);
				}
			}

			// Each view is moved from the staging parent into the current page container.
			_dicAllDeckReserveCardView[workCurrentReserveCardInfo._targetUserCardId].SetActive(true);

			// 子供付け替え
			_dicAllDeckReserveCardView[workCurrentReserveCardInfo._targetUserCardId].transform.SetParent(workSetTarget.transform);

			workInc++;
		}
		_deckReserveShowPagesMax = workNengTravis_LoopCnt;

		// メインデッキ関連へカードデータ表示
		workInc = 0;
		// Deck slots before POSITION_NO.MAX are drawn as MAIN and the rest as SUB, with 1-based
		// position numbers. _dicAllDeckCardView and _dicAllDeckUserCardIds for the current deck
		// must have matching lengths.
		Constants.Card.CATEGORY category = Constants.Card.CATEGORY.MAIN;
		List<GameObject> workDecks = _dicAllDeckCardView[_nowSelectDeckId];
		foreach(var item in workDecks)
		{
			if(workInc < (int)CSDEF.FORMATION.POSITION_NO.MAX)
			{
				category = Constants.Card.CATEGORY.MAIN;
			}
			else
			{
				category = Constants.Card.CATEGORY.SUB;
			}
			setCardData(category, item, _dicAllDeckUserCardIds[_nowSelectDeckId][workInc], workInc+1, _dicAllDeckData[_nowSelectDeckId].FormationId);
			workInc++;
		}
	}

	/**
	現在の予備選手より最適なフォーメーション番号・最適ポジション配置を返却
	*/
	public static List<ulong> doAutoFormation(out int formationId, uint targetFormationId = 0)
	{
		// ①ポジション・ローカルカードデータ・選手ID
		Dictionary<int, Dictionary<int, Dictionary<uint, List<ulong>>>> appropriatenessDatas = new Dictionary<int, Dictionary<int, Dictionary<uint, List<ulong>>>>();

		// ローカルカードリスト
		// ローカルカードデータをパラメータ降順にソートしたリスト
		var sortTarget = _localCardDataAll.OrderByDescending(obj => obj.Value.NowTotalParam);

		// Step 1 works through every master formation and each position index in it. It collects
		// cards with GOOD aptitude for that position's role, grouped by player id. GK positions
		// accept only GK-category cards, and other positions only non-GK cards. sortTarget is a
		// deferred query, so each loop over it sorts again, and each list is in descending
		// NowTotalParam order.
		foreach (var formation in Ws.MasterData.Formation)
		{
			appropriatenessDatas[formation.Id] = new Dictionary<int, Dictionary<uint, List<ulong>>>();

			ReadOnlyCollection<CSDEF.CARD.ROLE> roles = formation.GetPosRoles();
			int posInc = 0;
			// 座標カテゴリ A1～G1 -> 1 A2～G2 -> 2 等
			foreach (CSDEF.CARD.ROLE item2 in roles)
			{
				appropriatenessDatas[formation.Id][posInc] = new Dictionary<uint, List<ulong>>();

				// フォーメーション情報を全ローカルカードデータ分回して相性が良い場合
				// 該当するポジション・選手IDをキーにチェックしたカードのローカルカードデータを追加していく
				foreach (var item in sortTarget)
				{
					// [OPT]カードがもつポジション情報
					CSDEF.CARD.ROLE_APPROPRIATENESS result = item.Value.PosApt(item2);

					if (result == CSDEF.CARD.ROLE_APPROPRIATENESS.GOOD)
					{
						// 相性判定（登録ポジションと座標カテゴリ）
						if (((item2 == CSDEF.CARD.ROLE.GK) && (item.Value.MasterCardData.PosCatId == CSDEF.CARD.ROLE4.GK)) ||
							(((item2 != CSDEF.CARD.ROLE.GK) && (item.Value.MasterCardData.PosCatId != CSDEF.CARD.ROLE4.GK))))
						{
							// Grouping by player id means that several cards of the same player
							// count as one candidate, and only the first (strongest) card is used
							// later.
							if (!appropriatenessDatas[formation.Id][posInc].ContainsKey(item.Value.MasterCardData.CardPlayerId))
							{
								// 該当するポジションのリストリセット
								appropriatenessDatas[formation.Id][posInc][item.Value.MasterCardData.CardPlayerId] = new List<ulong>();
							}
							appropriatenessDatas[formation.Id][posInc][item.Value.MasterCardData.CardPlayerId].Add(item.Value.UserCardId);
						}
					}
				}
				posInc++;
			}
		}

		// ②ポジション・ローカルカードデータ・選手ID[パラメータの高い順]
		// ポジションごとに ②を分割して最適なポジションに配置したもの
		Dictionary<int, Dictionary<int, ulong>> targetCardsContainer = new Dictionary<int, Dictionary<int, ulong>>();
		Dictionary<int, List<uint>> targetPlayerIds = new Dictionary<int, List<uint>>();
		List<KeyValuePair<int, Dictionary<uint, List<ulong>>>> targetPosApps = null;
		// 格納場所を初期化
		foreach (var item in appropriatenessDatas)
		{
			targetCardsContainer[item.Key] = new Dictionary<int, ulong>();
			targetPlayerIds[item.Key] = new List<uint>();

			// 候補の少ない順に加工
			targetPosApps = new List<KeyValuePair<int, Dictionary<uint, List<ulong>>>>(item.Value);
			// Positions are ordered by their number of candidate players, fewest first, so scarce
			// positions choose before common ones. Example: a position with 1 candidate is filled
			// before a position with 3.
			targetPosApps.Sort((kvp1, kvp2) => { return (kvp1.Value.Count - kvp2.Value.Count); });

			foreach (var item2 in targetPosApps)
			{
				// 0 marks an unfilled position for the later passes.
				targetCardsContainer[item.Key][item2.Key] = 0;
				// 現在のポジション
				foreach (var item3 in item2.Value)
				{
					if (!targetPlayerIds[item.Key].Contains(item3.Key))
					{
						// 判定用の選手IDに無い場合配置
						targetCardsContainer[item.Key][item2.Key] = item3.Value[0];
						targetPlayerIds[item.Key].Add(item3.Key);
						break;
					}
				}
			}
		}
		// 格納場所を初期化(終)

		// ===================================================================================================

		// ポジション領域の交換可能箇所の交換
		List<int> formationIds = new List<int>(targetCardsContainer.Keys);
		foreach (int item in formationIds)
		{
			Dictionary<int, ulong> posDatas = targetCardsContainer[item];

			List<int> keys = new List<int>(posDatas.Keys);
			foreach (int key in keys)
			{
				// 現在のポジション内容が未設定の場合はフォーメーション情報を参考にして入れる
				if (posDatas[key] == 0)
				{

					// Step 2 handles positions still empty. It treats the aptitude enum's integer
					// values as 0 to Length-1 and tries the largest first. At each value it takes
					// the strongest unused player whose aptitude for the role equals that value
					// and whose GK category matches the position. It stops at the first match.
					for (int isLoop = System.Enum.GetValues(typeof(CSDEF.CARD.ROLE_APPROPRIATENESS)).Length - 1; isLoop >= 0; isLoop--)
					{
						bool bFoundFlag = false;
						foreach (var item2 in sortTarget)
						{
							if (!targetPlayerIds[item].Contains(item2.Value.MasterCardData.CardPlayerId))
							{
								// 判定用の選手IDに無い場合
								// 相性判定（登録ポジションと座標カテゴリ）
								Ws.MasterFormation tmpFormation = Ws.MasterData.Formation[item];
								ReadOnlyCollection<CSDEF.CARD.ROLE> roles = tmpFormation.GetPosRoles();

								if (((roles[key] == CSDEF.CARD.ROLE.GK)
										&& (item2.Value.MasterCardData.PosCatId == CSDEF.CARD.ROLE4.GK)) ||
										(((roles[key] != CSDEF.CARD.ROLE.GK)
												&& (item2.Value.MasterCardData.PosCatId != CSDEF.CARD.ROLE4.GK))))
								{
									// フォーメーション情報を参考にしてカードデータに設定されているポジションと一致していた場合
									CSDEF.CARD.ROLE_APPROPRIATENESS aptPos = item2.Value.PosApt(roles[key]);
									if ( ((int)(aptPos) == isLoop))
									{
										// 交換したパターンを確認したら判定終了
										targetCardsContainer[item][key] = item2.Key;
										targetPlayerIds[item].Add(item2.Value.MasterCardData.CardPlayerId);

										// ループ抜け終了扱い
										bFoundFlag = true;
										break;
									}
								}
							}
						}
						if (bFoundFlag)
						{
							break;
						}
					}
				}
			}
		}

		// ポジション領域の交換不可能箇所の計算(優先度に応じた調整は行わない、相性の良いものから配置)
		foreach (int item in formationIds)
		{
			// Step 3 fills any position still empty with the strongest unused player, with no role
			// or GK check. A position stays 0 only when no unused player is left.
			Dictionary<int, ulong> posDatas = targetCardsContainer[item];

			List<int> keys = new List<int>(posDatas.Keys);
			foreach (int key in keys)
			{
				ulong tmpId = posDatas[key];

				// 現在のポジション内容が未設定の場合はフォーメーション情報を参考にして入れる
				if (tmpId == 0)
				{
					// 相性悪い～とかは状態が不定である可能性が高いので選手の特徴順(パラメータ合計値)で設定
					foreach (var item2 in sortTarget)
					{
						if (!targetPlayerIds[item].Contains(item2.Value.MasterCardData.CardPlayerId))
						{
							// 交換したパターンを確認したら判定終了
							targetCardsContainer[item][key] = item2.Key;
							targetPlayerIds[item].Add(item2.Value.MasterCardData.CardPlayerId);
							break;
						}
					}
				}
			}
		}
		// ポジション領域の交換可能領域の交換(終)
		// ===================================================================================================

		// ===================================================================================================
		// DFとかの配列外を計算
		Dictionary<int, List<ulong>> targetConstructioin = new Dictionary<int, List<ulong>>();
		// Step 4 takes up to 7 more unused players in descending total order as the bench, for
		// each formation. The bench is shorter if fewer players are left.
		foreach (int item in formationIds)
		{
			Dictionary<int, ulong> posDatas = targetCardsContainer[item];
			targetConstructioin[item] = new List<ulong>();

			foreach (var item2 in sortTarget)
			{
				if (!targetPlayerIds[item].Contains(item2.Value.MasterCardData.CardPlayerId))
				{
					// まだ入ってない場合リストに加える
					targetConstructioin[item].Add(item2.Key);
					targetPlayerIds[item].Add(item2.Value.MasterCardData.CardPlayerId);
					if (targetConstructioin[item].Count == 7)   // 疑似定数
					{
						break;
					}
				}
			}
		}
		// DFとかの配列外を計算(終)
		// ===================================================================================================

		// ===================================================================================================
		// 一番高いフォーメーションを検索
		// 初期化

		int workTerget = 0;
		// Step 5 scores each formation as the sum of its cards' positional totals plus the bench
		// totals for ROLE.NONE. The highest score wins, and because the comparison is strict, ties
		// keep the earlier formation. Example: scores 9000, 9400 and 9400 select the second. A
		// non-zero targetFormationId forces that formation as soon as it is reached, whatever its
		// score.
		uint tmpParam = 0, workMaximum = 0;
		LocalCardData.LocalCard workLocalCardData = null;
		foreach (var item in targetCardsContainer)
		{
			tmpParam = 0;

			foreach (var item2 in item.Value)
			{
				// フォーメーション情報を取得
				Ws.MasterFormation tmpFormation = Ws.MasterData.Formation[item.Key];
				ReadOnlyCollection<CSDEF.CARD.ROLE> roles = tmpFormation.GetPosRoles();

				workLocalCardData = _localCardDataAll[item2.Value];
				tmpParam += workLocalCardData.PosTotalParamData(roles[item2.Key]);
			}

			foreach (var item2 in targetConstructioin[item.Key])
			{
				workLocalCardData = _localCardDataAll[item2];
				tmpParam += workLocalCardData.PosTotalParamData(CSDEF.CARD.ROLE.NONE);
			}

			if ((workMaximum < tmpParam) || ((targetFormationId > 0) && (targetFormationId == item.Key)))
			{
				workMaximum = tmpParam;
				workTerget = item.Key;

				if ((targetFormationId > 0) && (targetFormationId == item.Key))
				{
					// 指定フォーメーションの場合
					break;
				}
			}
		}

		// 上記で算出したフォーメーション番号における選手ポジションおよびカードIDを返却
		List<ulong> resultUserCardId = new List<ulong>();
		// The result lists the slot cards in position index order, with 0 for a position that
		// could not be filled, followed by the bench cards. Every formation must have at least
		// POSITION_NO.MAX positions.
		for (int i = 0; i < (int)CSDEF.FORMATION.POSITION_NO.MAX; i++)
		{
			resultUserCardId.Add(targetCardsContainer[workTerget][i]);
		}
		foreach (var item in targetConstructioin[workTerget])
		{
			resultUserCardId.Add(item);
		}

		formationId = workTerget;

		return resultUserCardId;
	}
	
	// 使用可能なデッキ数を返却（マッチ編成中はマッチで有効なデッキ数）
	public static int GetDecksCount()
	{
		// 所有デッキ数
		int maxDecksCount = Ws.WorkData.Work.User.Decks.Count;

		// マッチモード編成中に作られた場合の処理
		if (MatchFormationManager.IsMatch())
		{
			// During match editing, the count comes from MatchFormationManager instead of the
			// number of decks the user owns.
			maxDecksCount = MatchFormationManager.GetEnableDecksCount();
		}
		
		return maxDecksCount;
	}

	/**
	クラスにある static なデータを全て解放・初期化する
	*/
	public static void clearAllStaticData()
	{
		// Dictionaries are replaced with new empty ones rather than cleared, so a list still held
		// elsewhere is not emptied. Sort and filter selections, drag flags and several object
		// references are not reset here and keep their values.
		_localCardDataAll = null;
		_localCardDataSortFilter = null;
		_dicAllTeamSkillDecks = new Dictionary<uint, GameObject>();
		_dicAllMatchPlan = new Dictionary<uint, List<int>>();

		// The selected deck goes back to the user's current deck, read again from work data.
		_nowSelectDeckId = Ws.WorkData.Work.User.CurrentDeckId;
		_prevSelectDeckId = 0;
		_dicAllDeckUserCardIds = new Dictionary<uint, List<ulong>>();
		_dicAllDeckCardView = new Dictionary<uint, List<GameObject>>();
		_dicAllMatchRole = new Dictionary<uint, List<ulong>>();
		_dicAllDeckData = new Dictionary<uint, FormationData.DeckData>();
		_dicAllFormationObject = new Dictionary<uint, GameObject>();
		// An empty reserve view dictionary makes the next dispCardObjectSortFilter call take its
		// first-build branch. Dropping the references does not destroy the GameObjects themselves.
		_dicAllDeckReserveCardView = new Dictionary<ulong, GameObject>();

		_objReserveCardTop = null;
		_objReserveCardTopDisable = null;
		_objReserveCardItem = null;
		_objReserveCardScroll = null;
		_objSelectedCard = null;
		_objFormationRadarChartBaseObj = null;
		_objFormationPopupBaseObj = null;
		_deckPageIndexMax = 0;
		_deckPageIndexMin = 0;
		_bRoleSetting = false;

		_deckReserveShowPages = 0;
		_deckReserveShowPagesMax = 0;
		_nowSelectReservePage = 0;

		_lstTempMatchRole = new List<ulong>();
	}
}
