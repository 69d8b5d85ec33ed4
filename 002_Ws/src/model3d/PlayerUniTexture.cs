namespace model3d
{
	/// <summary>
	/// 選手のユニフォームのテクスチャ
	/// </summary>
	internal static class PlayerUniTexture
	{
		/// <summary>
		/// テクスチャのバンドル. 例: パッケージ "pkg"、チーム 12 → "ws/3d/pkg/3dutpkg_12"、詳細度を下げたもの → "ws/3d/pkg/3dutpkg_12_l"
		/// </summary>
		public static string GetAssetBundlePath(string packageId, int teamId, bool isLOD)
		{
			return string.Format("ws/3d/{0}/3dut{0}_{1}{2}", packageId, teamId, isLOD ? "_l" : "");
		}
	}
}
