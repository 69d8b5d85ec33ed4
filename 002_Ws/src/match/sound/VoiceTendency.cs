namespace match.sound
{
    /// <summary>
    /// ボイスの傾向.
    /// </summary>
    internal enum VoiceTendency
    {
        /// <summary>
        /// Both is zero and is therefore the default.
        /// </summary>
        Both, // どっちでも
        Our, // 自軍（ダッシュ）
        Their, // 敵 （リアクション）
    }
}
