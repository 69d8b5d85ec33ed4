/*
 * Argument holders for handlers run after player and ball updates; the ball version carries the
 * solver, time, step, position, rotation and anchor at that moment.
 */
using UnityEngine;

namespace match.playback
{
	/// <summary>選手のアニメーション更新の後に呼ぶ処理へ渡すもの (今は渡すものが無く null で呼ぶ)</summary>
	internal class AfterUpdateHandlerArgs
	{
	}

	/// <summary>ボールの更新の後に呼ぶ処理へ渡す、その時点のボールの状態</summary>
	internal class BallAfterUpdateHandlerArgs
	{
		public ball_physics.ParabolaSolver Solver;
		public float CurrentTime;
		public float DeltaTime;
		public Vector3 CurrentPos;
		public Quaternion CurrentRot;
		public IBallAnchor BaseAnchor;
	}
}
