/*
 * Builds and plays the opening presentation of a match. Init runs the base setup first. It then
 * runs SetUpMatchInfo, which loads the match-info prefab from an asset bundle, fills it with both
 * teams' names, emblems, countries and bottom text, and unloads the bundle. Next comes SetUpLwf,
 * which initialises only the animations the match type needs and deactivates the rest. Init then
 * writes the match name and bottom texts. PlayScene later plays whichever animations are still
 * active, and ChangeScene, reached by timeout, tap or back key, raises the scene change at most
 * once through _IsClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using USnd;
using Ws;
using static CSDEF;
using AssetBundles;

namespace MatchScene
{
    /// <summary>
    /// 開始演出シーンオブジェクト
    /// </summary>
    public class MatchSceneStartObj : MatchSceneObj
    {
        #region フィールド

        //大会名
        [SerializeField]
        private Text _TextMatchName;

        //下のチーム名
        [SerializeField]
        private Text _TextBottomUser;

        /// <summary>
        /// Bottom text for the right display side, set in Init alongside _TextBottomUser.
        /// </summary>
        [SerializeField]
        private Text _TextBottomRival;

        //対戦名
        [SerializeField]
        private GameObject _ObjMatchInfo;

        //vs
        [SerializeField]
        private GameObject _ObjMatchScreen;

        /// <summary>
        /// Tween started in PlayScene, in the same frame as the LWF animations.
        /// </summary>
        [SerializeField]
        private TweenManager _TweenManagerMatchScreen;

        /// <summary>
        /// Plain vs animation; SetUpLwf deactivates it for VS_MODE, so PlayScene skips it there.
        /// </summary>
        [SerializeField]
        private LWFMatchScreen _LwfMatchScreen;

        /// <summary>
        /// Challenge animation, kept active only for VS_MODE; every other match type deactivates
        /// it.
        /// </summary>
        [SerializeField]
        private LWFMatchScreenVsChallenge _LwfMatchScreenVsChallenge;

        /// <summary>
        /// Gap animation, kept active only for TOURNAMENT.
        /// </summary>
        [SerializeField]
        private LWFMatchScreenTmGap _LwfMatchScreenTmGap;

        #endregion

        #region メソッド

        /// <summary>
        /// Each yield waits for the previous step to finish, so the info prefab and the animations
        /// are fully set up before the texts and the panel position are touched.
        /// </summary>
        public override IEnumerator Init(MatchSceneConfig sceneConfig)
        {
            yield return base.Init(sceneConfig);

            //初期化
            yield return SetUpMatchInfo();
            yield return SetUpLwf();

            // dispLeft and dispRight index teamInfo and are also cast to TEAM.SIDE, so the left
            // display always shows the team stored at dispLeft.
            _TextMatchName.text = MatchDataManager.startInfo.matchName;

            // The same bottom texts are also passed into the info prefab in SetUpMatchInfo.
            string textBottomUser = MatchDataManager.GetTextMatchInfoBottom((TEAM.SIDE)MatchDataManager.dispLeft);
            string textBottomRival = MatchDataManager.GetTextMatchInfoBottom((TEAM.SIDE)MatchDataManager.dispRight);
            _TextBottomUser.text = textBottomUser;
            _TextBottomRival.text = textBottomRival;

            //ガンバポイント不要な情報は背景を小さくする
            if (string.IsNullOrEmpty(textBottomUser) && string.IsNullOrEmpty(textBottomRival))
            {
                // When neither side has bottom text, the info block is moved down 15 units in
                // total. If either side has text, it stays where it is.
                var rctrans_info = _ObjMatchInfo.GetComponent<RectTransform>();
                rctrans_info.localPosition += new Vector3(0, 0, 0);
                rctrans_info = _ObjMatchInfo.GetComponent<RectTransform>();
                rctrans_info.localPosition += new Vector3(0, -15, 0);
            }
        }

        /// <summary>
        /// Instantiates the match-info prefab under _ObjMatchInfo and fills it. If the asset or its
        /// MatchInfoObj is missing, the panel is left unfilled, but the bundle is still unloaded at
        /// the end.
        /// </summary>
        private IEnumerator SetUpMatchInfo()
        {
            //対戦名プレハブロード
            AssetBundleLoadAssetOperation asyncObj = Ws.AsBundleManager.LoadAssetAsync(Define.DicBundle[BUNDLE.MATCH_COMMON_BASE], Define.DicAsset[ASSET.MATCH_INFO], typeof(GameObject));
            // Waits for the asynchronous load; GetAsset is read only after it completes.
            yield return StartCoroutine(asyncObj);

            var prefab = asyncObj.GetAsset<GameObject>();
            if (prefab != null)
            {
                var go = Instantiate(prefab, _ObjMatchInfo.transform, false);
                // Makes the holder's own Image fully transparent, so only the instantiated prefab
                // shows.
                _ObjMatchInfo.GetComponent<Image>().color = new Color(0, 0, 0, 0);

                var matchInfo = go.GetComponent<MatchInfoObj>();
                if (matchInfo != null)
                {
                    //チームラベル
                    matchInfo.dataCommon.Set(string.Empty);

                    // Home takes the team at dispLeft and away the team at dispRight, each with
                    // its side, name, emblem, country and bottom text.
                    MatchInfoObj.DataMatchTeam dataMatchTeam = new MatchInfoObj.DataMatchTeam();
                    dataMatchTeam.dataTeamHome.Set((TEAM.SIDE)MatchDataManager.dispLeft, MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].teamName, MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].emblemId, MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].countryId, MatchDataManager.GetTextMatchInfoBottom((TEAM.SIDE)MatchDataManager.dispLeft));
                    dataMatchTeam.dataTeamAway.Set((TEAM.SIDE)MatchDataManager.dispRight, MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].teamName, MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].emblemId, MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].countryId, MatchDataManager.GetTextMatchInfoBottom((TEAM.SIDE)MatchDataManager.dispRight));

                    // Only TOURNAMENT can set a title text. VS_MODE clears both titles, and
                    // FRIENDLY, LEAGUE and any other type leave them as they are.
                    switch (MatchDataManager.matchType)
                    {
                        case MATCH.TYPE.VS_MODE:
                            //vsCPU
                            dataMatchTeam.dataTeamHome.SetTitleText(string.Empty);
                            dataMatchTeam.dataTeamAway.SetTitleText(string.Empty);
                            break;

                        case MATCH.TYPE.TOURNAMENT:
                            //トーナメント(連勝表示)
                            dataMatchTeam.dataTeamHome.SetTitleText(string.Empty);
                            dataMatchTeam.dataTeamAway.SetTitleText(string.Empty);                            
                            // A streak is shown only from 2 wins up. For example, winningStreak 3
                            // formats the text resource with 3, while 1 keeps the empty title set
                            // just above.
                            if (MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].winningStreak > 1)
                            {
                                dataMatchTeam.dataTeamHome.SetTitleText(string.Format(TextResources.GetText("TXT_TM__00008"), MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].winningStreak));
                            }

                            if (MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].winningStreak > 1)
                            {
                                dataMatchTeam.dataTeamAway.SetTitleText(string.Format(TextResources.GetText("TXT_TM__00008"), MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].winningStreak));
                            }
                            break;

                        case MATCH.TYPE.FRIENDLY:
                        case MATCH.TYPE.LEAGUE:
                        default:
                            break;
                    }

                    // The team data is set before matchInfo.Init runs, and the background is
                    // hidden only after Init has finished.
                    matchInfo.SetDataMatchTeam(dataMatchTeam);

                    yield return StartCoroutine(matchInfo.Init());
                    matchInfo.SetActiveBackground(false);
                }
            }

            // Runs whether or not the prefab loaded, after any instance of it has been created.
            AsBundleManager.UnloadAssetBundle(Define.DicBundle[BUNDLE.MATCH_COMMON_BASE]);
        }

        /// <summary>
        /// Chooses the animations by match type, initialises them, deactivates the unused ones and
        /// shifts the vs screen. The active flags set here decide what PlayScene plays.
        /// </summary>
        private IEnumerator SetUpLwf()
        {
            switch (MatchDataManager.matchType)
            {
                case MATCH.TYPE.VS_MODE:
                    // VS_MODE uses only the challenge animation, given each side's vsChallenge
                    // value, and raises the match screen by 161 units.
                    yield return _LwfMatchScreenVsChallenge.Init(MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].vsChallenge, MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].vsChallenge);

                    var rctrans = _ObjMatchScreen.GetComponent<RectTransform>();
                    rctrans.localPosition += new Vector3(0, 161);

                    _LwfMatchScreen.transform.gameObject.SetActive(false);
                    _LwfMatchScreenTmGap.transform.gameObject.SetActive(false);
                    break;

                case MATCH.TYPE.TOURNAMENT:
                    // TOURNAMENT initialises the plain vs animation and the gap animation. The gap
                    // animation gets both teams' paramTeamTotal and GetGap(), and both the match
                    // screen and the vs animation move up by 110 units.
                    yield return _LwfMatchScreen.Init();
                    yield return _LwfMatchScreenTmGap.Init(MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].paramTeamTotal, MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].paramTeamTotal, MatchDataManager.GetGap());

                    var rctrans_vs = _ObjMatchScreen.GetComponent<RectTransform>();
                    rctrans_vs.localPosition += new Vector3(0, 110);
                    var rctrans_screen = _LwfMatchScreen.GetComponent<RectTransform>();
                    rctrans_screen.localPosition += new Vector3(0, 110);
                    
                    _LwfMatchScreenVsChallenge.transform.gameObject.SetActive(false);
                    break;

                case MATCH.TYPE.FRIENDLY:
                case MATCH.TYPE.LEAGUE:
                default:
                    // FRIENDLY, LEAGUE and other types use only the plain vs animation.
                    yield return _LwfMatchScreen.Init();
                    _LwfMatchScreenVsChallenge.transform.gameObject.SetActive(false);
                    _LwfMatchScreenTmGap.transform.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Shows the canvas and lets the base class start the music. It then starts the
        /// timeout-or-tap wait without waiting on it, so the tween and the animations start in the
        /// same frame.
        /// </summary>
        protected override IEnumerator PlayScene()
        {
            //フェードイン
            _CanvasGroup.alpha = 0f;
            _CanvasGroup.alpha = 1f;

            //音楽再生
            yield return base.PlayScene();

            //自動遷移
            StartCoroutine(WaitTimeOrTap(() =>
            {
                // Reached on timeout or tap; ChangeScene ignores it if the back key has already
                // triggered the change.
                ChangeScene();
            }));

            //マッチスクリーンのアニメーション開始
            _TweenManagerMatchScreen.Run();

            //vs再生
            if (_LwfMatchScreen.transform.gameObject.activeInHierarchy)
            {
                // activeInHierarchy reflects the SetActive(false) calls in SetUpLwf, so only the
                // animations chosen for the match type play.
                _LwfMatchScreen.PlayLWF();
            }

            //vsチャレンジの再生
            if (_LwfMatchScreenVsChallenge.transform.gameObject.activeInHierarchy)
            {
                _LwfMatchScreenVsChallenge.PlayLWF();
            }

            //vs差の再生
            if (_LwfMatchScreenTmGap.transform.gameObject.activeInHierarchy)
            {
                _LwfMatchScreenTmGap.PlayLWF();
            }
        }

        protected override void OnBackKeyRecieved()
        {
            // The back key skips the intro only when the match setting has DemoSkipOn and no
            // change is already under way. Otherwise it plays the error sound.
            if (!_IsClick && MatchDataManager.startInfo.matchSetting.DemoSkipOn)
            {
                AudioManager.Play(SoundManager.SE_OK);
                ChangeScene();
            }
            else
            {
                AudioManager.Play(SoundManager.SE_NG);
            }
        }

        /// <summary>
        /// _IsClick makes the scene-change event fire once, even if the timer, a tap and the back
        /// key all arrive.
        /// </summary>
        private void ChangeScene()
        {
            if (!_IsClick)
            {
                _IsClick = true;
                EventManager.GetInstance().InvokeSceneChanged();
            }
        }
        #endregion
    }
}
