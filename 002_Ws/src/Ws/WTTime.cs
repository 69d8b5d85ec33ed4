using System;
using Ws.WorkData;

namespace Ws
{
	/// <summary>
	/// ゲーム内時刻.
	/// systems.SyncTime で端末時計とサーバー時計のずれを求め、サーバー基準の日本時間(JST)を返す.
	/// 日時はサーバーと同じく JST で扱い、表示の時だけ端末のタイムゾーンに変える.
	/// </summary>
	public static class WTTime
	{
		static readonly DateTime EPOCH = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
		static readonly TimeSpan JST_OFFSET = TimeSpan.FromHours( 9 );

		/// <summary>
		/// サーバー時計 - 端末時計 (ミリ秒).
		/// </summary>
		static long s_offsetMsec = 0;

		/// <summary>
		/// 端末の UNIX 時刻(秒).
		/// </summary>
		public static double DeviceEpochTime()
		{
			return ( DateTime.UtcNow - EPOCH ).TotalMilliseconds / 1000.0;
		}

		/// <summary>
		/// SyncTime の結果から端末時計とのずれを求める.
		/// 送信時刻(端末), 受信時刻(サーバー), 応答時刻(サーバー), 今(端末) から通信時間を除いて求める.
		/// </summary>
		public static void SyncServerTime()
		{
			var serverTime = Work.Result.Systems.ServerTime;
			long now = (long)( DeviceEpochTime() * 1000.0 );
			s_offsetMsec = ( ( serverTime.ServerEpochTime - serverTime.DeviceEpochTime ) + ( serverTime.ServerResponseEpochTime - now ) ) / 2;
		}

		/// <summary>
		/// 今の日本時間.
		/// </summary>
		public static DateTime GetNowJST()
		{
			return DateTime.SpecifyKind( DateTime.UtcNow.AddMilliseconds( s_offsetMsec ) + JST_OFFSET, DateTimeKind.Unspecified );
		}

		/// <summary>
		/// 日本時間を端末のタイムゾーンの日時にする.
		/// </summary>
		public static DateTime TransLocal( DateTime jst )
		{
			return DateTime.SpecifyKind( jst - JST_OFFSET, DateTimeKind.Utc ).ToLocalTime();
		}

		/// <summary>
		/// 端末のタイムゾーン表記("UTC+09:00").
		/// </summary>
		public static string GetLocalUtcOffsetSring()
		{
			TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset( DateTime.Now );
			return string.Format( "UTC{0}{1:hh\\:mm}", offset < TimeSpan.Zero ? "-" : "+", offset );
		}

		/// <summary>
		/// 0 時ちょうどの終了日時を前日の終わり(23:59:59)として表示するための補正.
		/// </summary>
		public static DateTime CorrectDateEnd( DateTime dt )
		{
			return dt.TimeOfDay == TimeSpan.Zero ? dt.AddSeconds( -1 ) : dt;
		}

		/// <summary>
		/// dt の次の日の変わり目(翌日 0 時).
		/// </summary>
		public static DateTime GetBoundaryNextDay( DateTime dt )
		{
			return dt.Date.AddDays( 1 );
		}

		/// <summary>
		/// dt の次の週の変わり目(次の月曜 0 時).
		/// </summary>
		public static DateTime GetBoundaryNextWeek( DateTime dt )
		{
			int days = ( (int)DayOfWeek.Monday - (int)dt.DayOfWeek + 7 ) % 7;
			return dt.Date.AddDays( days == 0 ? 7 : days );
		}

		/// <summary>
		/// dt の次の月の変わり目(翌月 1 日 0 時).
		/// </summary>
		public static DateTime GetBoundaryNextMonth( DateTime dt )
		{
			return new DateTime( dt.Year, dt.Month, 1 ).AddMonths( 1 );
		}
	}
}
