namespace match.ai
{
	/// <summary>
	/// AIエンジンの情報。
	/// </summary>
	internal class AIEngine
	{
		/// <summary>
		/// AIリビジョン。
		/// </summary>
		public const uint Revision = 17324;
	}
}
