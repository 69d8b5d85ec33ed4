/*
 * Runs the native match AI on a background thread and lets the game read its results and heatmaps.
 * Start fills the per-action timing table from the animation data and launches main. main waits
 * until no other AI loop is active, initialises the native side, then steps it once per iteration
 * and passes each frame's state to the parser. Init, stepping, result and heatmap calls take
 * m_lock, which also serves Resume. When Dispose or a failed step halts the loop, heatmaps for the
 * ball, both teams and 18 players per side are cached before shutdown so they stay readable
 * afterwards.
 */
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using match.defines;

namespace match.ai
{
	internal class AI : IDisposable
	{
		/// <summary>
		/// Guards native calls and the pause flag; Resume pulses it to wake a paused loop.
		/// </summary>
		private object m_lock = new object();
		/// <summary>
		/// Set to 1 by Dispose or a failed step; the loop checks it at the top of each iteration.
		/// </summary>
		private int m_halt = 0;
		/// <summary>
		/// Process-wide: 1 while some instance's loop owns the native AI, so another instance's
		/// main spins until it is released.
		/// </summary>
		private static int g_isActive = 0;
		/// <summary>
		/// 1 while the native session is initialised; the heatmap getters read live data when set
		/// and cached copies otherwise.
		/// </summary>
		private static int g_started;
		/// <summary>
		/// Set by Resume and consumed by the paused loop, so a Resume that arrives before the pause
		/// still releases it.
		/// </summary>
		private bool m_resumed = false;

		public const int FPS = 30;
		public const float Frame2Second = 1f / FPS;
		public const float DefaultHalfMatchTime = 5f;
		public const int AdditionalExcitementPointPercentRate = 1000;
		/// <summary>
		/// Shared by all instances; each constructor resets it to 5 and Start replaces it from the
		/// init data.
		/// </summary>
		public static float HalfMatchTime
		{
			get; private set;
		}

		public AI()
		{
			HalfMatchTime = DefaultHalfMatchTime;
		}

		// Heatmap.
		private bool m_isHeapmapValid = false;
		/// <summary>
		/// Cached at loop end; read only once m_isHeapmapValid is set.
		/// </summary>
		private S2MatchInterface.s2mHeatmapInfo[] m_teamsHeatmap;
		private S2MatchInterface.s2mHeatmapInfo m_ballHeatmap;
		private S2MatchInterface.s2mHeatmapInfo[,] m_playersHeatmap;
		// AIInterface.hからコピーしたので書き換え禁止！
		//******************************************************************************
		//	定数
		//******************************************************************************
		// 移動速度定数
		public const ushort AI_MOVE_SPEED_SLOW			= 316;		// スローではない通常の足踏み( m_fMAX_RUN_SPEED * 0.6    )
		public const ushort AI_MOVE_SPEED_NORMAL			= 525;		// 基底スピード/移動アニメの通常移動スピード( m_fMAX_RUN_SPEED * 1.0    )
		public const ushort AI_MOVE_SPEED_FAST			= 583;		// ドッジ移動スピード( m_fMAX_RUN_SPEED * 1.1    )
		public const ushort AI_MOVE_SPEED_DASH			= 719;		// ダッシュ時のスピード( m_fMAX_RUN_SPEED * 1.36   )
		public const ushort AI_MOVE_SPEED_SKILLDASH		= 846;		// スキルダッシュ時のスピード( m_fMAX_RUN_SPEED * 1.6    )
		public const ushort AI_MOVE_SPEED_MAX			= 945;		// アニメスピードでの最大スピード( m_fMAX_RUN_SPEED * 1.7999 )

		/// <summary>
		/// Only requests a stop: the loop exits at its next halt check, after finishing the current
		/// step and parse; the thread is not joined.
		/// </summary>
		public void Dispose()
		{
			Interlocked.Exchange(ref m_halt, 1);
			Thread.Sleep(0);
		}

		public void Start(IAIParser parser, MatchAIAnimationDB animationDB, S2MatchInterface.s2mInitData s2MatchInitData, uint s2MatchVersion)
		{
			// A non-positive half time from the init data falls back to 5.
			HalfMatchTime = s2MatchInitData.match.fHalfMatchTime;
			if (HalfMatchTime <= 0.0f)
			{
				HalfMatchTime = DefaultHalfMatchTime;
			}
			initAnimInfo(animationDB, s2MatchInitData);
			MatchDataManager.SetDebugMatchInitData(s2MatchInitData, s2MatchVersion);
			// A background thread doesn't keep the process alive on exit.
			var t = new Thread(() => { main(s2MatchInitData, s2MatchVersion, parser); });
			t.IsBackground = true;
			t.Start();
		}

