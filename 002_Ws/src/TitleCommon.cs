/*
 * Static title-scene state: login time, player ID and a time-sync flag.
 */
using System;

public static class TitleCommon
{
    public static DateTime LoginTime = DateTime.MinValue;

    public static string PlayerId { get; set; }

    /// <summary>
    /// 時間取得判定
    /// </summary>
    public static bool IsSyncTimeFinished = false;

}
