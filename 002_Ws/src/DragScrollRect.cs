/*
 * Extends ScrollRect so that one gesture either pages a strip of reserve pages or drags a single
 * card out of it. OnBeginDrag picks the mode from the drag angle and from whether
 * _targetCardScript is set. _bDragLocal carries that choice into OnDrag and OnEndDrag, which
 * forward card drags to the DragCardScript on _objDragTarget. A paging drag ends in setPageIndex,
 * which moves the content, updates FormationDataManager._nowSelectReservePage, the page label and
 * the arrows, and then calls changeItem to shift the window of up to five active children.
 * setPageIndex sets bChangePage and it is cleared once the change finishes; every drag handler
 * does nothing while it is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using LocalCardData;
using System;
using Ws;
using static CSDEF.CARD;
using USnd;

public class DragScrollRect : ScrollRect
{
	public FormationMainBaseObj		_objFormationMainBaseObj;					// Formation画面Prebファイル
	public GameObject				_objDisabledBg;
	public GameObject				_objDragTarget;								// ドラッグ対象
	public GameObject				_objDropAreaDeck;							// ドロップ先
	public GameObject				_objDropAreaFormationMain;					// ドロップ先
	public GameObject				_objDropAreaFormationSub;					// ドロップ先
	public GameObject				_objDropMain;								// デッキのメンバー情報
	public GameObject				_objDropSub;								// デッキの控え情報
	public GameObject				_objOriginalDragTarget;						// ドラッグ対象の元の場所
	public bool						_bDrag;										// ドラッグ可能な時はTrue
	/// <summary>
	/// Set only by the card-drag branch of OnBeginDrag; it tells OnDrag and OnEndDrag to forward
	/// events to DragCardScript instead of scrolling.
	/// </summary>
	public bool						_bDragLocal;								// 独自ドラッグ処理の場合はTrue
	public bool						_bSamePlayer;								// 同じ選手がいればTrue
	/// <summary>
	/// Kept with _pointerEvent so OnApplicationPause can finish a drag that a pause cut off;
	/// OnEndDrag clears both on its normal paths.
	/// </summary>
	private bool					_bStartDrag;								// ドラッグ中はTrue
	public SelectCardScript			_targetCardScript { get; set; }
	private PointerEventData		_pointerEvent;								// ポインターイベント

	private bool					bChangePage;								// ページ切替中はTrue
	private bool					bRunScroll;									// スクロール中はTrue

	private float					pageWidth { get; set; }						// ページ幅

	public int						prevPageIndex { get; set; }					// 前ページ番号
	public int						prevStartIndex { get; set; }				// 前ページの開始番号
	public bool						bStillDrag { get; set; }					// ドラッグ中はTrue

	private GameObject maskPanel;												// スクロール中に画面をマスクするためのパネル

	protected override void Awake()
	{
		base.Awake();
		pageWidth = 750.0f;
		bStillDrag = false;
	}

	protected override void Start()
	{
	}

	void Update()
	{

	}

	public override void OnBeginDrag(PointerEventData e)
	{
		if ( bChangePage )
		{
			return;
		}
		bStillDrag = true;
		// Angle of the drag in degrees, with screen y pointing up. For example, a press at
		// (100,100) that is now at (110,150) gives atan2(50,10), about 79 degrees, which lies
		// inside 30 to 150 and so selects a card drag.
		float angle = Mathf.Atan2(e.position.y - e.pressPosition.y, e.position.x - e.pressPosition.x ) * 180.0f / Mathf.PI;
		if ( 30 <= angle && angle <= 150 && _targetCardScript != null )
		{
			// Only the pointer recorded in FormationDataManager._bDragPointerId may start a card
			// drag; other fingers get neither a card drag nor a scroll.
			if ( FormationDataManager._bDragPointerId != e.pointerId )
			{
				return;
			}
			_bStartDrag	= true;

			// スクロールのポインターを保持しておく
			_pointerEvent = e;

			_targetCardScript._retC = StartCoroutine(_targetCardScript.checkDrag(e));

			// ドラッグモードON
			FormationDataManager._bDragMode = true;
			_bDragLocal = true;
			_objDragTarget.SetActive(true);
			_objDropAreaDeck.SetActive(true);
			_objDropAreaFormationMain.SetActive(true);
			_objDropAreaFormationSub.SetActive(true);
			if ( _bSamePlayer )
			{
				_objDisabledBg.gameObject.SetActive(true);
			}
			// ドラッグ開始処理が使用するEventDataを渡す
			DragCardScript sScript = _objDragTarget.GetComponent<DragCardScript>();
			sScript.OnBeginDrag( e );
		}
		else
		{
			// Scroll mode: StopMovement drops leftover inertia, and a second touch cancels the
			// start, leaving _bStartDrag and _pointerEvent unchanged.
			StopMovement();
			if ( Input.touches.Length > 1 )
			{
				return;
			}

			_bStartDrag	= true;

			// スクロールのポインターを保持しておく
			_pointerEvent = e;

			// ドラッグモードON
			FormationDataManager._bDragMode = true;
			base.OnBeginDrag( e );
		}
	}

	public override void OnDrag(PointerEventData e)
	{
		if ( bChangePage )
		{
			return;
		}
		float distance = Vector2.Distance(e.pressPosition, e.position);
		
		if ( _targetCardScript != null )
		{
			// Travel is measured from the press point, not from the last frame; with a card under
			// the pointer, less than 30 units of travel does nothing in either mode.
			if ( distance < 30.0f )
			{
				return;
			}
			_targetCardScript.stopCheckCardDetail();
		}
		
		if ( _bDragLocal )
		{
			// ドラッグのEventDataを渡す
			if ( FormationDataManager._bDragPointerId != e.pointerId )
			{
				return;
			}
			// Past 150 units the reserve strip's CanvasGroup goes transparent. DropCardScript
			// ignores events while the strip is active and visible, so a deck drop needs this much
			// travel.
			if (150.0f < distance )
			{
				FormationDataManager._objFormationMainBaseObj._srReserveCards.gameObject.GetComponent<CanvasGroup>().alpha = 0;
			}
			DragCardScript sScript = _objDragTarget.GetComponent<DragCardScript>();
			sScript.OnDrag( e );
		}
		else
		{
			StopMovement();
			if ( Input.touches.Length > 1 )
			{
				return;
			}
			base.OnDrag( e );
		}
	}

	public override void OnEndDrag(PointerEventData e)
	{
		if ( bChangePage )
		{
			return;
		}
		bStillDrag = false;
		if ( _targetCardScript != null )
		{
			_targetCardScript.stopCheckCardDetail();
		}

		if ( _bDragLocal )
		{
			// FormationDataManagerはAddComponentしていないのでOnDropが処理しない For iPhone
			// OnDropでイベントを受けないときはドロップできなかったと判断してカードを戻す
			// for iPhone
			if ( FormationDataManager._bDragPointerId != e.pointerId )
			{
				return;
			}

			_bStartDrag	= false;

			DragCardScript sScript = _objDragTarget.GetComponent<DragCardScript>();
			sScript.OnEndDrag( e );

			// Teardown: the ghost hides, the drag flags clear and the drag pointer id becomes
			// int.MaxValue, so no pointer matches until a new one is recorded.
			_objDragTarget.SetActive(false);
			_bDrag		= false;
			_bDragLocal	= false;

			// ドラッグモードOFF
			FormationDataManager._bDragMode = false;

			// ドラッグポインターを初期化
			FormationDataManager._bDragPointerId = int.MaxValue;

			// 元の位置のカードを再表示
			FormationMainCardInfo sSrcInfo = _objOriginalDragTarget.GetComponent<FormationMainCardInfo>();
			// The source slot's image reappears and setCardData rewrites the slot as a reserve
			// card, with -1 as the fourth argument and the selected deck's formation id.
			sSrcInfo._objCardView.GetComponent<CardView>()._cardImage.gameObject.SetActive( true );
			
			// カード情報をセットし直す
			FormationDataManager.setCardData( Constants.Card.CATEGORY.RESERVE, 
			                                 _objOriginalDragTarget,
			                                 sSrcInfo._targetUserCardId,
			                                 -1,
			                                 FormationDataManager._dicAllDeckData[FormationDataManager._nowSelectDeckId].FormationId );

			// Same-player cleanup clears the disabled marker on every card view of the selected
			// deck, reactivates all main and sub card objects, and hides the drop areas and
			// _objDisabledBg.
			if (_bSamePlayer)
			{
				// PC
				GameObject[] objMainCards	= _objDropMain.GetComponentInChildren<FormationMainFormationInfo>().getMainCardObjects();
				GameObject[] objSubCards 	= _objDropSub.GetComponentInChildren<FormationMainSubFormationInfo>().getSubCardObjects();
				
				foreach (GameObject cardObj in	FormationDataManager._dicAllDeckCardView[FormationDataManager._nowSelectDeckId])
				{
					cardObj.GetComponentInParent<FormationMainCardInfo>()._objDisabled.gameObject.SetActive(false);
				}
				foreach( GameObject cardObj in objMainCards )
				{
					cardObj.SetActive(true);
				}
				foreach( GameObject cardObj in objSubCards )
				{
					cardObj.SetActive(true);
				}
				
				_objDropAreaFormationMain.SetActive(false);
				_objDropAreaFormationSub.SetActive(false);
				_objDropAreaDeck.SetActive(false);
				
				_objDisabledBg.gameObject.SetActive(false);
			}

			FormationDataManager._objFormationMainBaseObj._srReserveCards.gameObject.GetComponent<CanvasGroup>().alpha = 1;
		}
		else
		{
			StopMovement();
			
			// A multi-touch release in drag mode returns here, which skips the page snap and the
			// _pointerEvent reset.
			if ( FormationDataManager._bDragMode && Input.touches.Length > 1 )
			{
				return;
			}

			_bStartDrag	= false;
			base.OnEndDrag( e );
			
			// Nearest page to the resting x; for example 800 / 750 = 1.07 rounds to page 1. If no
			// boundary was crossed, a last-frame move of 5 units or more still steps one page in
			// its direction, so prevPageIndex 0, x 200 (0.27 rounds to 0) and delta.x +12 give
			// page 1.
			int targetPageNo = Mathf.RoundToInt(content.anchoredPosition.x / pageWidth );
			// ページ番号に変化がなければ（ページ跨いでいない）
			if (targetPageNo == prevPageIndex) {
				// ドラッグしようしてたら+1or-1
				if (Mathf.Abs(e.delta.x) >= 5.0f) {
					targetPageNo += (int)Mathf.Sign(e.delta.x);
				}
			}

			StartCoroutine(setPageIndex(targetPageNo, true, true, false));

			// ドラッグモードOFF
			FormationDataManager._bDragMode = false;
		}

		// ドラッグポインターを派棄
		_pointerEvent = null;
	}

	/// <summary>
	/// カードを前後に切り替える
	/// </summary>
	/// <param name="targetIndex">ターゲットのインデックス</param>
	/// <param name="targetPrevindex">ターゲットの前のインデックス</param>
	public void changeItem(int targetIndex, int targetPrevindex)
	{
		// Five or fewer pages in total need no window shift, so only the guard is released.
		if (FormationDataManager._deckReserveShowPagesMax <= 5) {
			bChangePage = false;
			return;
		}

		// モーションがないのでpagesの4を基準に処理分け。
		if (targetPrevindex > targetIndex && targetIndex < 0) {   // target以上target+3以下のSetactive false、それ以前のSetactive true

			// 先に最初trueのやつの位置を取得
			bool foundFirstTrue = false;
			int temp_trueFirstPosition = -1;
			int changeFirstPosition = -1;

			int trueCount = 0;
			int childIndex;

			foreach (Transform child in content.transform)
			{
				childIndex = child.gameObject.transform.GetSiblingIndex();

				if (!foundFirstTrue && FormationDataManager._deckReserveShowPagesMax <= childIndex + 5) {
					changeFirstPosition = FormationDataManager._deckReserveShowPagesMax - 5;
					break;
				}
				if (child.gameObject.activeInHierarchy) {
					if (!foundFirstTrue) {
						temp_trueFirstPosition = childIndex;
						foundFirstTrue = true;
					}
					if (2 > trueCount) {
						changeFirstPosition = temp_trueFirstPosition + 1;
						break;
					} else {
						trueCount++;
					}
				}
			}
			
			// チェンジの起点の確定が完了
			int j = 0;
			int temp_trueFirstPosition2 = -1;
			
			if (changeFirstPosition >= 0) {
				// 5つtrue falseにする
				j = 0;
				foundFirstTrue = false;
				foreach (Transform child in content.transform)
				{
					int childIndex2 = child.gameObject.transform.GetSiblingIndex();

					child.gameObject.SetActive(false);
					if (changeFirstPosition <= childIndex2 && j < 5) {
						child.gameObject.SetActive(true);
						if (!foundFirstTrue) {
							temp_trueFirstPosition2 = childIndex2;
							foundFirstTrue = true;
						}
						j++;
					}
				}
			}
			
			// 画像の切替
			_objFormationMainBaseObj.setReserveCardImage();

			bChangePage = false;

			// まだスクロールしていない時
			if (temp_trueFirstPosition >= 0 && temp_trueFirstPosition != temp_trueFirstPosition2) {
				StartCoroutine(setPageIndex(0, false, false, false));
			}


		} else if (targetPrevindex < targetIndex && targetIndex > 0) {   // target-3以上target以下のSetactive true、それ以前、それ以後をSetactive false
			
			// 先に最初trueのやつの位置を取得
			bool foundFirstTrue = false;
			int temp_trueFirstPosition = -1;
			int changeFirstPosition = -1;

			int trueCount = 0;
			
			foreach (Transform child in content.transform)
			{
				int childIndex = child.gameObject.transform.GetSiblingIndex();

				if (child.gameObject.activeInHierarchy) {
					if (!foundFirstTrue) {
						temp_trueFirstPosition = childIndex;
						foundFirstTrue = true;
					}
					if (2 > trueCount) {
						changeFirstPosition = temp_trueFirstPosition - 1;
						break;
					} else {
						trueCount++;
					}
				}
			}

			if (changeFirstPosition < 0) {
				changeFirstPosition = 0;
			}
			
			// false trueにする
			int j = 0;
			int temp_trueFirstPosition2 = -1;
			foundFirstTrue = false;
			foreach (Transform child in content.transform)
			{
				int childIndex = child.gameObject.transform.GetSiblingIndex();
				if (changeFirstPosition <= childIndex && j < 5) {
					child.gameObject.SetActive(true);
					if (!foundFirstTrue) {
						temp_trueFirstPosition2 = childIndex;
						foundFirstTrue = true;
					}
					j++;
				} else {
					child.gameObject.SetActive(false);
				}
			}

			// 画像の切替
			_objFormationMainBaseObj.setReserveCardImage();

			bChangePage = false;

			// まだスクロールしていない時
			if (temp_trueFirstPosition >= 0 && temp_trueFirstPosition != temp_trueFirstPosition2) {
				StartCoroutine(setPageIndex(0, false, false, false));
			}

		} else {
			bChangePage = false;
		}
	}

	/// <summary>
	/// 指定したページ、開始位置にコンテンツを移動
	/// </summary>
	/// <param name="pageIndex">ページ番号</param>
	/// <param name="bAnime">アニメを使用するかどうか</param>
	public IEnumerator setPageIndex(int pageIndex, bool bAnime = false, bool bChangeItem = true, bool bUpdate = false)
	{
		if ( bChangePage )
		{
			yield break;
		}
		bChangePage = true;

		if (bUpdate) {
			yield return new WaitForSeconds(0.1f);
		}


		// Allowed centre-relative indices: 5 shown pages give minIndex -(ceil(2.5)-1) = -2 and
		// maxIndex 2, while 4 shown pages give -1 and 2.
		int minIndex = -(int)(Math.Ceiling(FormationDataManager._deckReserveShowPages/2d) - 1);
		int maxIndex = FormationDataManager._deckReserveShowPages/2;
		if( maxIndex < pageIndex )
		{
			// Past the high edge with more than one page, setPageIndexByPageNum rebuilds the
			// window around the last page and calls back here; the low edge below does the same
			// with page 1.
			if (FormationDataManager._deckReserveShowPagesMax > 1) {
				StartCoroutine(setPageIndexByPageNum(FormationDataManager._deckReserveShowPagesMax));
				yield break;
			}
			pageIndex = maxIndex;
			bAnime = false;
		}
		else if( minIndex > pageIndex )
		{
			if (FormationDataManager._deckReserveShowPagesMax > 1) {
				StartCoroutine(setPageIndexByPageNum(1));
				yield break;
			}
			pageIndex = minIndex;
			bAnime = false;
		}

		int pageCount = FormationDataManager._deckReserveShowPages;
		// Even counts shift by half a page, so index 1 with 4 shown pages gives 750 - 375 = 375.
		float destX = pageIndex * pageWidth;

		// 偶数なら、前側のページ数を半分ずらす
		if ( pageCount % 2 == 0 )
		{
			destX -= pageWidth * 0.5f;
		}

		// ターゲットの中心はデフォルト位置(pageCount / 2)にいるが、中心位置の差分を調べる
		int targetStart = FormationDataManager._deckReserveShowPages/2;

		int centerPageNo = 0;
		
		// Active children are walked in order while targetStart counts down from pageCount/2, and
		// the child where it equals pageIndex gives the selected page. With 5 shown, index 0 picks
		// the third active child and index 2 picks the first; no match leaves the page at 0.
		int prevPageNo = FormationDataManager._nowSelectReservePage;
		FormationDataManager._nowSelectReservePage = 0;
		foreach (Transform child in content.transform) {
			if(child.gameObject.activeInHierarchy) {
				if (pageIndex == targetStart) {
					FormationDataManager._nowSelectReservePage = child.gameObject.GetComponent<FormationMainReserveTopInfo>()._pageNo;
					break;
				} else if (targetStart == 0) {
					centerPageNo = child.gameObject.GetComponent<FormationMainReserveTopInfo>()._pageNo;
				}
				targetStart--;
			}
		}
		
		// For an unchanged page, pageIndex reverts to prevPageIndex without animation. destX is
		// already set, so the content still snaps there, and changeItem then gets equal indices
		// and only releases the guard.
		if (prevPageNo == FormationDataManager._nowSelectReservePage) {
			pageIndex = prevPageIndex;
			bAnime = false;
		}
		
		if( !bAnime )
		{
			content.anchoredPosition = new Vector2(destX, content.anchoredPosition.y);
			StopMovement();
		}
		else
		{
			yield return StartCoroutine(changeScroll(destX));
		}

		yield return StartCoroutine(changePagingButton());
		
		if (bChangeItem) {
			changeItem(pageIndex, prevPageIndex);
		} else {
			bChangePage = false;
		}
		
		if (FormationDataManager._deckReserveShowPagesMax > 0) {
			FormationDataManager._objFormationMainBaseObj._txtReservePage.text = FormationDataManager._nowSelectReservePage + "/" + FormationDataManager._deckReserveShowPagesMax;
			FormationDataManager._objFormationMainBaseObj._txtReservePage.gameObject.SetActive(true);
		} else {
			FormationDataManager._objFormationMainBaseObj._txtReservePage.text = string.Empty;
			FormationDataManager._objFormationMainBaseObj._txtReservePage.gameObject.SetActive(false);
		}

		// ベースページ更新後、最新ページ番号＆前ページ番号を更新
		prevPageIndex = pageIndex;
	}

	/// <summary>
	/// Activates only the children whose _pageNo falls in a window of _deckReserveShowPages around
	/// pageNum, clamped to 1.._deckReserveShowPagesMax, then passes pageNum's centre-relative index
	/// to setPageIndex. With 5 shown of 20, pageNum 20 gives 18..22, clamped to 16..20 with index
	/// -2; pageNum 1 gives 1..5 with index 2.
	/// </summary>
	public IEnumerator setPageIndexByPageNum(int pageNum) {
		int minIndex = -(int)(Math.Ceiling(FormationDataManager._deckReserveShowPages/2d) - 1);
		int maxIndex = FormationDataManager._deckReserveShowPages/2;
		int setStart = pageNum - maxIndex;
		int setEnd = pageNum - minIndex;
		int pageIndex = 0;
		if (setStart < 1) {
			pageIndex = 1 - setStart;
			setStart = 1;
			setEnd = FormationDataManager._deckReserveShowPages;
		} else if (setEnd > FormationDataManager._deckReserveShowPagesMax) {
			pageIndex = FormationDataManager._deckReserveShowPagesMax - setEnd;
			setStart = FormationDataManager._deckReserveShowPagesMax - FormationDataManager._deckReserveShowPages + 1;
			setEnd = FormationDataManager._deckReserveShowPagesMax;
		}
		foreach (Transform child in content.transform) {
			int childPageNo = child.gameObject.GetComponent<FormationMainReserveTopInfo>()._pageNo;
			if (setStart <= childPageNo && childPageNo <= setEnd) {
				child.gameObject.SetActive(true);
			} else {
				child.gameObject.SetActive(false);
			}
		}
		
		// Released first, since setPageIndex would otherwise exit at once.
		bChangePage = false;
		StartCoroutine(setPageIndex(pageIndex, false, true, false));
		yield break;
	}

	/// <summary>
	/// Steps the content toward targetWidth every 0.01 seconds with the mask shown, then snaps
	/// exactly onto the target. The offset grows by 90 per tick, so going from 0 to 375 the content
	/// passes 90, 180, 270, 360 and 450 before the snap.
	/// </summary>
	IEnumerator changeScroll(float targetWidth)
	{
		float nowPosition = content.anchoredPosition.x;
		if (nowPosition == targetWidth)
		{
			yield break;
		}

		if (bRunScroll)
		{
			yield break;
		}

		activeMask(true);
		bRunScroll = true;

		float addNum = 0.0f;
		while (true)
		{
			yield return new WaitForSeconds(0.01f);
			// なめらかな挙動でスクロールさせるのは無理だったのでパキパキ動かす
			addNum += 90.0f;
			if (nowPosition > targetWidth)
			{
				content.anchoredPosition = new Vector2(nowPosition - addNum, content.anchoredPosition.y);
				if (( nowPosition - addNum ) <= targetWidth)
				{
					break;
				}
			}
			else
			{
				content.anchoredPosition = new Vector2(nowPosition + addNum, content.anchoredPosition.y);
				if (( nowPosition + addNum ) >= targetWidth)
				{
					break;
				}
			}
		}
		content.anchoredPosition = new Vector2(targetWidth, content.anchoredPosition.y);

		StopMovement();
		bRunScroll = false;
		activeMask(false);

		yield break;
	}

	/// <summary>
	/// ページングボタンを変更する
	/// </summary>
	IEnumerator changePagingButton()
	{
		yield return new WaitForSeconds(0.1f);

		// ページにbject、deckReserveShowPageMaxが0の時エラーになっていたので対処
		// 子供が0 ＝ 未所持の時はボタンも表示しない様に対処
		if (content.transform.childCount == 0) {
			FormationDataManager._nowSelectReservePage = 0;
		}

		FormationDataManager._objFormationMainBaseObj._btnArrowLReserve.gameObject.SetActive(true);
		FormationDataManager._objFormationMainBaseObj._btnArrowRReserve.gameObject.SetActive(true);
		if (content.transform.childCount <= 1) {
			FormationDataManager._objFormationMainBaseObj._btnArrowLReserve.gameObject.SetActive(false);
			FormationDataManager._objFormationMainBaseObj._btnArrowRReserve.gameObject.SetActive(false);
		}
	}

	// 画面左のマスクのアクティブを変更
	private void activeMask(bool isActive)
	{
		// Finds the FormationPanel child of the Overlap canvas on each call and toggles it, so it
		// shows only while changeScroll is stepping.
		GameObject			objCanvas = CanvasManager.Instance.GetCanvas(CanvasManager.CANVAS_ID.Overlap);
		Transform			objMask	  = objCanvas.transform.FindChild("FormationPanel");
		maskPanel				  = objMask.gameObject;
		maskPanel.SetActive(isActive);
	}

	// ポーズ処理
	void OnApplicationPause( bool isPause )
	{
		// On resume, a drag still marked as started is finished with its stored event, so drag
		// mode and the pointer id do not stay set.
		if ( ! isPause && _bStartDrag && _pointerEvent != null )
		{
			OnEndDrag( _pointerEvent );
		}
	}
}
