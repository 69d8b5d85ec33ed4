/*
 * Builds the own-team screen from a WorkData and animates it. Setup fills in the team name,
 * caution text and emblem, finds the own card, and instantiates one highlight effect plus one card
 * per list entry. Each of these gets a start slot in a row and a target taken from the formation.
 * Action waits one second, then starts every mover with a staggered delay. It then waits until
 * each mover has reported through OnCardMoveCompleteNotify, which decrements the shared
 * _moveCompleteNum counter and reveals that card's name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ws;

/// <summary>
/// 制御ベースオブジェクト.
/// </summary>
public class TBOwnTeamDisplayBaseObj: MonoBehaviour, TBOwnTeamDisplay.ICardMoveCompleteNotify
{
	[SerializeField]
	Text				_textTeamName;
	[SerializeField]
	Image				_imgTeamEmblem;
	[SerializeField]
	Text				_textCaution;
	[SerializeField]
	GameObject			_content;
	[SerializeField]
	GameObject			_cardEffectPrefab;
	[SerializeField]
	GameObject			_cardPrefab;
	[SerializeField]
	GameObject			_templateRoot;
	//
	TBOwnTeamDisplay.WorkData		_data;
	List<TBOwnTeamDisplayCardMove>	_cardList = new List<TBOwnTeamDisplayCardMove>();
	TBOwnTeamDisplayCardMove		_cardEffect;
	/// <summary>
	/// Gap, in local units, between neighbouring cards in the starting row.
	/// </summary>
	const float		FIRST_CARD_SPACE	= 4.0f;
	
	const float		CARD_MOVE_TOTAL_SEC	= 0.5f;
	const float		CARD_MOVE_DELAY_SEC	= 0.05f;
	const float		FIELD_RANGE_X		= 270.0f;
	const float		FIELD_RANGE_Y		= 340.0f;
	
	readonly Vector2	INIT_EFFECT_SIZE	= new Vector2(74.0f, 96.0f);
	readonly Vector2	LAST_EFFECT_SIZE	= new Vector2(114.0f, 148.0f);
	readonly Vector2	INIT_CARD_SIZE		= new Vector2(56.0f, 80.0f);
	readonly Vector2	LAST_CARD_SIZE		= new Vector2(88.0f, 124.0f);
	//
	int				_moveCompleteNum;
	int				_myCardIndex;
	//--------------------------------------------------
	// ローカル.
	//--------------------------------------------------
	/// <summary>
	/// 初期位置の作成.
	/// </summary>
	Vector2 getStartPos(RectTransform rect, int index)
	{
		// Cards start in a row to the right of the given rect's own position. With a rect width of
		// 56, index 3 starts 3 * (56 + 4) = 180 units to the right.
		return new Vector2(
			rect.localPosition.x + index * (rect.rect.width + FIRST_CARD_SPACE),
			rect.localPosition.y);
	}

	/// <summary>
	/// フィールド位置の作成.
	/// </summary>
	Vector2 getFieldPos(uint formId, uint positionIdx)
	{
		MasterFormation master = MasterData.Formation[formId];
		// posIndex is 1-based, so it must be at least 1 and no larger than the formation's
		// coordinate lists.
		int idx = (int)positionIdx - 1;
		int xiq = master.GetDispXs()[idx];
		int yiq = master.GetDispYs()[idx];
		// Stored coordinates are scaled by 10000. A stored x of 5000 becomes 0.5 * 270 = 135, and
		// a stored y of -10000 becomes -340.
		float x = (float)xiq / 10000.0f * FIELD_RANGE_X;
		float y = (float)yiq / 10000.0f * FIELD_RANGE_Y;
		return new Vector2(x, y);
	}

	//==================================================
	// 固有.
	//==================================================
	/// <summary>
	/// Start.
	/// </summary>
	void Start()
	{
		// Keeps the template objects under _templateRoot hidden while the scene runs.
		_templateRoot.SetActive(false);
	}

	/// <summary>
	/// 情報登録.
	/// </summary>
	public void Setup(TBOwnTeamDisplay.WorkData data)
	{
		_data = data;
		_textTeamName.text = data.teamName;
		_textCaution.enabled = data.dispCaution;
		//エンブレム取得.
		TextureLoader.EmblemAgent.ExecSprite(
			(Sprite spr) =>
		{
			ExtImage.SetSpriteAndEnabled(_imgTeamEmblem, spr);
		},
			_data.teamEmblemId,
			false);
		//自分の位置を確認.
		_myCardIndex = 0;
		// If no card is flagged isMine, index 0 stays as the own card. The list must hold at least
		// one card, because cardList[_myCardIndex] is read below.
		for(int i = 0; i < data.cardList.Count; ++i)
		{
			TBOwnTeamDisplay.CardElm elm = data.cardList[i];
			if(elm.isMine)
			{
				_myCardIndex = i;
				break;
			}
		}
		//カード補助エフェクトをまず作成.
		GameObject cardEffectObj = UnityEngine.Object.Instantiate(
			_cardEffectPrefab,
			_content.transform,
			false);
		TBOwnTeamDisplayCardMove cardEffect = cardEffectObj.GetComponent<TBOwnTeamDisplayCardMove>();
		//カード生成.
		RectTransform cardRect = _cardPrefab.GetComponent<RectTransform>();
		// The effect shares the own card's start slot and target but uses larger sizes, so it
		// frames that card for the whole move.
		Vector2 startPos = getStartPos(cardRect, _myCardIndex);
		Vector2 lastPos = getFieldPos(data.formationId, data.cardList[_myCardIndex].posIndex);
		Vector2 startSize = INIT_EFFECT_SIZE;
		Vector2 lastSize = LAST_EFFECT_SIZE;
		cardEffect.Setup(gameObject, startPos, lastPos, startSize, lastSize);
		_cardEffect = cardEffect;
		
		for(int i = 0; i < data.cardList.Count; ++i)
		{
			TBOwnTeamDisplay.CardElm elm = data.cardList[i];
			GameObject cardObj = UnityEngine.Object.Instantiate(
				_cardPrefab,
				_content.transform,
				false);
			RectTransform rect = cardObj.GetComponent<RectTransform>();
			startPos = getStartPos(rect, i);
			lastPos = getFieldPos(data.formationId, elm.posIndex);
			startSize = INIT_CARD_SIZE;
			lastSize = LAST_CARD_SIZE;
			//
			TBOwnTeamDisplayCardMove cardMove = cardObj.GetComponent<TBOwnTeamDisplayCardMove>();
			cardMove.Setup(gameObject, startPos, lastPos, startSize, lastSize);
			//
			Text nameText = cardObj.GetComponentInChildren<Text>();
			nameText.text = elm.userName;
			// The name stays hidden until this card's move-complete notification arrives.
			nameText.enabled = false;
			CardView cardView = cardObj.GetComponentInChildren<CardView>();
			// The second argument is true for every card except the one at _myCardIndex.
			cardView.SetCard(CardUtil.DisguiseCardId(elm.cardId, (i != _myCardIndex)), elm.isKira);
			//
			_cardList.Add(cardMove);
		}
	}
	/// <summary>
	/// Action.
	/// </summary>
	public IEnumerator Action()
	{
    	yield return new WaitForSeconds(1.0f);
    	yield return StartCoroutine(cardMoveProc());
	}
	IEnumerator cardMoveProc()
	{
		//deleag.
		System.Func<int, float>	calcDelaySec = (int idx) =>
			{
				return (float)idx * CARD_MOVE_DELAY_SEC;
			};
		//
		_moveCompleteNum = _cardList.Count + 1;
		// The effect uses the own card's delay so that both move in step. For example, own index 4
		// gives 4 * 0.05 = 0.2 s.
		_cardEffect.StartMove(
			CARD_MOVE_TOTAL_SEC,
			calcDelaySec(_myCardIndex));
		for(int i = 0; i < _cardList.Count; ++i)
		{
			// Delays grow by 0.05 s per index. With 11 cards the last one starts at 0.5 s, just as
			// the first one finishes.
			_cardList[i].StartMove(
				CARD_MOVE_TOTAL_SEC,
				calcDelaySec(i));
		}
		yield return new WaitWhile(() =>
			{
				return (_moveCompleteNum > 0);
			});
	}

	//==================================================
	// カード移動完了通知.
	//==================================================
	/// <summary>
	/// 移動処理完了通知.
	/// </summary>
	void TBOwnTeamDisplay.ICardMoveCompleteNotify.OnCardMoveCompleteNotify(GameObject sender)
	{
		_moveCompleteNum--;
		//名前表示.
		Text text = sender.GetComponentInChildren<Text>();
		// A sender without a Text child only counts down.
		if(text != null)
		{
			if(!text.enabled)
			{
				text.enabled = true;
			}
		}
	}
}
