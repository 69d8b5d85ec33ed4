/*
 * Simulates and places the match ball during playback: a ParabolaSolver holds its position,
 * velocity and spin, and the root Transform is what is shown. Each CreateUpdateTask variant
 * returns a coroutine from updateTask. That coroutine advances the solver from the stored current
 * time to a target time, damps it while the goal net moves, plays bounce sounds, follows any
 * anchor and runs the given handler. On commit it also writes a clamped position to the transform.
 * The stored time only moves forward, so tasks are meant to run in increasing time order; a task
 * whose time is not ahead only runs its handler.
 */
using UnityEngine;
using System.Diagnostics;

namespace match.playback {

[System.Serializable]
class Ball : BaseClass {
    /// <summary>
    /// Playback time the solver was last advanced to. updateTask measures each step from here and
    /// moves it forward only for a positive step; the CurrentTime setter can also overwrite it
    /// directly.
    /// </summary>
    private float                          m_currentTime;
    /// <summary>
    /// The single physics state that every task reads and changes; GetFuturePos copies from it but
    /// never advances it.
    /// </summary>
    private match.ball_physics.ParabolaSolver m_solver;

    /// <summary>
    /// When true, a committing update with no anchor takes its position and velocity from the two
    /// target fields below instead of from the solver's own result.
    /// </summary>
    private bool                           m_aiTargetEnable;
    private bool                           m_aiTargetHeightEnable;
    private Vector3                        m_aiTargetPos;
    private Vector3                        m_aiTargetVelocity;

    private IBallAnchor                    m_anchor;
    /// <summary>
    /// Ball rotation relative to the anchor, captured when the anchor is set; commits rebuild the
    /// ball rotation as anchor.Rot times this value.
    /// </summary>
    private Quaternion                     m_attachedBaseRot;

    private Transform                      m_rootTransform;

    /// <summary>
    /// Maximum number of times a handler or anchor Seek is tried in one step. Each false result
    /// yields one frame before the next try, and after ten failures the step moves on without it.
    /// </summary>
    private const int   RetryTimes             = 10;
    /// <summary>
    /// Applied to horizontal velocity, and to upward vertical velocity, on every update while the
    /// goal net is not stable.
    /// </summary>
    private const float GoalNetReduceRate      = 0.5f;
    /// <summary>
    /// Bounce sounds: a speed above 10 plays the large sound, below 2 the small one, and anything
    /// from 2 to 10 plays nothing.
    /// </summary>
    private const float BoundSeLSpeedThreshold = 10.0f;
    private const float BoundSeSSpeedThreshold = 2.0f;

    /// <summary>
    /// Starts true so the first update that finds the net unstable counts as a new hit.
    /// </summary>
    private bool                           m_prevGoalNetStable = true;
    /// <summary>
    /// GetFuturePos builds its own solver with the same mass and radius, so its prediction follows
    /// the same physics as this one.
    /// </summary>
    private Ball(Transform rootTransform) {
        m_rootTransform = rootTransform;

        match.ball_physics.World            world  = new match.ball_physics.World();
        match.ball_physics.RigidBody        body   = new match.ball_physics.RigidBody();
        match.ball_physics.SphereCollision  circle = new match.ball_physics.SphereCollision();

        body.Mass    = 0.43f;
        circle.Radius = 0.11f;
        m_solver     = new match.ball_physics.ParabolaSolver(world, body, circle);


    }

    
    

