public static partial class Constants
{
    public static class FirstExplain
    {
        /// <summary>
        /// 初回説明ID 最小値
        /// </summary>
        public const uint   MIN_EXPLAIN_ID = 1;
        /// <summary>
        /// 初回説明ID 最大値
        /// </summary>
        public const uint   MAX_EXPLAIN_ID = 512;
        /// <summary>
        /// 初回説明ID ビギナーモードの説明
        /// </summary>
        public const uint   BEGGINER_EXPLAIN_ID = 1;
        /// <summary>
        /// ローカルデータの配列サイズ
        /// </summary>
        public const int   LOCALDATA_ARRAY_SIZE = 8;
    }
}
