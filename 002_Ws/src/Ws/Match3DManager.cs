/*
 * Manages the lifetime of the 3D match view, which has three parts: a MatchComponent added to this
 * object, the match config held by MatchConfigManager, and a MatchStageManComponent found in the
 * scene. Callers may run Prefetch first, then run SetUp, then SetStage and PlayStage. Prefetch
 * starts loading the ball and stadium models early, and a SetUp that follows it keeps that
 * component instead of resetting. Reset tears all three parts down. It runs on a scene change and
 * when a WebAPI error dialog is answered with a move button.
 */
using Ws.Net;

namespace Ws
{
    /// <summary>
    /// マッチ3Dに関するマネージャー
    /// </summary>
    public class Match3DManager : SingletonMonoBehaviour<Match3DManager>
    {
        private match.MatchComponent _MatchComponent = null;
        /// <summary>
        /// マッチ3Dコンポーネント
        /// </summary>
        internal match.MatchComponent MatchComponent
        {
            get { return _MatchComponent; }
            private set { _MatchComponent = value; }
        }

        private match.stage.MatchStageManComponent _MatchStageManComponent = null;

        /// <summary>
        /// True from Prefetch until the next SetUp; it tells SetUp to keep the prefetched component
        /// instead of resetting.
        /// </summary>
        private bool _IsPrefetch = false;

        #region 初期化
        /// <summary>
        /// 開始時にコールされます
        /// </summary>
        void Awake()
        {
            if (!SetupUniqueComponent()) { return; }
        }

        /// <summary>
        /// フレームワーク開始時にコールされます
        /// </summary>
        void Start()
        {
            // WebAPIでERRORが発生した時のDelegateに登録
            WebApiManager.Instance.OnErrorDialogSelected += OnErrorDialogSelected;
        }

        /// <summary>
        /// システムエラー時には
        /// リセットを行う
        /// </summary>
        /// <param name="btnMode">ボタンの種類</param>
        private void OnErrorDialogSelected(CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE btnMode){

            // Only the MOVE and MOVE_BY_SCRIPT buttons trigger a reset; any other button leaves
            // the match state as it is.
            if (btnMode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE || btnMode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE_BY_SCRIPT){

                // リセット
                Reset();
            }
        }

        /// <summary>
        /// リセット
        /// </summary>
        private void Reset()
        {
            // Clearing the flag makes the next SetUp reset again unless a new Prefetch runs first.
            _IsPrefetch = false;

            ResetMatchManComponent();
            ResetMatchComponent();
            ResetMatchConfigMnagaer();
        }

        /// <summary>
        /// マッチマンコンポーネントのリセット
        /// </summary>
        private void ResetMatchManComponent()
        {
            if( _MatchStageManComponent!=null )
            {
                // The whole game object that carries the stage manager is destroyed, not just the
                // component, and the field is cleared so that SetUp searches the scene again.
                UnityEngine.GameObject obj = _MatchStageManComponent.transform.gameObject;
                if (obj != null)
                {
                    UnityEngine.Object.Destroy(_MatchStageManComponent.transform.gameObject);
                }

                _MatchStageManComponent = null;
            }
        }

        /// <summary>
        /// リセット（シーンチェンジ間）
        /// </summary>
        public void ResetOnSceneChange()
        {
            Reset();
        }

        /// <summary>
        /// マッチコンフィグマネージャのリセット
        /// </summary>
        private void ResetMatchConfigMnagaer()
        {
            MatchConfigManager.Instance.DestroyMatchConfig();
        }

        /// <summary>
        /// マッチコンポーネントをリセットする
        /// </summary>
        private void ResetMatchComponent()
        {
            match.MatchComponent matchCom = this.gameObject.GetComponent<match.MatchComponent>();
            if (matchCom != null)
            {
                // Unity defers Destroy to the end of the frame, so the component can still be
                // found on this object until then; SetMatchComponent handles that case.
                UnityEngine.Object.Destroy(matchCom);
            }
            _MatchComponent = null;
        }

