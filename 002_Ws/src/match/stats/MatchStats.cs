/*
 * Holds the running record of a match, written by playback and read by panels and sound. It keeps
 * plain fields for ball, offside and result state, and lists of substitutions, cards, injuries,
 * send-offs and goals. It also has a per-player stats grid and a name-to-Transform cache for
 * objects under the match root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using match.defines;
using GOALDEMO_CONDITION = CSDEF.MATCH3D.GOALDEMO_CONDITION;

namespace match.stats
{
	/// <summary>選手交代の記録.</summary>
	internal class MatchMemberChange
	{
		public Side Side;
		public int InPlayerNo;
		public int OutPlayerNo;
	}

	/// <summary>反則カードの記録.</summary>
	internal class MatchFoulCard
	{
		public PlayerID PlayerID;
		public CSDEF.PLAYER.WARNING CardType;
	}

	/// <summary>負傷の記録.</summary>
	internal class MatchInjury
	{
		public PlayerID PlayerID;
		public CSDEF.PLAYER.INJURY Level;
	}

	/// <summary>退場の記録. 次のシーン開始で退場させる.</summary>
	internal class MatchKickedOut
	{
		public PlayerID PlayerID;
	}

	/// <summary>得点の記録.</summary>
	internal class MatchScoreInfo
	{
		public MatchHalf Half;
		public int Time;
		public PlayerID PlayerID;
		public Side ScoreSide;
		public GOALDEMO_CONDITION[] Conditions;
	}

	/// <summary>
	/// 再生中の試合の記録. 再生側が書き込み、パネルやサウンドが読む.
	/// </summary>
	internal class MatchStats : IDisposable
	{
		/// <summary>選手毎の状態.</summary>
		internal class PlayerStats
		{
			public int HitPoint;
		}

		/// <summary>エンジンの試合結果. 試合終了時に入る.</summary>
		public S2MatchInterface.s2mResultData Stats;
		public MatchWinLose MatchResult;
		public PlayerID BallPlayer = PlayerID.InvalidID;
		public float OutOfPlayTime;
		public float OffsideKickTime;
		public float OffsideLineX;
		public float OffsidePosZ;
		public PlayerID OffsidePlayer = PlayerID.InvalidID;
		/// <summary>交代の演出(ボイス)を鳴らせる回数.</summary>
		public int MemberChangeInvoked;
		/// <summary>
		/// Indexed by Side, with one PK score per side.
		/// </summary>
		public int[] PenaltyShootoutScores = new int[(int)Side.Max];
		public List<MatchMemberChange> MemberChanges = new List<MatchMemberChange>();
		public List<MatchFoulCard> FoulCards = new List<MatchFoulCard>();
		public List<MatchInjury> InjuryMembers = new List<MatchInjury>();
		public List<MatchKickedOut> KickedOutMembers = new List<MatchKickedOut>();
		public List<MatchScoreInfo> ScoreInfos = new List<MatchScoreInfo>();

		/// <summary>
		/// Indexed by side and player number, with every slot filled by the constructor.
		/// GetPlayerStats therefore returns a non-null entry for any in-range ID.
		/// </summary>
		private PlayerStats[,] m_playerStats = new PlayerStats[(int)Side.Max, Match.TeamPlayerCount];
		private Dictionary<string, Transform> m_namedObjects = new Dictionary<string, Transform>();

		private MatchStats()
		{
			for (int side = 0; side < m_playerStats.GetLength(0); ++side)
			{
				for (int no = 0; no < m_playerStats.GetLength(1); ++no)
				{
					m_playerStats[side, no] = new PlayerStats();
				}
			}
		}

		public static MatchStats Create()
		{
			return new MatchStats();
		}

		/// <summary>
		/// Only the name cache is cleared; the records and lists stay as they are.
		/// </summary>
		public void Dispose()
		{
			m_namedObjects.Clear();
		}

		public PlayerStats GetPlayerStats(PlayerID playerId)
		{
			// A side or number outside the grid throws IndexOutOfRangeException.
			return m_playerStats[(int)playerId.Side, playerId.No];
		}

		public void AddScoreInfo(MatchHalf half, int time, PlayerID playerId, Side scoreSide, GOALDEMO_CONDITION[] conditions)
		{
			ScoreInfos.Add(new MatchScoreInfo
			{
				Half = half,
				Time = time,
				PlayerID = playerId,
				ScoreSide = scoreSide,
				Conditions = conditions,
			});
		}

		/// <summary>
		/// 試合のルート以下から名前でオブジェクトを探す. 見つからなければ null.
		/// </summary>
		public Transform FindNamedObject(string name)
		{
			Transform found;
			// The null check also rejects cached Transforms that Unity has since destroyed, so
			// those are searched for again.
			if (m_namedObjects.TryGetValue(name, out found) && found != null)
			{
				return found;
			}
			// A root is only available while the match's common state has one; without it nothing
			// can be found.
			Transform root = MatchCommon.Common.RootTransform;
			if (root == null)
			{
				return null;
			}
			// Inactive children are included. The first match in hierarchy order is cached, while
			// misses are not cached, so each failed lookup rescans the tree.
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			{
				if (t.name == name)
				{
					m_namedObjects[name] = t;
					return t;
				}
			}
			return null;
		}
	}
}
