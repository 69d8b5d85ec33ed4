/*
 * Drives a character's animation queue along absolute time. Callers queue clips with PushAnim, or
 * a select handler supplies them, and the enumerator tasks from CreateUpdateTask and
 * CreateChangeAnimTask advance time, stopping at each clip's blend, knock, stop or event point to
 * switch or notify. Root motion from the current clip, shifted by a base offset and eased by the
 * position and rotation correctors, is written to the root transform. Two Anim3DPlayer instances
 * share one skeleton binder so the outgoing clip can be cross-faded into the new one. The first
 * node of the queue is the playing clip, and an idle clip is queued when the queue runs dry,
 * except when a Change-mode stop re-queues the finished clip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using System.Collections;
using Debug = UnityEngine.Debug;
using anim3d;
using match.replay;
namespace match.playback
{
    // =========================================================================
    // class Player
    //
    internal partial class Player : BaseClass
    {
        /// <summary>
        /// Selects what updateTask does after time has advanced: UpdateOnly moves only time and
        /// root motion, UpdateAnim also computes the blend weight, and PlayAnim samples, blends and
        /// writes the pose to the binder.
        /// </summary>
        public enum UpdateMode
        {
            UpdateOnly,
            UpdateAnim,
            PlayAnim,
        }
        /// <summary>
        /// Mode passed to updateTask. Continue and Idle must come without a select handler, and
        /// Next, Change and Start must come with one. Any mode other than Continue forces the
        /// current clip to stop once the target time is reached, and it installs the given handler
        /// for the next clip.
        /// </summary>
        public enum NextAnimMode
        {
            Continue,
            Next,
            Idle,
            Start,
            Change,
        }
        /// <summary>
        /// Why updateTask stopped at a time: the clip reached its blend time, or the clip's knock,
        /// stop or event time came first.
        /// </summary>
        public enum StopCause
        {
            AnimLoopTime,
            AnimKnockTime,
            AnimStopTime,
            AnimEventTime,
        }
        /// <summary>
        /// Return value of a SelectHandler. Yield makes prepareAnimations return false, so the
        /// caller waits a frame and asks again. Finished clears the stored handler.
        /// </summary>
        public enum HandlerResult
        {
            Finished,
            Continue,
            Yield,
        }
        /// <summary>
        /// Asked for the next clip when the queue is empty. It gets the current time, the info of
        /// the clip that just ended, and the cause of the stop.
        /// </summary>
        public delegate HandlerResult SelectHandler(float currentTime, AnimInfo prevClip, StopCause stopCause);
        public delegate void CorrectAnimationHandler(PlayerAnimation anim, object param, Anim3DPlayer player, PositionCorrector positionCorrector, RotationCorrector rotationCorrect);
        public delegate void StopHandler();
        public delegate bool AfterUpdateHandler(AfterUpdateHandlerArgs args);
        public delegate void EventHandler(float currentTime, PlayerAnimation anim, Anim3DPlayer player);

        /// <summary>
        /// Upper limit in seconds on the cross-fade duration, which is otherwise half of the new
        /// clip's blend time.
        /// </summary>
        private const float MaxBlendTime = 0.1f;
        private const float BlendTargetChangeThreshold = 0.8f;
        /// <summary>
        /// Number of consecutive zero-length steps updateTask allows before it jumps straight to
        /// the target time.
        /// </summary>
        private const int RetryTimes = 10;
        /// <summary>
        /// Bounds how many frames updateTask and the after-update handler may yield while waiting,
        /// so a handler that keeps yielding cannot stall the task forever.
        /// </summary>
        private const int LiveLockCheckCount = 10;
        /// <summary>
        /// Bone whose local rotation and position are zeroed before the pose is written, because
        /// root motion is applied to the root transform instead.
        /// </summary>
        private const int RootMotionBoneIndex = 0;

        public PlayerAnimationDB AnimationDB { get; private set; }
        public match.playback.behavior.IdleParameters IdleParameters { get; private set; }

        /// <summary>
        /// Binds the skeleton to the transform hierarchy. Both animation players copy from it and
        /// write their pose back to it.
        /// </summary>
        private SkeletonBinder m_binder;
        private Anim3DPlayer m_animPlayer;
        /// <summary>
        /// Holds the outgoing clip during a cross-fade. It is swapped with m_animPlayer when the
        /// next different clip starts.
        /// </summary>
        private Anim3DPlayer m_blendAnimPlayer;
        /// <summary>
        /// Absolute time at which the current cross-fade started. The blend weight is (time -
        /// m_blendBaseTime) / m_blendDuration.
        /// </summary>
        private float m_blendBaseTime;
        private float m_blendDuration;
        /// <summary>
        /// Set when PlayAnim has sampled and blended this frame. The next clip change then swaps
        /// the players so that the sampled outgoing pose keeps playing in the blend player.
        /// </summary>
        private bool m_blendAnimUpdated;

        /// <summary>
        /// The first node is the clip now playing. Later nodes are played in order as each one
        /// stops.
        /// </summary>
        private LinkedList<PlayerAnimation> m_anims;   // 遷移してくるアニメーション
        private float m_currentTime;                // ヒットエフェクト再生位置計算用基準時間
        private float m_currentRotY;                // ヒットエフェクト再生位置計算用基準方向（位置は%scaleする）
        private PlayerAnimation m_currentAnim = null;   // 現在のアニメーション

        /// <summary>
        /// True when the clips now queued were supplied by a select handler. Only then is
        /// OnCorrectAnimation invoked; otherwise the speed is reset to 1 and the correctors are
        /// turned off.
        /// </summary>
        private bool m_selectedByHandler;
        private PositionCorrector m_positionCorrector;           // 移動補正
        private RotationCorrector m_rotationCorrector;           // 回転補正

        /// <summary>
        /// Origin that root motion is added to. Only x and z are overwritten when a clip change
        /// bakes the current position in.
        /// </summary>
        private Vector3 m_basePos;                   // キャラクタ原点座標
        private float m_baseRotY;                   // キャラクタ原点方向
        /// <summary>
        /// Subtracted from root motion so that a repeat of the same clip continues from the current
        /// position. It is reset to zero on each clip change.
        /// </summary>
        private Vector3 m_basePosOffset;
        private Transform m_rootTransform;

        /// <summary>
        /// Handler consulted by prepareAnimations when the queue is empty. m_nextSelectHandler
        /// holds a Next-mode handler until the current clip actually stops.
        /// </summary>
        private SelectHandler m_selectHandler;
        private SelectHandler m_nextSelectHandler;

        // -------------------------------------------------------------------------
        // コンストラクタ
        private Player(
            Transform rootTransform,
            PlayerAnimationDB animationDB)
        {
            // Captures the starting transform as the root-motion origin, builds a binder and two
            // players over the same hierarchy, and then queues and seeks an idle clip, so
            // m_currentAnim is set before any update.
            AnimationDB = animationDB;
            IdleParameters = new match.playback.behavior.IdleParameters();
            m_rootTransform = rootTransform;
            m_positionCorrector = new PositionCorrector();
            m_rotationCorrector = new RotationCorrector();
            m_basePos = m_rootTransform.localPosition;
            m_baseRotY = QuaternionEx.EulerAngleYDeg(m_rootTransform.localRotation);
            m_basePosOffset = Vector3.zero;

            m_anims = new LinkedList<PlayerAnimation>();

            // Create player and binder
            var hierarchies = AnimationDB.Hrc;
            m_binder = SkeletonBinder.Create(hierarchies, m_rootTransform, setUserData: true);
            m_animPlayer = Anim3DPlayer.Create(hierarchies, m_binder);
            m_blendAnimPlayer = Anim3DPlayer.Create(hierarchies, m_binder);

            // The base yaw and the current yaw both start from the root transform's rotation.
            m_currentRotY = QuaternionEx.EulerAngleYDeg(m_rootTransform.localRotation);
            m_currentTime = 0.0f;
            resetAnim();
        }

        // -------------------------------------------------------------------------
        // 破棄
        public override void Dispose()
        {
            // Releases the binder and both players before the base class.
            Util.Dispose(ref m_binder);
            Util.Dispose(ref m_animPlayer);
            Util.Dispose(ref m_blendAnimPlayer);
            base.Dispose();
        }

        public static Player Create(Transform rootTransform, PlayerAnimationDB animationDB)
        {
            // Construction goes only through this factory.
            return new Player(rootTransform, animationDB);
        }

        // -------------------------------------------------------------------------
        // キャラクタ更新
        public void ChangeGameObject(GameObject gameObject)
        {
            // Rebinds to a new character object. The old binder is disposed, and a new binder is
            // built over the new root and copied into both players' skeletons. Base position, yaw
            // and the queue are left unchanged.
            Util.Dispose(ref m_binder);

            m_rootTransform = gameObject.transform;
            // 再バインド
            var hierarchies = AnimationDB.Hrc;
            m_binder = SkeletonBinder.Create(hierarchies, m_rootTransform, setUserData: true);
            m_animPlayer.Skeleton.CopyFrom(m_binder);
            m_blendAnimPlayer.Skeleton.CopyFrom(m_binder);
        }

        // -------------------------------------------------------------------------
        // 最近座標・方向補正ハンドラ
        public event CorrectAnimationHandler OnCorrectAnimation;

        /// <summary>
        /// Returns an enumerator that runs updateTask up to startTime in UpdateOnly mode with the
        /// given transition mode and handler. The caller must step it until it ends; it yields 0 on
        /// each frame it waits.
        /// </summary>
        public IEnumerator<object> CreateChangeAnimTask(float startTime, NextAnimMode nextAnimMode, SelectHandler selectFunc, bool important = false)
        {
            return updateTask(startTime, null, UpdateMode.UpdateOnly, nextAnimMode, selectFunc);
        }

        /// <summary>
        /// Appends a clip to the end of the queue. A stopTime of -1 means the clip has no stop
        /// point and runs until its blend time.
        /// </summary>
        public void PushAnim(AnimInfo info, bool isAction, object param, float stopTime = -1)
        {
            var anim = new PlayerAnimation
            {
                Info = info,
                Parameter = param,
                Action = isAction,
                StopTime = stopTime,
            };
            m_anims.AddLast(anim);
        }

        public void PushAnim(PlayerAnimationInfo info, bool isAction, object param, float stopTime = -1)
        {
            // Converts the table entry into an AnimInfo and queues it the same way.
            var animInfo = AnimInfo.Create(info);
            PushAnim(animInfo, isAction, param, stopTime);
        }

        /// <summary>
        /// Draws an idle clip id from IdleParameters, fetches it from the database and queues it.
        /// It clears m_selectedByHandler so that the idle clip gets no correction and a speed of 1.
        /// </summary>
        private void pushIdleAnim()
        {
            // idle アニメーション抽選
            var idleParameters = IdleParameters;
            int id = idleParameters.SelectAnimation();
            var animInfo = AnimationDB.Get(id);
            PushAnim(animInfo, false, null);
            m_selectedByHandler = false;
        }

        /// <summary>
        /// Queues an idle clip and makes it current immediately. The queue is expected to be empty
        /// beforehand, so the new clip is the first node.
        /// </summary>
        private void resetAnim()
        {
            pushIdleAnim();

            m_currentAnim = m_anims.First.Value;
            var info = m_currentAnim.Info;
            info.ApplyTo(m_animPlayer);
            m_animPlayer.UpdateDelta(0);    // 先頭にシーク
        }

        /// <summary>
        /// Sets an absolute time at which updateTask stops the current clip with AnimKnockTime. The
        /// call is ignored when no clip is current.
        /// </summary>
        public void KnockAnimSelector(float time)
        {
            var anim = m_currentAnim;
            if (anim == null)
            {
                return;
            }

            anim.KnockTime = time;
        }

        /// <summary>
        /// Returns an enumerator that advances to time in Continue mode. The updateMode and func
        /// decide the sampling and the after-update callback.
        /// </summary>
        public IEnumerator<object> CreateUpdateTask(float time, UpdateMode updateMode = UpdateMode.UpdateOnly, AfterUpdateHandler func = null)
        {
            return updateTask(time, func, updateMode, NextAnimMode.Continue, null);
        }

        // -------------------------------------------------------------------------
        // 更新
        private IEnumerator<object> updateTask(float targetTime, AfterUpdateHandler afterUpdateHandler, UpdateMode updateMode, NextAnimMode nextAnimMode, SelectHandler selectFunc)
        {
            // Checks that the handler matches the mode: Continue and Idle need none, and Next,
            // Change and Start need one.
            Debug.Assert(!(nextAnimMode == NextAnimMode.Continue || nextAnimMode == NextAnimMode.Idle) || selectFunc == null);
            Debug.Assert(!(nextAnimMode == NextAnimMode.Next || nextAnimMode == NextAnimMode.Change || nextAnimMode == NextAnimMode.Start) || selectFunc != null);

            // Local working time. Each loop pass moves it to the next stop point or to targetTime,
            // whichever comes first.
            var currentTime = m_currentTime;

            // まだ生きてても実質のところアニメーションが止まっている状況では更新しない
            if (targetTime < 0)
            {
                // A negative target means no time passes, and a target earlier than the current
                // time is raised to the current time, so time never runs backwards.
                targetTime = currentTime;
            }
            if (targetTime < currentTime)
            {
                targetTime = currentTime;
            }

            var animPlayer = m_animPlayer;
            // A player that is missing, has a negative speed, or has a binding error only advances
            // m_currentTime. No animation or root motion runs.
            if (animPlayer == null || animPlayer.Speed < 0 || m_binder == null || m_binder.BindErrorOccurred)
            {
                m_currentTime = targetTime;
                yield break;
            }
            // Fills the queue from the select handler, yielding one frame for each Yield answer,
            // for at most LiveLockCheckCount frames.
            for (int liveLockCheck = 0; liveLockCheck < LiveLockCheckCount && !prepareAnimations(currentTime, StopCause.AnimStopTime); ++liveLockCheck)
            {
                yield return 0;
            }

            // update で idle に繋いだ事にしとく
            if (m_anims.Count == 0)
            {
                pushIdleAnim();
            }

            // 遷移時の指定が Next だった場合は次に連鎖するハンドラを覚えておいて、
            // ハンドラは無視する
            if (nextAnimMode == NextAnimMode.Next)
            {
                // A Next handler is kept back until the current clip stops, and it is then
                // promoted to m_selectHandler.
                m_nextSelectHandler = selectFunc;
                selectFunc = null;
            }

            int retryTimes = 0;
            // Becomes true after the first clip change in this call, so Next mode only cuts off
            // the clip that was playing on entry.
            bool isFirstLoop = false;
            do
            {
                var nextMode = nextAnimMode;

                // ターゲットアニメが自動遷移(再生しない)の場合はアニメを変更する。
                // アクションハンドラからアニメを変更した場合はモード変更しない(キャンセル方式)
                if (nextMode == NextAnimMode.Next)
                {
                    // Next mode on a clip that was not handler-selected sets the clip's StopTime
                    // to the current time. The first pass then stops it at once with AnimStopTime.
                    if (m_selectedByHandler || isFirstLoop)
                    {
                        nextMode = NextAnimMode.Continue;
                    }
                    else
                    {
                        nextMode = NextAnimMode.Change;
                        m_anims.First.Value.StopTime = currentTime; // 即死
                    }
                }

                float animSpeed = animPlayer.Speed;
                float invAnimSpeed = 1 / animPlayer.Speed;

                var anim = m_anims.First.Value;
                var animInfo = anim.Info;
                float blendTime = animInfo.BlendTime;

                // Absolute time at which the clip's playhead reaches its blend time. For example,
                // at m_currentTime 2, blendTime 1.5, clip time 1.0 and speed 1, nextTime is 2.5.
                float nextTime = m_currentTime + (blendTime - animPlayer.Time) * invAnimSpeed;
                StopCause stopCause = StopCause.AnimLoopTime;
                float knockTime = anim.KnockTime;
                // The knock, stop and event times each replace nextTime when they are set (not
                // negative) and no later. The last one that applies decides the stop cause.
                if (nextTime < 0 || (knockTime >= 0 && knockTime <= nextTime))
                {
                    nextTime = knockTime;
                    stopCause = StopCause.AnimKnockTime;
                }
                float stopTime = anim.StopTime;
                if (nextTime < 0 || (stopTime >= 0 && stopTime <= nextTime))
                {
                    nextTime = stopTime;
                    stopCause = StopCause.AnimStopTime;
                }
                if (anim.EventHandler != null)
                {
                    float eventTime = anim.EventTime;
                    if (nextTime < 0 || (eventTime >= 0 && eventTime <= nextTime))
                    {
                        nextTime = eventTime;
                        stopCause = StopCause.AnimEventTime;
                    }
                }

                bool chainAnim = false;
                bool changeAnim = false;
                bool stopAnim = false;
                EventHandler eventHandler = null;
                StopHandler stopHandler = null;

                currentTime = targetTime;
                // Only a stop point within this call's target is handled now. Otherwise the pass
                // runs through to targetTime.
                if (nextTime >= 0 && nextTime <= targetTime)
                {
                    currentTime = nextTime;
                    switch (stopCause)
                    {
                        // At the blend time the clip is stopped and marked for chaining. When the
                        // next clip is the same animation, chaining rewinds it to the start.
                        case StopCause.AnimLoopTime:
                        default:
                            changeAnim = true;
                            stopAnim = true;
                            chainAnim = true;
                            break;
                        case StopCause.AnimKnockTime:
                            changeAnim = true;
                            stopAnim = true;
                            // Knock, stop and event times fire once, because each is reset to -1
                            // when it is handled.
                            anim.KnockTime = -1;
                            break;
                        case StopCause.AnimStopTime:
                            changeAnim = true;
                            stopAnim = true;
                            anim.StopTime = -1;
                            stopHandler = anim.StopHandler;
                            break;
                        case StopCause.AnimEventTime:
                            eventHandler = anim.EventHandler;
                            anim.EventTime = -1;
                            break;
                    }
                }
                // A zero-length step (for example, several stop points at the same time) is
                // allowed up to RetryTimes times in a row. On the next one the pass jumps to
                // targetTime.
                float timeDelta = currentTime - m_currentTime;
                if (0 < timeDelta)
                {
                    m_currentTime = currentTime;
                    retryTimes = 0;
                }
                else
                {
                    // このターンに経過する時刻は 0.この状態で次に進まない場合は終了できないので  
                    // 多少無茶だけど、強制的に終了する
                    ++retryTimes;
                    if (retryTimes > RetryTimes)
                    {
                        currentTime = targetTime;
                        timeDelta = currentTime - m_currentTime;
                    }
                }

                // アニメを切り替える場合はモードも continue に.
                if (currentTime >= targetTime && nextMode != NextAnimMode.Continue)
                {
                    changeAnim = true;
                    stopAnim = true;
                    m_selectHandler = selectFunc;
                }

                // Both players move by the same delta, so the outgoing clip keeps playing during a
                // cross-fade.
                animPlayer.SeekDelta(timeDelta);
                m_blendAnimPlayer.SeekDelta(timeDelta);

                // On a clip change the root position and yaw reached here are baked into the base,
                // so the next clip's root motion starts from this point.
                applyRootMotion(anim.Info, animPlayer.Time, doFix: changeAnim);

                // ストップハンドラを実行する
                if (stopHandler != null)
                {
                    // The stop handler runs before the event handler and before the queue moves
                    // on.
                    stopHandler();
                }

                // イベントハンドラを実行する
                if (eventHandler != null)
                {
                    eventHandler(currentTime, anim, animPlayer);
                }

                // アニメのオリジンを変える場合はここまで。
                if (changeAnim)
                {
                    // Marks that a change has happened in this call, which turns later Next-mode
                    // passes into Continue.
                    isFirstLoop = true;
                    m_basePosOffset = Vector3.zero;
                    if (!stopAnim)
                    {
                        animPlayer.Time = 0.0f;
                    }
                    else
                    {
                        // A Next-mode handler held back earlier now becomes the handler that
                        // prepareAnimations will ask.
                        if (m_nextSelectHandler != null)
                        {
                            m_selectHandler = m_nextSelectHandler;
                            m_nextSelectHandler = null;
                        }

                        // The stopped clip leaves the queue, and the queue is refilled from the
                        // handler, again yielding at most LiveLockCheckCount frames.
                        m_anims.RemoveFirst();
                        for (int liveLockCheckCounter = 0; liveLockCheckCounter < LiveLockCheckCount && !prepareAnimations(currentTime, stopCause); ++liveLockCheckCounter)
                        {
                            yield return 0;
                        }
                        if (m_anims.Count == 0)
                        {
                            // When the queue is still empty in Change mode, a blend-time stop
                            // chains to idle. Other stops put the finished clip back and go round
                            // the loop again, so the handler is asked again at the next stop
                            // point.
                            if (nextMode == NextAnimMode.Change)
                            {
                                if (chainAnim)
                                {
                                    pushIdleAnim();
                                }
                                else
                                {
                                    // とりあえずanimを押し込んで次へ
                                    m_anims.AddLast(anim);
                                    continue;
                                }
                            }
                            else
                            {
                                pushIdleAnim();
                            }
                        }
                        anim = m_anims.First.Value;
                        m_currentAnim = anim;

                        var prevInfo = animInfo;
                        animInfo = anim.Info;
                        // Same animation: a chained repeat rewinds to frame 0, and otherwise the
                        // clip keeps its playhead.
                        if (animInfo.IsSameAnims(prevInfo))
                        {

                            if (chainAnim)
                            {
                                // 同じアニメに遷移する場合は block に頭出し
                                animPlayer.Time = 0.0f;
                            }
                            else
                            {
                                // 同じクリップ遷移ならオフセットすることで座標はつながる
                                var animDir = animInfo.RootMotion(animPlayer.Time, Vector3.zero, m_baseRotY, m_rootTransform.localScale.x);
                                animDir.y = 0;
                                m_basePosOffset = animDir;
                                m_basePos = m_rootTransform.localPosition;
                            }
                        }
                        else
                        {
                            // アニメのクリップが違う場合は滑らかに遷移するために前のアニメーションをブレンドする
                            m_blendBaseTime = currentTime;
                            m_blendDuration = blendTime / 2;    // 半分ブレンドに使用する
                            if (m_blendDuration > MaxBlendTime)
                            {
                                m_blendDuration = MaxBlendTime;
                            }
                            if (m_blendAnimUpdated)
                            {
                                // 更新済みのアニメーションを次の参照元に持ってくる
                                var tmp = animPlayer;
                                // The sampled player holding the outgoing clip becomes the blend
                                // player, and the other player is reused for the new clip.
                                animPlayer = m_blendAnimPlayer;
                                m_animPlayer = animPlayer;
                                m_blendAnimPlayer = tmp;
                                m_blendAnimUpdated = false;
                            }
                            animInfo.ApplyTo(animPlayer);    // 現在のアニメーションの方向に合わせて C.H の再生位置をずらしておく
                        }

                        // 最短補正スタイルが公開されているなら
                        if (m_selectedByHandler && OnCorrectAnimation != null)
                        {
                            // Subscribers may adjust the speed and set corrector targets for
                            // handler-selected clips. The blend is then shortened to (blendTime /
                            // 2) / speed; at speed 2 with blendTime 0.3, a duration of 0.1 becomes
                            // 0.075.
                            OnCorrectAnimation(anim, anim.Parameter, animPlayer, m_positionCorrector, m_rotationCorrector);
                            // Blendはある場合でも、Blend終了時間がBeginTimeより短くなるようにクランプする。
                            if (m_blendDuration >= (blendTime / 2) / animPlayer.Speed)
                            {
                                m_blendDuration = (blendTime / 2) / animPlayer.Speed;
                            }
                        }
                        else
                        {
                            // 補正なしだったらアニメーション速度も強制リセット
                            animPlayer.Speed = 1;
                            m_positionCorrector.Enable = false;
                            m_rotationCorrector.Enable = false;
                        }
                    }
                }
            } while (currentTime < targetTime);

            // The target is reached, including after a forced jump. The pose work below uses this
            // time.
            m_currentTime = targetTime;

            // --- アニメーション操作 ---
            switch (updateMode)
            {
                case UpdateMode.UpdateOnly:
                    break;

                // main 側でアニメーションのサンプリングを行うのでブレンドアニメーションの再生だけ
                case UpdateMode.UpdateAnim:                {
                    var blendAnimPlayer = m_blendAnimPlayer;
                    float blendWeight = 0;
                    if (blendAnimPlayer.CurrentAnim != null)
                    {
                        // The blend weight grows linearly from 0 at m_blendBaseTime. At duration
                        // 0.1 and t 0.04 it is 0.4. Outside [0, duration) the blend clip is
                        // dropped and the weight is 0.
                        float t = targetTime - m_blendBaseTime;
                        if (t >= m_blendDuration || t < 0)
                        {
                            blendAnimPlayer.Anim = null;
                        }
                        else
                        {
                            blendWeight = t / m_blendDuration;
                        }
                    }
                    CurrentBlendWeight = blendWeight;
                    break; }

                // 再生する場合はブレンドアニメーションもアニメーションを行う
                case UpdateMode.PlayAnim:
                    {
                        // Samples the main player's pose at its current time before it is blended
                        // with the outgoing pose.
                        animPlayer.UpdateDelta(0.0f);   // サンプリング

                        var blendAnimPlayer = m_blendAnimPlayer;
                        float blendWeight = 0;
                        if (blendAnimPlayer.CurrentAnim != null)
                        {
                            float t = targetTime - m_blendBaseTime;
                            if (t >= m_blendDuration || t < 0)
                            {
                                blendAnimPlayer.Anim = null;
                            }
                            else
                            {
                                blendWeight = t / m_blendDuration;
                                // Mixes the blend player's pose into the main skeleton by
                                // blendWeight.
                                animPlayer.Skeleton.Blend(blendAnimPlayer.Skeleton, animPlayer.Skeleton, blendWeight);   // ブレンド
                            }
                        }
                        CurrentBlendWeight = blendWeight;
                        // Tells the next clip change that this player pair has been sampled, so
                        // the players are swapped.
                        m_blendAnimUpdated = true;

                        // Hip 更新
                        animPlayer.Skeleton.SetRot(RootMotionBoneIndex, Quaternion.identity);
                        animPlayer.Skeleton.SetPos(RootMotionBoneIndex, Vector3.zero);
                        animPlayer.Skeleton.CopyTo(m_binder);
                        break;
                    }
            }

            if (afterUpdateHandler != null)
            {
                // Calls the handler until it returns true, yielding a frame after each false, for
                // at most LiveLockCheckCount calls. It is passed a null argument.
                for (int liveLockCheckCounter = 0; liveLockCheckCounter < LiveLockCheckCount; ++liveLockCheckCounter)
                {
                    AfterUpdateHandlerArgs args = null;
                    bool result = afterUpdateHandler(args);
                    if (result)
                    {
                        break;
                    }
                    yield return 0;
                }
            }
        }

        // -------------------------------------------------------------------------
        // キューからアニメを取得
        private bool prepareAnimations(float currentTime, StopCause stopCause)
        {
            // Reports whether updateTask may go on. A non-empty queue needs no handler. The method
            // returns false only when the handler answers Yield, and it may return true with the
            // queue still empty; the caller then queues idle.
            if (m_anims.Count > 0)
            {
                return true;
            }
            // Needs a current clip, which the constructor guarantees through resetAnim.
            var prevClip = m_currentAnim.Info;
            var selectFunc = m_selectHandler;
            // With no handler, the answer counts as Continue.
            switch (selectFunc != null ? selectFunc(currentTime, prevClip, stopCause) : HandlerResult.Continue)
            {
                case HandlerResult.Continue:
                    break;
                case HandlerResult.Yield:
                    return false;   // 現時点では継続しない
                case HandlerResult.Finished:
                    m_selectHandler = null;
                    break;
            }

            // ハンドラでアニメを積んだ場合は、ハンドラから遷移したものと見なす
            if (m_anims.Count > 0)
            {
                // Anything the handler queued counts as handler-selected, which enables
                // OnCorrectAnimation in updateTask.
                m_selectedByHandler = true;
            }
            return true;
        }

        // -------------------------------------------------------------------------
        // ルートモーション適用
        private void applyRootMotion(AnimInfo info, float clipTime, bool doFix)
        {
            // RootMotion returns the position in x and z and the yaw in degrees in y. The offset
            // is removed, then the correctors ease both toward their targets at m_currentTime.
            var _pos = info.RootMotion(clipTime, m_basePos, m_baseRotY, m_rootTransform.localScale.x);
            _pos -= m_basePosOffset; // ブレンド用オフセット
            Vector3 pos = m_positionCorrector.Correct(m_currentTime, _pos);
            float rotY = m_rotationCorrector.Correct(m_currentTime, _pos.y);

            // The transform stays on the ground plane, and the yaw from y becomes the rotation.
            pos.y = 0;
            m_rootTransform.localPosition = pos;
            m_rootTransform.localRotation = Quaternion.AngleAxis(rotY, Vector3.up);
            m_currentRotY = rotY;

            // 座標・方向を基準位置と同化する
            if (doFix)
            {
                // Baking the result into the base makes the next clip's root motion start here.
                // The base y is left as it was.
                m_basePos.x = pos.x;
                m_baseRotY = rotY;
                m_basePos.z = pos.z;
                m_basePosOffset = Vector3.zero;
            }
		}

        public void SetPosition(Vector3 pos, float rotY)
        {
            // Places the character directly: the base, current and transform values all take the
            // new pose. reset then clears the queue, the handler and the correctors, and starts a
            // fresh idle clip.
            m_rootTransform.localPosition = pos;
            m_basePos = pos;
            m_rootTransform.localRotation = Quaternion.AngleAxis(rotY, Vector3.up);
            m_currentRotY = rotY;
            m_baseRotY = rotY;
            m_basePosOffset = Vector3.zero;
            reset(false);
        }

        private void reset(bool all)
        {
            // The correctors are disabled because their targets refer to the old placement.
            m_positionCorrector.Enable = false;
            m_rotationCorrector.Enable = false;

            m_animPlayer.Anim = null;	// 強制リセット
            m_blendAnimPlayer.Anim = null;

            m_anims.Clear();
            m_selectHandler = null;

            resetAnim();
        }

        public Vector3 GetHitInfoPos(int no)
        {
            // The hit's start time on the clip is turned into absolute time. At m_currentTime 10,
            // hitStart 0.6, clip time 0.4 and speed 2, hitTime is 10.1.
            var animInfo = m_currentAnim.Info;
            var animPlayer = m_animPlayer;
            var hitStart = animInfo.HitInfoStartTime(no);
            var hitTime = m_currentTime + (hitStart - animPlayer.Time) / animPlayer.Speed;
            var pos = GetFuturePos(hitTime);
            // GetFuturePos returns the yaw in y. The offset is rotated by that yaw and scaled: at
            // 90 degrees an offset of (1, 0, 0) becomes (0, 0, -1) times Scale.
            var rotY = pos.y;
            var coordinate = animInfo.HitInfoCoordinates(no);
            float ry = rotY * Mathf.Deg2Rad;
            float sin = Mathf.Sin(ry);
            float cos = Mathf.Cos(ry);
            var hitPos = new Vector3(
                pos.x + (+coordinate.OfsX * cos + coordinate.OfsZ * sin) * Scale,
                0,
                pos.z + (-coordinate.OfsX * sin + coordinate.OfsZ * cos) * Scale);

            return hitPos;
        }

        /// <summary>
        /// Projects the root pose at an absolute time by moving the current clip's playhead by
        /// (time - now) * speed, ignoring any queued clip changes. Returns x and z with the
        /// corrected yaw in y and does not move the transform.
        /// </summary>
        public Vector3 GetFuturePos(float time)
        {
            var currentTime = m_currentTime;
            var animPlayer = m_animPlayer;
            var animInfo = m_currentAnim.Info;
            var deltaTime = time - currentTime;
            var nextTime = deltaTime * animPlayer.Speed + animPlayer.Time;
            var _pos = animInfo.RootMotion(nextTime, m_basePos, m_baseRotY, m_rootTransform.localScale.x);
            _pos -= m_basePosOffset;    // ブレンド用オフセット
            Vector3 pos = m_positionCorrector.Correct(time, _pos);
            float rotY = m_rotationCorrector.Correct(time, _pos.y);
            pos.y = rotY;
            return pos;
        }

        public float CurrentTime { 
            get { return m_currentTime; }
            // Setting the time disables both correctors, because their windows are in absolute
            // time.
            set { m_currentTime = value; m_positionCorrector.Enable = false; m_rotationCorrector.Enable = false; }
        }
        public Vector3 CurrentPos { get { return m_rootTransform.localPosition; } }
        public float CurrentRotY { get { return m_currentRotY; } }
        public float Scale { get { return m_rootTransform.localScale.x; } }
        public float CurrentAnimTime { get { return m_animPlayer.Time; } }

        // まとめた replayData に記録する
        public void Record(ReplayData replayData, PlayerID playerId)
        {
            // Stores the root pose, both players and the last blend weight so the frame can be
            // rebuilt.
            replayData.SetPlayer(playerId, CurrentPos, CurrentRotY, m_animPlayer, m_blendAnimPlayer, CurrentBlendWeight);
        }

        // before or after skeleton_binder
        float CurrentBlendWeight { get; set; }

        #region プロパティ
        /// <summary>
        /// The transform that root motion is written to. ChangeGameObject replaces it.
        /// </summary>
        public Transform RootTransform
        {
            get
            {
                return m_rootTransform;
            }
        }
        public Vector3 BasePosOffset
        {
            get
            {
                return m_basePosOffset;
            }
        }
        #endregion プロパティ

        #region 座標補正用補正器
        // -------------------------------------------------------------------------
        // 座標補正用補正器
        public class CorrectorBase<T>
        {
            /// <summary>
            /// Corrector state. Enable is set by SetTarget and cleared by the player on reset, on
            /// uncorrected clip changes and on time changes.
            /// </summary>
            public bool Enable { get; set; }
            public float StartTime { get; private set; }
            public float BeginTime { get; private set; }
            public float EndTime { get; private set; }
            public T Error { get; private set; }

            protected CorrectorBase()
            {
                Enable = false;
                StartTime = 0;
                BeginTime = 0;
                EndTime = 0;
            }

            /// <summary>
            /// Arms the corrector. Start and begin times later than endTime are pulled back to
            /// endTime, so every window ends at endTime.
            /// </summary>
            public void SetTarget(float startTime, float beginTime, float endTime, T error)
            {
                if (startTime > endTime)
                    startTime = endTime;
                if (beginTime > endTime)
                    beginTime = endTime;

                Error = error;
                StartTime = startTime;
                BeginTime = beginTime;
                EndTime = endTime;
                Enable = true;
            }

            /// <summary>
            /// Copies every field, including Enable, so a clone behaves exactly like the original.
            /// </summary>
            protected void copyFrom(CorrectorBase<T> obj)
            {
                Enable = obj.Enable;
                StartTime = obj.StartTime;
                BeginTime = obj.BeginTime;
                EndTime = obj.EndTime;
                Error = obj.Error;
            }
        }

        public class PositionCorrector : CorrectorBase<Vector3>
        {
            public PositionCorrector() { }

            /// <summary>
            /// Adds the error by a linear rate measured from StartTime, but only from BeginTime on.
            /// With Start 1, Begin 1.5 and End 3, time 1.4 adds nothing, 1.5 adds a quarter, 2 adds
            /// half, and time 3 or later adds all of it.
            /// </summary>
            public Vector3 Correct(float time, Vector3 value)
            {
                if (!Enable || time < BeginTime)
                    return value;

                float endTime = EndTime;
                if (endTime <= time)
                    return value + Error;

                float t0 = StartTime;

                float rate = (time - t0) / (endTime - t0);

                return value + Error * rate;
            }

            /// <summary>
            /// Returns a separate corrector holding the same target and state.
            /// </summary>
            public PositionCorrector Clone()
            {
                var obj = new PositionCorrector();
                obj.copyFrom(this);
                return obj;
            }

            /// <summary>
            /// Returns the rate that Correct would apply at this time, from 0 to 1.
            /// </summary>
            public float DebugGetCorrectRate(float time)
            {
                if (!Enable || time < BeginTime)
                    return 0;

                float endTime = EndTime;
                if (endTime <= time)
                    return 1;

                float t0 = StartTime;

                float rate = (time - t0) / (endTime - t0);

                return rate;
            }
        }

        public class RotationCorrector : CorrectorBase<float>
        {
            public RotationCorrector() { }

            /// <summary>
            /// Same rule as PositionCorrector.Correct, applied to a yaw in degrees.
            /// </summary>
            public float Correct(float time, float value)
            {
                if (!Enable || time < BeginTime)
                    return value;

                float endTime = EndTime;
                if (endTime <= time)
                    return value + Error;

                float t0 = StartTime;

                float rate = (time - t0) / (endTime - t0);

                return value + Error * rate;
            }

            /// <summary>
            /// Returns a separate corrector holding the same target and state.
            /// </summary>
            public RotationCorrector Clone()
            {
                var obj = new RotationCorrector();
                obj.copyFrom(this);
                return obj;
            }

            /// <summary>
            /// Returns the rate that Correct would apply at this time, from 0 to 1.
            /// </summary>
            public float DebugGetCorrectRate(float time)
            {
                if (!Enable || time < BeginTime)
                    return 0;

                float endTime = EndTime;
                if (endTime <= time)
                    return 1;

                float t0 = StartTime;

                float rate = (time - t0) / (endTime - t0);

                return rate;
            }
        }
        #endregion 座標補正用補正器

        #region デバッグ用

        /// <summary>
        /// Calls to this method are compiled only when MATCH_ENABLE_DEBUG is defined.
        /// </summary>
        [Conditional("MATCH_ENABLE_DEBUG")]
        private void LOG(string format, params object[] args)
        {
        }
        [Conditional("MATCH_ENABLE_DEBUG")]
        private void ERROR(string format, params object[] args)
        {
        }
        #endregion デバッグ用

        #region デバッグ用
        [Conditional("MATCH_ENABLE_DEBUG")]
        public void debugSetAnimationTarget(Vector3 pos, float rotY, float actionRotY)
        {
        }

        /// <summary>
        /// Kept when either the debug symbol or the profile symbol is defined.
        /// </summary>
        [Conditional("MATCH_ENABLE_DEBUG"), Conditional("MATCH_ENABLE_PROFILE")]
        public void debugSetFont(Font font)
        {
        }

        [Conditional("MATCH_ENABLE_DEBUG"), Conditional("MATCH_ENABLE_PROFILE")]
        public void debugOnGUI()
        {
        }

        [Conditional("MATCH_ENABLE_DEBUG"), Conditional("MATCH_ENABLE_PROFILE")]
        public void debugSetEnable(bool enable)
        {
        }

        [Conditional("MATCH_ENABLE_DEBUG")]
        public void debugSetAction(string action)
        {
        }

        [Conditional("MATCH_ENABLE_DEBUG")]
        public void debugSetRequest(string request)
        {
        }

        [Conditional("MATCH_ENABLE_DEBUG")]
        public void debugSetAnim(string fmt, params object[] args)
        {
        }

        [Conditional("MATCH_ENABLE_DEBUG")]
        public void debugSetCorrect(string fmt, params object[] args)
        {
        }

        [Conditional("MATCH_ENABLE_DEBUG")]
        public void debugSetAnimInfo(string fmt, params object[] args)
        {
        }
        [Conditional("MATCH_ENABLE_DEBUG")]
        public void debugSetAnimParam(string fmt, params object[] args)
        {
        }
        #endregion デバッグ用
    }

    // =========================================================================
    // class PlayerAnimation
    //
    // プレイヤーのアニメーションを管理するクラス
    internal class PlayerAnimation
    {
        /// <summary>
        /// Parameter is passed to OnCorrectAnimation when the clip starts. Action records whether
        /// the clip was pushed as an action.
        /// </summary>
        public AnimInfo Info;
        public object Parameter;
        public bool Action;

        // ストップポイント
        public float KnockTime = -1;
        /// <summary>
        /// Like KnockTime and EventTime, this is an absolute time and -1 means unset. updateTask
        /// resets it to -1 after it fires.
        /// </summary>
        public float StopTime = -1;
        /// <summary>
        /// Runs when the clip stops because of StopTime.
        /// </summary>
        public Player.StopHandler StopHandler;

        // イベントポイント
        public float EventTime = -1;
        public object EventParameter;
        /// <summary>
        /// The event time is only checked when a handler is set. It is called with the time, the
        /// clip and the main player.
        /// </summary>
        public Player.EventHandler EventHandler;
    }

    // =========================================================================
    // class PlayerSelectorStopCauseEx
    //
    // プレイヤーセレクタのストップ要因拡張メソッド
    internal static class PlayerSelectorStopCauseEx
    {
        /// <summary>
        /// True for stops at the clip's blend time or stop time. False for knock and event stops.
        /// </summary>
        public static bool IsFinished(this Player.StopCause stopCause)
        {
            return stopCause == Player.StopCause.AnimLoopTime
                || stopCause == Player.StopCause.AnimStopTime;
        }
    }
}