        /// <summary>
        /// マッチコンポーネントの生成
        /// </summary>
        private void SetMatchComponent()
        {
            match.MatchComponent matchCom = this.gameObject.GetComponent<match.MatchComponent>();
            // A component that is still present while the field is null, such as one whose Destroy
            // from Reset has not finished yet, is removed at once so that only one MatchComponent
            // exists after AddComponent.
            if(matchCom!=null && _MatchComponent==null)
            {
                UnityEngine.Object.DestroyImmediate(matchCom);
            }

            if (_MatchComponent == null)
            {
                _MatchComponent = this.gameObject.AddComponent<match.MatchComponent>();
            }
        }

        /// <summary>
        /// Resets, then waits for the prefetch config and starts loading the ball and stadium
        /// models from it. The flag set here makes the next SetUp reuse this component. It must run
        /// as a coroutine because it waits on the config.
        /// </summary>
        public System.Collections.IEnumerator Prefetch()
        {
            // リセット
            Reset();

            _IsPrefetch = true;

            // マッチコンフィグの事前設定
            yield return MatchConfigManager.Instance.SetMatchConfigPrefetch();
            match.MatchConfig matchConfig = MatchConfigManager.Instance.GetMatchConfig();

            // マッチ3Dのプリフェッチ
            SetMatchComponent();
            _MatchComponent.PrefetchBallModel(matchConfig.BallModel);
            _MatchComponent.PrefetchStadiumModel(matchConfig.StadiumModel);
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        public System.Collections.IEnumerator SetUp()
        {
            // メインからのSetupは無条件にリセットする
            //  ※ サムネイル生成など、プリフェッチしてはいるものを中断したいケースが同時に発生している可能性があるため
            if( !_IsPrefetch )
            {
                Reset();
            }
            // Cleared here so that a second SetUp without a new Prefetch resets again.
            _IsPrefetch = false;

            // マッチコンフィグの設定
            yield return MatchConfigManager.Instance.SetMatchConfig();
            match.MatchConfig matchConfig = MatchConfigManager.Instance.GetMatchConfig();

            // マッチ3Dの設定
            SetMatchComponent();
            // The config from SetMatchConfig is assigned to the component, which may be the
            // prefetched one.
            _MatchComponent.MatchConfig = matchConfig;

            // ステージマネージャのセットアップを待つ
            while (true)
            {
                if(_MatchStageManComponent==null)
                {
                    _MatchStageManComponent = UnityEngine.Object.FindObjectOfType<match.stage.MatchStageManComponent>();
                }

                if(_MatchStageManComponent==null)
                {
                    yield return 0;
                    continue;
                }

                if (!_MatchStageManComponent.Initialized)
                {
                    yield return 0;
                    continue;
                }

                break;
            }
        }
        #endregion

        #region 描画
        /// <summary>
        /// ステージを設定する
        /// </summary>
        /// <param name="stageId">ステージID</param>
        public System.Collections.IEnumerator SetStage(string stageId, System.Action callback = null)
        {
            // Before SetUp has found a stage manager, this ends at once and callback is never
            // invoked.
            if (_MatchStageManComponent == null) { yield break; }

            bool isLoad = false;

            // The first callback marks the stage as ready for display and ends the wait below. The
            // caller's callback runs from the second callback, when saving completes, which can
            // happen after this coroutine has returned.
            _MatchStageManComponent.SetNextStage(
                new match.stage.StageID()
                {
                    ID = stageId
                },
                () => 
                {
                    // 表示処理もろもろのチェックが終わったタイミング
                    isLoad = true;
                },
                () => 
                {
                    // スレッド化の生成保存完了時
                    if(callback != null){
                        callback();
                    }
                }
            );
            _MatchStageManComponent.ChangeStage();

            yield return new UnityEngine.WaitWhile(() => { return !isLoad; });

            // The stage is left paused once it has loaded; PlayStage resumes it.
            _MatchStageManComponent.Pause();
        }

        /// <summary>
        /// 進行を再開する
        /// </summary>
        public void PlayStage()
        {
            // Does nothing until SetUp has found the stage manager.
            if (_MatchStageManComponent == null) { return; }

            _MatchStageManComponent.Resume();
        }
        #endregion
    }
}
