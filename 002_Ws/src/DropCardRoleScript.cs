/*
 * Acts as a drop slot for one team role. Pointer enter and exit toggle the selected marker on the
 * slot's FormationMainRoleInfo. Dropping a SelectCardRoleScript card writes its user card id into
 * FormationDataManager._lstTempMatchRole and reloads the slot's frame colour and player image.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using canvas = Ws.CanvasManager;

public class DropCardRoleScript : MonoBehaviour, 
	IDropHandler,
	IPointerEnterHandler,	// ポインタが領域内に入った時に使う
	IPointerExitHandler		// ポインタが領域外に出た時に使う
{
	/// <summary>
	/// Mapped to the list index (int)_teamRole - 1, so a role value of 1 uses index 0.
	/// </summary>
	public CSDEF.CARD.TEAM_ROLE	_teamRole;					// 配置先の役割
	public ulong				_targetUserCardId;			// ドロップ先のカードID
	public GameObject			_objDropCard;				// ドロップカード

	public void OnPointerEnter( PointerEventData eventData )
	{
		if ( _objDropCard != null )
		{
			FormationMainRoleInfo sFormationCardInfo = _objDropCard.GetComponentInChildren< FormationMainRoleInfo >();
			sFormationCardInfo._objSelected.SetActive( true );
		}
	}
	
	public void OnPointerExit( PointerEventData eventData )
	{
		if ( _objDropCard != null )
		{
			FormationMainRoleInfo sFormationCardInfo = _objDropCard.GetComponentInChildren< FormationMainRoleInfo >();
			sFormationCardInfo._objSelected.SetActive( false );
		}
	}

	// ドロップ時に用いられるメソッド
	public void OnDrop ( PointerEventData e )
	{
		// ドロップしたら選択状態は解除
		if ( _objDropCard != null )
		{
			FormationMainRoleInfo sFormationCardInfo = _objDropCard.GetComponentInChildren< FormationMainRoleInfo >();
			sFormationCardInfo._objSelected.SetActive( false );
		}

		if (e.pointerDrag != null && 
			e.pointerDrag.GetComponent<SelectCardRoleScript>() != null) // ドロップされたのがカードなら
		{
			// ドロップ先を取りに行く
			_targetUserCardId = e.pointerDrag.GetComponent<SelectCardRoleScript>()._targetUserCardId;

			// A card that already holds this role is ignored, so nothing is written or reloaded.
			if (_targetUserCardId == FormationDataManager._lstTempMatchRole[(int)_teamRole - 1])
			{
				// 交換前と交換後で同じカードだったら交換しない（保存したら新規扱いになっちゃうので）
				return;
			}

				// Cards whose _posNumber is above 11 are not accepted.
				if (e.pointerDrag.GetComponent<SelectCardRoleScript>()._posNumber > 11)
				{
				return;
				}

			FormationDataManager._lstTempMatchRole[(int)_teamRole - 1] = _targetUserCardId;
			StartCoroutine(loadCardImage());
		}
	}

	IEnumerator loadCardImage()
	{
		// A fresh FormationDataManager instance is created only to call getPlayerImage.
		FormationDataManager fdm = new FormationDataManager();

		LocalCardData.LocalCard target = LocalCardData.LocalCardData.localCardData[_targetUserCardId];

		// Hides the frame, colours it by the card's position category and plays the switch sound,
		// then waits for the small player image to load into the slot.
		FormationMainRoleInfo objScript = _objDropCard.GetComponent<FormationMainRoleInfo>();
		objScript._imgFrame.gameObject.SetActive(false);
		FormationDataManager.setRoleColor(objScript._imgFrame, target.MasterCardData.PosCatId);
		USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
		yield return StartCoroutine(fdm.getPlayerImage(objScript._objCardView, target.CardId, target.UserCardData.IsKira, CSDEF.CARD.SIZE.SMALL));

	}
}
