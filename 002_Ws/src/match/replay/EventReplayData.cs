using System;
using UnityEngine;

namespace match.replay
{
    /// <summary>
    /// イベント情報.
    /// </summary>
    /// <remark>位置付け的には.bytes でいうPLAYBACK.</remark>
    [Serializable]
    internal struct EventReplayData
    {
		/// <summary>再生時間.</summary>
        public float Time;

        /// <summary>
        /// Kind of event that fired at Time.
        /// </summary>
        public EventType Type;

        public PlayerID PlayerID;
		/// <summary>
		/// A single 64-bit extra operand whose meaning depends on Type.
		/// </summary>
		public long Data1;
    }

    /// <summary>イベント種別.</summary>
    internal enum EventType
    {
		/// <summary>不明.</summary>
        Nop,									// 不明

		// CSDEF.REPLAY.PLAYER_EVENT_KIND と同期

		/// <summary>スキル開始.</summary>
		SkillStart,								// スキル開始

        /// <summary>スキル終了.</summary>
        SkillEnd,                               // スキル終了

		/// <summary>オフサイドキック済み.</summary>
		OffsideKick,							// オフサイドキック済み
		/// <summary>シュートキック.</summary>
		ShootKicked,							// シュートキック
		/// <summary>シュート失敗.</summary>
		ShootFailed,							// シュート失敗

		/// <summary>ボールキック方式が変化したとき.</summary>
		BallMoveTypeChanged,					// ボールキック方式が変化したとき
        }
}