		private void main(S2MatchInterface.s2mInitData s2MatchInitData, uint s2MatchVersion, IAIParser parser)
		{
			// Spin-waits in 1 ms steps until it can claim the global flag, so only one native AI
			// session runs at a time.
			while (Interlocked.CompareExchange(ref g_isActive, 1, 0) != 0)
			{
				Thread.Sleep(1);
			}
			S2MatchAIVersion.AIVersion = s2MatchVersion;
			// Conditional debug hooks: without DEBUG or MATCH_ENABLE_AI_DUMP the call is removed.
			debugCheckDump(ref s2MatchInitData);
			bool isInitializeDone = false;
			try
			{
				var s2MatchData = new S2MatchInterface.s2mData();
				var matchInfo = new AIMatchInfo();
				lock (m_lock)
				{
					// Init runs under the lock; failure throws to the outer catch.
					var isSuccess = S2MatchInterface.s2mInit(ref s2MatchInitData);
					debugSerialize(ref s2MatchInitData);
					if (!isSuccess)
					{
						throw new Exception();
					}
					isInitializeDone = true;
					Interlocked.Exchange(ref g_started, 1);
				}
				// Subscribed only after init, so parser result requests reach a live session.
				parser.GetAIMatchResult += getAIMatchResult;
				int frameCount = 0;
				while (true)
				{
					// Adding 0 is an atomic read of the halt flag.
					if (Interlocked.Add(ref m_halt, 0) != 0)
					{
						break;
					}
					lock (m_lock)
					{
						// A false return halts the loop after this iteration; s2mRender still runs
						// once more.
						if (!S2MatchInterface.s2mRun(ref s2MatchData)) // AI が遊びに行っている間にDestroyされてしまう時があった。( AIInterface.cs )
						{
							Interlocked.Exchange(ref m_halt, 1);
						}
						S2MatchInterface.s2mRender();
					}
					S2MatchInterface.s2mGetMatch(ref matchInfo.MatchInfo);
					matchInfo.MessageQueueSize = S2MatchAIQueue.s2mGetAIQueue(ref matchInfo.MessageQueue);
					matchInfo.FrameCount = frameCount;
					// AI time is frames over 30: frame 90 gives 3 seconds.
					matchInfo.AITime = frameCount * Frame2Second;
					try
					{
						parser.Parse(matchInfo);
					}
					catch (NeedRestartAI)
					{
						// Restart ends and reinitialises the native session with the same init
						// data; frameCount is set to -1 so the increment below makes the next
						// frame 0.
						lock (m_lock)
						{
							Interlocked.Exchange(ref g_started, 0);
							S2MatchInterface.s2mTerm();
							isInitializeDone = false;
							var isSuccess = S2MatchInterface.s2mInit(ref s2MatchInitData);
							if (!isSuccess)
							{
								throw new Exception();
							}
							isInitializeDone = true;
							Interlocked.Exchange(ref g_started, 1);
						}
						s2MatchData = new S2MatchInterface.s2mData();
						frameCount = -1;
					}
					catch (NeedPauseAI)
					{
						// Pause blocks in Monitor.Wait, which releases m_lock while waiting, until
						// Resume sets m_resumed; the flag is cleared so the next pause waits
						// again.
						lock (m_lock)
						{
							while (true)
							{
								if (m_resumed)
								{
									m_resumed = false;
									break;
								}
								Monitor.Wait(m_lock);
							}
						}
					}
					catch(Exception ex)
					{
						// Any other parse failure is logged and the loop carries on with the next
						// frame.
						UnityEngine.Debug.LogErrorFormat("{0}", ex.ToString());
					}
					++frameCount;
				}
				parser.GetAIMatchResult -= getAIMatchResult;
				lock (m_lock)
				{
					// After the loop, snapshots ball, team and per-player heatmaps while the
					// session is still up, so the getters can serve them after s2mTerm.
					m_ballHeatmap = new S2MatchInterface.s2mHeatmapInfo();
					S2MatchInterface.s2mGetBallHeatmap(ref m_ballHeatmap);
					m_teamsHeatmap = new S2MatchInterface.s2mHeatmapInfo[2];
					for (int side = 0; side < 2; ++side)
					{
						m_teamsHeatmap[side] = new S2MatchInterface.s2mHeatmapInfo();
						S2MatchInterface.s2mGetTeamHeatmap(ref m_teamsHeatmap[side], (CSDEF.TEAM.SIDE)side);
					}
					// 18 player slots on each of the 2 sides; GetPlayerHeatmap indexes it directly
					// by side and number.
					m_playersHeatmap = new S2MatchInterface.s2mHeatmapInfo[2, 18];
					for (int side = 0; side < 2; ++side)
					{
						for (int no = 0; no < 18; ++no)
						{
							m_playersHeatmap[side, no] = new S2MatchInterface.s2mHeatmapInfo();
							S2MatchInterface.s2mGetPlayerHeatmap(ref m_playersHeatmap[side, no], (CSDEF.TEAM.SIDE)side, no);
						}
					}
					m_isHeapmapValid = true;
				}
				// Clearing g_started before s2mTerm switches the getters to the cache.
				Interlocked.Exchange(ref g_started, 0);
				S2MatchInterface.s2mTerm();
				isInitializeDone = false;
			}
			catch (Exception e)
			{
				errorOccurred(e.StackTrace);
			}
			Interlocked.Exchange(ref g_started, 0);
			if (isInitializeDone)
			{
				parser.GetAIMatchResult -= getAIMatchResult;
				try
				{
					S2MatchInterface.s2mTerm();
				}
				catch (Exception ex)
				{
					errorOccurred(ex.Message);
				}
			}
			// Releases the global slot so another instance's main can proceed.
			Interlocked.Exchange(ref g_isActive, 0);
			return;
		}

