/*
 * Fills one replay row from a ReplaySummaryWork: the date in local time, each side's name, rank
 * and EP, and a play button wired to the given callback. Init finishes only after both emblems
 * have loaded, home first and then away.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList;

/// <summary>
/// リプレイ1件: 両チームの名前・エンブレム・順位・EP と試合日時. 再生ボタンで onClick を呼ぶ.
/// </summary>
public class TMDialogWatchElementObj : MonoBehaviour
{
	public Text textDate;
	public Text textHomeName;
	public Text textHomeRank;
	public Text textHomeEP;
	public Image imageHomeEmblem;
	public Text textAwayName;
	public Text textAwayRank;
	public Text textAwayEP;
	public Image imageAwayEmblem;
	public Button buttonPlay;

	public IEnumerator Init(ReplaySummaryWork replay, Action onClick)
	{
		DateTime date = WTTime.TransLocal(replay.MatchDt);
		// Month/day hour:minute, two digits each, for example 03/07 09:05; the year is not shown.
		textDate.text = string.Format("{0:d2}/{1:d2} {2:d2}:{3:d2}", date.Month, date.Day, date.Hour, date.Minute);
		SetUser(replay.HomeUser, textHomeName, textHomeRank, textHomeEP);
		SetUser(replay.AwayUser, textAwayName, textAwayRank, textAwayEP);

		// Removing the old listeners first keeps a reused row from also firing an earlier
		// callback.
		buttonPlay.onClick.RemoveAllListeners();
		buttonPlay.onClick.AddListener(() => onClick());

		// 両チームのエンブレムを読み終えてから表示が揃う
		yield return SetEmblem(imageHomeEmblem, replay.HomeUser.User.EmblemId);
		yield return SetEmblem(imageAwayEmblem, replay.AwayUser.User.EmblemId);
	}

	private void SetUser(ReplayUserWork user, Text textName, Text textRank, Text textEP)
	{
		textName.text = user.User.TeamName;
		// 順位 0 は順位なし
		textRank.text = (user.TmRank > 0) ? string.Format(TextResources.GetText("TXT_TM__00077"), user.TmRank) : "---";
		textEP.text = user.TotalEp.ToString();
	}

	private IEnumerator SetEmblem(Image image, uint emblemId)
	{
		Sprite loadTexture = null;
		bool isLoadEnd = false;
		Ws.TextureLoader.EmblemAgent.ExecSprite(delegate (Sprite tex)
		{
			loadTexture = tex;
			isLoadEnd = true;
		}, emblemId);
		// Waits until the loader calls back; if it never does, this coroutine never ends.
		yield return new WaitWhile(() => !isLoadEnd);
		image.SetSpriteAndEnabled(loadTexture);
	}
}
