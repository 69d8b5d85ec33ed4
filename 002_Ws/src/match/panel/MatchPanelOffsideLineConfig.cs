using UnityEngine;
using match.playback;

namespace match.panel
{
	/// <summary>
	/// オフサイドラインパネルの設定
	/// </summary>
	[CreateAssetMenu(fileName = "new - MatchPanelOffsideLineConfig", menuName = "Wscs/Match/パネルの設定/オフサイドライン")]
	internal class MatchPanelOffsideLineConfig : MatchPanelConfig
	{
		/// <summary>オフサイドラインの材質</summary>
		public Material LineMaterial;

		/// <summary>オフサイド判定エリアの材質</summary>
		public Material AreaMaterial;

		/// <summary>
		/// メインリプレイを再生する時間（秒）
		/// </summary>
		public float ReplayTime;

		/// <summary>
		/// キッカーを注視する時間（秒）
		/// </summary>
		public float LookAtKickerTime;

		/// <summary>
		/// オフサイドラインにフォーカスする時間（秒）
		/// </summary>
		public float PanToOffsideLineTime;

		/// <summary>
		/// オフサイドライン作成者につくマーカー
		/// </summary>
		public GameObject Marker;

		/// <summary>ライン線の太さ</summary>
		public float LineWidth;

		/// <summary>ライン線の高さ</summary>
		public float LineHeight;

		/// <summary>パネル</summary>
		public GameObject Panel;

	}

}
