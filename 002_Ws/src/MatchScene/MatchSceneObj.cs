/*
 * Base component for one match cutscene panel. Init stores the MatchSceneConfig that WaitTimeOrTap
 * later reads for the display time, so that overload must run before any timed wait. Play starts
 * the overridable PlayScene as a coroutine. Subclasses launch parallel setup coroutines into
 * _Tasks and block on WaitEndTask. The back key reaches subclasses through a protected virtual
 * hook.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MatchScene
{
    /// <summary>
    /// The attribute only ensures that a CanvasGroup exists on the object; _CanvasGroup is a
    /// serialized reference and this does not fill it in.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class MatchSceneObj : MonoBehaviour, Ws.IBackKeyMessage
    {
        protected MatchSceneConfig _SceneConfig;

        /// <summary>
        /// Handles of coroutines that WaitEndTask waits on; subclasses clear it before refilling so
        /// finished handles from an earlier run are not waited on again.
        /// </summary>
        protected List<Coroutine> _Tasks = new List<Coroutine>();

        /// <summary>
        /// Subclasses set this once the cutscene has asked to leave, to block a second request.
        /// </summary>
        protected bool _IsClick;

        [SerializeField]
        protected CanvasGroup _CanvasGroup;

        /// <summary>
        /// 全てのタスクが終わるのを待つ
        /// </summary>
        /// <returns></returns>
        protected IEnumerator WaitEndTask()
        {
            // The tasks already run concurrently, so waiting on them in list order ends when the
            // slowest one has finished, not after the sum of their durations.
            foreach(var task in _Tasks) {
                yield return task;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator Init(MatchSceneConfig sceneConfig)
        {
            // WaitTimeOrTap dereferences this field, so a panel that only ran the parameterless
            // Init cannot use it.
            _SceneConfig = sceneConfig;
            yield return null;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator Init()
        {
            // Leaves _SceneConfig untouched.
            yield return null;
        }

        /// <summary>
        /// シーン再生開始
        /// </summary>
        public virtual void Play()
        {
            // Returns immediately; the content runs as a coroutine owned by this component.
            StartCoroutine(PlayScene());
        }

        /// <summary>
        /// シーン再生内容
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerator PlayScene()
        {
            yield return null;
        }

        /// <summary>
        /// シーン再生終了
        /// </summary>
        public virtual IEnumerator Finish()
        {
            yield return null;
        }

        /// <summary>
        /// 指定の時間かタップされるまで待つ
        /// </summary>
        /// <returns></returns>
        protected IEnumerator WaitTimeOrTap(System.Action callback)
        {
            // カットシーン表示時間経過
            float time = 0.0f;

            while(true) {
                // Example: with TimeDisp 3, a tap after 1 second lifts time to 4, which exceeds 3,
                // so the loop exits on that same frame.
                time += Time.deltaTime;
                // タップされた場合
                if(MatchDataManager.startInfo.matchSetting.DemoSkipOn && Input.GetMouseButtonUp(0)) {
                    // A tap counts only when the match setting allows demo skipping; otherwise the
                    // wait always lasts the full display time.
                    time += _SceneConfig.TimeDisp;
                }
                // 表示時間終了
                if(_SceneConfig.TimeDisp < time) {
                    break;
                }
                yield return null;
            }
            // Runs exactly once, on the frame the wait ends.
            callback();
        }

        #region Ws.IBackKeyMessageImple

        /// <summary>
        /// Explicit interface implementation that forwards to the protected virtual method, so
        /// subclasses can override the back-key behaviour without implementing the interface again.
        /// </summary>
        void Ws.IBackKeyMessage.OnBackKeyRecieved()
        {
            OnBackKeyRecieved();
        }

        /// <summary>
        /// By default the back key does nothing.
        /// </summary>
        protected virtual void OnBackKeyRecieved() { }

        #endregion
    }
}
