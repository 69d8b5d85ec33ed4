/*
 * Plays back a match that a separate AI has already simulated. Each public recorder method takes a
 * playback time and queues a closure on a shared TaskScheduler, so its events, stats changes, demo
 * stages and replay events happen only when playback reaches that time. UpdateDelta advances
 * CurrentTime each frame. It scales the frame time by Speed or SkipSpeed, holds it so it never
 * passes the latest time the AI message queue reports, and shortens a step to the first pending
 * update fence. Each step queues update tasks for active players and the ball, runs everything due
 * on the scheduler, then updates look-at, camera and stadium animation, and writes replay frames
 * at a bounded rate. Players, ball, camera, stadium and HUD are supplied after construction
 * through the Create methods. InitAsync loads behavior selector assets, and Dispose releases
 * everything and shuts down the managers the constructor initialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using static CSDEF;
using model3d;
using UnityEngine;
using waitable_task;
using match.camera;
using match.defines;
using match.panel;
using match.playback.aiparser;
using match.playback.behavior;
using match.render;
using match.replay;
using match.render;
using match.skill;
using match.sound;
using match.stats;
using texanim3d;
using MatchTime = match.MatchTime;
using EventType = match.replay.EventType;
using SETPLAY = CSDEF.MATCH.SETPLAY;
using EP_KIND = CSDEF.MATCH.EP_KIND;
using GOALDEMO_CONDITION = CSDEF.MATCH3D.GOALDEMO_CONDITION;
using INJURY = CSDEF.PLAYER.INJURY;
using WARNING = CSDEF.PLAYER.WARNING;

namespace match.playback
{
    /// <summary>
    /// Recorder methods share one pattern: capture their arguments in a closure owned by this
    /// manager and let m_scheduler run it at the given time. The ones that also add their time to
    /// m_updateFence make UpdateDelta end a step at that time, so a caller polling PopDemoStage or
    /// IsFinished sees the result before playback moves further.
    /// </summary>
    [Serializable]
    internal class MatchPlaybackManager : BaseClass
    {
        /// <summary>
        /// Tag that the constructor assigns to everything under BehaviorBaseDir through
        /// ResidentResourceMan.
        /// </summary>
        public const string TAG_BEHAVIOR = "playback/behavior";

        /// <summary>
        /// Only classes in this namespace are considered by initAsync when it looks for behavior
        /// parameter types.
        /// </summary>
        private const string BehaviorNameSpace = "match.playback.behavior";
        /// <summary>
        /// Prefix for selector asset paths; initAsync appends the category name and ".asset".
        /// </summary>
        private const string BehaviorBaseDir = "Assets/BundleData/Match/3D/player/behavior/";

        /// <summary>
        /// A normal step writes a replay frame only when it lands more than this long after the
        /// last recorded frame, so very short frames don't each add one.
        /// </summary>
        private const float MinReplayRecordDeltaTime = 0.03f;
        /// <summary>
        /// While replay recording is on, UpdateDelta splits any longer span into steps of this
        /// length, each of which records a frame.
        /// </summary>
        private const float MaxReplayRecordDeltaTime = 1f / 20f;

        /// <summary>
        /// Forced onto MatchRenderMan.RenderDeltaTime by correctDeltaTime whenever skipping is
        /// active outside a sync jump.
        /// </summary>
        private const float SkipRenderDeltaTime = 0.2f;

        /// <summary>
        /// Applied to every PlayerModel when a player is created and again when
        /// RestoreGameObjectVisibility runs.
        /// </summary>
        private const int DefaultPlayerLOD = 1;

        private Context m_context;
        /// <summary>
        /// Keeper whose keeper flag SetPKMatchKicker cleared so they could take a shootout kick;
        /// InvalidID when none. The next SetPKMatchKicker call restores the flag before handling
        /// the new kicker.
        /// </summary>
        private PlayerID m_keeperPenaltyShootoutKidker;
        
        /// <summary>
        /// Number of startSyncMatch tasks still running. Each of them is also in m_tasks, which
        /// lets startSyncMatch detect the moment only sync tasks remain.
        /// </summary>
        private int m_taskSync;
        /// <summary>
        /// Outstanding asynchronous setup work: incoming player models, card textures and sync
        /// waits. IsDelaySetupFinished prunes completed entries.
        /// </summary>
        private List<Task> m_tasks = new List<Task>();
        /// <summary>
        /// Times at which a playback step should end. checkFence reads and removes them from the
        /// front in insertion order.
        /// </summary>
        private List<float> m_updateFence;

        /// <summary>
        /// Setplay actually applied by setupSetplay, after a mid-match KICKOFF has been turned into
        /// INPLAY.
        /// </summary>
        private SETPLAY m_setplayType;
        /// <summary>
        /// FIFO of demo stages added by scheduled closures and drained by PopDemoStage.
        /// </summary>
        private List<DemoStage> m_demoStages = new List<DemoStage>();
        private bool m_skip;

        private TaskScheduler m_scheduler;
        /// <summary>
        /// True only while the sync closure in waitSyncMatch runs.
        /// </summary>
        private bool m_syncing;
        /// <summary>
        /// Target of a pending time jump set through skip(). updateSkip applies it after a step
        /// when it lies beyond CurrentTime, then sets it to -1 so it fires once.
        /// </summary>
        private float m_nextTime;
        /// <summary>
        /// Speed that correctDeltaTime applied last, kept so decorrectRemainDeltaTime can turn
        /// leftover scaled time back into unscaled frame time.
        /// </summary>
        private float m_lastCorrectSpeed;

        private AIMessageQueue m_aiMessageQueue;
        /// <summary>
        /// One args object reused for every queue invocation; receiveAIMessages sets its Man to
        /// this manager each time.
        /// </summary>
        private AIMessageArgs m_aiMessageArgs;

        #region コンテキスト
        /// <summary>
        /// Per-slot player state. It is a struct stored by value in m_players, so changes are
        /// written through m_players[i, j]; editing a local copy would be lost.
        /// </summary>
        private struct PlayerContext
        {
            public Player Player;
            public PlayerController Ctrl;
            public GameObject Obj;
            public PlayerLookAtControl LookAtCtrl;
            public Transform LookAt;
            /// <summary>
            /// Whether update() drives this slot each step. CreatePlayer sets it for numbers below
            /// 11, and substitutes get it from ChangedPlayerActivation.
            /// </summary>
            public bool IsActive;
            /// <summary>
            /// Handshake between ChangePlayer and ChangedPlayerActivation. Whichever runs first
            /// leaves it true without showing the player. When ChangedPlayerActivation later finds
            /// it true, it activates the object and sets IsActive.
            /// </summary>
            public bool IsDelayedActivation;
            /// <summary>
            /// Line written by RecordOffsideLine. It is in coordinates multiplied by the opposite
            /// side's OffenseDir().x, and JudgeOffside compares against it in that same form.
            /// </summary>
            public float OffsideLine;
        }

        /// <summary>
        /// Indexed [side, number] with 2 sides of 18 slots; empty slots keep null Player and Ctrl.
        /// </summary>
        private PlayerContext[,] m_players;

        [Serializable]
        private struct CameraContext
        {
            public MatchCameraMan Camera;
            public CameraController Ctrl;
            public MatchCameraManConfig CameraConfig;
            public MatchCameraConfig[] CtrlConfig;
            /// <summary>
            /// Index into CameraConfig.Cameras, advanced with wrap-around by onSwitchCamera and
            /// written into each replay frame.
            /// </summary>
            public int CameraNo;
        }
        private CameraContext m_camera;

        private struct BallContext
        {
            public Ball Ball;
            public BallController Ctrl;
            public GameObject Obj;
        }
        private BallContext m_ball;

        private struct StadiumContext
        {
            public GameObject Obj;
        }
        private StadiumContext m_stadium;

        private ReplayData m_replayData;
        /// <summary>
        /// Time of the last replay frame. Both kinds of step in UpdateDelta update it to keep
        /// frames at least MinReplayRecordDeltaTime apart.
        /// </summary>
        private float m_lastReplayRecordTime;
        /// <summary>
        /// StartScene turns this on and a sync jump turns it off, so time jumped over by
        /// WaitSyncMatch leaves no replay frames until the next scene starts.
        /// </summary>
        private bool m_enableReplayRecording;

        /// <summary>
        /// One behavior parameters class found by reflection. Category is the name without the
        /// "Parameters" suffix, and Task is its pending asset load; Dispose releases that task.
        /// </summary>
        private class SelectorInfo : IDisposable
        {
            public string Category;
            public Type Type;
            public Task<UnityEngine.Object> Task;

            public void Dispose()
            {
                Util.Dispose(ref Task);
            }
        }
        #endregion

        /// <summary>
        /// Stadium texture animations; CreateStadium sets their own speed to 0, and
        /// UpdateDeltaTexAnim drives them through Time.
        /// </summary>
        private List<TexAnim3DComponent> m_texAnims;
        /// <summary>
        /// Accumulated stadium animation time, advanced with playback steps and stored in every
        /// replay frame.
        /// </summary>
        public float TexAnimTime { get; set; }
        /// <summary>
        /// Stadium animators, frozen at creation and given a speed each step by UpdateDeltaTexAnim.
        /// </summary>
        private List<Animator> m_animators;

        /// <summary>
        /// Multiplier on frame time; correctDeltaTime returns 0 for values of 0 or less, which
        /// pauses playback.
        /// </summary>
        public float Speed { get; set; }
        /// <summary>
        /// Multiplier used instead of Speed while Skip is on, unless Speed is 0 or less.
        /// </summary>
        public float SkipSpeed { get; set; }
        /// <summary>
        /// Set by SetFinished, by PlaybackFailed, and by popping a Timeup1stHalf demo stage.
        /// </summary>
        public bool IsFinished { get; set; }
        public bool IsMatchFinished { get; set; }
        public bool IsFailed { get; private set; }

        /// <summary>
        /// Playback time reached so far. update() advances it, and updateSkip moves it to a jump
        /// target.
        /// </summary>
        public float CurrentTime { get; private set; }
        /// <summary>
        /// Latest time the AI message queue reported; receiveAIMessages keeps playback from moving
        /// past it.
        /// </summary>
        private float CurrentAITime { get; set; }
        public MatchHalf MatchHalf { get; private set; }
        /// <summary>
        /// Clock within the current half: TickTack adds to it and SetMatchHalf resets it to 0.
        /// </summary>
        public int MatchTime { get; private set; }
        public bool InPlay { get; private set; }

        #region デモ撮影用のオプション
        /// <summary>
        /// Turning Skip on makes correctDeltaTime use SkipSpeed, resets the camera every frame
        /// instead of animating it, and turns DoubleSpeedPlayback off.
        /// </summary>
        public bool Skip
        {
            get { return m_skip; }
            set
            {
                // Events fire only on an actual change, so setting the same value again notifies
                // nobody.
                if (m_skip == value)
                {
                    return;
                }

                m_skip = value;
                MatchEventMan man = MatchEventMan.GetInstance();
                man.InvokeSkipStateChanged(value);
                // Excitement point and match-up effects are turned off while skipping and back on
                // when skipping ends.
                man.InvokeExcitementPointEffectEnableChanged(!value);
                man.InvokeMatchUpEffectEnableChanged(!value);
            }
        }
        #endregion

        public ReplayData ReplayData { get { return m_replayData; } }

        /// <summary>
        /// Read from config each time it is accessed, defaulting to true.
        /// </summary>
        public static bool SkipDemo
        {
            get { return MatchCommon.Common.Config.GetBool(true, "match/playback/EnableDemoSkip"); }
        }

        public static bool WatchMode
        {
            get { return MatchCommon.Common.Config.GetBool(true, "match/playback/WatchMode"); }
        }

        /// <summary>
        /// Returns 1 when the common data or its config isn't available yet; otherwise it reads the
        /// same key as DefaultPlaybackSpeedMin, with a default of 1.
        /// </summary>
        public static float DefaultPlaybackSpeed
        {
            get
            {
				if (MatchCommon.Common == null) {
					return 1.0f;
				}
				if(MatchCommon.Common.Config == null){
					return 1.0f;
				}
                return MatchCommon.Common.Config.GetFloat(1.0f, "match/playback/PlaybackSpeedMin");
            }
        }

        public static float DefaultPlaybackSpeedMin
		{
			get
			{
				if (MatchCommon.Common == null) {
					return 1.0f;
				}
				if(MatchCommon.Common.Config == null){
					return 1.0f;
				}
                return MatchCommon.Common.Config.GetFloat(1.0f, "match/playback/PlaybackSpeedMin");
            }
        }

		public static float DefaultPlaybackSpeedMax
        {
            get { return MatchCommon.Common.Config.GetFloat(1.0f, "match/playback/PlaybackSpeed"); }
        }

        public static float SkippedMatchLength
        {
            get { return MatchCommon.Common.Config.GetFloat(10.0f, "match/playback/SkippedMatchLength"); }
        }

        public static int SyncMode
        {
            get { return MatchCommon.Common.Config.GetInt(0, "match/playback/SyncMode"); }
        }

        /// <summary>
        /// Always false while skipping; otherwise it reports the MatchOption setting.
        /// </summary>
        public bool DoubleSpeedPlayback
        {
            get
            {
                if (Skip)
                {
                    return false;
                }

                return MatchOption.DoubleSpeedPlayback;
            }
        }
        
        /// <summary>
        /// Private; instances come from Create. It initializes TaskMan and MountMan, which Dispose
        /// quits. It sizes m_players to 2 sides by 18 slots and subscribes onSwitchCamera, which
        /// Dispose unsubscribes before MatchEventMan.Quit.
        /// </summary>
        private MatchPlaybackManager(AIMessageQueue aiMessageQueue)
        {
            TaskMan.Init();
            mount_man.MountMan.Init();

            Speed = 1.0f;
            SkipSpeed = 1.0f;

            m_scheduler = TaskScheduler.Create();
            m_updateFence = new List<float>();
            m_aiMessageQueue = aiMessageQueue;
            m_aiMessageArgs = new AIMessageArgs();
            m_players = new PlayerContext[2, 18];
            m_huds = new List<IPanel>();
            m_visibleCtrlLayers = new List<PanelLayer>();

            MatchEventMan.Init();
            MatchEventMan man = MatchEventMan.GetInstance();
            man.OnSwitchCamera += onSwitchCamera;

            resident_man.ResidentResourceMan.SetTag(
                BehaviorBaseDir,
                TAG_BEHAVIOR);
        }

        /// <summary>
        /// Calls to this and the other [Conditional] debug and log hooks in the class are removed
        /// at compile time unless the named symbol is defined; their bodies are empty in any case.
        /// </summary>
        [Conditional("MATCH_ENABLE_DEBUG")]
        public void DebugSetBallTarget(float time, float kickToTime, Vector3 pos)
        {
        }

        [Conditional("MATCH_ENABLE_DEBUG")]
        public void DebugBallTrapped(float time, PlayerID playerId)
        {
        }

        #region 再生操作
        /// <summary>
        /// The override camera helpers below forward to the camera controller; EndSkill uses two of
        /// them to drop skill camera overrides.
        /// </summary>
        private void disableOverrideCamera()
        {
            m_camera.Ctrl.DisableOverrideCamera();
        }

        private void setOverrideCameraLookAtTarget(Transform target)
        {
            m_camera.Ctrl.SetOverrideCameraLookAtTarget(target);
        }

        private void disableOverrideCameraLookAtTarget()
        {
            m_camera.Ctrl.DisableOverrideCameraLookAtTarget();
        }

        /// <summary>
        /// Replaces the camera in slot 0 of the camera manager with the given id.
        /// </summary>
        public void ReplaceCamera(MatchCameraID cameraId)
        {
            m_camera.Camera.ReplaceCamera(0, cameraId);
        }

        /// <summary>
        /// Looks objects up by name through Stats. Each player's visibility follows its slot's
        /// IsActive, so kicked-out players and substitutes not yet activated stay hidden, and every
        /// found model's LOD goes back to DefaultPlayerLOD.
        /// </summary>
        public void RestoreGameObjectVisibility()
        {
            if (m_stadium.Obj != null)
            {
                m_stadium.Obj.SetActive(true);
            }

            if (m_ball.Obj != null)
            {
                m_ball.Obj.SetActive(true);
            }

            for (int i = 0; i < 2; ++i)
            {
                for (int j = 0; j < 18; ++j)
                {
                    PlayerContext player = m_players[i, j];
                    Transform obj = MatchCommon.Common.Stats.FindNamedObject(Util.PlayerName(new PlayerID((Side)i, j)));
                    if (obj != null)
                    {
                        obj.gameObject.SetActive(player.IsActive);
                        PlayerModel model = obj.gameObject.GetComponentInChildren<PlayerModel>();
                        if (model != null)
                        {
                            model.LOD = DefaultPlayerLOD;
                        }
                    }
                }
            }

            // Only referee index 0 is looked up, and it is hidden, not shown.
            for (int i = 0; i < 1; ++ i)
            {
                Transform obj = MatchCommon.Common.Stats.FindNamedObject(Util.RefereeName(i));
                if (obj != null)
                {
                    obj.gameObject.SetActive(false);
                }
            }
        }

        public void AddExcitementPoint(float time, PlayerID playerId, int point, int includedAdditionalPercent, EP_KIND kind)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan.GetInstance().InvokeExcitementPointGet(playerId, point, includedAdditionalPercent, kind);
            });
        }

        /// <summary>
        /// isWinner is from playerId's point of view. When it is false the pair is swapped before
        /// InvokeMatchUpFinished, so the player for whom the result holds always comes first; (A,
        /// B, false) invokes (B, A).
        /// </summary>
        public void SetMatchUpResult(float time, PlayerID playerId, PlayerID targetPlayerId, bool isWinner)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                if (!isWinner)
                {
                    var temp = playerId;
                    playerId = targetPlayerId;
                    targetPlayerId = temp;
                }
                MatchEventMan.GetInstance().InvokeMatchUpFinished(playerId, targetPlayerId);
            });
        }

        public void SetMatchUpBallPlayer(float time, PlayerID playerId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan.GetInstance().InvokeMatchUpEnterBall(playerId.Side);
            });
        }

        public void EnterMatchUp(float time, PlayerID playerId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan.GetInstance().InvokeMatchUpEnterPlayer(playerId);
            });
        }

        public void LeaveMatchUp(float time, PlayerID playerId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan.GetInstance().InvokeMatchUpLeavePlayer(playerId);
                MatchEventMan.GetInstance().InvokeMatchUpLeaveBall();
            });
        }

        public void ResetMatchUp(float time)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan.GetInstance().InvokeMatchUpReset();
            });
        }

        /// <summary>
        /// The keeper is resolved when the task runs, from the side opposite the kicker, so it
        /// reflects any keeper change made before then.
        /// </summary>
        public void StartPKMatchUp(float time, PlayerID kicker)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                PlayerID keeper = getKeeper(kicker.Side.Reverse());
                var man = MatchEventMan.GetInstance();
                man.InvokeMatchUpEnterPlayer(kicker);
                man.InvokeMatchUpEnterPlayer(keeper);
            });
        }

        /// <summary>
        /// Same swap rule as SetMatchUpResult: when the kicker lost, the keeper is passed first.
        /// </summary>
        public void SetPKMatchUpResult(float time, PlayerID kicker, bool isWinner)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                var keeper = getKeeper(kicker.Side.Reverse());
                if (!isWinner)
                {
                    var temp = kicker;
                    kicker = keeper;
                    keeper = temp;
                }
                MatchEventMan.GetInstance().InvokeMatchUpFinished(kicker, keeper);
            });
        }

        /// <summary>
        /// Adds a fence at the skill time so the step ends there and the queued Skill demo stage
        /// can be acted on before playback continues.
        /// </summary>
        public void StartSkill(float time, PlayerID playerId, SkillID skillId,
            List<SenseID> effectiveSenses)
        {
            m_updateFence.Add(time);
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan.GetInstance().InvokeSkillInvoked(playerId, skillId, effectiveSenses);
                if (m_replayData != null)
                {
                    m_replayData.SetEvent(time, EventType.SkillStart, playerId, skillId.ID);
                }
                m_demoStages.Add(DemoStage.Skill);
            });
        }

        /// <summary>
        /// Drops both camera overrides before announcing the skill end, so the camera returns to
        /// normal control even if it was overridden for the skill.
        /// </summary>
        public void EndSkill(float time, PlayerID playerId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                disableOverrideCamera();
                disableOverrideCameraLookAtTarget();

                MatchEventMan.GetInstance().InvokeSkillFinished(playerId);
                if (m_replayData != null)
                {
                    m_replayData.SetEvent(time, EventType.SkillEnd, playerId);
                }
            });
        }

        public void ChallengeCompleted(float time, PlayerID playerId, Side side, int challengeId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan.GetInstance().InvokeChallengeCompleted(playerId, side, challengeId);
            });
        }

        [Conditional("DEBUG")]
        public void DebugRecordMatchUpPoint(float time, PlayerID playerId, int matchUpNo, ulong point)
        {
        }

        /// <summary>
        /// A negative aiFrame skips resume recording; otherwise resume recording begins at that
        /// frame and is saved straight away.
        /// </summary>
        public void MatchStart(float time, int aiFrame)
        {
            m_updateFence.Add(time);
            m_scheduler.AddTask(time, 0, this, () =>
            {
                if (aiFrame >= 0)
                {
                    MatchResume.BeginRecord(aiFrame);
                    MatchResume.Save();
                }
            });
        }

        /// <summary>
        /// Marks both playback and match as finished and removes the HUD. For aiFrame of 0 or more
        /// it closes the resume record at that frame and saves it.
        /// </summary>
        public void SetFinished(float time, int aiFrame)
        {
            m_updateFence.Add(time);
            m_scheduler.AddTask(time, 0, this, () =>
            {
                IsFinished = true;
                IsMatchFinished = true;
                deleteHUD();
                if (aiFrame >= 0)
                {
                    MatchResume.EndRecord(aiFrame);
                    MatchResume.Save();
                }
            });
        }

        /// <summary>
        /// Ends playback as failed and clears the resume data.
        /// </summary>
        public void PlaybackFailed(float time)
        {
            m_updateFence.Add(time);
            m_scheduler.AddTask(time, 0, this, () =>
            {
                IsFinished = true;
                IsFailed = true;
                deleteHUD();
                MatchResume.Clear();
            });
        }

        /// <summary>
        /// Removes completed tasks in place; i advances only when a task is kept, because RemoveAt
        /// shifts the next task into slot i. Returns true when nothing is pending, including when
        /// nothing was ever added.
        /// </summary>
        public bool IsDelaySetupFinished()
        {
            for (int i = 0; i < m_tasks.Count;)
            {
                Task task = m_tasks[i];
                if (!task.IsCompleted)
                {
                    ++i;
                    continue;
                }
                m_tasks.RemoveAt(i);
            }

            return m_tasks.Count == 0;
        }

        /// <summary>
        /// Oldest stage first, or None when empty. Popping Timeup1stHalf also sets IsFinished.
        /// </summary>
        public DemoStage PopDemoStage()
        {
            if (m_demoStages.Count <= 0)
            {
                return DemoStage.None;
            }

            DemoStage stage = m_demoStages[0];
            m_demoStages.RemoveAt(0);
            if (stage == DemoStage.Timeup1stHalf) {
                IsFinished = true;
            }
            return stage;
        }

        public bool IsDemoStageRequested()
        {
            return m_demoStages.Count > 0;
        }

        /// <summary>
        /// Fenced, so the stage is queued and visible to IsDemoStageRequested at the end of the
        /// step that reaches this time.
        /// </summary>
        public void PushDemoStage(float time, DemoStage stage)
        {
            m_updateFence.Add(time);
            m_scheduler.AddTask(time, 0, this, () =>
            {
                m_demoStages.Add(stage);
            });
        }

        /// <summary>
        /// Starts a scene. It applies queued kick-outs, clears and re-enables replay recording,
        /// resets match-ups, queues a KickOff demo stage, gives the ball to playerId, applies
        /// setplay idle types, resets every player controller, and shows the HUD.
        /// </summary>
        public void StartScene(float time, int aiFrame, SETPLAY setplayType, PlayerID playerId)
        {
            // The fence sits a little before the scene time, so the step before the scene starts
            // stops short of it and the scene's closure runs in a later step.
            m_updateFence.Add(time - 0.004166667f);
            m_scheduler.AddTask(time, -1, this, () =>
            {
                // Kick-outs queued by JudgeKickedOut are only applied here, at the start of the
                // next scene.
                foreach (MatchKickedOut kicked in MatchCommon.Common.Stats.KickedOutMembers)
                {
                    KickOutPlayer(kicked.PlayerID);
                }
                MatchCommon.Common.Stats.KickedOutMembers.Clear();
                // Requires SetReplayDataSize to have created the replay data first.
                m_replayData.Clear();
                m_enableReplayRecording = true;

                MatchEventMan.GetInstance().InvokeMatchUpReset();

                m_demoStages.Add(DemoStage.KickOff);

				if (m_ball.Ctrl != null) {
                	m_ball.Ctrl.Reset();
				}
                // SetBallOwner is called even when the check above skipped the reset, so a ball
                // must exist before any scene starts.
                m_ball.Ctrl.SetBallOwner(time, playerId);

                // Throws for a setplay type that setupSetplay doesn't handle.
                setupSetplay(setplayType);

                // Every created controller is reset to the scene time, not only the active ones.
                for (int i = 0; i < m_players.GetLength(0); ++i)
                {
                    for (int j = 0; j < m_players.GetLength(1); ++j)
                    {
                        PlayerContext player = m_players[i, j];
                        PlayerController ctrl = player.Ctrl;
                        if (ctrl != null)
                        {
                            ctrl.Reset(time, -1);
                        }
                    }
                }

                MatchEventMan.GetInstance().InvokeSetplayStarted(playerId, setplayType);
                SetHUDVisible(true);
            });
        }

        /// <summary>
        /// Hides the HUD, records resume data for aiFrame of 0 or more, ends all skills and queues
        /// a SceneEnd demo stage.
        /// </summary>
        public void EndScene(float time, int aiFrame, OutOfPlayCause outOfPlayCause)
        {
            m_updateFence.Add(time);
            m_scheduler.AddTask(time, 0, this, () =>
            {
                SetHUDVisible(false);
                if (aiFrame >= 0)
                {
                    MatchResume.Record(aiFrame, MatchHalf);
                    switch (outOfPlayCause)
                    {
                        // At the end of the first half the same frame is also recorded as the
                        // start of the second half, so resuming from it continues in the second
                        // half.
                        case OutOfPlayCause.Timeup1stHalf:
                            MatchResume.Record(aiFrame, MatchHalf.Second);
                            break;
                        case OutOfPlayCause.Timeup2ndHalf:
                            break;
                    }
                    MatchResume.Save();
                }

                MatchSkillMan.EndAllSkills();
                m_demoStages.Add(DemoStage.SceneEnd);
            });
        }

        /// <summary>
        /// Only queues a Resume demo stage; the fence makes the step stop at this time.
        /// </summary>
        public void ResumeRestart(float time)
        {
            m_updateFence.Add(time);
            m_scheduler.AddTask(time, 0, this, () =>
            {
                m_demoStages.Add(DemoStage.Resume);
            });
        }

        /// <summary>
        /// Play went live, so the idle types return to the defaults set by resetSetplay.
        /// </summary>
        public void SetInPlay(float time, SETPLAY setplayType, PlayerID playerId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                InPlay = true;

                MatchEventMan.GetInstance().InvokeInplayStarted(playerId, setplayType);
                resetSetplay();
            });
        }

        /// <summary>
        /// The out-of-play time is stored in Stats. Any existing ball controller gets goal-net hit
        /// sound set by playGoalNetHitSe and stops following its AI target.
        /// </summary>
        public void SetOutOfPlay(float time, OutOfPlayCause cause, bool playGoalNetHitSe)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                InPlay = false;
                MatchCommon.Common.Stats.OutOfPlayTime = time;
                if(m_ball.Ctrl != null) {
                    m_ball.Ctrl.SetGoalNetHitEnable(playGoalNetHitSe);
                    m_ball.Ctrl.SetAITargetEnable(false);
                }
                MatchEventMan.GetInstance().InvokeOutOfPlayStarted(cause);
            });
        }

        public void SetMatchEndOutOfPlayCause(float time)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan.GetInstance().InvokeOutOfPlayStarted(OutOfPlayCause.MatchEnd);
            });
        }

        public void RecordScore(float time, int homeScore, int awayScore)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan man = MatchEventMan.GetInstance();
                man.InvokeScoreChanged(Side.Home, homeScore);
                man.InvokeScoreChanged(Side.Away, awayScore);
            });
        }

        /// <summary>
        /// Adds to the clock when the task runs; two calls with incSec 30 leave MatchTime at 60
        /// unless a SetMatchHalf runs between them.
        /// </summary>
        public void TickTack(float time, int incSec)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchTime += incSec;
                MatchEventMan.GetInstance().InvokeTimeChanged(MatchHalf, MatchTime);
            });
        }

        /// <summary>
        /// Resets the clock to 0 for the new half and announces it.
        /// </summary>
        public void SetMatchHalf(float time, MatchHalf matchHalf)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchHalf = matchHalf;
                MatchTime = 0;
                MatchEventMan.GetInstance().InvokeTimeChanged(MatchHalf, MatchTime);
            });
        }

        /// <summary>
        /// Half and time are read when the task runs, so the goal gets the clock as advanced by
        /// TickTack tasks that ran before it.
        /// </summary>
        public void RecordGoal(float time, PlayerID playerId, Side scoreSide, GOALDEMO_CONDITION[] conditions)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchStats stat = MatchCommon.Common.Stats;
                stat.AddScoreInfo(MatchHalf, MatchTime, playerId, scoreSide, conditions);
            });
        }

        /// <summary>
        /// Sets the totals for all 36 slots (2 sides by 18) at once, with excitement point effects
        /// switched off around the loop so the bulk update plays no per-player effect.
        /// </summary>
        public void RecordExcitementPointDirect(float time, uint[,] excitementPoints)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan man = MatchEventMan.GetInstance();
                man.InvokeExcitementPointEffectEnableChanged(false);
                for (int sideValue = 0; sideValue < 2; ++sideValue)
                {
                    Side side = (Side)sideValue;
                    for (int playerNo = 0; playerNo < 18; ++playerNo)
                    {
                        man.InvokeExcitementPointGet(new PlayerID(side, playerNo),
                            (int)excitementPoints[sideValue, playerNo], 0, EP_KIND.OTHER);
                    }
                }
                man.InvokeExcitementPointEffectEnableChanged(true);
            });
        }

        /// <summary>
        /// Stores offside details in Stats and queues an Offside demo stage. The replay event is
        /// stamped at kickTime, not at time.
        /// </summary>
        public void JudgeOffside(float time, PlayerID playerId, float offsideLine, Vector3 offsidePos, float kickTime)
        {
            m_updateFence.Add(time);
            m_scheduler.AddTask(time, 0, this, () =>
            {
                PlayerContext player = m_players[(int)playerId.Side, playerId.No];
                Side offenseSide = playerId.Side.Reverse();
                // Both values are compared after multiplying by the opposite side's
                // OffenseDir().x. If the reported line lies beyond the one RecordOffsideLine
                // stored, the stored line is used instead, converted back. With OffenseDir().x =
                // 1, a reported 30 and a stored 28 give 28.
                if (offsideLine * offenseSide.OffenseDir().x > player.OffsideLine)
                {
                    offsideLine = player.OffsideLine * offenseSide.OffenseDir().x;
                }

                MatchCommon.Common.Stats.OffsideKickTime = kickTime;
                MatchCommon.Common.Stats.OffsideLineX = offsideLine;
                MatchCommon.Common.Stats.OffsidePosZ = offsidePos.z;
                MatchCommon.Common.Stats.OffsidePlayer = playerId;
                m_demoStages.Add(DemoStage.Offside);

                if (m_replayData != null)
                {
                    m_replayData.SetEvent(kickTime, EventType.OffsideKick);
                }
            });
        }

        /// <summary>
        /// Computes the offside line for playerId when the task runs, from the current positions of
        /// the opposite side's players, and stores it in playerId's slot for a later JudgeOffside.
        /// </summary>
        public void RecordOffsideLine(float time, PlayerID playerId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                Side offenseSide = playerId.Side.Reverse();

                int offenseSideValue = (int)offenseSide;
                // Starting value, kept when no active non-keeper of that side lies below it.
                const float OffsideLine = 52.63f;
                float x = OffsideLine;
                // Keeps the smallest x among active non-keepers after multiplying by
                // OffenseDir().x; with a factor of 1 and players at x 10, 30 and 45 the stored
                // line is 10.
                for (int i = 0; i < 18; ++i)
                {
                    if (!m_players[offenseSideValue, i].IsActive)
                    {
                        continue;
                    }
                    PlayerController ctrl = m_players[offenseSideValue, i].Ctrl;
                    if (ctrl.IsKeeper)
                    {
                        continue;
                    }
                    Vector3 pos = ctrl.Player.CurrentPos;
                    pos.x *= offenseSide.OffenseDir().x;
                    if (x > pos.x)
                    {
                        x = pos.x;
                    }
                }

                m_players[(int)playerId.Side, playerId.No].OffsideLine = x;
            });
        }

        /// <summary>
        /// When reached, starts a sync wait as a tracked task, so IsDelaySetupFinished stays false
        /// until it completes.
        /// </summary>
        public void StartSyncMatch(float time)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                ++m_taskSync;
                m_tasks.Add(Task.Run(startSyncMatch));
            });
        }

        /// <summary>
        /// Waits frame by frame until the only tasks left in m_tasks are sync tasks, then waits
        /// until MatchSyncMan is no longer busy before decrementing m_taskSync.
        /// </summary>
        private IEnumerator<object> startSyncMatch()
        {
            for (; ; ) {
                // IsDelaySetupFinished first drops completed tasks. Breaking needs something still
                // pending and the pending count equal to the number of running sync tasks, meaning
                // model and texture loads are all done.
                if (!IsDelaySetupFinished() && m_tasks.Count == m_taskSync) {
                    break;
                }
                yield return Task.Wait();
            }
            while (MatchSyncMan.Busy) {
                yield return Task.Wait();
            }

            --m_taskSync;
            yield break;
        }

        /// <summary>
        /// Does nothing when the sync target isn't ahead of time. Otherwise it fences at syncedTime
        /// and schedules a jump at time that moves playback straight to syncedTime.
        /// </summary>
        public void WaitSyncMatch(float time, float syncedTime)
        {
            if (time >= syncedTime)
            {
                return;
            }

            m_updateFence.Add(syncedTime);
            waitSyncMatch(time, syncedTime);
        }

        /// <summary>
        /// The jump isn't made inside the closure. skip() only sets m_nextTime, and updateSkip
        /// applies it after the current step's update.
        /// </summary>
        private void waitSyncMatch(float time, float syncedTime)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                // Recording stays off after the jump until the next StartScene turns it on again.
                m_syncing = true;
                m_enableReplayRecording = false;
                skip(syncedTime);
                m_syncing = false;
            });
        }

        /// <summary>
        /// Queues the shootout demo stage and clears any remembered keeper-kicker, so the first
        /// SetPKMatchKicker has nothing to restore.
        /// </summary>
        public void StartPKMatch(float time)
        {
            m_updateFence.Add(time);
            m_scheduler.AddTask(time, 0, this, () =>
            {
                m_demoStages.Add(DemoStage.PenaltyShootout);
                m_keeperPenaltyShootoutKidker = PlayerID.InvalidID;
            });
        }

        /// <summary>
        /// First gives back the keeper flag to a keeper who kicked before. Then, if the new kicker
        /// is a keeper, it clears their flag so they are treated as an outfield kicker and
        /// remembers them for the next call.
        /// </summary>
        public void SetPKMatchKicker(float time, PlayerID kicker)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                if (m_keeperPenaltyShootoutKidker != PlayerID.InvalidID)
                {
                    var recoveryKeeper = m_keeperPenaltyShootoutKidker;
                    m_keeperPenaltyShootoutKidker = PlayerID.InvalidID;
                    m_players[(int)recoveryKeeper.Side, recoveryKeeper.No].Ctrl.SetKeeper(time, true);
                }

                MatchEventMan.GetInstance().InvokePenaltyShootoutKickerChanged(kicker);
                PlayerController kickerCtrl = m_players[(int)kicker.Side, kicker.No].Ctrl;
                if (kickerCtrl.IsKeeper)
                {
                    m_keeperPenaltyShootoutKidker = kicker;
                    kickerCtrl.SetKeeper(time, false);
                }
            });
        }

        public void SetPKMatchKickResult(float time, PlayerID kicker, bool isSucceeded)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan.GetInstance().InvokePenaltyShootoutKicked(kicker, isSucceeded);
            });
        }

        /// <summary>
        /// Scans the side's 18 slots for the first controller flagged as keeper; empty slots are
        /// skipped.
        /// </summary>
        private PlayerID getKeeper(Side side)
        {
            for (int i = 0; i < 18; ++i)
            {
                PlayerController ctrl = m_players[(int)side, i].Ctrl;
                if (ctrl == null)
                {
                    continue;
                }

                if (ctrl.IsKeeper)
                {
                    return new PlayerID(side, i);
                }
            }

            // With no flagged keeper, slot 0 of the side is returned.
            return new PlayerID(side, 0);
        }

        /// <summary>
        /// Chooses the idle animation types for the ball owner, keepers and other players for the
        /// coming setplay, and remembers the effective type.
        /// </summary>
        private void setupSetplay(SETPLAY setplayType)
        {
            // A KICKOFF once the clock has moved is treated as INPLAY, so only a kickoff at time 0
            // gets kickoff poses.
            if (setplayType == SETPLAY.KICKOFF && MatchTime != 0)
            {
                setplayType = SETPLAY.INPLAY;
            }

            m_setplayType = setplayType;

            switch (setplayType)
            {
                default:
                    // Setplay values not listed below throw, which aborts StartScene's closure.
                    throw new Exception();

                case SETPLAY.KICKOFF: // センターサークル(先頭1人)
                    BallOwnerKeeperIdleType = IdleParameters.IdleType.Kickoff;
                    KeeperIdleType = IdleParameters.IdleType.Kickoff;
                    BallOwnerIdleType = IdleParameters.IdleType.KickoffKicker;
                    PlayerIdleType = IdleParameters.IdleType.Kickoff;
                    break;

                case SETPLAY.MATCHEND: // 試合終了
                    BallOwnerKeeperIdleType = IdleParameters.IdleType.Idle;
                    KeeperIdleType = IdleParameters.IdleType.Idle;
                    BallOwnerIdleType = IdleParameters.IdleType.Idle;
                    PlayerIdleType = IdleParameters.IdleType.Idle;
                    break;

                case SETPLAY.PK:
                case SETPLAY.PK_MATCH: // ペナルテイキック(試合)
                    BallOwnerKeeperIdleType = IdleParameters.IdleType.PKGoalKeeper;
                    KeeperIdleType = IdleParameters.IdleType.PKGoalKeeper;
                    BallOwnerIdleType = IdleParameters.IdleType.PKKamae;
                    PlayerIdleType = IdleParameters.IdleType.PKEnclose;
                    break;

                case SETPLAY.GK: // ゴールキック
                    BallOwnerKeeperIdleType = IdleParameters.IdleType.GoalKick;
                    KeeperIdleType = IdleParameters.IdleType.GoalKick;
                    BallOwnerIdleType = IdleParameters.IdleType.Stand;
                    PlayerIdleType = IdleParameters.IdleType.Stand;
                    break;

                case SETPLAY.THROWIN: // スローイン
                    BallOwnerKeeperIdleType = IdleParameters.IdleType.Throwin;
                    KeeperIdleType = IdleParameters.IdleType.GoalKeeper;
                    BallOwnerIdleType = IdleParameters.IdleType.Throwin;
                    PlayerIdleType = IdleParameters.IdleType.Stand;
                    break;

                // Same set that resetSetplay restores when play goes live.
                case SETPLAY.INPLAY:
                case SETPLAY.CK:
                case SETPLAY.FK_DIRECT:
                case SETPLAY.FK_INDIRECT: // リスタートでない
                    BallOwnerKeeperIdleType = IdleParameters.IdleType.PKGoalKeeper;
                    KeeperIdleType = IdleParameters.IdleType.PKGoalKeeper;
                    BallOwnerIdleType = IdleParameters.IdleType.Stand;
                    PlayerIdleType = IdleParameters.IdleType.Stand;
                    break;
            }
        }

        /// <summary>
        /// Identical to the INPLAY row of setupSetplay; SetInPlay calls it.
        /// </summary>
        private void resetSetplay()
        {
            BallOwnerKeeperIdleType = IdleParameters.IdleType.PKGoalKeeper;
            KeeperIdleType = IdleParameters.IdleType.PKGoalKeeper;
            BallOwnerIdleType = IdleParameters.IdleType.Stand;
            PlayerIdleType = IdleParameters.IdleType.Stand;
        }

        /// <summary>
        /// Idle types set only by setupSetplay and resetSetplay.
        /// </summary>
        public IdleParameters.IdleType BallOwnerKeeperIdleType
        {
            get; private set;
        }

        public IdleParameters.IdleType KeeperIdleType
        {
            get; private set;
        }

        public IdleParameters.IdleType BallOwnerIdleType
        {
            get; private set;
        }

        public IdleParameters.IdleType PlayerIdleType
        {
            get; private set;
        }

        /// <summary>
        /// Announces the shot and, when replay data exists, marks it at aiTime.
        /// </summary>
        public void ShootKicked(float aiTime, PlayerID playerId)
        {
            m_scheduler.AddTask(aiTime, 0, this, () =>
            {
                MatchEventMan.GetInstance().InvokeShootKicked(playerId);
                if (m_replayData != null)
                {
                    m_replayData.SetEvent(aiTime, EventType.ShootKicked, playerId);
                }
            });
        }

        public void ShootFailed(float time)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan.GetInstance().InvokeShootFailed();
                if (m_replayData != null)
                {
                    m_replayData.SetEvent(time, EventType.ShootFailed);
                }
            });
        }

        public void PlayChant(float time, MatchChantID chantId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchSoundMan.PlayChant(chantId);
            });
        }

        public void StopChant(float time, MatchChantID chantId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchSoundMan.StopChant(chantId);
            });
        }

        /// <summary>
        /// Plays only when the given side is the one TeamTargetEx maps to Our; PlayCheerIfTheir is
        /// the same check against Their.
        /// </summary>
        public void PlayCheerIfOur(float time, Side side, MatchCheerID cheerId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                if (side == TeamTargetEx.GetSide(TeamTarget.Our))
                {
                    MatchSoundMan.PlayCheer(cheerId);
                }
            });
        }

        public void PlayCheerIfTheir(float time, Side side, MatchCheerID cheerId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                if (side == TeamTargetEx.GetSide(TeamTarget.Their))
                {
                    MatchSoundMan.PlayCheer(cheerId);
                }
            });
        }

        public void PlayCheer(float time, MatchCheerID cheerId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchSoundMan.PlayCheer(cheerId);
            });
        }

        public void StopCheer(float time, MatchCheerID cheerId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchSoundMan.StopCheer(cheerId);
            });
        }

        public void PlayVoice(float time, MatchVoiceGroupID voiceId, Side side, bool isHighPriority)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchSoundMan.PlayVoice(voiceId, side, isHighPriority);
            });
        }

        public void PlaySE(float time, string seLabel, bool isHighPriority = false)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchSoundMan.PlaySE(seLabel, isHighPriority);
            });
        }

        /// <summary>
        /// Puts the captain mark on the player's model when one is found by name, and announces the
        /// change either way.
        /// </summary>
        public void ChangeCaptain(float time, PlayerID playerId)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                Transform obj = MatchCommon.Common.Stats.FindNamedObject(Util.PlayerName(playerId));
                if (obj != null)
                {
                    PlayerModel model = obj.GetComponentInChildren<PlayerModel>();
                    if (model != null)
                    {
                        model.SetCaptainMark();
                    }
                }
                MatchEventMan.GetInstance().InvokeCaptainChanged(playerId);
            });
        }

        /// <summary>
        /// Starts loading the incoming player's model and card texture at once and tracks both in
        /// m_tasks. At the given time it either swaps players or queues the change in Stats.
        /// </summary>
        public void ChangeMember(float time, Side side, int outMemberNo, int inMemberNo, bool isDirect)
        {
            // isDirect is set to false here, so the scheduled closure always takes the queuing
            // branch, and ChangeMembers applies the change later once models are loaded.
            isDirect = false;
            m_updateFence.Add(time);
            bool delayActivation = false;
            // The in-slot object may already exist with an unfinished model. Only then is
            // activation delayed until the model finishes loading.
            GameObject obj = m_players[(int)side, inMemberNo].Obj;
            if (obj != null)
            {
                PlayerModel model = obj.GetComponentInChildren<PlayerModel>();
                if (model != null && !model.IsFinished)
                {
                    delayActivation = true;
                    Task createTask = model.CreateAsync(mount_man.Priority.Normal);
                    // A faulted or canceled load leaves the player unactivated. A successful one
                    // runs ChangedPlayerActivation, which completes the IsDelayedActivation
                    // handshake with ChangePlayer.
                    createTask = createTask.ContinueWith((Task parentTask) =>
                    {
                        if (parentTask.IsFaulted || parentTask.IsCanceled)
                        {
                            return;
                        }
                        ChangedPlayerActivation(side, inMemberNo);
                        if (isDirect)
                        {
                            obj.SetActive(true);
                        }
                    });
                    m_tasks.Add(createTask);
                }
            }

            // The card texture is loaded for every change, whether or not a model load was needed.
            Task cardTask = MatchResourceMan.LoadCardTextureAsync(new PlayerID(side, inMemberNo));
            m_tasks.Add(cardTask);

            m_scheduler.AddTask(time, 0, this, () =>
            {
                if (isDirect)
                {
                    ChangePlayer(side, outMemberNo, inMemberNo, delayActivation);
                }
                else
                {
                    MatchCommon.Common.Stats.MemberChanges.Add(new MatchMemberChange
                    {
                        Side = side,
                        InPlayerNo = inMemberNo,
                        OutPlayerNo = outMemberNo
                    });
                }
                MatchEventMan.GetInstance().InvokePlayerChanged(side, inMemberNo, outMemberNo);
            });
        }

        /// <summary>
        /// Records the injury in Stats, queues an Injury demo stage and announces it, with a fence
        /// so the stage is seen at this time.
        /// </summary>
        public void JudgeInjury(float time, PlayerID playerId, INJURY level)
        {
            m_updateFence.Add(time);
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchCommon.Common.Stats.InjuryMembers.Add(new MatchInjury
                {
                    PlayerID = playerId,
                    Level = level
                });
                m_demoStages.Add(DemoStage.Injury);
                MatchEventMan.GetInstance().InvokeJudgeInjury(playerId, level);
            });
        }

        /// <summary>
        /// isDirect is set to false, so the player is only added to KickedOutMembers here.
        /// StartScene removes them at the next scene start.
        /// </summary>
        public void JudgeKickedOut(float time, PlayerID playerId, bool isDirect)
        {
            isDirect = false;
            m_scheduler.AddTask(time, 0, this, () =>
            {
                if (isDirect)
                {
                    KickOutPlayer(playerId);
                }
                else
                {
                    MatchCommon.Common.Stats.KickedOutMembers.Add(new MatchKickedOut
                    {
                        PlayerID = playerId
                    });
                }
            });
        }

        /// <summary>
        /// WARNING.NONE queues a NoCardFoul stage without adding a card to Stats; any other card is
        /// stored and queues a Foul stage. Both cases announce the judgement.
        /// </summary>
        public void JudgeFoulCard(float time, PlayerID playerId, WARNING cardType)
        {
            m_updateFence.Add(time);
            m_scheduler.AddTask(time, 0, this, () =>
            {
                if (cardType == WARNING.NONE)
                {
                    m_demoStages.Add(DemoStage.NoCardFoul);
                }
                else
                {
                    MatchCommon.Common.Stats.FoulCards.Add(new MatchFoulCard
                    {
                        PlayerID = playerId,
                        CardType = cardType
                    });
                    m_demoStages.Add(DemoStage.Foul);
                }
                MatchEventMan.GetInstance().InvokeJudgeFoulCard(playerId, cardType);
            });
        }

        /// <summary>
        /// Only announces the card. It adds no fence, no Stats entry and no demo stage.
        /// </summary>
        public void JudgeFoulCardDirect(float time, PlayerID playerId, WARNING cardType)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchEventMan.GetInstance().InvokeJudgeFoulCard(playerId, cardType);
            });
        }

        /// <summary>
        /// Sets the player's hit points in Stats when the time is reached.
        /// </summary>
        public void SetHP(float time, PlayerID playerId, int hp)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                MatchCommon.Common.Stats.GetPlayerStats(playerId).HitPoint = hp;
            });
        }
        #endregion

        #region デバッグ用
        [Conditional("MATCH_ENABLE_DEBUG")]
        public void DebugSetDebugInfo(float time, AIMatchInfo matchInfo)
        {
        }

        [Conditional("MATCH_ENABLE_DEBUG")]
        public void DebugSetDebugTarget(PlayerID playerId)
        {
        }
        #endregion

        /// <summary>
        /// Does nothing before CreateStadium. Texture animations follow the accumulated time, and
        /// animators get a speed equal to this step's share of the logic frame.
        /// </summary>
        public void UpdateDeltaTexAnim(float deltaTime) {
			if (m_texAnims == null) {
				return;
			}
            TexAnimTime += deltaTime;
            foreach (TexAnim3DComponent texAnim in m_texAnims) {
                texAnim.Time = TexAnimTime;
            }
            
            float logicDeltaTime = global::match.MatchTime.deltaTime;
            float deltaTimeRatio = 0f;
            // With deltaTime 0.032 and a logic delta of 0.016 the speed is 2. A ratio of 10 or
            // more, or a logic delta of 0 or less, sets the speed to 0, freezing the animators for
            // that step.
            if (logicDeltaTime > 0) {
                deltaTimeRatio = deltaTime / logicDeltaTime;
                if(deltaTimeRatio >= 10f) {
                    deltaTimeRatio = 0f;
                }
            }
            foreach (Animator anim in m_animators) {
                if(anim != null) {
                    anim.speed = deltaTimeRatio;
                }
            }
		}
        /// <summary>
        /// While skipping the camera is reset every frame, so it never animates through skipped
        /// time. Requires CreateCamera to have run.
        /// </summary>
        public void UpdateDeltaCamera(float deltaTime)
        {
            if (Skip)
            {
                m_camera.Ctrl.Reset();
            }
            else
            {
                m_camera.Ctrl.UpdateDelta(deltaTime, m_ball.Ctrl);
            }
        }

        /// <summary>
        /// Resets the camera, then runs a zero-length update so it is placed for the ball straight
        /// away.
        /// </summary>
        public void ResetCamera()
        {
            m_camera.Ctrl.Reset();
            m_camera.Ctrl.UpdateDelta(0f, m_ball.Ctrl);
        }

        /// <summary>
        /// Queues an arbitrary action owned by this manager on the shared scheduler at the given
        /// time and priority.
        /// </summary>
        public void AddTask(float time, int priority, System.Action task)
        {
            m_scheduler.AddTask(time, priority, this, task);
        }

        public void AddTask(float time, int priority, IEnumerator<object> task)
        {
            m_scheduler.AddTask(time, priority, this, task);
        }

        /// <summary>
        /// True when the slot has a Player; KickOutPlayer and ChangePlayer can clear it.
        /// </summary>
        public bool IsPlayerExists(PlayerID playerId)
        {
            Player player = m_players[(int)playerId.Side, playerId.No].Player;
            return !(player == null);
        }

        /// <summary>
        /// Returns Vector3.zero for empty slots, so callers can't tell an empty slot from a player
        /// at the origin.
        /// </summary>
        public Vector3 GetPlayerPos(PlayerID playerId)
        {
            Player player = m_players[(int)playerId.Side, playerId.No].Player;
            if (player == null)
            {
                return Vector3.zero;
            }
            return player.CurrentPos;
        }

        public Vector3 GetBallPos()
        {
            Ball ball = m_ball.Ball;
            if (ball == null)
            {
                return Vector3.zero;
            }
            return ball.CurrentPos;
        }

        /// <summary>
        /// Vector3.zero before CreateBall.
        /// </summary>
        public Vector3 GetBallMoveFrom()
        {
            BallController controller = m_ball.Ctrl;
            if (controller == null)
            {
                return Vector3.zero;
            }
            return controller.MoveFrom;
        }

        public PlayerController GetPlayerCtrl(PlayerID playerId)
        {
            return m_players[(int)playerId.Side, playerId.No].Ctrl;
        }

        public BallController GetBallCtrl()
        {
            return m_ball.Ctrl;
        }

        public CameraController GetCameraCtrl()
        {
            return m_camera.Ctrl;
        }

        [Conditional("MATCH_ENABLE_LOG")]
        private static void LOG(string fmt, params object[] args)
        {
        }

        [Conditional("MATCH_ENABLE_LOG")]
        private static void ERROR(string fmt, params object[] args)
        {
        }

        [Conditional("MATCH_ENABLE_LOG")]
        private static void LOG_REQ(string method, params object[] args)
        {
        }

        [Conditional("MATCH_ENABLE_LOG")]
        private static void LOG_ACTION(string method, params object[] args)
        {
        }

        [Conditional("MATCH_ENABLE_LOG")]
        private static void LOG_UPDATE(string method, params object[] args)
        {
        }

        #region HUD
        private List<IPanel> m_huds;
        private List<PanelLayer> m_visibleCtrlLayers;
        
        #region デバッグ用
        [Conditional("MATCH_ENABLE_LOG")]
        public void OnGUI()
        {
        }
        #endregion
        #endregion

        /// <summary>
        /// Releases pending tasks first, then unsubscribes onSwitchCamera before quitting
        /// MatchEventMan. After that it disposes the scheduler, replay data, camera, ball and all
        /// 36 player slots, removes the HUD, and finally quits MountMan and TaskMan, reversing the
        /// constructor's initialization.
        /// </summary>
        public override void Dispose()
        {
            Util.Dispose(ref m_tasks);
            MatchEventMan man = MatchEventMan.GetInstance();
            man.OnSwitchCamera -= onSwitchCamera;
            MatchEventMan.Quit();
            Util.Dispose(ref m_scheduler);
            Util.Dispose(ref m_replayData);
            Util.Dispose(ref m_camera.Camera);
            Util.Dispose(ref m_camera.Ctrl);
            Util.Dispose(ref m_ball.Ball);
            Util.Dispose(ref m_ball.Ctrl);
            Util.Dispose(ref m_ball.Obj);
            // m_players is nulled afterwards, so a second Dispose skips this block.
            if (m_players != null)
            {
                for (int i = 0; i < m_players.GetLength(0); ++i)
                {
                    for (int j = 0; j < m_players.GetLength(1); ++j)
                    {
                        Util.Dispose(ref m_players[i, j].Player);
                        Util.Dispose(ref m_players[i, j].Ctrl);
                        Util.Dispose(ref m_players[i, j].LookAtCtrl);
                        Util.Dispose(ref m_players[i, j].Obj);
                    }
                }
                m_players = null;
            }
            deleteHUD();
            mount_man.MountMan.Quit();
            TaskMan.Quit();
        }

        /// <summary>
        /// The only way to build an instance; InitAsync still has to run to load behavior
        /// selectors.
        /// </summary>
        public static MatchPlaybackManager Create(AIMessageQueue aiMessageQueue)
        {
            MatchPlaybackManager man = new MatchPlaybackManager(aiMessageQueue);
            return man;
        }

        #region 初期化について
        [Conditional("MATCH_ENABLE_DEBUG")]
        private void DebugUpdateDelta(float deltaTime)
        {
        }

        /// <summary>
        /// Wraps initAsync as a Task that the caller waits on before playback.
        /// </summary>
        public Task InitAsync()
        {
            return Task.Run(initAsync);
        }

        private IEnumerator<object> initAsync()
        {
            // Keeps the shared bundle mounted for the whole load; the using block releases the
            // mount once every selector has been assigned.
            using (var commonAssetBundle = mount_man.MountMan.MountDependencyAsync(
                "ws/ma/mama",
                mount_man.Priority.Normal))
            {
                using (var selectors = new DisposableList<SelectorInfo>())
                {
                    #region selector の読み込みを開始
                    // Finds every class in the behavior namespace whose name is a capitalized word
                    // followed by "Parameters". An exception during the scan is swallowed, and
                    // loading continues with the selectors collected up to that point.
                    try
                    {
                        // For a type named ShootParameters the first group is "Shoot". A name like
                        // "Parameters" alone or "xParameters" does not match.
                        Regex re = new Regex("^([A-Z][a-zA-Z]+)Parameters$");
                        Assembly self = Assembly.GetExecutingAssembly();
                        Type[] types = self.GetTypes();
                        foreach (Type type in types)
                        {
                            if (!type.IsClass)
                            {
                                continue;
                            }

                            if (type.Namespace != BehaviorNameSpace)
                            {
                                continue;
                            }

                            System.Text.RegularExpressions.Match reMatch = re.Match(type.Name);
                            if (!reMatch.Success)
                            {
                                continue;
                            }

                            selectors.Add(new SelectorInfo
                            {
                                Category = reMatch.Groups[1].ToString(),
                                Type = type
                            });
                        }
                    }
                    catch
                    {
                    }

                    // Asset loads start only after the shared bundle has mounted.
                    yield return Task.Wait(commonAssetBundle.MountTask);

                    foreach (SelectorInfo assetInfo in selectors)
                    {
                        // Category "Shoot" gives
                        // "Assets/BundleData/Match/3D/player/behavior/Shoot.asset".
                        string url = string.Format("{1}{0}.asset",
                            assetInfo.Category,
                            BehaviorBaseDir);
                        Task<UnityEngine.Object> task = mount_man.MountMan.MountAndLoadAssetAsync(
                            "ws/ma/mama",
                            url,
                            mount_man.Priority.Normal);
                        // A null load task leaves that selector's Task null, and the waiting loop
                        // skips it.
                        if (task == null)
                        {
                            continue;
                        }
                        assetInfo.Task = task;
                    }
                    #endregion

                    #region selector の読み込みを待つ
                    // All loads were started above before any is awaited, so they run concurrently
                    // and only the waits are sequential.
                    foreach (SelectorInfo selector in selectors)
                    {
                        Task<UnityEngine.Object> task = selector.Task;
                        if (task == null)
                        {
                            continue;
                        }

                        yield return Task.Wait(task);
                        match.playback.behavior.MatchPlaybackPlayerBehaviorSelector asset =
                            task.Result as match.playback.behavior.MatchPlaybackPlayerBehaviorSelector;
                        // The task is disposed once its result has been read; SelectorInfo.Dispose
                        // then finds nothing left to release.
                        Util.Dispose(ref task);
                        if (asset == null)
                        {
                            continue;
                        }
                        PropertyInfo prop;
                        // The loaded selector is stored in a static Selector property on the
                        // parameters type, so it is set through reflection with a null target.
                        prop = selector.Type.GetProperty("Selector");
                        prop.SetValue(null, asset, null);
                    }
                    #endregion
                }
            }
        }
        #endregion

        #region UI 管理

        /// <summary>
        /// Replaces any existing HUD panels and leaves the new ones hidden until StartScene shows
        /// them.
        /// </summary>
        public void CreateHUD(PanelID[] hudIds, PanelLayer[] visibleCtrlLayers)
        {
            deleteHUD();
            AddHUD(hudIds, visibleCtrlLayers);
            SetHUDVisible(false);
        }

        /// <summary>
        /// Panels that MatchPanel can't create are skipped. Visible-control layers are appended to
        /// the list SetHUDVisible toggles, and a null layer array is allowed.
        /// </summary>
        public void AddHUD(PanelID[] hudIds, PanelLayer[] visibleCtrlLayers)
        {
            foreach (PanelID id in hudIds)
            {
                IPanel panel = MatchPanel.CreatePanel(id);
                if (panel != null)
                {
                    m_huds.Add(panel); 
                    MatchPanelMan.AddPanel(PanelLayer.HUD, panel);
                }
            }
            if(visibleCtrlLayers != null){
                m_visibleCtrlLayers.AddRange(visibleCtrlLayers);
            }
        }

        /// <summary>
        /// Toggles every remembered layer, then announces the new state.
        /// </summary>
        public void SetHUDVisible(bool visible)
        {
            foreach (PanelLayer layer in m_visibleCtrlLayers)
            {
                MatchPanelMan.SetVisible(layer, visible);
            }
            MatchEventMan.GetInstance().InvokeHUDVisibleChanged(visible);
        }

        /// <summary>
        /// Removes each panel from the HUD layer before disposing it, then empties the list.
        /// </summary>
        private void deleteHUD()
        {
            foreach (IPanel panel in m_huds)
            {
                MatchPanelMan.DelPanel(PanelLayer.HUD, panel);
                // A foreach variable can't be passed by ref, so each panel is copied to a local
                // for Util.Dispose.
                IPanel dummy = panel;
                Util.Dispose(ref dummy);
            }
            m_huds.Clear();
        }
        #endregion

        #region カメラ管理
        /// <summary>
        /// The camera looks at the ball if one exists, and CreateBall sets the same target if it
        /// comes later. The replay camera config is set here if replay data already exists, and
        /// SetReplayDataSize sets it otherwise.
        /// </summary>
        public void CreateCamera(MatchCameraManConfig config, Camera cameraComponent)
        {
            MatchCameraMan cameraMan = MatchCameraMan.Create(config, cameraComponent);
            if (m_ball.Obj != null)
            {
                cameraMan.LookAtTarget = m_ball.Obj.transform;
            }

            CameraController ctrl = CameraController.Create(cameraMan, m_scheduler);
            m_camera = new CameraContext
            {
                Camera = cameraMan,
                Ctrl = ctrl,
                CameraConfig = config,
                CameraNo = 0,
            };

            ctrl.Reset();
            if (m_replayData != null)
            {
                m_replayData.SetCameraConfig(config);
            }
        }

        /// <summary>
        /// Advances to the next camera with wrap-around: with 3 configured cameras, number 2
        /// becomes 0.
        /// </summary>
        private void onSwitchCamera()
        {
            int cameraNo = m_camera.CameraNo + 1;
            cameraNo %= m_camera.CameraConfig.Cameras.Length;
            m_camera.CameraNo = cameraNo;
            m_camera.Camera.Controller = cameraNo;
            MatchEventMan.GetInstance().InvokeCameraChanged(cameraNo);
        }
        #endregion

        #region ボール管理
        /// <summary>
        /// Wraps the ball object in a Ball and controller on the shared scheduler. It aims an
        /// existing camera at it, gives players without a look-at target the ball to look at, and
        /// attaches the goal net if the stadium is already there.
        /// </summary>
        public void CreateBall(GameObject ballGameObject)
        {
            Ball ball = Ball.Create(ballGameObject.transform);
            BallController ctrl = BallController.Create(m_scheduler, ball);
            m_ball = new BallContext
            {
                Ball = ball,
                Ctrl = ctrl,
                Obj = ballGameObject
            };

            if (m_camera.Camera != null)
            {
                m_camera.Camera.LookAtTarget = ballGameObject.transform;
            }

            // Runs for all 36 slots, including empty ones, so players created before the ball
            // still get the ball as look-at target.
            for (int i = 0; i < 2; ++i)
            {
                for (int j = 0; j < 18; ++j)
                {
                    initPlayerLookAt(new PlayerID((Side)i, j));
                }
            }

            setupGoalnet();
        }
        #endregion

        #region スタジアム管理
        /// <summary>
        /// Stadium texture animations and animators are frozen at speed 0 so that only
        /// UpdateDeltaTexAnim moves them in step with playback. The goal net is attached if the
        /// ball already exists.
        /// </summary>
        public void CreateStadium(GameObject stadiumGameObject)
        {
            m_texAnims = new List<TexAnim3DComponent>();
            foreach (TexAnim3DComponent texAnim in stadiumGameObject.GetComponentsInChildren<TexAnim3DComponent>()) {
                m_texAnims.Add(texAnim);
            	texAnim.Speed = 0f;
            }
            m_animators = new List<Animator>();
            foreach (Animator anim in stadiumGameObject.GetComponentsInChildren<Animator>()) {
                m_animators.Add(anim);
                anim.speed = 0f;
            }
            m_stadium.Obj = stadiumGameObject;
            setupGoalnet();
        }

        /// <summary>
        /// Called from both CreateStadium and CreateBall and returns until both exist, so whichever
        /// comes second links the goal net to the ball.
        /// </summary>
        private void setupGoalnet()
        {
            if ((m_stadium.Obj == null) || (m_ball.Obj == null))
            {
                return;
            }

            GoalNetComponent goalNet = m_stadium.Obj.GetComponentInChildren<GoalNetComponent>();
            if (goalNet != null)
            {
                goalNet.Ball = m_ball.Obj.transform;
                goalNet.BallRadius = 0.11f; // 11cm ボールの半径よりちょっと大きめ
                m_ball.Ctrl.AttachGoalNet(goalNet);
            }
        }
        #endregion

        #region 選手管理
        /// <summary>
        /// Existing targets are kept, and nothing is set before the ball exists.
        /// </summary>
        private void initPlayerLookAt(PlayerID playerId)
        {
            if (m_players[(int)playerId.Side, playerId.No].LookAt != null)
            {
                return;
            }

            if (m_ball.Obj != null)
            {
                m_players[(int)playerId.Side, playerId.No].LookAt = m_ball.Obj.transform;
            }
        }

        /// <summary>
        /// Builds the Player and controller for one slot on the shared scheduler and attaches head
        /// look-at control. The slot is stored whole, replacing whatever was there.
        /// </summary>
        public void CreatePlayer(PlayerID playerId, GameObject playerGameObject, PlayerAnimationDB animationDB,
            bool isKeeper)
        {
            PlayerContext context = new PlayerContext()
            {
                Obj = playerGameObject,
            };

            Player player = Player.Create(playerGameObject.transform, animationDB);
            PlayerController ctrl = PlayerController.Create(m_scheduler, this, player, playerId);
            ctrl.IsKeeper = isKeeper;

            PlayerLookAtControl lookAtCtrl = PlayerLookAtControl.Create();
            lookAtCtrl.AttachTo(playerGameObject.transform, Stage.HeadBoneName);
            ctrl.LookAtCtrl = lookAtCtrl;

            context.Player = player;
            context.Ctrl = ctrl;
            context.LookAtCtrl = lookAtCtrl;

            // Numbers 0–10 start on the pitch; 11–17 stay inactive until brought on by a change.
            if (playerId.No < 11)
            {
                context.IsActive = true;
            }

            m_players[(int)playerId.Side, playerId.No] = context;

            initPlayerLookAt(playerId);

            PlayerModel playerModel = playerGameObject.GetComponentInChildren<PlayerModel>();
            if (playerModel != null)
            {
                playerModel.LOD = DefaultPlayerLOD;
            }
        }

        /// <summary>
        /// Clears any look-at target that points into the outgoing player's hierarchy, then
        /// destroys the outgoing object. It activates or prepares the incoming slot, copies the
        /// keeper flag across, and finally kicks the outgoing player out.
        /// </summary>
        public void ChangePlayer(Side side, int outPlayerNo, int inPlayerNo, bool delayActivation)
        {
            GameObject outPlayerGameObject = m_players[(int)side, outPlayerNo].Obj;
            if (outPlayerGameObject != null)
            {
                for (int i = 0; i < 2; ++i)
                {
                    for (int j = 0; j < 18; ++j)
                    {
                        PlayerContext context = m_players[i, j];
                        // Walks up from each look-at target through its parents, so a target on a
                        // child bone such as the head is cleared too.
                        for (Transform t = context.LookAt; t != null; t = t.parent)
                        {
                            if (t.gameObject == outPlayerGameObject)
                            {
                                m_players[i, j].LookAt = null;
                                break;
                            }
                        }
                    }
                }

                UnityEngine.Object.Destroy(outPlayerGameObject);
            }

            // With no incoming object the slot's Player and controller are disposed, leaving an
            // empty slot.
            GameObject inPlayerGameObject = m_players[(int)side, inPlayerNo].Obj;
            if (inPlayerGameObject == null)
            {
                Util.Dispose(ref m_players[(int)side, inPlayerNo].Player);
                Util.Dispose(ref m_players[(int)side, inPlayerNo].Ctrl);
            }
            else
            {
                m_players[(int)side, inPlayerNo].IsDelayedActivation = true;
                if (!delayActivation)
                {
                    ChangedPlayerActivation(side, inPlayerNo);
                }

                // The incoming player inherits keeper status from the player leaving, so a keeper
                // substitution stays a keeper.
                if (m_players[(int)side, outPlayerNo].Ctrl != null)
                {
                    m_players[(int)side, inPlayerNo].Ctrl.IsKeeper = m_players[(int)side, outPlayerNo].Ctrl.IsKeeper;
                }
            }
            KickOutPlayer(new PlayerID(side, outPlayerNo));
        }

        /// <summary>
        /// Binds the slot's Player and head look-at to the incoming object. The first call only
        /// sets IsDelayedActivation; a call that finds it set shows the object and marks the slot
        /// active. Either way the controller is moved to CurrentTime.
        /// </summary>
        public void ChangedPlayerActivation(Side side, int inPlayerNo)
        {
            GameObject inPlayerGameObject = m_players[(int)side, inPlayerNo].Obj;
            if (inPlayerGameObject == null)
            {
                return;
            }

            if (m_players[(int)side, inPlayerNo].IsDelayedActivation)
            {
                inPlayerGameObject.SetActive(true);
            }

            m_players[(int)side, inPlayerNo].Player.ChangeGameObject(inPlayerGameObject);
            m_players[(int)side, inPlayerNo].LookAtCtrl.AttachTo(inPlayerGameObject.transform,
                Stage.HeadBoneName);
            if (m_players[(int)side, inPlayerNo].IsDelayedActivation)
            {
                m_players[(int)side, inPlayerNo].IsActive = true;
            }
            else
            {
                m_players[(int)side, inPlayerNo].IsDelayedActivation = true;
            }

            // Skipping the controller to the present stops it from replaying the stretch of time
            // it missed while inactive.
            m_players[(int)side, inPlayerNo].Ctrl.Skip(CurrentTime);
        }

        /// <summary>
        /// Cancels every scheduler task owned by the player's controller, from time 0 onwards, so
        /// no queued animation runs on disposed objects. It then disposes the slot's objects, marks
        /// it inactive and frees the player's data resources.
        /// </summary>
        public void KickOutPlayer(PlayerID playerId)
        {
            m_scheduler.CancelTaskesOnOrAfter(0f, m_players[(int)playerId.Side, playerId.No].Ctrl);
            Util.Dispose(ref m_players[(int)playerId.Side, playerId.No].Player);
            Util.Dispose(ref m_players[(int)playerId.Side, playerId.No].Ctrl);
            Util.Dispose(ref m_players[(int)playerId.Side, playerId.No].Obj);
            m_players[(int)playerId.Side, playerId.No].IsActive = false;

            MatchCommon.Common.Data.ClearResources(playerId);
        }
        #endregion

        /// <summary>
        /// Must run before StartScene, which clears the replay data unconditionally. It takes the
        /// current camera config, whatever was set by then.
        /// </summary>
        public void SetReplayDataSize(int frameCount, int eventCount)
        {
            m_replayData = ScriptableObject.CreateInstance<ReplayData>();
            m_replayData.FrameCapacity = frameCount;
            m_replayData.EventCapacity = eventCount;

            m_replayData.SetCameraConfig(m_camera.CameraConfig);
        }

        /// <summary>
        /// Same readiness check that ChangeMembers runs before applying changes. Queued changes
        /// whose incoming object or model can't be found count as ready.
        /// </summary>
        public bool IsChangeMembersReady()
        {
            MatchStats stat = MatchCommon.Common.Stats;
            List<MatchMemberChange> memberChanges = stat.MemberChanges;
            foreach (MatchMemberChange memberChange in memberChanges)
            {
                PlayerID playerId = new PlayerID(memberChange.Side, memberChange.InPlayerNo);
                Transform obj = stat.FindNamedObject(Util.PlayerName(playerId));
                if (obj == null)
                {
                    continue;
                }

                PlayerModel model = obj.GetComponent<PlayerModel>();
                if (model == null)
                {
                    continue;
                }

                if (!model.IsFinished)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// All or nothing: if any incoming model is still loading it returns false and changes
        /// nothing. Otherwise it applies every queued change without delayed activation and empties
        /// the queue.
        /// </summary>
        public bool ChangeMembers()
        {
            MatchStats stat = MatchCommon.Common.Stats;
            List<MatchMemberChange> memberChanges = stat.MemberChanges;
            foreach (MatchMemberChange memberChange in memberChanges)
            {
                PlayerID playerId = new PlayerID(memberChange.Side, memberChange.InPlayerNo);
                Transform obj = stat.FindNamedObject(Util.PlayerName(playerId));
                if (obj == null)
                {
                    continue;
                }

                PlayerModel model = obj.GetComponent<PlayerModel>();
                if (model == null)
                {
                    continue;
                }

                if (!model.IsFinished)
                {
                    return false;
                }
            }

            foreach (MatchMemberChange memberChange in memberChanges)
            {
                ChangePlayer(memberChange.Side, memberChange.OutPlayerNo, memberChange.InPlayerNo, false);
            }
            memberChanges.Clear();

            return true;
        }

        /// <summary>
        /// Only records the jump target; updateSkip applies it after the current step.
        /// </summary>
        private void skip(float time)
        {
            m_nextTime = time;
        }

        /// <summary>
        /// Advances playback by one frame and returns the unused part of deltaTime in unscaled
        /// time. With recording on, CurrentTime 10.0 and a scaled delta of 0.12, it updates to
        /// 10.05, then 10.10, then 10.12. The last step writes no frame because it isn't past 10.10
        /// + 0.03.
        /// </summary>
        public float UpdateDelta(float deltaTime)
        {
            deltaTime = correctDeltaTime(deltaTime);
            deltaTime = updateDeltaAI(deltaTime);

            bool skipped = false;
            float targetUpcomingTime = CurrentTime + deltaTime;
            for (; ; )
            {
                float upcomingTime = checkFence(targetUpcomingTime);
                // A fence at or before CurrentTime allows no progress. Before any sub-step the
                // call returns the whole remaining delta; after one, it carries on to the target.
                if (upcomingTime <= CurrentTime)
                {
                    if (!skipped)
                    {
                        return decorrectRemainDeltaTime(targetUpcomingTime - upcomingTime);
                    }
                    upcomingTime = targetUpcomingTime;
                }

                // Long spans are cut into recorded sub-steps that only advance animation, so the
                // replay keeps a frame at least every MaxReplayRecordDeltaTime.
                if ((upcomingTime - CurrentTime) > MaxReplayRecordDeltaTime && m_enableReplayRecording)
                {
                    float recordTime = CurrentTime + MaxReplayRecordDeltaTime;
                    update(recordTime, true, Player.UpdateMode.UpdateAnim);
                    m_lastReplayRecordTime = recordTime;
                    skipped = true;
                    continue;
                }

                {
                    // Final step of the frame. It reaches the fence or target with normal
                    // animation playback, applies any pending jump, and returns the leftover. With
                    // recording off, CurrentTime 10.0, a 0.12 delta, Speed 2 and a fence at 10.07,
                    // it returns 0.05 / 2 = 0.025.
                    float updatingTime = upcomingTime;
                    bool needRecordReplay = false;
                    if (updatingTime > m_lastReplayRecordTime + MinReplayRecordDeltaTime)
                    {
                        needRecordReplay = true;
                        m_lastReplayRecordTime = updatingTime;
                    }
                    update(updatingTime, needRecordReplay, Player.UpdateMode.PlayAnim);
                    updateSkip();
                    return decorrectRemainDeltaTime(targetUpcomingTime - upcomingTime);
                }
            }
        }

        /// <summary>
        /// Scales frame time by Speed, or by SkipSpeed while skipping outside a sync. A speed of 0
        /// or less or a non-positive delta gives 0. The speed used is remembered for
        /// decorrectRemainDeltaTime.
        /// </summary>
        private float correctDeltaTime(float deltaTime)
        {
            float speed = Speed;
            if (Skip && !m_syncing)
            {
                speed = (speed <= 0f) ? 0f : SkipSpeed;
                match.render.MatchRenderMan.GetInstance().RenderDeltaTime = SkipRenderDeltaTime;
            }
            m_lastCorrectSpeed = speed;

            deltaTime = deltaTime * speed;

            if (deltaTime <= 0f)
            {
                return 0f;
            }

            return deltaTime;
        }

        /// <summary>
        /// With a remembered speed of 0 or less the value is returned unchanged.
        /// </summary>
        private float decorrectRemainDeltaTime(float deltaTime)
        {
            float speed = m_lastCorrectSpeed;
            if (speed > 0f)
            {
                deltaTime /= speed;
            }
            return deltaTime;
        }

        /// <summary>
        /// Does nothing unless the jump target lies beyond CurrentTime; the default 0 and the -1
        /// set after a jump never trigger it. A jump moves the clock, scheduler, ball, camera and
        /// every controller to the target together.
        /// </summary>
        private void updateSkip()
        {
            if (m_nextTime <= CurrentTime)
            {
                return;
            }

            float time = m_nextTime;
            m_nextTime = -1;

            CurrentTime = time;
            m_scheduler.SetCurrentTime(time);
            if (m_ball.Ctrl != null)
            {
                m_ball.Ctrl.Skip(time);
            }

            if (m_camera.Ctrl != null)
            {
                m_camera.Ctrl.Skip(time);
            }

            for (int i = 0; i < m_players.GetLength(0); ++i)
            {
                for (int j = 0; j < m_players.GetLength(1); ++j)
                {
                    PlayerContext player = m_players[i, j];
                    if (player.Ctrl != null)
                    {
                        player.Ctrl.Skip(time);
                    }
                }
            }
        }

        /// <summary>
        /// Playback may only advance as far as the AI has produced messages, so the delta is cut to
        /// that limit.
        /// </summary>
        private float updateDeltaAI(float deltaTime)
        {
            float updatable = receiveAIMessages(deltaTime);
            if (updatable != deltaTime)
            {
                deltaTime = updatable;
            }

            return deltaTime;
        }

        /// <summary>
        /// Fences are taken from the front in insertion order. With fences [3.0, 4.0] and time 3.5
        /// it returns 3.0, removes it, and leaves 4.0.
        /// </summary>
        private float checkFence(float time)
        {
            while (m_updateFence.Count > 0)
            {
                float fenceTime = m_updateFence[0];
                if (fenceTime > time)
                {
                    break;
                }

                time = fenceTime;
                m_updateFence.RemoveAt(0);
            }

            return time;
        }

        /// <summary>
        /// Tells the queue how far playback wants to go and lets it run its messages with this
        /// manager. It reads the reached AI time back, cuts the delta to it, and reports the
        /// resulting playback time to the queue. Example: CurrentTime 5.0, delta 0.1 and AI time
        /// 5.06 give a delta of 0.06.
        /// </summary>
        private float receiveAIMessages(float deltaTime)
        {
            m_aiMessageQueue.SetPlaybackUpdateTime(CurrentTime + deltaTime);

            AIMessageArgs args = m_aiMessageArgs;
            args.Man = this;
            CurrentAITime = m_aiMessageQueue.Invoke(args);

            float updatable = CurrentTime + deltaTime;
            if (updatable > CurrentAITime)
            {
                deltaTime = CurrentAITime - CurrentTime;
            }
            m_aiMessageQueue.SetPlaybackTime(CurrentTime + deltaTime, true);

            return deltaTime;
        }

        /// <summary>
        /// One playback step to time. Player and ball update tasks are queued and run together with
        /// any event closures due by then. Look-at, camera and stadium animation are then updated
        /// from the new positions, and a replay frame is written if requested.
        /// </summary>
        private void update(float time, bool needRecordReplay, Player.UpdateMode updateMode)
        {
            float deltaTime = time - CurrentTime;
            CurrentTime = time;

            for (int i = 0; i < m_players.GetLength(0); ++i)
            {
                for (int j = 0; j < m_players.GetLength(1); ++j)
                {
                    PlayerContext context = m_players[i, j];
                    if (!context.IsActive)
                    {
                        continue;
                    }

                    Player player = context.Player;
                    // Each player's task is owned by its controller, so KickOutPlayer can cancel
                    // it.
                    IEnumerator<object> task = player.CreateUpdateTask(time, updateMode, null);
                    m_scheduler.AddTask(time, 0, context.Ctrl, task);
                }
            }

            Ball ball = m_ball.Ball;
            if (ball != null)
            {
                m_ball.Ctrl.UpdateAITarget(time);
                IEnumerator<object> ballUpdateTask = ball.CreateUpdateTask(time, true);
                m_scheduler.AddTask(time, 0, null, ballUpdateTask);
            }

            // Runs every task due by time, including closures queued by the recorder methods, so
            // their effects land inside this step.
            m_scheduler.Update(time);

            // Read after the scheduler update, so players look at where the ball is now.
            Vector3 ballPos = Vector3.zero;
            if (m_ball.Obj != null)
            {
                ballPos = m_ball.Obj.transform.position;
            }

            for (int i = 0; i < m_players.GetLength(0); ++i)
            {
                for (int j = 0; j < m_players.GetLength(1); ++j)
                {
                    PlayerContext context = m_players[i, j];
                    PlayerController ctrl = context.Ctrl;
                    if (ctrl != null)
                    {
                        ctrl.UpdateLookAt(deltaTime, ballPos);
                    }
                }
            }

            if (m_camera.Ctrl != null)
            {
                m_camera.Ctrl.Update(time, m_ball.Ctrl);
            }
			UpdateDeltaTexAnim(deltaTime);

            // Writing a frame needs replay data and a ball object, since both are used without
            // checks here.
            if (needRecordReplay && m_enableReplayRecording)
            {
                m_replayData.BeginFrame(time);
                GameObject ballObj = m_ball.Obj;
                m_replayData.SetBall(ballObj.transform.position, ballObj.transform.rotation);

                for (int i = 0; i < 2; ++i)
                {
                    for (int j = 0; j < 18; ++j)
                    {
                        PlayerContext playerContext = m_players[i, j];
                        PlayerController ctrl = playerContext.Ctrl;
                        Player player = playerContext.Player;
                        GameObject playerObj = playerContext.Obj;
                        PlayerID playerId = new PlayerID((Side)i, j);
                        // Missing, disposed or hidden players are written as skipped, so every
                        // frame still holds an entry for all 36 slots.
                        if ((ctrl == null) || (player == null) || (playerObj == null))
                        {
                            m_replayData.SkipPlayer(playerId);
                            continue;
                        }
                        if (!playerObj.activeSelf)
                        {
                            m_replayData.SkipPlayer(playerId);
                            continue;
                        }

                        player.Record(m_replayData, playerId);
                        // The head rotation is stored only while look-at is enabled and a head
                        // bone was found.
                        if (playerContext.LookAtCtrl.Enable)
                        {
                            Transform head = playerContext.LookAtCtrl.Head;
                            if (head != null)
                            {
                                m_replayData.SetPlayerLookAt(playerId, head.localRotation);
                            }
                        }
                    }
                }

                m_replayData.SetCamera(m_camera.Camera.Position, m_camera.Camera.LookAt);
                m_replayData.SetCameraNo(m_camera.CameraNo);
                m_replayData.SetTexAnim(TexAnimTime);
                m_replayData.EndFrame();
            }
        }
    }
}
