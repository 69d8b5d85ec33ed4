namespace match.playback
{

    /// <summary>
    /// 移動（待機）タイプ
    /// </summary>
    internal enum IdleType
    {
        /// <summary>
        /// Normal is zero and is therefore the default.
        /// </summary>
        Normal, // 通常
        DefenceWall, // ゴール前壁（守備側が使用）
        OffenseWall, // ゴール前壁（攻撃側が使用）
        Throwin, // スローインボール上
        GoalKeeper, // ゴールキーパースペシャルアイドル
    }
}
