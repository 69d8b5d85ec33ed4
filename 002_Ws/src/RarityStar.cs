/*
 * Shows a row of star images for a card's rarity. Start hides the template, creates five stars
 * from the prefab under the content object, then applies the current count and alignment.
 * SetCardRarity reads the rarity from card master data and passes it to SetDirectRarity.
 * SetDirectRarity adds stars when needed and shows the first N with the basic or special sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レアリティ(星)表示ユーティリティ
/// </summary>
public class RarityStar : MonoBehaviour
{
	/// <summary>
	/// Stars made in Start before any rarity is known; createStar adds more only when a larger
	/// count arrives.
	/// </summary>
	private const int INIT_STAR_NUM = 5;

	[SerializeField]
	private GameObject _prefab = null;
	[SerializeField]
	private GameObject _content = null;
	[SerializeField]
	private GameObject _template = null;

	[SerializeField]
	private Sprite _basicSpr = null;
	[SerializeField]
	private Sprite _specialSpr = null;

	private int _activeNum = 0;
	private bool _isSpecial = false;

	[SerializeField]
	private TextAlignment _starAlign = TextAlignment.Center;

	private List<Image> _starList = new List<Image>();

	public bool IsSpecial
	{
		get { return _isSpecial; }
		set
		{
			if (_isSpecial != value)
			{
				_isSpecial = value;
				updateStar(_activeNum);
			}
		}
	}

	public void SetDirectRarity(uint starNum, bool isKira = false)
	{
		// Skips the work when neither the count nor the sprite choice changed, so calling with 3
		// twice redraws only once.
		if (starNum != _activeNum || _isSpecial != isKira)
		{
			_activeNum = (int)starNum;
			_isSpecial = isKira;

			createStar(_activeNum);
			updateStar(_activeNum);
		}
	}

	public void SetCardRarity(uint cardId, bool isKira = false)
	{
		uint starNum = 0;
		// An unknown card id leaves starNum at 0, which hides every star.
		if (Ws.MasterData.Card.Exists(cardId))
		{
			var master = Ws.MasterData.Card[cardId];
			starNum = master.CardRarityId;
		}
		SetDirectRarity(starNum, isKira);
	}

	private void Start()
	{
		_template.SetActive(false);
		createStar(INIT_STAR_NUM);

		updateStar(_activeNum);
		updateAlign(_starAlign);
	}

	private void createStar(int totalNum)
	{
		// The pool only grows. Going from 7 stars to 3 keeps seven Image objects and just
		// deactivates the last four.
		if (_starList.Count < totalNum)
		{
			var k = totalNum - _starList.Count;
			for (int i=0; i<k; ++i)
			{
				var go = GameObject.Instantiate<GameObject>(_prefab, _content.transform, false);
				var img = go.GetComponent<Image>();
				_starList.Add(img);
			}
		}
	}

	private void updateStar(int activeNum)
	{
		for (int i = 0; i < _starList.Count; ++i)
		{
			var img = _starList[i];
			img.gameObject.SetActive(i < activeNum);
			img.SetSpriteAndEnabled(_isSpecial ? _specialSpr : _basicSpr);
		}
	}

	private void updateAlign(TextAlignment align)
	{
		// Any alignment other than Left or Right, including Center, keeps the pivot at 0.5.
		float pivotX = 0.5f;
		switch (align)
		{
			case TextAlignment.Left:
				pivotX = 0f;
				break;
			case TextAlignment.Right:
				pivotX = 1f;
				break;
		}
		var rect = _content.GetComponent<RectTransform>();
		rect.pivot = new Vector2(pivotX, 0.5f);
	}
}
