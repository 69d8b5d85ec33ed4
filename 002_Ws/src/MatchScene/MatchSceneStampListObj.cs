/*
 * Slide-up stamp picker. Init subscribes to stamp events on EventManager, loads one stamp per slot
 * from the user's deck, and computes the open and closed positions from canvas and field heights
 * before parking the field off screen. Open and close requests pass through _IsAnim, _IsOpen and
 * the two enable flags, and each animation clears _IsAnim when it ends. OnDestroy removes the same
 * five subscriptions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;

namespace MatchScene
{
    public class MatchSceneStampListObj : MatchSceneObj
    {
        /// <summary>
        /// スタンプを表示するゲームオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _ObjStampField = null;

        /// <summary>
        /// アニメーション中である
        /// </summary>
        private bool _IsAnim = false;

        /// <summary>
        /// 開いている
        /// </summary>
        private bool _IsOpen = false;

        /// <summary>
        /// タップで閉じる範囲の高さ（最小）
        /// </summary>
        private float _HeightCloseMin;

        /// <summary>
        /// タップで閉じる範囲の高さ（最大）
        /// </summary>
        private float _HeightCloseMax;

        /// <summary>
        /// 有効/無効
        /// </summary>
        private bool _IsEnable = true;

        /// <summary>
        /// カットシーン毎の有効/無効
        /// </summary>
        private bool _IsEnableScene = true;

        /// <summary>
        /// 開閉の移動時間
        /// </summary>
        private readonly float MOVE_TIME_DEFAULT = 0.1f;

        /// <summary>
        /// 開いている状態の場合の座標
        /// </summary>
        private Vector3 _PosOpen = new Vector3(0.0f, 0.0f, 0.0f);

        /// <summary>
        /// 閉じている状態の場合の座標
        /// </summary>
        private Vector3 _PosClose = new Vector3(0.0f, 0.0f, 0.0f);

        /// <summary>
        /// スタンプ
        /// </summary>
        [SerializeField]
        private List<MatchSceneStampElementObj> _DicStamp = new List<MatchSceneStampElementObj>();

        public override IEnumerator Init(MatchSceneConfig sceneConfig)
        {
            // The base Init stores the config.
            yield return base.Init(sceneConfig);

            // リスナー登録
            EventManager.GetInstance().OnSyncFailed += OnSyncFailed;
            EventManager.GetInstance().OnStampOpened += OnStampOpened;
            EventManager.GetInstance().OnStampClosed += OnStampClosed;
            EventManager.GetInstance().OnStampEnabledScene += OnStampEnabledScene;
            EventManager.GetInstance().OnStampConnectFailed += OnStampConnectFailed;

            // スタンプID
            ExtReadOnlyCollection<uint> stampIds = WorkData.Work.User.StampDeck.GetStampIds();

            // セットアップ
            _Tasks.Clear();
            // Deck ids beyond the number of slots are skipped, and slots without an id are left
            // unset.
            int index = 0;
            foreach(uint stampId in stampIds) {
                if(index >= _DicStamp.Count) {
                    break;
                }
                _Tasks.Add(StartCoroutine(_DicStamp[index].SetUp(stampId)));
                index++;
            }
            // Waits for every stamp sprite to load before the layout is measured.
            yield return WaitEndTask();

            // 高さ情報
            float heightScreen = Screen.height;
            // The canvas reference height, not the live canvas height, is the basis for the
            // positions.
            float heightCanvas = GetComponentInParent<CanvasScaler>().referenceResolution.y;
            float heightStampField = _ObjStampField.GetComponent<RectTransform>().rect.height;

            // 座標算出
            _PosOpen = new Vector3(0.0f, -1.0f * heightCanvas * 0.5f + heightStampField * 0.5f, 0.0f);
            // Example: with reference height 1334 and field height 400, open y is -667+200=-467
            // and closed y is -667-200=-867, so the two positions are exactly one field height
            // apart.
            _PosClose = new Vector3(0.0f, -1.0f * heightCanvas * 0.5f - heightStampField * 0.5f, 0.0f);

            // タップで閉じる範囲の高さ
            _HeightCloseMax = heightScreen;
            // Converts the field height into screen pixels. Example: screen 1920 with field 400
            // and reference 1334 gives about 575.7, so a press from that height up to the top of
            // the screen closes the list.
            _HeightCloseMin = heightScreen * heightStampField / heightCanvas;

            // 画面外に配置
            _ObjStampField.GetComponent<RectTransform>().localPosition = _PosClose;
        }

        /// <summary>
        /// ゲームオブジェクト破棄時
        /// </summary>
        private void OnDestroy()
        {
            // Removes exactly the handlers that Init added.
            EventManager.GetInstance().OnSyncFailed -= OnSyncFailed;
            EventManager.GetInstance().OnStampOpened -= OnStampOpened;
            EventManager.GetInstance().OnStampClosed -= OnStampClosed;
            EventManager.GetInstance().OnStampEnabledScene -= OnStampEnabledScene;
            EventManager.GetInstance().OnStampConnectFailed -= OnStampConnectFailed;
        }

        void Update()
        {
            // 開いてる時に画面内をクリックした場合
            if(_IsOpen && Input.GetMouseButtonDown(0)) {
                // Input.mousePosition counts y from the bottom of the screen, so presses on the
                // stamp field itself fall below the minimum and do not close the list.
                if(_HeightCloseMin <= Input.mousePosition.y && Input.mousePosition.y <= _HeightCloseMax ) {
                    
                    // 閉じる
                    OnStampClosed();
                }
            }
        }

        /// <summary>
        /// スタンプの開くイベント通知
        /// </summary>
        private void OnStampOpened()
        {
            // 移動中 or 開いている or 無効 or カットシーン毎の無効の場合は無視
            if(_IsAnim || _IsOpen || !_IsEnable || !_IsEnableScene) {
                // Ignoring the request here means an open that arrives while disabled is dropped
                // rather than queued.
                return;
            }

            // Both flags are set before the coroutine starts, so a second open request on the same
            // frame is ignored.
            _IsAnim = true;
            _IsOpen = true;

            StartCoroutine(OpenList());
        }

        /// <summary>
        /// スタンプを開くアニメーション
        /// </summary>
        /// <returns></returns>
        private IEnumerator OpenList()
        {
            // 開く音
            USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);

            // 開く
            var moveIn = SimpleAnimation.Move(SimpleAnimation.EaseType.linear, _ObjStampField.GetComponent<RectTransform>(), MOVE_TIME_DEFAULT, _PosClose, _PosOpen, 0.0f, false);
            // Slides the field from the closed position to the open position, linearly over
            // MOVE_TIME_DEFAULT.
            yield return moveIn;

            _IsAnim = false;

            // AudioManagerバグ回避
            SimpleAnimation.StopSEAll();
        }

        /// <summary>
        /// スタンプの閉じるイベント通知
        /// </summary>
        private void OnStampClosed()
        {
            // This checks only _IsOpen, because _IsOpen stays true until the close animation ends.
            if(!_IsOpen) {
                return;
            }

            StartCoroutine(CloseList());
        }

        /// <summary>
        /// スタンプを閉じるアニメーション
        /// </summary>
        /// <returns></returns>
        private IEnumerator CloseList()
        {
            // 移動中であれば待つ
            yield return new WaitWhile(() => _IsAnim == true);

            // Set only after any running open animation has finished, so a close requested during
            // opening plays once the opening ends.
            _IsAnim = true;

            // 閉じる音
            USnd.AudioManager.Play(SoundManager.SE_WINDOW_CLOSE);

            // 閉じる
            var moveOut = SimpleAnimation.Move(SimpleAnimation.EaseType.linear, _ObjStampField.GetComponent<RectTransform>(), MOVE_TIME_DEFAULT, _PosOpen, _PosClose, 0.0f, false);
            yield return moveOut;

            _IsAnim = false;
            // _IsOpen is cleared only now, after the field has moved off screen.
            _IsOpen = false;

            // AudioManagerバグ回避
            SimpleAnimation.StopSEAll();
        }

        /// <summary>
        /// スタンプの同期の失敗
        /// </summary>
        private void OnSyncFailed()
        {
            // 閉じる
            OnStampClosed();

            // 無効化
            _IsEnable = false;
        }

        /// <summary>
        /// スタンプ（有効無効（カットシーン毎））
        /// </summary>
        /// <param name="isEnable"></param>
        private void OnStampEnabledScene(bool isEnable)
        {
            // イベント発行のタイミングが遅れることがあり
            // 遷移指示と同時にスタンプを表示していうケースがBTS３回中２回発生
            // したため、イベントハンドラ内で変数に保持し、スタンプの表示要求が来たら見る
            // ように対応した

            _IsEnableScene = isEnable;

            // 次のカットシーン衣装でスタンプ無効指定されれば閉じて表示させない
            if(false == isEnable) {
                // Closing runs even while disabled, because CloseList does not check the enable
                // flags.
                OnStampClosed();
            }
        }

        /// <summary>
        /// スタンプ機能が最初から有効でなかったことを通知する
        /// </summary>
        private void OnStampConnectFailed()
        {
            // 閉じる
            OnStampClosed();

            // 無効化
            _IsEnable = false;
        }
    }
}
