/*
 * Runs the result stats screen, a horizontally snapping scroll holding the evaluation-point page
 * and the standout-card page. Init sets the button sprite by match type, sizes each page to the
 * scroll view width and resets to page 0. PlayScene keeps the canvas invisible while both pages
 * build in parallel, then shows it. _IsClick stays set after OK, but the page buttons hold it only
 * while switching.
 */
using System.Collections;
using UnityEngine;
using USnd;
using Ws;
using static CSDEF;

namespace MatchScene
{
    /// <summary>
    /// 評価/優秀カード画面のファイル
    /// </summary>
    public class MatchSceneStatsObj : MatchSceneObj
    {
        [SerializeField]
        private GameObject _ObjContent;

        [SerializeField]
        private GameObject _ObjScrollView;

        [SerializeField]
        private SnapScrollRect _Snap;

        [SerializeField]
        private MatchSceneStatsEPObj _EP;

        [SerializeField]
        private MatchSceneStatsDetailObj _Detail;

        [SerializeField]
        private ButtonSpriteChanger _ButtonSpriteChanger;
        
        public override IEnumerator Init(MatchSceneConfig sceneConfig)
        {
            //基本クラスの初期化処理
            yield return base.Init(sceneConfig);

            //スプライトの変更処理
            switch (MatchDataManager.matchType)
            {
                // Only TOURNAMENT gets its own button sprite; every other type uses the default.
                case MATCH.TYPE.VS_MODE:
                case MATCH.TYPE.FRIENDLY:
                case MATCH.TYPE.LEAGUE:
                default:
                    _ButtonSpriteChanger.SetSprite(ButtonSpriteChanger.TYPE.DEFAULT);
                    break;
                case MATCH.TYPE.TOURNAMENT:
                    _ButtonSpriteChanger.SetSprite(ButtonSpriteChanger.TYPE.TOURNAMENT);
                    break;
            }

            //コンテンツ配下のページの数(最大:2）
            int page_num = _ObjContent.transform.gameObject.transform.childCount;
            // Each page is made as wide as the scroll view, so one snap shows exactly one page.
            // The page count is the number of children of the content.
            foreach (Transform o in _ObjContent.transform)
            {
                o.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(_ObjScrollView.GetComponent<RectTransform>().rect.width, o.gameObject.GetComponent<RectTransform>().sizeDelta.y);
            }
            //ページ数の設定
            _Snap.MaxPageH = page_num;
            //0ページ目に戻す
            _Snap.SetPageIndexH(0,true);
        }

        /// <summary>
        /// Alpha stays 0 until both page builds have finished, so the screen is not shown while
        /// rows are still being created.
        /// </summary>
        protected override IEnumerator PlayScene()
        {
            //フェードイン
            _CanvasGroup.alpha = 0f;

            yield return base.PlayScene();

            _Tasks.Clear();
            _Tasks.Add(StartCoroutine(_EP.Init()));
            _Tasks.Add(StartCoroutine(_Detail.Init()));
            yield return WaitEndTask();
            _CanvasGroup.alpha = 1f;
        }

        public void OnClickButtonOK()
        {
            if (!_IsClick)
            {
                _IsClick = true;
                AudioManager.Play(SoundManager.SE_OK);
                EventManager.GetInstance().InvokeSceneChanged();
            }
        }

        public void OnClickButtonToDetail()
        {
            if (!_IsClick)
            {
                _IsClick = true;
                AudioManager.Play(SoundManager.SE_OK);
                // Moves to page 1 without the immediate flag used in Init. _IsClick is released
                // right away, so only OK leaves it set.
                _Snap.SetPageIndexH(1, false);
                _IsClick = false;
            }
        }

        public void OnClickButtonToEP()
        {
            if (!_IsClick)
            {
                _IsClick = true;
                AudioManager.Play(SoundManager.SE_OK);
                _Snap.SetPageIndexH(0, false);
                _IsClick = false;
            }
        }

        /// <summary>
        /// Back works as OK unless a scene change is already under way, in which case the error
        /// sound plays.
        /// </summary>
        protected override void OnBackKeyRecieved()
        {
            if (!_IsClick)
            {
                OnClickButtonOK();
            }
            else
            {
                AudioManager.Play(SoundManager.SE_NG);
            }
        }
    }
}
