namespace match.defines
{
	/// <summary>
	/// Values are in Unity units: mass 0.43 and radius 0.11.
	/// </summary>
	internal static class Ball
	{
		/// <summary>
		/// ボールの質量. 
		/// </summary>
		public const float Mass = 0.43f;

		/// <summary>
		/// ボールの半径. 
		/// </summary>
		public const float Radius = 0.11f;
    }
}
