/*
 * Drives the formation screen. init resets FormationDataManager's static data, points its shared
 * fields at this screen's objects, and fills per-deck working copies of card ids, deck data, roles
 * and plans from the user's saved decks; every panel reads and edits those copies. isChanged
 * compares the selected deck's copy with Work.User.Decks to enable saving, and saveDeck sends that
 * copy as a SetDeck request. For a match side that cannot edit, only the match team is shown and
 * editing handlers return early. All guarded handlers share _bRunButton, which is set on a tap and
 * cleared by resetTapButtons.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.Net;
using Ws.Net.User;
using Ws.WorkData;
using Ws.WorkData.Common;

/// <summary>
/// フォーメーション画面本体
/// 選択中のデッキ（スタメン11人・控え7人）を表示し、編集・予備選手・役割・フォーメーション選択の各パネルを開閉する。
/// 変更があれば保存ボタンを有効にし、保存または戻るでデッキを送る。
/// </summary>
public class FormationMainBaseObj : MonoBehaviour
{
	//============================
	public bool _bBusyFirst;		// 初回演出中
	public bool _bEdit;				// デッキ編集中
	public bool _bFormationSelect;	// フォーメーション選択中
	public bool _bRoleSelect;		// 役割選択中
	public bool _bReserveSelect;	// 予備選手選択中
	/// <summary>
	/// Set by a guarded handler and cleared 0.2 seconds later, so taps within that time are
	/// ignored.
	/// </summary>
	public bool _bRunButton;		// 二重タップ対策
	//--------------
	public GameObject _objDeckSelect;					// デッキ表示（PageScrollRect）
	public FormationMainDeckInfo _deckInfo;				// 選択中のデッキ
	public FormationMainFormationInfo _formationInfo;	// スタメン配置
	public GameObject _objFormationSelect;				// フォーメーション選択パネル
	public GameObject _objRoleSelect;					// 役割選択パネル
	public DropCardRoleScript _roleCaptain, _roleFk, _roleCk, _rolePk;	// 役割選択パネルの枠（カードのドロップ先）
	public GameObject _objReserveSelect;				// 予備選手パネル
	public Button _btnSave;
	//--------------
	public DragScrollRect _srReserveCards;				// 予備選手スクロール
	public Text _txtReservePage;
	public Button _btnArrowLReserve;
	public Button _btnArrowRReserve;
	public GameObject _objReserveCardTop;				// 予備選手ページの親
	public GameObject _objReserveCardTopWork;			// 並べ替え用の親
	public GameObject _objReserveCardTopDisable;		// 絞り込みで外れたカードの親
	public GameObject _objReserveCardItem;				// 予備選手カード
	public GameObject _objReserveCardTopItem;			// 予備選手ページ
	//============================

	private FormationMainPopupObj _popup;
	private FormationTeamSkillBaseObj _teamSkill;
	private FormationDataManager _fdm = new FormationDataManager();

	/// <summary>
	/// デッキとカードを読み込み、選択中のデッキを表示する
	/// </summary>
	public void init( FormationMainPopupObj popup )
	{
		FormationDataManager.clearAllStaticData();
		_popup = popup;
		FormationDataManager._objFormationPopupBaseObj = popup;
		FormationDataManager._objFormationMainBaseObj = this;
		FormationDataManager._objReserveCardTop = _objReserveCardTop;
		FormationDataManager._objReserveCardTopWork = _objReserveCardTopWork;
		FormationDataManager._objReserveCardTopDisable = _objReserveCardTopDisable;
		FormationDataManager._objReserveCardItem = _objReserveCardItem;
		FormationDataManager._objReserveCardTopItem = _objReserveCardTopItem;
		FormationDataManager._objReserveCardScroll = _srReserveCards;
		_srReserveCards._objFormationMainBaseObj = this;

		// マッチからの編成はマッチのデッキとカード
		var cardInfo = new MatchFormationManager.LocalCardDataInfo() { dataType = LocalCardData.DATA_TYPE.DECK_USER };
		if( MatchFormationManager.IsMatch() )
		{
			cardInfo = MatchFormationManager.GetLocalCardDataInfo();
			FormationDataManager._nowSelectDeckId = MatchFormationManager.GetNowSelectedDeckId();
		}
		// Later image and role lookups read cards from this dictionary by user card id.
		FormationDataManager._localCardDataAll = LocalCardData.LocalCardData.getLocalCardData( cardInfo.dataType, cardInfo.deckIdNpc );

		_objFormationSelect.SetActive( false );
		_objRoleSelect.SetActive( false );
		_objReserveSelect.SetActive( false );
		// 編集できない側（相手）は試合前画面のチームのまま: ユーザーのデッキは読まない
		if( MatchFormationManager.IsMatch() && !MatchFormationManager.canEdit )
		{
			showTeam();
			return;
		}
		// Every deck is loaded, not only the selected one, so switching decks needs no reload.
		foreach( DeckWork deck in Work.User.Decks )
		{
			loadDeck( deck );
		}
		showDeck();
	}

	// 試合前画面のそのチームの名前・フォーメーション・カード（位置の順、カードの無い枠は空）
	private void showTeam()
	{
		MatchDataManager.StartInfo.TeamInfo team = MatchDataManager.startInfo.teamInfo[(int)MatchFormationManager.side];
		uint formationId = MatchFormationManager.GetNowSelectedFormationId();
		// Starting slots come first, then subs, so view index i matches position i + 1.
		var views = new List<GameObject>( _formationInfo.getMainCardObjects() );
		views.AddRange( _deckInfo._objSubCards );
		_deckInfo._txtDeckName.text = team.teamName;
		_deckInfo._ipDeckName.text = team.teamName;
		_deckInfo._ipDeckName.interactable = false;
		// 相手がまだ決まっていない（VSのマッチング前）ときフォーメーションは 0: 名前は出さない
		if( formationId > 0 )
		{
			_deckInfo._txtFormationName.text = MasterData.Formation[formationId].FormationName;
		}
		foreach( MatchDataManager.MatchCard card in team.matchCardList )
		{
			// posIndex is 0-based here: below MAX means a starting slot, and + 1 gives the 1-based
			// position.
			var category = card.posIndex < (int)CSDEF.FORMATION.POSITION_NO.MAX ? Constants.Card.CATEGORY.MAIN : Constants.Card.CATEGORY.SUB;
			FormationDataManager.setCardDataEnemy( category, views[(int)card.posIndex], card.userCardId, (int)card.posIndex + 1, formationId );
			StartCoroutine( loadCardImage( views[(int)card.posIndex].GetComponent<FormationMainCardInfo>(), card.userCardId ) );
		}
		// isChanged returns false in this read-only case, so the save button stays disabled.
		checkSaveButton();
	}

	// 編集できない側（相手）のチームを見ているか: 編集の操作は効かない
	private static bool isReadOnly()
	{
		return MatchFormationManager.IsMatch() && !MatchFormationManager.canEdit;
	}

	// デッキの編成中データをユーザーデータから作る
	private static void loadDeck( DeckWork deck )
	{
		List<ulong> ids = getWorkDeckCards( deck );
		FormationDataManager._dicAllDeckUserCardIds[deck.DeckId] = ids;
		// The same list instance is stored in both dictionaries, so edits made through
		// _dicAllDeckUserCardIds also show in DeckUserCardIds.
		FormationDataManager._dicAllDeckData[deck.DeckId] = new FormationData.DeckData() { FormationId = deck.FormationId, DeckUserCardIds = ids };
		FormationDataManager._dicAllMatchRole[deck.DeckId] = getWorkRoles( deck );
		FormationDataManager.setMatchPlan( (int)deck.ChPlanAgg, deck.DeckId, FormationDataManager.PLAN.CHANGE );
		FormationDataManager.setMatchPlan( (int)deck.ChPlanBtl, deck.DeckId, FormationDataManager.PLAN.ACTIVE );
	}

	// 選択中のデッキの名前とカードを表示
	private void showDeck()
	{
		_deckInfo.OwnDeckId = FormationDataManager._nowSelectDeckId;
		_deckInfo._txtDeckName.text = Work.User.Decks[FormationDataManager._nowSelectDeckId].DeckName;
		_deckInfo._ipDeckName.text = _deckInfo._txtDeckName.text;
		dispDeck();
		checkSaveButton();
	}

	// デッキの18枠（スタメン11・控え7）
	private static List<ulong> getWorkDeckCards( DeckWork deck )
	{
		// Ordered from position 1 to 18, so the index is the position minus 1.
		return new List<ulong>() {
			deck.Pos1UserCardId, deck.Pos2UserCardId, deck.Pos3UserCardId, deck.Pos4UserCardId, deck.Pos5UserCardId, deck.Pos6UserCardId,
			deck.Pos7UserCardId, deck.Pos8UserCardId, deck.Pos9UserCardId, deck.Pos10UserCardId, deck.Pos11UserCardId, deck.Pos12UserCardId,
			deck.Pos13UserCardId, deck.Pos14UserCardId, deck.Pos15UserCardId, deck.Pos16UserCardId, deck.Pos17UserCardId, deck.Pos18UserCardId };
	}

	// 役割（キャプテン・FK・CK・PK）の選手: 位置は1始まり、0は無し
	private static List<ulong> getWorkRoles( DeckWork deck )
	{
		List<ulong> ids = getWorkDeckCards( deck );
		// Saved roles are 1-based positions. They are turned into card ids here, so a role follows
		// its card when positions change. For example, CpPosIndex 3 gives ids[2], and 0 gives 0.
		return new uint[] { deck.CpPosIndex, deck.FkPosIndex, deck.CkPosIndex, deck.PkPosIndex }.Select( pos => pos == 0 ? 0 : ids[(int)pos - 1] ).ToList();
	}

	/// <summary>
	/// 選択中のデッキのカードを表示
	/// </summary>
	private void dispDeck()
	{
		uint deckId = FormationDataManager._nowSelectDeckId;
		var views = new List<GameObject>( _formationInfo.getMainCardObjects() );
		views.AddRange( _deckInfo._objSubCards );
		// Stored so that the change popup can redraw single slots through this list.
		FormationDataManager._dicAllDeckCardView[deckId] = views;

		FormationData.DeckData deck = FormationDataManager._dicAllDeckData[deckId];
		_deckInfo._txtFormationName.text = MasterData.Formation[deck.FormationId].FormationName;
		// The loop runs over the views and reads DeckUserCardIds[i], so the deck list needs at
		// least as many entries as there are views.
		for( int i = 0; i < views.Count; i++ )
		{
			var category = i < (int)CSDEF.FORMATION.POSITION_NO.MAX ? Constants.Card.CATEGORY.MAIN : Constants.Card.CATEGORY.SUB;
			FormationDataManager.setCardData( category, views[i], deck.DeckUserCardIds[i], i + 1, deck.FormationId );
			StartCoroutine( loadCardImage( views[i].GetComponent<FormationMainCardInfo>(), deck.DeckUserCardIds[i] ) );
		}
	}

	private IEnumerator loadCardImage( FormationMainCardInfo info, ulong userCardId )
	{
		// 0 marks an empty slot, and no image is loaded for it.
		if( userCardId == 0 )
		{
			yield break;
		}
		LocalCardData.LocalCard card = FormationDataManager._localCardDataAll[userCardId];
		yield return StartCoroutine( _fdm.getPlayerImage( info._objCardView, card.CardId, card.UserCardData.IsKira, CSDEF.CARD.SIZE.SMALL ) );
	}

	/// <summary>
	/// 表示中の予備選手のカード画像を読む
	/// </summary>
	public void setReserveCardImage()
	{
		foreach( FormationMainCardInfo info in _objReserveCardTop.GetComponentsInChildren<FormationMainCardInfo>() )
		{
			// Items whose _targetUserCardId is 0 load nothing.
			StartCoroutine( loadCardImage( info, info._targetUserCardId ) );
		}
	}

	/// <summary>
	/// チームスキルポップアップの準備
	/// </summary>
	public void setTeamSkillObject( FormationMainPopupObj popup )
	{
		_teamSkill = popup._objPopUpTeamSkill.GetComponent<FormationTeamSkillBaseObj>();
		if( _teamSkill != null )
		{
			_teamSkill.init( popup._imgPopUpTeamSkill );
		}
	}

	/// <summary>
	/// 変更があれば保存ボタンを有効にする
	/// </summary>
	public void checkSaveButton()
	{
		_btnSave.interactable = isChanged();
	}

	private bool isChanged()
	{
		if( MatchFormationManager.IsMatch() && !MatchFormationManager.canEdit )
		{
			return false;
		}
		uint deckId = FormationDataManager._nowSelectDeckId;
		DeckWork work = Work.User.Decks[deckId];
		var roles = FormationDataManager._dicAllMatchRole[deckId];
		List<ulong> ids = FormationDataManager._dicAllDeckUserCardIds[deckId];
		List<ulong> workIds = getWorkDeckCards( work );
		// Formation, both plans and roles are compared first. Roles are compared as card ids in
		// the order captain, FK, CK, PK. After that, the card ids are compared slot by slot.
		if( FormationDataManager._dicAllDeckData[deckId].FormationId != work.FormationId
			|| FormationDataManager.getMatchPlan( deckId, FormationDataManager.PLAN.CHANGE ) != work.ChPlanAgg
			|| FormationDataManager.getMatchPlan( deckId, FormationDataManager.PLAN.ACTIVE ) != work.ChPlanBtl
			|| !roles.SequenceEqual( getWorkRoles( work ) ) )
		{
			return true;
		}
		for( int i = 0; i < ids.Count; i++ )
		{
			if( ids[i] != workIds[i] )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// デッキを送る
	/// </summary>
	private IEnumerator saveDeck()
	{
		uint deckId = FormationDataManager._nowSelectDeckId;
		List<ulong> ids = FormationDataManager._dicAllDeckUserCardIds[deckId];
		var roles = FormationDataManager._dicAllMatchRole[deckId];
		yield return WebApiManager.Request<SetDeck>( new SetDeck() {
			DeckId = deckId,
			FormationId = FormationDataManager._dicAllDeckData[deckId].FormationId,
			ChPlanBtl = (uint)FormationDataManager.getMatchPlan( deckId, FormationDataManager.PLAN.ACTIVE ),
			ChPlanAgg = (uint)FormationDataManager.getMatchPlan( deckId, FormationDataManager.PLAN.CHANGE ),
			PosUserCardIds = ids.ToArray(),
			CpPosIndex = (uint)( ids.IndexOf( roles[0] ) + 1 ),
			FkPosIndex = (uint)( ids.IndexOf( roles[1] ) + 1 ),
			CkPosIndex = (uint)( ids.IndexOf( roles[2] ) + 1 ),
			PkPosIndex = (uint)( ids.IndexOf( roles[3] ) + 1 ),
		}, true, true );
		// Checked again after the request, so the button follows the data as it is after saving.
		checkSaveButton();
	}

	public void OnClickSave()
	{
		if( _bRunButton || isReadOnly() ) return;
		_bRunButton = true;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		StartCoroutine( saveDeck() );
		StartCoroutine( resetTapButtons() );
	}

	//--------------------------------------------
	// デッキ切替（デッキのトグル）・リセット
	//--------------------------------------------
	public void OnClickDeck( int deckId )
	{
		// Tapping the deck that is already selected does nothing.
		if( _bRunButton || isReadOnly() || deckId == FormationDataManager._nowSelectDeckId ) return;
		_bRunButton = true;
		USnd.AudioManager.Play( SoundManager.SE_SWITCH );
		StartCoroutine( changeDeck( (uint)deckId ) );
		StartCoroutine( resetTapButtons() );
	}

	// 変更があれば保存してから切り替え、マッチ外では今のデッキにする
	private IEnumerator changeDeck( uint deckId )
	{
		// Unsaved edits are sent before switching, because isChanged and saveDeck look only at the
		// deck selected at that moment.
		if( isChanged() )
		{
			yield return StartCoroutine( saveDeck() );
		}
		FormationDataManager._prevSelectDeckId = FormationDataManager._nowSelectDeckId;
		FormationDataManager._nowSelectDeckId = deckId;
		// In a match the choice stays local; outside a match, the server's current deck is set as
		// well.
		if( !MatchFormationManager.IsMatch() )
		{
			yield return WebApiManager.Request<SetCurrentDeckId>( new SetCurrentDeckId() { CurrentDeckId = deckId }, true, true );
		}
		showDeck();
	}

	public void OnClickResetDeck()
	{
		if( _bRunButton || isReadOnly() ) return;
		_bRunButton = true;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		StartCoroutine( resetDeck() );
		StartCoroutine( resetTapButtons() );
	}

	// 選択中のデッキの控えを空にして（先発は残る）、サーバーのデッキで作り直す
	private IEnumerator resetDeck()
	{
		uint deckId = FormationDataManager._nowSelectDeckId;
		yield return WebApiManager.Request<ResetDeck>( new ResetDeck() { DeckId = deckId }, true, true );
		// The working copies are rebuilt from Work.User.Decks after the request.
		loadDeck( Work.User.Decks[deckId] );
		showDeck();
	}

	//--------------------------------------------
	// 編集
	//--------------------------------------------
	public void OnClickEdit()
	{
		if( _bRunButton || isReadOnly() ) return;
		_bRunButton = true;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		_bEdit = true;
		_deckInfo._objDeckEdit.SetActive( true );
		StartCoroutine( resetTapButtons() );
	}

	public void OnClickCloseEdit()
	{
		USnd.AudioManager.Play( SoundManager.SE_CANCEL );
		_bEdit = false;
		_deckInfo._objDeckEdit.SetActive( false );
		dispDeck();
		checkSaveButton();
	}

	//--------------------------------------------
	// 予備選手
	//--------------------------------------------
	public void onClickReserve()
	{
		if( _bRunButton || isReadOnly() ) return;
		_bRunButton = true;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		_bReserveSelect = true;
		_objReserveSelect.SetActive( true );
		// A default sort by total is added only when no sort condition exists yet.
		if( FormationDataManager._sortTarget.Count == 0 )
		{
			FormationDataManager._sortTarget.Add( new FormationData.SortData() { SortKbn = Constants.Card.SORT.TOTAL } );
		}
		_fdm.getCardSortFilter( FormationDataManager._localCardDataAll, FormationDataManager._sortTarget, FormationDataManager._filterTarget );
		FormationDataManager.dispCardObjectSortFilter();
		FormationDataManager._nowSelectReservePage = 1;
		StartCoroutine( _srReserveCards.setPageIndexByPageNum( 1 ) );
		setReserveCardImage();
		StartCoroutine( resetTapButtons() );
	}

	public void onClickCloseReserve()
	{
		USnd.AudioManager.Play( SoundManager.SE_CANCEL );
		_bReserveSelect = false;
		_objReserveSelect.SetActive( false );
		dispDeck();
		checkSaveButton();
	}

	public void OnClickArrowLReserve()
	{
		StartCoroutine( _srReserveCards.setPageIndexByPageNum( FormationDataManager._nowSelectReservePage - 1 ) );
	}

	public void OnClickArrowRReserve()
	{
		StartCoroutine( _srReserveCards.setPageIndexByPageNum( FormationDataManager._nowSelectReservePage + 1 ) );
	}

	//--------------------------------------------
	// 役割（キャプテン・FK・CK・PK）
	//--------------------------------------------
	public void OnClickRole()
	{
		if( _bRunButton || isReadOnly() ) return;
		_bRunButton = true;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		_bRoleSelect = true;
		FormationDataManager._bRoleSetting = true;
		// Roles are edited on a copy. OnClickDecideRole stores the copy, while OnClickCloseRole on
		// its own discards it.
		FormationDataManager._lstTempMatchRole = new List<ulong>( FormationDataManager._dicAllMatchRole[FormationDataManager._nowSelectDeckId] );
		_objRoleSelect.SetActive( true );
		// 各枠に今の役割の選手を出す（ドロップしたときと同じ）
		foreach( DropCardRoleScript slot in new[] { _roleCaptain, _roleFk, _roleCk, _rolePk } )
		{
			// _teamRole is 1-based and follows the role order captain, FK, CK, PK.
			slot._targetUserCardId = FormationDataManager._lstTempMatchRole[(int)slot._teamRole - 1];
			FormationDataManager.setRoleCardData( slot._objDropCard, slot._targetUserCardId );
			if( slot._targetUserCardId != 0 )
			{
				LocalCardData.LocalCard card = FormationDataManager._localCardDataAll[slot._targetUserCardId];
				StartCoroutine( _fdm.getPlayerImage( slot._objDropCard.GetComponent<FormationMainRoleInfo>()._objCardView, card.CardId, card.UserCardData.IsKira, CSDEF.CARD.SIZE.SMALL ) );
			}
		}
		StartCoroutine( resetTapButtons() );
	}

	public void OnClickDecideRole()
	{
		// Replaces the deck's role list with the edited copy, then closes the panel the same way
		// cancel does.
		FormationDataManager._dicAllMatchRole[FormationDataManager._nowSelectDeckId] = FormationDataManager._lstTempMatchRole;
		OnClickCloseRole();
	}

	public void OnClickCloseRole()
	{
		USnd.AudioManager.Play( SoundManager.SE_CANCEL );
		_bRoleSelect = false;
		FormationDataManager._bRoleSetting = false;
		_objRoleSelect.SetActive( false );
		checkSaveButton();
	}

	//--------------------------------------------
	// フォーメーション
	//--------------------------------------------
	public void OnClickSelectFormation()
	{
		if( _bRunButton || isReadOnly() ) return;
		_bRunButton = true;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		_bFormationSelect = true;
		_objFormationSelect.SetActive( true );
		StartCoroutine( resetTapButtons() );
	}

	public void OnSelectFormation( int formationId )
	{
		if( isReadOnly() ) return;
		// Only the working copy changes. Whether it is sent depends on the save button or on
		// leaving the deck.
		FormationDataManager._dicAllDeckData[FormationDataManager._nowSelectDeckId].FormationId = (uint)formationId;
		OnClickCloseSelectFormation();
	}

	public void OnClickCloseSelectFormation()
	{
		USnd.AudioManager.Play( SoundManager.SE_CANCEL );
		_bFormationSelect = false;
		_objFormationSelect.SetActive( false );
		dispDeck();
		checkSaveButton();
	}

	/// <summary>
	/// 予備選手から最適なフォーメーションと配置を組む
	/// </summary>
	public void OnClickAuto()
	{
		if( _bRunButton || isReadOnly() ) return;
		_bRunButton = true;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		int formationId;
		List<ulong> ids = FormationDataManager.doAutoFormation( out formationId );
		uint deckId = FormationDataManager._nowSelectDeckId;
		FormationDataManager._dicAllDeckUserCardIds[deckId].Clear();
		FormationDataManager._dicAllDeckUserCardIds[deckId].AddRange( ids );
		// 控えは埋まる分だけ返る: 残りの枠は空（18枠）
		FormationDataManager._dicAllDeckUserCardIds[deckId].AddRange( new ulong[getWorkDeckCards( Work.User.Decks[deckId] ).Count - ids.Count] );
		FormationDataManager._dicAllDeckData[deckId].FormationId = (uint)formationId;
		// 役割の選手がスタメンから外れたら、その役割はスタメンの先頭の選手に
		var roles = FormationDataManager._dicAllMatchRole[deckId];
		for( int i = 0; i < roles.Count; i++ )
		{
			int pos = ids.IndexOf( roles[i] );
			// A role whose holder is missing (pos -1) or is at index MAX or beyond goes to ids[0].
			if( pos < 0 || pos >= (int)CSDEF.FORMATION.POSITION_NO.MAX ) roles[i] = ids[0];
		}
		dispDeck();
		checkSaveButton();
		StartCoroutine( resetTapButtons() );
	}

	//--------------------------------------------
	// チームスキル・プラン
	//--------------------------------------------
	public void OnClickTeamSkill()
	{
		// _teamSkill stays null until setTeamSkillObject finds the component.
		if( _bRunButton || isReadOnly() || _teamSkill == null ) return;
		_bRunButton = true;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		_popup._imgPopUpTeamSkill.gameObject.SetActive( true );
		_teamSkill.loopItem( FormationDataManager._nowSelectDeckId );
		// The coroutine handle is kept on _teamSkill.
		_teamSkill._loadCardCoroutine = StartCoroutine( _teamSkill.loopCardImage( FormationDataManager._nowSelectDeckId ) );
		StartCoroutine( resetTapButtons() );
	}

	public void OnClickPlanSetting()
	{
		if( _bRunButton || isReadOnly() ) return;
		_bRunButton = true;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		_popup._imgPopUpPlanSetting.gameObject.SetActive( true );
		_popup._objPopUpPlanSetting.GetComponent<FormationPlanSettingBaseObj>().initSlider();
		StartCoroutine( resetTapButtons() );
	}

	//--------------------------------------------
	// カード詳細（長押し）
	//--------------------------------------------
	public IEnumerator userCardDetailPopupProc( ulong userCardId, bool ban_flag, GameObject target )
	{
		// outside a match the player's own card (GetCardWork reads a match's data there)
		DialogManager.Instance.ShowUserCard( MatchFormationManager.IsMatch() ? MatchFormationManager.GetCardWork( userCardId ) : Work.User.Cards[ userCardId ] );
		yield return new WaitWhile( () => DialogManager.Instance.IsActive() );
	}

	//--------------------------------------------
	// 戻る: 変更があれば保存してから
	//--------------------------------------------
	public void onClickBack()
	{
		// Back is not blocked in read-only mode, unlike the editing handlers.
		if( _bRunButton ) return;
		_bRunButton = true;
		USnd.AudioManager.Play( SoundManager.SE_CANCEL );
		StartCoroutine( backProc() );
	}

	private IEnumerator backProc()
	{
		if( isChanged() )
		{
			yield return StartCoroutine( saveDeck() );
		}
		// Only a match side that can edit writes the chosen deck back.
		if( MatchFormationManager.IsMatch() && MatchFormationManager.canEdit )
		{
			MatchFormationManager.SetDeckId( FormationDataManager._nowSelectDeckId );
		}
		SceneManager.Instance.RequestScene( SceneManager.Action.Back );
	}

	/// <summary>
	/// 二重タップ対策の解除（0.2秒後）
	/// </summary>
	public IEnumerator resetTapButtons()
	{
		// Runs alongside each guarded handler's work, so the lock ends after 0.2 seconds whether
		// or not that work has finished.
		yield return new WaitForSeconds( 0.2f );
		_bRunButton = false;
	}
}
