namespace match.effect
{
    /// <summary>
    /// ボールの状態.
    /// </summary>
	internal enum BallState
	{
		/// <summary>キック.</summary>
		Kick,

		/// <summary>ドリブル.</summary>
		Dribble,

		/// <summary>スローイン.</summary>
		Throw,
	}
}
