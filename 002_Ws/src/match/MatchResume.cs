/*
 * Keeps one in-memory record of the match being played back. BeginRecord sets it up, Record
 * advances it and EndRecord closes it; it is written to PlayerPrefs as JSON only when Save is
 * called. Record, EndRecord and Save do nothing until BeginRecord has run, and Clear drops both
 * the record and the stored copy.
 */
using System;
using UnityEngine;

namespace match
{
	using defines;

	/// <summary>
	/// 試合の中断に備えた記録: どの試合の、エンジンの何フレーム目まで (どちらのハーフ) 再生したか.
	/// 端末に保存し、試合が終われば消す
	/// </summary>
	internal static class MatchResume
	{
		private const string Key = "match/Resume";

		[Serializable]
		private class Data
		{
			public uint MatchId;
			/// <summary>
			/// -1 marks a frame not yet recorded; EndFrame stays -1 until EndRecord runs.
			/// </summary>
			public int BeginFrame = -1;
			public int Frame = -1;
			public MatchHalf Half;
			public int EndFrame = -1;
		}

		private static Data g_data;

		public static void BeginRecord(int aiFrame)
		{
			g_data = new Data
			{
				MatchId = Ws.WorkData.Work.Result.StartMatch.MatchId,
				BeginFrame = aiFrame,
				Frame = aiFrame,
				Half = MatchHalf.First,
			};
		}

		public static void Record(int aiFrame, MatchHalf half)
		{
			if (g_data == null)
			{
				return;
			}
			g_data.Frame = aiFrame;
			g_data.Half = half;
		}

		public static void EndRecord(int aiFrame)
		{
			if (g_data == null)
			{
				return;
			}
			g_data.Frame = aiFrame;
			g_data.EndFrame = aiFrame;
			g_data.Half = MatchHalf.Finished;
		}

		public static void Save()
		{
			if (g_data == null)
			{
				return;
			}
			PlayerPrefs.SetString(Key, JsonUtility.ToJson(g_data));
			PlayerPrefs.Save();
		}

		public static void Clear()
		{
			g_data = null;
			PlayerPrefs.DeleteKey(Key);
			PlayerPrefs.Save();
		}
	}
}
