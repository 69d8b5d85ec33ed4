/*
 * A serializable motion-cancel table in which each entry pairs an animation number with a timing
 * value held in its Stop field.
 */
using UnityEngine;

namespace match
{
    /// <summary>
    /// プレイヤーのモーションキャンセルテーブル.
    /// </summary>
    [System.Serializable]
    internal struct PlayerMotion
    {
        // 条件
        public enum Timing
        {
            All = 0x00000000, // 全部キャンセルできる
            BlendStart_0 = 0x00000010, // ブレンド開始 【キャンセルエフェクトなしで試合世界のイベントを引く】
            HitStart_0 = 0x00000020, // ヒット開始　【キャンセルエフェクトありで試合世界のイベントを引く】

            /// <summary>
            /// Cancel_0 to Cancel_9 run from 0x30 to 0x39, so the low hex digit matches the suffix;
            /// All is 0x00.
            /// </summary>
            Cancel_0 = 0x00000030,
            Cancel_1 = 0x00000031, // 【キャンセルエフェクトありで試合世界のイベントを引く】
            Cancel_2 = 0x00000032,
            Cancel_3 = 0x00000033,
            Cancel_4 = 0x00000034,
            Cancel_5 = 0x00000035,
            Cancel_6 = 0x00000036,
            Cancel_7 = 0x00000037,
            Cancel_8 = 0x00000038,
            Cancel_9 = 0x00000039,
        }

        [System.Serializable]
        public struct Anim
        {
            public int AnimNo;
            public Timing Stop;
        }
        public Anim[] Anims;
    };
}
