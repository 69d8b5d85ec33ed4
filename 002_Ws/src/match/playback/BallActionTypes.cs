/*
 * Declares the ball vocabulary used in playback: action kinds, movement types, trajectories and AI
 * play variants, plus two callbacks that return a bool and take argument structs.
 */
using System;
using UnityEngine;
using ball_physics = match.ball_physics;

namespace match.playback
{
    /// <summary>
    /// ボールに対するアクションの種類.
    /// </summary>
    internal enum BallActionType
    {
        /// <summary>
        /// None is zero, so an unset BallActionType field reads as no action.
        /// </summary>
        None,
        Pass,
        Kick,
        Shoot,
        Anonymous,
        Throw,
        PuntKick,
        CatchForward,
        CatchSide,
        Punching,
    }

    /// <summary>
    /// ボールの動きのタイプ.
    /// </summary>
    internal enum BallMoveType
    {
        Kick,
        Dribble,
        Throw,
    }

    /// <summary>
    /// ボールの弾道.
    /// </summary>
    internal enum BallOrbit
    {
        Grounder,
        Fly,
        Drive,
        NoRotate,
        Hook,
        Slice,
        Trick,
    }

    /// <summary>
    /// AIが送るボールの動きの種類.
    /// </summary>
    internal enum BallPlayType
    {
        /// <summary>
        /// None is zero here as well, which makes it the default for an unset play type.
        /// </summary>
        None,
        Volley,
        Heading,
        JumpingHead,
        Overhead,
        Loop,
        Sliding,
    }

    /// <summary>
    /// ボールの行き着く場所.
    /// </summary>
    internal delegate bool BallAfterUpdateHandler(BallAfterUpdateHandlerArgs args);

    /// <summary>
    /// ボールを始めて動かす時に通ります.
    /// </summary>
    internal delegate bool StartMoveBallHandler(StartMoveBallHandlerArgs args);

    [System.Serializable]
    internal struct StartMoveBallHandlerArgs
    {
        /// <summary>
        /// The solver handed to StartMoveBallHandler callbacks; the struct carries nothing else.
        /// </summary>
        public ball_physics.ParabolaSolver Solver;
    }
}
