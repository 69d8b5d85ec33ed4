namespace match.playback
{
    /// <summary>
    /// 体の向きの基準.
    /// </summary>
    internal enum BodyDirTarget
    {
        /// <summary>
        /// MovingDestination is zero and is therefore the default.
        /// </summary>
        MovingDestination,  // 移動先
        LookAtPos,          // 指定位置
        LookAtBall,         // ボール
        LookAtBallMoveFrom, // ボールの移動元
        Fixed,              // 固定
    }
}