		/// <summary>
		/// Logs the message, then sleeps in 10 s steps forever, so the calling thread never returns
		/// from here.
		/// </summary>
		private void errorOccurred(string errorMessage)
		{
			UnityEngine.Debug.LogErrorFormat("{0}", errorMessage);
			for (; ; )
			{
				Thread.Sleep(10000);
			}
		}

		/// <summary>
		/// Runs on whatever thread raises the parser's event and takes m_lock, so it can't overlap
		/// a native step.
		/// </summary>
		private AIMatchResult getAIMatchResult()
		{
			lock (m_lock)
			{
				var result = new AIMatchResult();
				S2MatchInterface.s2mGetResult(ref result.ResultData);
				return result;
			}
		}

		/// <summary>
		/// Wakes the loop parked by NeedPauseAI; m_resumed is set first so the wait loop's check
		/// passes.
		/// </summary>
		public void Resume()
		{
			lock (m_lock)
			{
				m_resumed = true;
				Monitor.Pulse(m_lock);
			}
		}

		public S2MatchInterface.s2mHeatmapInfo GetTeamHeatmap(Side side)
		{
			var heatmap = new S2MatchInterface.s2mHeatmapInfo();
			// After shutdown returns the cached team heatmap, or an empty one if none was cached;
			// while running reads it live, and a failing call leaves the empty value.
			if (Interlocked.Add(ref g_started, 0) == 0)
			{
				lock (m_lock)
				{
					if (m_isHeapmapValid)
					{
						heatmap = m_teamsHeatmap[(int)side];
					}
				}
			}
			else
			{
				try
				{
					lock (m_lock)
					{
						S2MatchInterface.s2mGetTeamHeatmap(ref heatmap, (CSDEF.TEAM.SIDE)side);
					}
				}
				catch { }
			}
			return heatmap;
		}

		public S2MatchInterface.s2mHeatmapInfo GetBallHeatmap()
		{
			var heatmap = new S2MatchInterface.s2mHeatmapInfo();
			if (Interlocked.Add(ref g_started, 0) == 0)
			{
				lock (m_lock)
				{
					if (m_isHeapmapValid)
					{
						heatmap = m_ballHeatmap;
					}
				}
			}
			else
			{
				try
				{
					lock (m_lock)
					{
						S2MatchInterface.s2mGetBallHeatmap(ref heatmap);
					}
				}
				catch { }
			}
			return heatmap;
		}

		public S2MatchInterface.s2mHeatmapInfo GetPlayerHeatmap(PlayerID playerId)
		{
			var heatmap = new S2MatchInterface.s2mHeatmapInfo();
			// Same live-or-cached rule as the other getters; the cache is indexed by side and
			// player number.
			if (Interlocked.Add(ref g_started, 0) == 0)
			{
				lock (m_lock)
				{
					if (m_isHeapmapValid)
					{
						heatmap = m_playersHeatmap[(int)playerId.Side, playerId.No];
					}
				}
			}
			else
			{
				try
				{
					lock (m_lock)
					{
						S2MatchInterface.s2mGetPlayerHeatmap(ref heatmap, (CSDEF.TEAM.SIDE)playerId.Side, playerId.No);
					}
				}
				catch { }
			}
			return heatmap;
		}

