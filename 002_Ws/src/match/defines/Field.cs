/*
 * Pitch, stadium and goal sizes are kept as halves measured from the centre, and doubling them
 * gives the full sizes. The pitch is 105.26 by 68.1, the stadium 140 by 100, and the goal 7.34
 * wide; its height is stored whole.
 */
namespace match.defines
{
	internal static class Field
	{
		/// <summary>ピッチ縦長（半分）.</summary>
		public const float PitchLengthHalf = 52.63f;

		/// <summary>ピッチ横長（半分）.</summary>
		public const float PitchWidthHalf = 34.05f;

		/// <summary>スタジアム縦長（半分）.</summary>
		public const float StadiumLengthHalf = 70f;

		/// <summary>スタジアム横長（半分）.</summary>
		public const float StadiumWidthHalf = 50f;

        /// <summary>ゴールの高さ.</summary>
        public const float GoalHeight = 2.43f;

        /// <summary>ゴールの半幅.</summary>
        public const float GoalWidthHalf = 3.67f;
	}
}
