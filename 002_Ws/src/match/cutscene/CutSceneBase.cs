using UnityEngine;

namespace match.cutscene
{
    /// <summary>
    /// キーフレームの基準.
    /// </summary>
    [System.Serializable]
    internal enum CutSceneBase
    {
        /// <summary>
        /// The Center values run from zero, while the Target values start at 0x0080, so the 0x80
        /// bit tells target-relative bases from center-relative ones.
        /// </summary>
        CenterHomeSide, // センター（ホームサイド基準）
        CenterAwaySide, // センター（アウェイサイド基準）
        CenterOurSide, // センター（プレイヤーが選択したチームを基準）
        CenterTheirSide, // センター（プレイヤーが選択したチームの対戦相手）
        CenterTargetSide, // センター（ターゲットサイド基準）
        CenterTargetReverseSide, // センター（ターゲットサイド逆サイド基準）

        /// <summary>
        /// The explicit 0x0080 keeps Target values clear of the Center range, so new Center members
        /// must stay below 0x80.
        /// </summary>
        TargetHomeSide = 0x0080, // ターゲット（ホームサイド基準）
        TargetAwaySide, // ターゲット（アウェイサイド基準）
        TargetOurSide, // ターゲット（プレイヤーが選択したチームを基準）
        TargetTheirSide, // ターゲット（プレイヤーが選択したチームの対戦相手）
        TargetTargetSide, // ターゲット（ターゲットサイド基準）
        TargetTargetReverseSide, // ターゲット（ターゲットサイド逆サイド基準）
    }

    internal enum CutSceneTrackBase
    {
        /// <summary>
        /// Zero_Zero uses the origin, while Base_Base uses the keyframe bases from CutSceneBase.
        /// </summary>
        Zero_Zero,
        Base_Base, // 「キーフレームの基準」ファイル参照
    };
}
