/*
 * Acts as a drop slot for one deck position. All three handlers ignore events from pointers other
 * than FormationDataManager._bDragPointerId, and also while the reserve strip is active and not
 * fully transparent. Enter and exit toggle the slot's selected marker. A drop in drag mode opens
 * the change-confirm popup with radar charts, either for a reserve card placed here or for a swap
 * with a card from another position. It then moves the selection highlight to
 * FormationDataManager._objSelectedCard.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using canvas = Ws.CanvasManager;

public class DropCardScript : MonoBehaviour, 
							  IDropHandler,
							  IPointerEnterHandler,		// ポインタが領域内に入った時に使う
							  IPointerExitHandler		// ポインタが領域外に出た時に使う
{
	/// <summary>
	/// One-based position; OnDrop reads the deck's current card here at index _posNumber - 1.
	/// </summary>
	public int			_posNumber;				// 配置先の背番号
	public ulong		_targetUserCardId;		// ドロップ先のカードID
	public GameObject	_objDropCard;			// ドロップカード
	
	// カードの上に指が合った時の処理
	public void OnPointerEnter( PointerEventData eventData )
	{
		// リザーブのスクロール中に画面外での処理を食らっていたのを修正
		if(FormationDataManager._objFormationMainBaseObj._srReserveCards.gameObject.activeInHierarchy
		&& FormationDataManager._objFormationMainBaseObj._srReserveCards.gameObject.GetComponent<CanvasGroup>().alpha != 0)
		{
			// Events are ignored while the strip is visible, because DragScrollRect hides it only
			// after a card drag travels 150 units.
			return;
		}

		if ( FormationDataManager._bDragPointerId != eventData.pointerId )
		{
			return;
		}

		// ドロップできないカードなら選択状態にはならない
		if ( _objDropCard != null )
		{
			FormationMainCardInfo	sFormationCardInfo = _objDropCard.GetComponentInChildren< FormationMainCardInfo >();
			sFormationCardInfo._objSelected.SetActive( true );
		}
	}
	
	public void OnPointerExit( PointerEventData eventData )
	{
		// リザーブのスクロール中に画面外での処理を食らっていたのを修正
		if(FormationDataManager._objFormationMainBaseObj._srReserveCards.gameObject.activeInHierarchy
		   && FormationDataManager._objFormationMainBaseObj._srReserveCards.gameObject.GetComponent<CanvasGroup>().alpha != 0)
		{
			return;
		}

		if ( FormationDataManager._bDragPointerId != eventData.pointerId )
		{
			return;
		}

		// ドロップできないカードなら選択状態にはならない
		if ( _objDropCard != null )
		{
			FormationMainCardInfo	sFormationCardInfo = _objDropCard.GetComponentInChildren< FormationMainCardInfo >();
			sFormationCardInfo._objSelected.SetActive( false );
		}
	}

	// ドロップ時に用いられるメソッド
	public void OnDrop ( PointerEventData e )
	{

		// リザーブのスクロール中に画面外での処理を食らっていたのを修正
		if(FormationDataManager._objFormationMainBaseObj._srReserveCards.gameObject.activeInHierarchy
		   && FormationDataManager._objFormationMainBaseObj._srReserveCards.gameObject.GetComponent<CanvasGroup>().alpha != 0)
		{
			return;
		}

		if ( FormationDataManager._bDragPointerId != e.pointerId )
		{
			return;
		}

		if( FormationDataManager._bDragMode )
		{
			if (e.lastPress != null && e.lastPress.GetComponent<SelectCardScript>() != null) // ドロップされたのがカードなら（初期化問題により使用不可のためlastPressを使用）
			{
				// 無効のカード(同じ選手がデッキにいるときの, その選手のほかのカード)にはドロップできません。
				if ( _objDropCard.GetComponentInChildren< FormationMainCardInfo >()._objDisabled.activeSelf )
				{
					// A disabled slot refuses the drop and keeps its highlight, since the clearing
					// below is skipped.
					return;
				}
				// ドロップ先を取りに行く
				_targetUserCardId = e.lastPress.GetComponent<SelectCardScript>()._targetUserCardId;
				
				FormationMainPopupObj objPopup					= FormationDataManager._objFormationPopupBaseObj;
				FormationChangeConfirmBaseobj sFormationChangeConfirmBaseobj = objPopup._objPopUpChangeConfirm.GetComponent< FormationChangeConfirmBaseobj >();

				// One card id and one position: the reserve card is previewed at this slot.
				sFormationChangeConfirmBaseobj.createRadarCharts( true, new ulong[]{_targetUserCardId}, new int[]{ _posNumber }, 0 );

				// UI表示
				USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
				// The popup is shown before loadChangeCardImage fills its images.
				objPopup._imgPopUpChangeConfirm.gameObject.SetActive( true );
				sFormationChangeConfirmBaseobj.loadChangeCardImage();
			}
			else if(e.pointerDrag != null && e.pointerDrag.GetComponent<SelectCardRoleScript>() != null)// ドロップされたのが役割カードなら
			{
				SelectCardRoleScript scpSelectCardRoleScript = e.pointerDrag.GetComponent<SelectCardRoleScript>();
				// ドロップ先を取りに行く
				_targetUserCardId = scpSelectCardRoleScript._targetUserCardId;

				// ドロップ先が同一人物にはドロップできません。
				ulong tmpTargetUserCardId = FormationDataManager._dicAllDeckUserCardIds[FormationDataManager._nowSelectDeckId][_posNumber - 1];
				// Dropping a card on the position that already holds it returns before the popup
				// and before the highlight clearing.
				if ( _targetUserCardId == tmpTargetUserCardId )
				{
					return;
				}
				
				FormationMainPopupObj objPopup					= FormationDataManager._objFormationPopupBaseObj;
				FormationChangeConfirmBaseobj sFormationChangeConfirmBaseobj = objPopup._objPopUpChangeConfirm.GetComponent< FormationChangeConfirmBaseobj >();

 				// Two ids and positions describe a swap: the dropped card moves here and this
 				// slot's current card moves to the dropped card's position.
 				sFormationChangeConfirmBaseobj.createRadarCharts( true, new ulong[]{_targetUserCardId, tmpTargetUserCardId}, new int[]{ _posNumber, scpSelectCardRoleScript._posNumber }, 0 );
				
				// UI表示
				USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
				objPopup._imgPopUpChangeConfirm.gameObject.SetActive( true );
				sFormationChangeConfirmBaseobj.loadChangeCardImage();
			}
			
			// カード保持以外のところでドロップしていたらポップアップは表示されない。ドロップ状態の解除はここで行う
			if ( _objDropCard != null )
			{
				FormationMainCardInfo	sFormationCardInfo = _objDropCard.GetComponentInChildren< FormationMainCardInfo >();
				sFormationCardInfo._objSelected.SetActive( false );
			}

			// ドロップしたらドラッグ中のカードは選択状態に
			if (FormationDataManager._objSelectedCard != null)
			{
				// ドロップ先がちゃんと保持中のカードであれば
				FormationMainCardInfo sFormationCardInfo = FormationDataManager._objSelectedCard.GetComponent< FormationMainCardInfo >();
				sFormationCardInfo._objSelected.SetActive(true);

				// 自分以外のselect情報はオフにする。入れ替え先の選択とドラッグ中の選択が両方残っているのを防ぐ
				foreach (GameObject obj in FormationDataManager._dicAllDeckCardView[FormationDataManager._nowSelectDeckId])
				{
					FormationMainCardInfo sFormationCardInfoOther = obj.GetComponent< FormationMainCardInfo >();

					// Compared by user card id, so every other card view of the selected deck
					// loses its selected marker.
					if (sFormationCardInfoOther._targetUserCardId != sFormationCardInfo._targetUserCardId)
					{
						sFormationCardInfoOther._objSelected.SetActive(false);
					}
				}
			}
		}
	}
}
