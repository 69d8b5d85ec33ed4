public static partial class Constants
{
    public static class Card
    {

        #region NetData

        //!< 最大パラ値
        public const uint MaxParam = 2500; // 2500=250.0

        /// <summary>
        /// カードカテゴリ定義
        /// </summary>
        public enum CATEGORY
        {
            /// <summary>
            /// The category values are set by declaration order: RESERVE 0, MAIN 1, SUB 2.
            /// Reordering changes what each number means.
            /// </summary>
            RESERVE = 0,	// 予備
            MAIN,			// メイン
            SUB,			// サブ
            NONE = RESERVE,

        };

        /// <summary>
        /// カードフィルター定義
        /// </summary>
        public enum FILTER
        {
            NONE = 0,   // なし
            RARITY,     // レアリティ
            POSITION,   // ポジション
            TYPE,       // タイプ
            CARD,       // カード（トクカードor通常カード）
            LEAGUE,     // リーグ
        };
        /// <summary>
        /// カード絞り込みカード種別
        /// </summary>
        public enum FILTER_CARD
        {
            NONE = 0,   // なし
            NORMAL,     // 通常
            GLORY,      // セレクション
        };

        /// <summary>
        /// カードソート定義
        /// </summary>
        public enum SORT
        {
            /// <summary>
            /// All values are implicit and count up from NONE = 0, so KNACKADDCNT is 26. Add new
            /// sort keys only at the end to keep the existing numbers.
            /// </summary>
            NONE = 0,       // なし
            GET,            // 入手した順
            RARITY,         // レアリティ順
            GRADE,          // グレード順
            STASUB,         // 現状態順(スタメン、サブ、予備)
            LEVEL,          // レベル順
            TOTAL,          // 各ステータス合計順

            /// <summary>
            /// The individual stat sorts continue the same numbering, with OFFENCE = 7.
            /// </summary>
            OFFENCE,        // オフェンス
            DEFENCE,        // ディフェンス
            POWER,          // パワー
            TECHNIQUE,      // テクニック
            SPEED,          // スピード
            STAMINA,        // スタミナ
            POSITION,       // ポジション
            SPSKILL,        // 補助スキル
            TEAMSKILL,      // チームスキル
            TYPE,           // タイプ
            LBCNT,          // 限界突破回数
            LBPOSSIBLE,     // 限界突破可能回数
            SERIES,         // シリーズ
            TEAM,           // チーム
            BORN,           // レージョン
            FAVORITE,       // お気に入り
            DISPOSABLE,     // 売却可能順
            CARDPLAYERID,   // カードプレイヤーID順 値小 → 大
            KNACKADDCNT,    // スペシャル書き換え回数
        };

        /// <summary>
        /// ソート順序定義
        /// </summary>
        public enum ORDER
        {
            /// <summary>
            /// There is no 0 member, so a default ORDER value matches neither direction.
            /// </summary>
            ASC  = 1,       // 昇順(右肩下がり)
            DESC = 2,       // 降順(右肩上がり)
        };

        #endregion NetData
    }
}
