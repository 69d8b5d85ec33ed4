namespace match.sound
{
    // 歓声のNo
    internal static class CheerNo
    {
        /// <summary>
        /// None is 0 and BaseOffset is 1, so real cheers start at 1.
        /// </summary>
        public const int None = 0; // 不明
        public const int BaseOffset = 1;

        public const int Excite_01 = 1; // 歓声１「興奮」
        public const int Base_01 = 2; // 歓声２「基本スタンド」
        public const int Goal_01 = 3; // 歓声３「ゴール成功１」
        public const int Goal_02 = 4; // 歓声４「ゴール成功２」
        public const int Victory_01 = 5; // 歓声５「勝利」、「PK戦勝利」
        public const int Boo_01 = 6; // 歓声６「ブーイング１」
        public const int Boo_02 = 7; // 歓声７「ブーイング２」
        public const int Disappoint_01 = 8; // 歓声８「がっかり１」
        public const int Disappoint_02 = 9; // 歓声９「がっかり２」
        public const int Clap_01 = 10; // 歓声１０「アップダウン１（拍手）」
        public const int Joy_01 = 11; // 歓声１１「歓喜１」
        public const int Disappoint_03 = 12; // 歓声１２「がっかり3」
        /// <summary>
        /// By its note, Excite_02 is played as 14 minus 1.
        /// </summary>
        public const int Excite_02 = 13; // チアSR1用　14-1で再生
        public const int Excite_03 = 14; // チアSR2用
        /// <summary>
        /// CHEER_01_LP is the looping version of cheer 1.
        /// </summary>
        public const int CHEER_01_LP = 15; // 歓声１「興奮」LOOP
    }
}
