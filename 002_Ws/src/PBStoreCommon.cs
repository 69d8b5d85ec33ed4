/*
 * Decides whether to play the in-app purchase campaign effect by comparing campaign ranges with a
 * saved display date. Saving a date hides the effect for campaigns that started before that date.
 */
using System;

/// <summary>
/// 仮想マネーストア共通要素クラス
/// </summary>
public static class PBStoreCommon
{
	/// <summary>
	/// キャンペーン日時を対象の日時に更新することで、キャンペーン表示時の演出を抑制する
	/// </summary>
	public static void SetPBStoreDispDateTime( DateTime dispDt)
	{
		Ws.LocalSaveData.SaveDispPBStoreItem( dispDt);
	}

	/// <summary>
	/// キャンペーン日時を現在日時に更新することで、キャンペーン表示時の演出を抑制する
	/// </summary>
	public static void SetPBStoreDispDateTime()
	{
		SetPBStoreDispDateTime( Ws.WTTime.GetNowJST());
	}

	/// <summary>
	/// アプリ内課金キャンペーン期間内であるか
	/// </summary>
	public static bool IsUnderCampaign( DateTime checkDt)
	{
		DateTime dispDt = Ws.LocalSaveData.LoadDispPBStoreItem();
		
		var work = Ws.WorkData.Work.Mode.PbStore;
		
		foreach( var range in work.CampaignDts)
		{
			// A campaign counts only if it started at or after the saved date and checkDt falls in
			// [StartDt, EndDt). Once the current time is saved, campaigns already running stop
			// counting.
			if( dispDt <= range.StartDt && range.StartDt <= checkDt && checkDt < range.EndDt)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// アプリ内課金キャンペーン期間内であるか
	/// </summary>
	public static bool IsUnderCampaign()
	{
		return IsUnderCampaign( Ws.WTTime.GetNowJST());
	}
}
