/*
 * Confirmation popup for putting a card into a deck position. init builds the radar chart and
 * stores it in a static field of FormationDataManager. createRadarCharts must run before
 * loadChangeCardImage and onClickOk, because it stores the ids, the positions and the card that
 * leaves. All deck state lives in FormationDataManager's static dictionaries, keyed by the
 * selected deck id, so OK edits that shared list in place and then redraws only the changed slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 選手入れ替えの確認ポップアップ: 入るカードと出るカードの画像、その位置での能力の変化(レーダーチャート).
/// OK で編成中のデッキに入れ替えを反映する.
/// 入れ替えは userCardIds[0] が posNumbers[0] に入り、2枚目があればその選手が posNumbers[1] へ移る.
/// </summary>
public class FormationChangeConfirmBaseobj : MonoBehaviour
{
	public GameObject _objRadarChartTop;
	public FormationChangeComfirmCardInfo _cardInfoIn;		// 入るカード
	public FormationChangeComfirmCardInfo _cardInfoOut;		// 出るカード

	private Image _imgPopUpParent;
	private FormationDataManager _fdm = new FormationDataManager();

	private ulong[] _userCardIds = new ulong[0];
	private int[] _posNumbers = new int[0];
	private ulong _outUserCardId;

	/// <summary>
	/// 初期化: レーダーチャートを作る
	/// </summary>
	public void init(Image parent, GameObject prefabChart)
	{
		_imgPopUpParent = parent;
		GameObject chart = Instantiate(prefabChart, _objRadarChartTop.transform, false);
		FormationDataManager._objFormationRadarChartBaseObj = chart.GetComponent<FormationRadarChartBaseObj>();
	}

	/// <summary>
	/// 入れ替え内容を覚えて、入る位置での能力を 入れ替え前→後 でチャートに出す
	/// </summary>
	public void createRadarCharts(bool bSingle, ulong[] userCardIds, int[] posNumbers, int formationId)
	{
		_userCardIds = userCardIds;
		_posNumbers = posNumbers;
		uint deckId = FormationDataManager._nowSelectDeckId;
		List<ulong> deck = FormationDataManager._dicAllDeckUserCardIds[deckId];
		// Positions are 1-based, so position 1 reads index 0. The leaving card is 0 when the slot
		// was empty.
		_outUserCardId = deck[posNumbers[0] - 1];

		// Both value sets are computed on an otherwise empty deck of the same length that holds
		// one card at the target position. The chart therefore compares only the incoming card
		// with the outgoing one, in that slot's role.
		uint[] after = FormationDataManager.getDeckParam(cardAt(deck.Count, posNumbers[0], userCardIds[0]), deckId, false, formationId);
		uint[] before = FormationDataManager.getDeckParam(cardAt(deck.Count, posNumbers[0], _outUserCardId), deckId, false, formationId);
		FormationDataManager._objFormationRadarChartBaseObj.init(after, bSingle, before);
	}

	// その位置にだけカードがあるデッキ(1枚の能力を位置の役割で求めるため)
	private static List<ulong> cardAt(int count, int posNumber, ulong userCardId)
	{
		// new ulong[count] fills every slot with 0, the empty mark. For example, count 18 and
		// position 3 set index 2 and leave 17 zeros.
		List<ulong> cards = new List<ulong>(new ulong[count]);
		cards[posNumber - 1] = userCardId;
		return cards;
	}

	/// <summary>
	/// 入るカードと出るカードの画像を読む
	/// </summary>
	public void loadChangeCardImage()
	{
		StartCoroutine(loadCardImage(_cardInfoIn, _userCardIds[0]));
		StartCoroutine(loadCardImage(_cardInfoOut, _outUserCardId));
	}

	private IEnumerator loadCardImage(FormationChangeComfirmCardInfo info, ulong userCardId)
	{
		// 空いた位置(0)には画像がない
		info._objCardView.SetActive(userCardId != 0);
		if (userCardId == 0)
		{
			yield break;
		}
		LocalCardData.LocalCard card = FormationDataManager._localCardDataAll[userCardId];
		yield return StartCoroutine(_fdm.getPlayerImage(info._objCardView, card.CardId, card.UserCardData.IsKira, CSDEF.CARD.SIZE.SMALL));
	}

	/// <summary>
	/// OK: デッキに反映して表示を更新する
	/// </summary>
	public void onClickOk()
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		uint deckId = FormationDataManager._nowSelectDeckId;
		List<ulong> deck = FormationDataManager._dicAllDeckUserCardIds[deckId];
		// Copied before the swap, so the role check below can find where each role holder stood.
		List<ulong> before = new List<ulong>(deck);
		deck[_posNumbers[0] - 1] = _userCardIds[0];
		if (_userCardIds.Length > 1)
		{
			deck[_posNumbers[1] - 1] = _userCardIds[1];
		}
		else
		{
			// 予備から入った: 予備の一覧を作り直す
			_fdm.getCardSortFilter(FormationDataManager._localCardDataAll, FormationDataManager._sortTarget, FormationDataManager._filterTarget);
			FormationDataManager.dispCardObjectSortFilter();
			FormationDataManager._objFormationMainBaseObj.setReserveCardImage();
		}
		// 役割(キャプテン・FK・CK・PK)の選手がスタメン(1～11)から外れたら、その位置に入った選手が役割を継ぐ
		List<ulong> roles = FormationDataManager._dicAllMatchRole[deckId];
		for (int i = 0; i < roles.Count; i++)
		{
			// A role is handed over only when its holder stood in a starting slot before the swap
			// and is no longer among the first MAX slots after it. For example, a captain at index
			// 4 swapped with a reserve card: deck[4] now holds that reserve card, and it takes the
			// captaincy.
			int pos = before.IndexOf(roles[i]);
			if (roles[i] != 0 && pos < (int)CSDEF.FORMATION.POSITION_NO.MAX && !deck.GetRange(0, (int)CSDEF.FORMATION.POSITION_NO.MAX).Contains(roles[i]))
			{
				roles[i] = deck[pos];
			}
		}
		foreach (int posNumber in _posNumbers)
		{
			// Only the positions involved in the swap are redrawn.
			dispCard(deckId, posNumber);
		}
		FormationDataManager._objFormationMainBaseObj.checkSaveButton();
		// Hides the popup's parent image, not this object.
		_imgPopUpParent.gameObject.SetActive(false);
	}

	private void dispCard(uint deckId, int posNumber)
	{
		GameObject view = FormationDataManager._dicAllDeckCardView[deckId][posNumber - 1];
		ulong userCardId = FormationDataManager._dicAllDeckUserCardIds[deckId][posNumber - 1];
		// Positions up to MAX are starting slots; the rest are subs.
		var category = posNumber <= (int)CSDEF.FORMATION.POSITION_NO.MAX ? Constants.Card.CATEGORY.MAIN : Constants.Card.CATEGORY.SUB;
		FormationDataManager.setCardData(category, view, userCardId, posNumber, FormationDataManager._dicAllDeckData[deckId].FormationId);
		if (userCardId != 0)
		{
			LocalCardData.LocalCard card = FormationDataManager._localCardDataAll[userCardId];
			StartCoroutine(_fdm.getPlayerImage(view.GetComponent<FormationMainCardInfo>()._objCardView, card.CardId, card.UserCardData.IsKira, CSDEF.CARD.SIZE.SMALL));
		}
	}

	/// <summary>
	/// キャンセル: 何も変えずに閉じる
	/// </summary>
	public void onClickCancel()
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);
		_imgPopUpParent.gameObject.SetActive(false);
	}
}
