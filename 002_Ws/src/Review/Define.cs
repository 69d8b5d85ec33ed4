/*
 * Constants for the review prompt: asset bundle paths, the Android dialog asset, and the count and
 * day thresholds that SRLocalDataManager.IsDisp uses.
 */
namespace Review
{
    public class Define
    {
        public static readonly string BUNDLE_PATH_BASE		= "ws/menu/review/menu_review";
        public static readonly string BUNDLE_PATH_SUB		= "ws/menu/review/menu_review_sub";
        public static readonly string ASSET_DIALOG_ANDROID	= "SRDialogAndroidObj";

        public static readonly uint CNT_A = 2;	// レビューを再表示するべきかどうかを判定する式　A＋（D×レビュー回数）
        public static readonly uint CNT_D = 9;	// レビューを再表示するべきかどうかを判定する式　A＋（D×レビュー回数）
        public static readonly int TIME_SPAN_DAY = 30;	// 再表示するための間隔
    }
}
