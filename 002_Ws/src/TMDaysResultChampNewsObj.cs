/*
 * Fills the champion news panel for one date and country. Init sets the team name and picks the
 * year and month sprites from inspector-edited value/sprite lists that match the date; in pre-open
 * mode it hides the month image instead. It then yields SetFlag, which requests a square flag
 * sprite and waits for the loader callback before assigning it. Dispose does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Ws.TextureLoader;

public class TMDaysResultChampNewsObj : TMObj , IDisposable
{
	public Text textTeamName;
	public Image imageFlag;
	public Image imageYear;
	public Image imageMonth;

	/// <summary>
	/// Serializable so the year and month lists can be edited in the Unity inspector as
	/// value/sprite pairs.
	/// </summary>
	[Serializable]
	public class DicSprite
	{
		public int value;
		public Sprite sprite;
	}
	[SerializeField]
	public List<DicSprite> dicYearSprite = new List<DicSprite>();
	[SerializeField]
	public List<DicSprite> dicMonthSprite = new List<DicSprite>();

	public IEnumerator Init(string teamName,uint countryId,DateTime date,bool isPreOpen)
	{
		textTeamName.text = teamName;

		// The queries are deferred, so Count() and First() each run them again; when several
		// entries share a value the first in list order wins, and with no match the image keeps
		// its current sprite. For example, date.Month 3 picks the entry whose value is 3.
		IEnumerable<DicSprite> listDicSpriteYear = (from dic in dicYearSprite where dic.value == date.Year select dic);
		IEnumerable<DicSprite> listDicSpriteMonth = (from dic in dicMonthSprite where dic.value == date.Month select dic);

		if(listDicSpriteYear.Count() > 0) imageYear.sprite = listDicSpriteYear.First().sprite;
		if(isPreOpen)
		{
			imageMonth.transform.gameObject.SetActive(false);
		}
		else
		{
			if(listDicSpriteMonth.Count() > 0) imageMonth.sprite = listDicSpriteMonth.First().sprite;
		}

		yield return SetFlag (countryId);
	}

	/// <summary>
	/// Init passes the country id here as emblemId. The callback sets both locals; WaitWhile polls
	/// isLoadEnd every frame, so the coroutine only finishes once the callback has run.
	/// </summary>
	public IEnumerator SetFlag(uint emblemId)
	{
		Sprite loadTexture = null;
		bool isLoadEnd = false;
		FlagIconAgent.ExecSprite((tex) => {
			loadTexture = tex;
			isLoadEnd = true;
		}, emblemId, CSDEF.OPTION.FLAGTYPE.SQUARE);
		yield return new WaitWhile (() => {
			return (isLoadEnd == false);
		});
		imageFlag.sprite = loadTexture;
	}

	#region IDisposable implementation

	public void Dispose ()
	{

	}

	#endregion
}
