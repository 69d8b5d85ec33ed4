/*
 * Wraps match ids in small serializable structs so that different id kinds are not mixed. Only
 * SenseID and UserID define == and value equality. The others have no == operator, so comparing
 * them goes through ID or Equals.
 */
using System;

namespace match
{
	/// <summary>必殺技ID.</summary>
	[Serializable]
	internal struct SkillID
	{
		public int ID;
	}

	/// <summary>センスID.</summary>
	[Serializable]
	internal struct SenseID
	{
		public int ID;

		public static bool operator ==(SenseID l, SenseID r) { return l.ID == r.ID; }
		public static bool operator !=(SenseID l, SenseID r) { return l.ID != r.ID; }
		public override bool Equals(object obj) { return obj is SenseID && ((SenseID)obj).ID == ID; }
		/// <summary>
		/// The hash is the ID itself, which keeps it consistent with the equality above.
		/// </summary>
		public override int GetHashCode() { return ID; }
	}

	/// <summary>スタンプID.</summary>
	[Serializable]
	internal struct StampID
	{
		public int ID;
	}

	/// <summary>チャレンジID.</summary>
	[Serializable]
	internal struct ChallengeID
	{
		public long ID;
	}

	/// <summary>ユーザーID.</summary>
	[Serializable]
	internal struct UserID
	{
		public long ID;

		public static bool operator ==(UserID l, UserID r) { return l.ID == r.ID; }
		public static bool operator !=(UserID l, UserID r) { return l.ID != r.ID; }
		public override bool Equals(object obj) { return obj is UserID && ((UserID)obj).ID == ID; }
		public override int GetHashCode() { return ID.GetHashCode(); }
	}
}