		private void initAnimInfo(MatchAIAnimationDB animationDB, S2MatchInterface.s2mInitData s2MatchInitData)
		{
			// Each of the 55 action slots first gets 1000 in uMSec and a move of x 1, z 0, kept
			// for slots the database doesn't fill or when no database is given.
			for (int type = 0; type < 55; ++type)
			{
				s2MatchInitData.aAction[type].uMSec = AdditionalExcitementPointPercentRate;
				s2MatchInitData.aAction[type].vMove.x = 1;
				s2MatchInitData.aAction[type].vMove.z = 0;
			}
			if (animationDB == null)
			{
				return;
			}
			for (int type = 0; type < 55; ++type)
			{
				var info = animationDB.GetInfo((AIAnimationType)type);
				if (info == null) { continue; }
				// Frames become milliseconds as 1000 × frames / 30: HitFrame 15 gives 500 and
				// TotalFrame 45 gives 1500; a negative HitFrame is then forced to 0.
				s2MatchInitData.aAction[type].uKickTiming = (ushort)(AdditionalExcitementPointPercentRate * info.HitFrame * Frame2Second);
				s2MatchInitData.aAction[type].uMSec = (ushort)(AdditionalExcitementPointPercentRate * info.TotalFrame * Frame2Second);
				// Root motion is already in AI axes from GetInfo and is narrowed to short here.
				s2MatchInitData.aAction[type].vMove.x = (short)info.RootMotionX;
				s2MatchInitData.aAction[type].vMove.z = (short)info.RootMotionZ;
				if (info.HitFrame < 0)
				{
					s2MatchInitData.aAction[type].uKickTiming = 0;
				}
			}
		}

		#region debug lines
		[Conditional("DEBUG")]
		public void DebugMove(Vector3 pos, ushort speed, bool lockDir)
		{
		}

		[Conditional("DEBUG")]
		public void DebugKick(PlayerID playerId)
		{
		}

		[Conditional("DEBUG")]
		public void DebugSetplay(CSDEF.MATCH.FORCE_RESTART setplay)
		{
		}

		[Conditional("DEBUG")]
		private void debugSetAICtrlData(ref S2MatchInterface.s2mData s2MatchData)
		{
		}

		[Serializable]
		public class DebugPlayerInfo
		{
			public DebugPlayerData[] PlayerDataList;
		}

		[Serializable]
		public class DebugPlayerData
		{
			public long Kira;
			public uint LBCnt;
		}

		[Conditional("DEBUG")]
		[Conditional("MATCH_ENABLE_AI_DUMP")]
		public static void DebugSetDump(string path)
		{
		}

		[Conditional("DEBUG")]
		[Conditional("MATCH_ENABLE_AI_DUMP")]
		public static void DebugSetDumpDir(string dir)
		{
		}

		[Conditional("DEBUG")]
		[Conditional("MATCH_ENABLE_AI_DUMP")]
		public static void DebugSetDumpEnable(bool enable)
		{
		}

		[Conditional("DEBUG")]
		[Conditional("MATCH_ENABLE_AI_DUMP")]
		public static void DebugSetPlayerInfo(DebugPlayerInfo info)
		{
		}

		/// <summary>
		/// Always returns empty init data and version 1; path is not read.
		/// </summary>
		public static S2MatchInterface.s2mInitData DebugDeserialize(string path, out uint aiversion)
		{
			aiversion = (uint)1;
			return new S2MatchInterface.s2mInitData();
		}

		// バイナリスナップショットのダンプ。
		[Conditional("DEBUG")]
		[Conditional("MATCH_ENABLE_AI_DUMP")]
		private void debugCheckDump(ref S2MatchInterface.s2mInitData s2MatchInitData)
		{
		}

		[Conditional("DEBUG")]
		[Conditional("MATCH_ENABLE_AI_DUMP")]
		private void debugSerialize(ref S2MatchInterface.s2mInitData s2MatchInitData)
		{
		}

		[Conditional("DEBUG")]
		private void debugSetCurrentFrame(int frameCount)
		{
		}
		#endregion debug lines
	}
}
