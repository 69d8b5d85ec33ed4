// Stand-in for the game server: systems.* commands.
using System;
using System.Linq;

namespace WsServer
{
	public sealed partial class Server
	{
		/// <summary>the day changes at this hour (JST)</summary>
		private const int DatelineHour = 4;

		/// <summary>the newest bundle build for the client's platform (MasterBundleVer: key is platform + language)</summary>
		[Command("systems.GetBundleBuildNo", NoSession = true)]
		private void GetBundleBuildNo(Request req, Answer ans)
		{
			Master.Table ver = _master["MasterBundleVer"];
			ans.State("Systems")["BundleBuildNo"] = ver.Rows.Keys.Where(id => ver.Get(id, "key").StartsWith(req.Str("Platform"), StringComparison.Ordinal))
				.Select(id => uint.Parse(ver.Get(id, "build_no"))).DefaultIfEmpty(0u).Max();
			ans.State("Systems")["UseCdn"] = false;
			ans.State("Systems")["NextDatelineDt"] = DateText(NextDateline(NowJst()));
		}

		/// <summary>the device's send time back with the server's receive and answer times (ms since 1970)</summary>
		[Command("systems.SyncTime")]
		private void SyncTime(Request req, Answer ans)
		{
			long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
			var time = ans.State("Result", "Systems", "ServerTime");
			time["DeviceEpochTime"] = req.Long("DeviceEpochTime");
			time["ServerEpochTime"] = now;
			time["ServerResponseEpochTime"] = now;
			ans.State("Systems")["NextDatelineDt"] = DateText(NextDateline(NowJst()));
		}

		/// <summary>high quality graphics for a device with at least 3 GB of memory and a 720-pixel short side</summary>
		[Command("systems.DetectDrawPerformance")]
		private void DetectDrawPerformance(Request req, Answer ans)
		{
			bool high = req.Long("MemorySize") >= 3072 && Math.Min(req.Long("DisplayWidth"), req.Long("DisplayHeight")) >= 720;
			ans.State("Result", "Systems", "DrawPerformance")["IsHighQuality"] = high;
		}

		private static DateTime NextDateline(DateTime jst)
		{
			DateTime line = jst.Date.AddHours(DatelineHour);
			return line > jst ? line : line.AddDays(1);
		}

		/// <summary>the game day (JST, changing at the dateline) of a time</summary>
		private static DateTime GameDay(DateTime jst)
		{
			return jst == DateTime.MinValue ? jst : jst.AddHours(-DatelineHour).Date;
		}
	}
}
