/*
 * Identifies a player by side and number, with value equality on both fields so IDs can be
 * compared and used as dictionary keys.
 */
using System;
using match.defines;

namespace match
{
	/// <summary>
	/// 選手ID. サイドと背番号順の番号(0-17)の組.
	/// </summary>
	[Serializable]
	internal struct PlayerID : IEquatable<PlayerID>
	{
		public Side Side;
		public int No;

		public PlayerID(Side side, int no)
		{
			Side = side;
			No = no;
		}

		public PlayerID(TeamTarget target, int no) : this(target.GetSide(), no)
		{
		}

		public static PlayerID InvalidID
		{
			get { return new PlayerID(Side.Home, -1); }
		}

		public bool IsValid
		{
			get { return No >= 0 && Side < Side.Max; }
		}

		public static bool operator ==(PlayerID l, PlayerID r)
		{
			return l.Side == r.Side && l.No == r.No;
		}

		public static bool operator !=(PlayerID l, PlayerID r)
		{
			return !(l == r);
		}

		public bool Equals(PlayerID v)
		{
			return this == v;
		}

		public override bool Equals(object obj)
		{
			return obj is PlayerID && this == (PlayerID)obj;
		}

		public override int GetHashCode()
		{
			// Distinct for every valid ID as long as No stays below Match.TeamPlayerCount; side 1
			// with No 2 hashes to TeamPlayerCount + 2.
			return (int)Side * Match.TeamPlayerCount + No;
		}
	}
}
