namespace match.defines
{
	/// <summary>
	/// サイド.
	/// </summary>
	internal enum Side
	{
		/// <summary>
		/// Home and Away are 0 and 1 and can index two-element arrays; Max is the array length.
		/// </summary>
		Home = 0,
		Away,

		/// <summary>
		/// Max is a count, not a side, and must stay last.
		/// </summary>
		Max,
	}
}
