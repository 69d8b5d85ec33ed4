/*
 * Shows a popup with a card knack's name, description and rank icon read from master data, and
 * opens or closes it through WindowAction. The window is hidden in Start, and IsActive reports
 * whether it is shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ws;


public class CardListSensePopup : MonoBehaviour
{
	public bool IsActive
	{
		get{ return _windowAction.activeSelf; }
	}

	void Start()
	{
		_windowAction.SetActive( false );
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Open( uint senseId )
	{
		// A zero or unknown id is ignored and the window's state is left unchanged.
		if( senseId != 0 && MasterData.CardKnack.Exists( senseId ) )
		{
			var senseData = MasterData.CardKnack[senseId];

			_nameText.text = senseData.CardKnackName;
			_explainText.text = senseData.GetKnackDesc();
			var rank = (CSDEF.SPSKILL.RANK)senseData.CardKnackRank;
			string rankText = "_" + rank.ToString().ToLower();
			// The icon is chosen by comparing the last two characters of each sprite name,
			// ignoring case, with "_" plus the lower-cased rank name. For example, a rank named X
			// matches a sprite ending in "_x".
			var rankSprite = _rankSprites.FirstOrDefault( e=> string.Compare( e.name.Substring(e.name.Length-2, 2), rankText, true ) == 0 );
			_rankIcon.SetSpriteAndEnabled( rankSprite );
			
			_windowAction.Open();
		}
	}
	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		_windowAction.Close();
	}

	// ================================================ フィールド実装
	[SerializeField] WindowAction _windowAction;
	[SerializeField] Text _nameText;
	[SerializeField] Text _explainText;
	[SerializeField] Image _rankIcon;//ランク
	[SerializeField] List<Sprite> _rankSprites = new List<Sprite>();//ランク用スプライト
}
