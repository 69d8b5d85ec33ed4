namespace match.defines
{
	/// <summary>
	/// どちらの陣営を基準にしているか.
	/// </summary>
	internal enum TeamTarget
	{
		/// <summary>ホームチームが基準.</summary>
		Home,
		/// <summary>アウェイチームが基準.</summary>
		Away,
		/// <summary>プレイヤーの軍視点.</summary>
		Our,
		/// <summary>プレイヤーの敵視点.</summary>
		Their,
	}
}