    /*=====| public method |====================================================*/
    public bool NonSpinningBall { get; set; }
    public bool CorrectPitch { get; set; }
    public static Ball Create(Transform rootTransform) {
        Ball o = new Ball(rootTransform);
        return o;
    }
    public model3d.GoalNetComponent GoalNet { get; set; }
    public string                   GoalNetHitSE { get; set; }
    public bool                     EnableGoalNetHitSE { get; set; }
    public IBallAnchor Anchor {
        set {
            m_anchor = value;
            if (value != null) {
                // Stores the rotation offset so that Anchor.Rot * m_attachedBaseRot equals the
                // solver rotation at the moment of attaching; setting null only detaches and keeps
                // the old offset.
                m_attachedBaseRot = Quaternion.Inverse(value.Rot) * m_solver.Rot;
            }
        }
    }
    public bool IsAnchored {
        get { return m_anchor != null; }
    }
    public float CurrentTime {
        get { return m_currentTime; }
        set { m_currentTime = value; }
    }
    public Vector3 CurrentPos {
        get { return m_rootTransform.position; }
    }
    /// <summary>
    /// Predicts without changing the ball: it builds a fresh solver that copies only position and
    /// velocity, with identity rotation and no spin. It then advances that solver by time minus
    /// CurrentTime.
    /// </summary>
    public Vector3 GetFuturePos(float time) {
        match.ball_physics.World            world  = new match.ball_physics.World();
        match.ball_physics.RigidBody        body   = new match.ball_physics.RigidBody();
        match.ball_physics.SphereCollision  circle = new match.ball_physics.SphereCollision();
        body.Mass    = 0.43f;
        circle.Radius = 0.11f;

        var solver = new match.ball_physics.ParabolaSolver(world, body, circle);
        solver.SetTransform(m_solver.Pos, Quaternion.identity);
        solver.SetVelocity(m_solver.Velocity);
        solver.UpdateDelta(time - CurrentTime);
        return solver.Pos;
    }
    /// <summary>
    /// Enabling or disabling the AI target also switches height following back on, so the full
    /// target position is used on commit.
    /// </summary>
    public void SetAITargetEnable(bool enable) {
        m_aiTargetEnable       = enable;
        m_aiTargetHeightEnable = true;
    }
    public void DisableAITargetHeight() {
    }
    public void SetAITarget(Vector3 pos, Vector3 velocity) {
        m_aiTargetPos      = pos;
        m_aiTargetVelocity = velocity;
    }
    /// <summary>
    /// The handler returns true, so the teleport runs exactly once. It sets the solver and the
    /// transform together, stops all motion and spin, and turns AI targeting off.
    /// </summary>
    public System.Collections.Generic.IEnumerator<object> CreateSetPositionTask(float time, Vector3 pos, Quaternion rot) {
        return CreateUpdateTask(time, (StartMoveBallHandlerArgs args) => {
            // 0.11 is the collision radius set in the constructor, so a lower position is raised
            // until the ball rests on the ground.
            if (pos.y < 0.11f) { pos.y = 0.11f; }    // force drop
            var solver = args.Solver;
            solver.SetTransform(pos, rot);
            solver.SetVelocity(Vector3.zero);
            solver.SetAngulerVelocity(Vector3.right, 0.0f);

            m_rootTransform.position = pos;
            m_rootTransform.rotation = rot;
            SetAITargetEnable(false);

            NonSpinningBall = false;
            return true;
        });
    }
    /// <summary>
    /// Zeroes velocity and spin once, leaving position and rotation where the solver has them.
    /// </summary>
    public System.Collections.Generic.IEnumerator<object> CreateStopTask(float time) {
        return CreateUpdateTask(time, (StartMoveBallHandlerArgs args) => {
            var solver = args.Solver;
            solver.SetVelocity(Vector3.zero);
            solver.SetAngulerVelocity(Vector3.right, 0.0f);
            NonSpinningBall = false;
            return true;
        });
    }
    public System.Collections.Generic.IEnumerator<object> CreateUpdateTask(float time, bool commit=false) {
        return updateTask(time, commit, null, null);
    }
    public System.Collections.Generic.IEnumerator<object> CreateUpdateTask(float time, BallAfterUpdateHandler func) {
        return updateTask(time, false, func, null);
    }
    public System.Collections.Generic.IEnumerator<object> CreateUpdateTask(float time, StartMoveBallHandler func) {
        return updateTask(time, false, null, func);
    }
    /// <summary>
    /// Because this is an iterator, nothing here runs until the first MoveNext, so m_currentTime is
    /// read at that moment and not when the task is created.
    /// </summary>
    private System.Collections.Generic.IEnumerator<object> updateTask(float  time, bool commit, BallAfterUpdateHandler  updateHandler, StartMoveBallHandler startMoveHandler) {
        float currentTime = m_currentTime;
        float deltaTime   = time-currentTime;

        // Time did not advance: the solver and goal net are untouched and only the handlers run,
        // with a zero or negative DeltaTime.
        if (deltaTime <= 0.0f) {
            if (startMoveHandler != null) {
                var updateArgs = new StartMoveBallHandlerArgs() {
                    Solver = m_solver,
                };
                for (int i=0; i<RetryTimes; ++i) {
                    if (startMoveHandler.Invoke(updateArgs)) { break; }
                    yield return 0;
                }
            }
            if (updateHandler != null) {
                for (int i=0; i<RetryTimes; ++i) {
                    var updateArgs = new BallAfterUpdateHandlerArgs() {
                        Solver = m_solver,
                        CurrentTime = currentTime,
                        DeltaTime = deltaTime,
                        CurrentPos = m_rootTransform.position,
                        CurrentRot = m_rootTransform.rotation,
                        BaseAnchor = m_anchor,
                    };
                    if (updateHandler.Invoke(updateArgs)) { break; }
                    yield return 0;
                }
            }
            yield break;
        }
        // Advanced before any yield, so a task started while this one still waits on retries
        // measures its step from the new time.
        m_currentTime = time;
        
        // update goal net
        if (GoalNet == null) {
            m_prevGoalNetStable = true;
        } else {
            if (commit) {
                GoalNet.ForcedUpdate();
                GoalNet.DisableNextUpdate();
            }
            if (GoalNet.IsStable) {
                m_prevGoalNetStable = true;
            } else { 
                // The hit sound plays only on the transition from stable to unstable, not on every
                // frame the net keeps moving.
                if (m_prevGoalNetStable == true) {
                    if (EnableGoalNetHitSE == true) {
                        match.sound.MatchSoundMan.PlaySE(GoalNetHitSE, false);
                    }
                    m_prevGoalNetStable = false;
                }
                
                // Example: velocity (4, -2, 6) becomes (2, -2, 3), and (4, 3, 6) becomes (2, 1.5,
                // 3); downward speed is never reduced.
                Vector3 v = m_solver.Velocity;
                v.x *= GoalNetReduceRate;
                v.z *= GoalNetReduceRate;
                if (v.y > 0) {
                    v.y *= GoalNetReduceRate;
                }
                m_solver.SetVelocity(v);
            }

        }
        var solver = m_solver;
        var anchor = m_anchor;
        solver.UpdateDelta(deltaTime);
        
        // Bounce sounds and the spin reset apply only to a free ball; an anchored ball's bounces
        // are silent.
        if (m_anchor == null && solver.Bounded == true) {
            // bound
            if (       solver.BoundedSpeedMagnitude >  BoundSeLSpeedThreshold) {
                match.sound.MatchSoundMan.PlaySE("se_m_ball_bound_l", false);
            } else if (solver.BoundedSpeedMagnitude <  BoundSeSSpeedThreshold) {
                match.sound.MatchSoundMan.PlaySE("se_m_ball_bound_s", false);
            }
            NonSpinningBall = false;
        }

        if (anchor == null) {
            if (startMoveHandler != null) {
                // シュート権はないけど、ソルバーに値をセットしてあげないとBallMovisがDuringAllMotionになってしまうのでその対策
                solver.SetTransform(solver.Pos, solver.Rot);
            }
        } else {
            // An anchor whose Seek returns false gets further tries on later frames before its
            // position is read at commit.
            for (int i=0; i<RetryTimes; ++i) {
                if (anchor.Seek(time)) { break; }
                yield return 0;
            }
        }
        
        if (startMoveHandler != null) {
            var updateArgs = new StartMoveBallHandlerArgs() {
                Solver = solver,
            };
            for (int i=0; i<RetryTimes; ++i) {
                if (startMoveHandler.Invoke(updateArgs)) { break; }
                yield return 0;
            }
        }

        // Only commit writes the transform; without it the solver advances but the shown ball
        // stays put.
        if (commit) {
            Vector3 pos;
            if (anchor != null) {
                pos = anchor.Pos;
                var rot = anchor.Rot * m_attachedBaseRot;

                solver.SetTransform(pos, rot);
                solver.SetVelocity(Vector3.zero);
            } else {
                pos = solver.Pos;
                // With no AI target the solver's own position is only clamped to the field, and
                // the solver is left unchanged.
                if (m_aiTargetEnable == false) {
                    pos = correctField(pos);
                } else {
                    if (m_aiTargetHeightEnable == true) {
                        pos = m_aiTargetPos;
                        if (pos.y < 0.11f) { pos.y = 0.11f; } // force drop
                    } else {
                        pos.x = m_aiTargetPos.x;
                        pos.z = m_aiTargetPos.z;
                        m_aiTargetVelocity.y = solver.Velocity.y;
                    }
                    pos = correctField(pos);
                    solver.SetTransform(pos, solver.Rot);
                    solver.SetVelocity(m_aiTargetVelocity);
                }
            }
            var rootTransform = m_rootTransform;
            if (GoalNet != null) {
                // The transform still holds the previous committed position here, which
                // correctGoalNetHit uses to decide which face of the net to push the ball back
                // through.
                pos = correctGoalNetHit(pos, rootTransform.position, GoalNet.InToOut);
            }
            rootTransform.position = pos;
            rootTransform.localRotation = solver.Rot;
        }
        if (updateHandler != null) {
            var updateArgs = new BallAfterUpdateHandlerArgs() {
                Solver = m_solver,
                CurrentTime = currentTime,
                DeltaTime = deltaTime,
                CurrentPos = m_rootTransform.position,
                CurrentRot = m_rootTransform.rotation,
                BaseAnchor = m_anchor,
            };
            for (int i=0; i<RetryTimes; ++i) {
                if (updateHandler.Invoke(updateArgs)) { break; }
                yield return 0;
            }
        }
    }
    /// <summary>
    /// Clamps x and z to a box around the origin and keeps y at or above 0. Example: (80, -1, 20)
    /// becomes (70, 0, 20), or (52.52, 0, 20) with CorrectPitch.
    /// </summary>
    private Vector3 correctField(Vector3 pos) {
        if (CorrectPitch == false) {
            pos = Vector3.Min(pos, new Vector3(+70.00f, float.MaxValue, +50.00f));
            pos = Vector3.Max(pos, new Vector3(-70.00f         , +0.00f, -50.00f));
        } else {
            pos = Vector3.Min(pos, new Vector3(+52.52f, float.MaxValue, +33.94f));
            pos = Vector3.Max(pos, new Vector3(-52.52f         , +0.00f, -33.94f));
        }
        return pos;
    }
    /// <summary>
    /// Works on |x|, so both ends of the field use the same limits.
    /// </summary>
    private static Vector3 correctGoalNetHit(Vector3 pos, Vector3 prevPos, bool inToOut) {
        // correct goalnet shift
        var wide   = Mathf.Abs(pos.x);
        // Going out: beyond 55.13 only x is clamped; between 52.74 and 55.13, y is capped at 2.93
        // and z is held within ±4.17.
        if (inToOut == true) {
            if (55.13f < wide) { 
                pos.x = 55.13f*Mathf.Sign(pos.x);
            } else if (52.74f < wide) {
                if (pos.y >  2.93f) { pos.y =  2.93f; }
                if (pos.z < -4.17f) { pos.z = -4.17f; } 
                if (pos.z >  4.17f) { pos.z =  4.17f; }
            }
        } else {
            // Coming in: a ball inside the box is pushed out through one face, chosen from where
            // it was before. Example: pos (53, 1, 1) with prevPos (52, 3, 0) gets y = 2.23; with
            // prevPos (52, 1, 0) it gets z = 3.47.
            if (52.52f < wide && wide < 54.13f &&
                pos.y >  0f && pos.y <  2.23f &&
                pos.z > -3.47f && pos.z <  3.47f
            ) {
                // !!!! reference height/length of southgate goal
                if (prevPos.y >= 2.23f) { pos.y   =  2.23f; }
                else if (prevPos.z <= -3.47f) { pos.z   = -3.47f; }
                else { pos.z   =  3.47f; }
            }
        }
        return pos;
    }

    /// <summary>
    /// Calls to these Conditional methods are left out of the build unless the named symbol is
    /// defined.
    /// </summary>
    [Conditional("MATCH_ENABLE_LOG")]
    private static void LOG(string fmt, params object[] args) {
    }
    [Conditional("MATCH_ENABLE_LOG")]
    private static void LOG_REQ(string method, params object[] args) {
    }
    [Conditional("MATCH_ENABLE_LOG")]
    private static void LOG_ACTION(string method, params object[] args) {
    }
	[Conditional("MATCH_ENABLE_LOG")]
	private static void LOG_UPDATE(string fmt, params object[] args) {
	}
    [Conditional("MATCH_ENABLE_LOG")]
    private void ACTION(string method, params object[] args) {
    }
    [Conditional("MATCH_ENABLE_LOG")]
    private void INFO(string method, params object[] args) {
    }
    [Conditional("MATCH_ENABLE_DEBUG")]
    private void debugMarker(Vector3 pos, float time) {}
    [Conditional("MATCH_ENABLE_DEBUG")]
    public void debugSetInfo(float time, string info) {}
    [Conditional("MATCH_ENABLE_DEBUG")]
    public void debugSetAction(float time, string action) {}
}

} // namespace playback
