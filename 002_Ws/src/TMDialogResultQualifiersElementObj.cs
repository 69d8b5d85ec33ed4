/*
 * Fills one day's row of the qualifiers result with the day label, EP, rank and finalist mark, and
 * highlights the row for the displayed current day.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class TMDialogResultQualifiersElementObj : MonoBehaviour
{
	public Text textDay;

	public Text textEP;

	public Text textRank;

	public Text textRankFinalist;

	public GameObject objFinalist;

	public TweenManager tweenManagerLight;

	public void Init(uint day, uint ep, uint rank, bool isFinalist)
	{
		this.textDay.text = string.Format(TextResources.GetText("TXT_TM__00256"), day);

		// EP shows only when no day is displayed yet or this day is not later than the displayed
		// day, and the user entered that day or scored; for example, display day 2 with day 3
		// shows dashes.
		var isBeforeStart = (TMDataManager.GetDispDay(TMDataManager.GetStateServer()) == 0 ||
							 day <= TMDataManager.GetDispDay(TMDataManager.GetStateServer()));
		var isEnterOrGtZero = (TMDataManager.IsEnterDayMatchLocalData(day) || ep > 0);

		this.textEP.text = isBeforeStart && isEnterOrGtZero ?
							ep.ToString() : "---";

		// Finalists get the rank in the separate finalist text; otherwise a rank of 0 shows as
		// dashes.
		if (isFinalist == true)
		{
			this.textRank.text = string.Empty;
			this.textRankFinalist.text = rank.ToString();
			this.objFinalist.SetActive(true);
		}
		else
		{
			this.textRank.text = rank > 0 ? rank.ToString() : "---";
			this.textRankFinalist.text = string.Empty;
			this.objFinalist.SetActive(false);
		}

		if (day == TMDataManager.GetDispDay(TMDataManager.GetStateServer()))
		{
			this.tweenManagerLight.Run();
		}
	}
}
