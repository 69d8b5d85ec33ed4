/*
 * Fixed names used to find stage objects and bones, such as the right-hand bone a keeper's ball is
 * attached to.
 */
namespace match.defines
{
	/// <summary>
	/// 試合のステージ上のオブジェクトと骨の名前.
	/// </summary>
	internal static class Stage
	{
		public const string BallName = "Ball";
		public const string StadiumName = "Stadium";
		public const string UIName = "UI";
		public const string WipeName = "Wipe";
		public const string HeadBoneName = "Head";
		public const string RightHandBoneName = "R_Hand";
	}
}
