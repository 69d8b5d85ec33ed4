/*
 * Setup picks the match that fits the current game mode, writes its ids into WORK.Local and
 * configures the difficulty plates. PagePlateAppearStart then shows the page for the stored view
 * type and clears IsBusy. Button handlers write the choice (match type, room type, difficulty or
 * room code) into WORK.Local. They then either switch pages through changeView or request the
 * TBnxCardSelect scene. The view type lives in WORK.Local, so coming back to this scene reopens
 * the last page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using TBElevenMatch;

/// <summary>
/// 11人抜きトップ
/// マッチ選択（ランダム・フレンド）、ルーム選択（主催・参加）、難易度選択の3ページを切り替え、カード選択へ進む
/// </summary>
public class TBnxTopBaseObj : MonoBehaviour
{
	[SerializeField]
	private TBnxPage _pageMatchSelect;
	[SerializeField]
	private TBnxPage _pageRoomSelect;
	[SerializeField]
	private TBnxPage _pageDiffSelect;
	[SerializeField]
	private Text _matchTitle;
	/// <summary> EASY, NORMAL, HARD の順 </summary>
	[SerializeField]
	private List<TBnxDiffPlateObj> _diffPlates = new List<TBnxDiffPlateObj>();
	[SerializeField]
	private InputField _roomCodeInput;

	/// <summary>
	/// True from Setup until the first page appears, and again from any scene request onward; while
	/// it is set, every button except back ignores presses.
	/// </summary>
	public bool IsBusy { get; private set; }

	//----------------------------------------------------
	// 画面生成直後: 対象マッチを決めて難易度プレートを設定
	//----------------------------------------------------
	public void Setup()
	{
		IsBusy = true;

		var lwork = WORK.Local;
		bool isEvent = lwork.GameMode == COMMON.GameMode.Event;
		// The first match whose event flag agrees with the game mode wins. If none matches,
		// CurrentEmId and MatchGroupId keep their earlier values and the title is left unchanged.
		foreach( var match in Ws.WorkData.Work.Mode.Em.Matches )
		{
			if( match.IsEventMatch() == isEvent )
			{
				lwork.CurrentEmId = match.EmId;
				lwork.MatchGroupId = match.EmMatchGroupId;
				_matchTitle.text = match.GetMatchTitle();
				break;
			}
		}

		var userMatch = Ws.WorkData.Work.Mode.Em.Matches.GetMatchFromGroupId( lwork.MatchGroupId );
		// Without user progress for the group, nothing counts as cleared, so only difficulty 1 is
		// unlocked.
		uint clearedDiff = userMatch != null ? userMatch.ClearedDifficulty : 0;
		// Plate i is difficulty i + 1, so plate 0 asks for difficulty 1. A plate with no master
		// row for its difficulty is hidden.
		for( int i = 0; i < _diffPlates.Count; i++ )
		{
			var mst = COMMON.GetMasterEmMatch( lwork.MatchGroupId, (CSDEF.EM.DIFFICULTY)( i + 1 ) );
			if( mst == null )
			{
				_diffPlates[i].gameObject.SetActive( false );
				continue;
			}
			// A difficulty unlocks once the one below it is cleared. With clearedDiff 1, 1 + 1 >=
			// 2 opens NORMAL but not HARD (3).
			_diffPlates[i].Setup( mst.UnlockCardLevel, mst.UnlockUserLevel, clearedDiff + 1 >= mst.Difficulty, Ws.WorkData.Work.User.Level >= mst.UnlockUserLevel );
		}
		// Restores the last room code entered, or an empty field.
		_roomCodeInput.text = lwork.EntryRoomCode ?? string.Empty;
	}

	//----------------------------------------------------
	// 初回説明の後: 現在のビューのページを出す
	//----------------------------------------------------
	public void PagePlateAppearStart()
	{
		var lwork = WORK.Local;
		// イベントはランダムマッチの難易度選択のみ
		if( lwork.GameMode == COMMON.GameMode.Event )
		{
			lwork.NormalMatchType = COMMON.NormalMatchType.RandomMatch;
			// Event mode always starts on difficulty select with a random match, whatever view was
			// stored.
			lwork.SetGameMode( lwork.GameMode, COMMON.ViewType.DiffSelect );
		}
		else if( lwork.ViewType == COMMON.ViewType.None )
		{
			// ViewType is read after this call, so whatever it sets decides the first page; a view
			// still at None falls back to match select in getPage.
			lwork.SetGameMode( lwork.GameMode );
		}
		getPage( lwork.ViewType ).PageIn( false );
		IsBusy = false;
	}

	private TBnxPage getPage( COMMON.ViewType view )
	{
		switch( view )
		{
			case COMMON.ViewType.RoomSelect:	return _pageRoomSelect;
			case COMMON.ViewType.DiffSelect:	return _pageDiffSelect;
			// None and any unlisted view map to match select.
			default:							return _pageMatchSelect;
		}
	}

	private void changeView( COMMON.ViewType view, bool reverse )
	{
		var lwork = WORK.Local;
		// The old page is taken out before the stored view changes, because getPage reads the
		// current ViewType.
		getPage( lwork.ViewType ).PageOut( reverse );
		lwork.SetGameMode( lwork.GameMode, view );
		getPage( view ).PageIn( reverse );
	}

	//----------------------------------------------------
	// [Button] ランダムマッチ
	//----------------------------------------------------
	public void OnRandomMatchClicked()
	{
		if( IsBusy ) return;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		WORK.Local.NormalMatchType = COMMON.NormalMatchType.RandomMatch;
		changeView( COMMON.ViewType.DiffSelect, false );
	}

	//----------------------------------------------------
	// [Button] フレンドマッチ
	//----------------------------------------------------
	public void OnFriendMatchClicked()
	{
		if( IsBusy ) return;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		WORK.Local.NormalMatchType = COMMON.NormalMatchType.FriendMatch;
		changeView( COMMON.ViewType.RoomSelect, false );
	}

	//----------------------------------------------------
	// [Button] ルームを作る（難易度を選ぶ）
	//----------------------------------------------------
	public void OnHostClicked()
	{
		if( IsBusy ) return;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		WORK.Local.RoomType = COMMON.RoomType.Host;
		changeView( COMMON.ViewType.DiffSelect, false );
	}

	//----------------------------------------------------
	// [Button] 入力したルームコードで参加
	//----------------------------------------------------
	public void OnGuestClicked()
	{
		if( IsBusy ) return;
		// An empty code plays the NG sound and stays on the page.
		if( string.IsNullOrEmpty( _roomCodeInput.text ) )
		{
			USnd.AudioManager.Play( SoundManager.SE_NG );
			return;
		}
		USnd.AudioManager.Play( SoundManager.SE_OK );
		var lwork = WORK.Local;
		lwork.RoomType = COMMON.RoomType.Guest;
		lwork.EntryRoomCode = _roomCodeInput.text;
		goCardSelect();
	}

	//----------------------------------------------------
	// [Button] 難易度プレート（1:EASY 2:NORMAL 3:HARD）
	//----------------------------------------------------
	public void OnDiffClicked( int difficulty )
	{
		if( IsBusy ) return;
		USnd.AudioManager.Play( SoundManager.SE_OK );
		// The int comes straight from the button (1 to 3) and is cast to the difficulty enum.
		WORK.Local.Difficulty = (CSDEF.EM.DIFFICULTY)difficulty;
		goCardSelect();
	}

	private void goCardSelect()
	{
		// Set before the scene request so that further presses are ignored while the scene
		// changes.
		IsBusy = true;
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Ahead, "TBnxCardSelect" );
	}

	//----------------------------------------------------
	// 戻る: ページを一つ戻し、最初のページならシーンを戻る
	//----------------------------------------------------
	public void OnBackButtonClicked()
	{
		USnd.AudioManager.Play( SoundManager.SE_CANCEL );
		var lwork = WORK.Local;
		// Normal-mode difficulty select goes back to room select for a friend match, otherwise to
		// match select. Event mode opens on difficulty select, so its back press leaves the scene.
		if( lwork.GameMode == COMMON.GameMode.Normal && lwork.ViewType == COMMON.ViewType.DiffSelect )
		{
			changeView( lwork.IsFriendMatch() ? COMMON.ViewType.RoomSelect : COMMON.ViewType.MatchSelect, true );
		}
		else if( lwork.ViewType == COMMON.ViewType.RoomSelect )
		{
			changeView( COMMON.ViewType.MatchSelect, true );
		}
		else
		{
			IsBusy = true;
			// Resets the stored view to None, so the next visit starts from the default page.
			lwork.SetGameMode( lwork.GameMode, COMMON.ViewType.None );
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Back );
		}
	}
}
