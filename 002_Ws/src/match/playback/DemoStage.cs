namespace match.playback
{
    /// <summary>デモステージ.</summary>
    internal enum DemoStage
    {
        /// <summary>
        /// None is zero, so an unset stage reads as unknown.
        /// </summary>
        None,               // 不明
        KickOff,            // キックオフ
        Goal,               // ゴール
        Foul,               // ファウル
        NoCardFoul,         // ファウル（カードなし）
        Injury,             // 負傷
        MemberChange,       // 選手交代
        Offside,            // オフサイド
        Timeup1stHalf,      // 前半終了
        Timeup2ndHalf,      // 後半終了
        PenaltyShootout,    // PK戦
        GoalMiss,           // ゴールミス
        OwnGoal,            // オウンゴール
        MyGoalLineOut,      // 自軍ゴールラインアウト
        EnemyGoalLineOut,   // 敵軍ゴールラインアウト
        TouchLineOut,       // サイドラインアウト
        Skill,              // スキル
        /// <summary>
        /// SceneEnd marks the end of the stage list, but BeginResume and Resume follow it, so it is
        /// not a count.
        /// </summary>
        SceneEnd,           // 末尾
        BeginResume,        // プレースキック準備
        Resume,             // プレースキック再開
    }
}
