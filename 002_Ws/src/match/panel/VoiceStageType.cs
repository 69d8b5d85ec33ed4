namespace match.panel
{
    /// <summary>
    /// ボイス発生のタイプ.
    /// </summary>
    internal enum VoiceStageType
    {
        /// <summary>
        /// Values are pinned 0 to 5, so stored numbers stay fixed even if members are reordered.
        /// </summary>
        None = 0,   // なし
        NB_05 = 1,  // キック時
        NB_06 = 2,  // ゴール時
        NB_07 = 3,  // スタジアム時
        NB_08 = 4,  // イフォリントロール
        NB_16 = 5,  // スキル時
    }
}
