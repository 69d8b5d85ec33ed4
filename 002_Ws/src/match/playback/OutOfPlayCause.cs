/*
 * Lists why play goes out: scoring, line-outs on either side, fouls, offside, the end of each half
 * or of the match, and shootout kicks, with None at zero meaning no cause.
 */
namespace match.playback
{
    /// <summary>アウトオブプレーの原因.</summary>
    internal enum OutOfPlayCause
    {
        None,
        Goal,                                                               // ゴール
        OwnGoal,                                                            // オウンゴール
        OurGoallineOut,                                                     // 自軍ゴールラインアウト
        TheirGoallineOut,                                                   // 敵軍ゴールラインアウト
        TouchlineOut,                                                       // サイドラインアウト
        Foul,                                                               // ファウル
        Offside,                                                            // オフサイド
        /// <summary>
        /// Both half-end causes are kept separate from MatchEnd, so finishing the second half and
        /// finishing the match are distinct values.
        /// </summary>
        Timeup1stHalf,                                                      // 前半終了
        Timeup2ndHalf,                                                      // 後半終了
        MatchEnd,                                                           // 試合終了
        PenaltyShootoutSuccess,                                             // PK戦成功
        PenaltyShootoutMiss,                                                // PK戦失敗
    }
}
