/*
 * Builds and plays a match statistics screen for the two displayed sides
 * (MatchDataManager.dispLeft and dispRight), reading all figures from MatchDataManager.resultInfo
 * and startInfo. Init runs the base setup and the countdown LWF creation side by side. PlayScene
 * refreshes the result data, builds the match info header and both scorer lists while filling the
 * stat texts, and keeps the canvas invisible until that work ends. It then starts tweens, a sound
 * effect, the scorer scroll animations and a countdown that appears near the end of the display
 * time. The _IsClick flag is shared by the tap, time and back-key paths, so the scene change is
 * raised at most once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using USnd;


namespace MatchScene
{
	public class MatchSceneHalfObj : MatchSceneObj
	{

        #region 参照

        /// <summary>
        /// Parent for the instantiated match info prefab; its own Image is made fully transparent
        /// once the prefab is placed.
        /// </summary>
        [SerializeField]
        private GameObject _ObjMatchInfo;
        /// <summary>
        /// Parents for the home (dispLeft) and away (dispRight) scorer lists; the same prefab is
        /// instantiated under each.
        /// </summary>
        [SerializeField]
        private GameObject _ObjScoreInfoHome;
        [SerializeField]
        private GameObject _ObjScoreInfoAway;
        /// <summary>
        /// Host of the countdown LWF; it must carry a CanvasGroup, used to hide and show it, and a
        /// RectTransform, which LWFLoader.CreateLWF receives.
        /// </summary>
        [SerializeField]
        private GameObject _ObjLwf;
        /// <summary>
        /// Home labels are filled from the dispLeft team's teamStats in SetUpText; the matching
        /// Away labels below use dispRight.
        /// </summary>
        [SerializeField]
        private Text _TextHomePossesion;
        [SerializeField]
        private Text _TextHomeShoot;
        [SerializeField]
        private Text _TextHomeFoul;
        [SerializeField]
        private Text _TextHomeCK;
        [SerializeField]
        private Text _TextHomeFK;
        [SerializeField]
        private Text _TextHomePass;
        [SerializeField]
        private Text _TextHomeCross;
        [SerializeField]
        private Text _TextHomePassCut;
        [SerializeField]
        private Text _TextHomeTackle;
        [SerializeField]
        private Text _TextHomeSave;
        [SerializeField]
        private Text _TextAwayPossesion;
        [SerializeField]
        private Text _TextAwayShoot;
        [SerializeField]
        private Text _TextAwayFoul;
        [SerializeField]
        private Text _TextAwayCK;
        [SerializeField]
        private Text _TextAwayFK;
        [SerializeField]
        private Text _TextAwayPass;
        [SerializeField]
        private Text _TextAwayCross;
        [SerializeField]
        private Text _TextAwayPassCut;
        [SerializeField]
        private Text _TextAwayTackle;
        [SerializeField]
        private Text _TextAwaySave;

        /// <summary>
        /// Started in PlayScene only after the canvas is shown and base.PlayScene has finished.
        /// </summary>
        [SerializeField]
        private TweenManager _TweenManager;

        #endregion 参照

        #region メンバ変数

        /// <summary>
        /// Set during PlayScene setup; each stays null if its prefab fails to load or lacks the
        /// expected component.
        /// </summary>
        private MatchInfoObj _MatchInfo;
        private ScoreInfoScrollViewObj _ScoreInfoHome;
        private ScoreInfoScrollViewObj _ScoreInfoAway;
        /// <summary>
        /// Assigned by the CreateLWF completion callback; SetUpLwf polls it to know when creation
        /// has finished.
        /// </summary>
        private LWFObject _Lwf;
        #endregion メンバ変数

        public override System.Collections.IEnumerator Init(MatchSceneConfig sceneConfig)
        {
            // The task list is emptied first, so only these two coroutines are in it when
            // WaitEndTask is yielded.
            _Tasks.Clear();
            _Tasks.Add(StartCoroutine(base.Init(sceneConfig)));
            _Tasks.Add(StartCoroutine(SetUpLwf()));
            yield return WaitEndTask();
        }

        #region セットアップ

        /// <summary>
        /// マッチ情報
        /// </summary>
		private System.Collections.IEnumerator SetUpMatchInfo()
        {
            // Loads the match info prefab asynchronously; the bundle is unloaded at the end
            // whether or not the prefab was found.
            var asyncObj = Ws.AsBundleManager.LoadAssetAsync(Define.DicBundle[BUNDLE.MATCH_COMMON_BASE], Define.DicAsset[ASSET.MATCH_INFO], typeof(GameObject));
            yield return asyncObj;

            GameObject prefab = asyncObj.GetAsset<GameObject>();
            if (prefab != null)
            {
                GameObject go = (GameObject)Instantiate(prefab, _ObjMatchInfo.transform, false);
                // Alpha 0 hides the placeholder background while keeping the Image component in
                // place.
                _ObjMatchInfo.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                _MatchInfo = go.GetComponent<MatchInfoObj>();
                if (_MatchInfo != null)
                {
                    // Both regular scores and PK scores are cast to uint, left team first, so the
                    // header always reads dispLeft versus dispRight.
                    _MatchInfo.dataCommon.Set(
                        Ws.TextResources.GetText("TXT_NB__00006", false),
                        (uint)MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uScore,
                        (uint)MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uScore,
                        false,
                        (uint)MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uPKMatchScore,
                        (uint)MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uPKMatchScore);

                    // Home and away here follow display position, not match side: the side passed
                    // in is the display index cast to CSDEF.TEAM.SIDE.
                    MatchInfoObj.DataMatchTeam matchInfo = new MatchInfoObj.DataMatchTeam();
                    matchInfo.dataTeamHome.Set(
                        (CSDEF.TEAM.SIDE)MatchDataManager.dispLeft,
                        MatchDataManager.startInfo.teamInfo[(int)MatchDataManager.dispLeft].teamName,
                        MatchDataManager.startInfo.teamInfo[(int)MatchDataManager.dispLeft].emblemId,
                        MatchDataManager.startInfo.teamInfo[(int)MatchDataManager.dispLeft].countryId,
                        MatchDataManager.GetTextMatchInfoBottom((CSDEF.TEAM.SIDE)MatchDataManager.dispLeft),
                        false
                        );
                    matchInfo.dataTeamAway.Set(
                        (CSDEF.TEAM.SIDE)MatchDataManager.dispRight,
                        MatchDataManager.startInfo.teamInfo[(int)MatchDataManager.dispRight].teamName,
                        MatchDataManager.startInfo.teamInfo[(int)MatchDataManager.dispRight].emblemId,
                        MatchDataManager.startInfo.teamInfo[(int)MatchDataManager.dispRight].countryId,
                        MatchDataManager.GetTextMatchInfoBottom((CSDEF.TEAM.SIDE)MatchDataManager.dispRight),
                        false
                        );
                    // In VS_MODE and TOURNAMENT matches both title texts are cleared; every other
                    // match type keeps whatever the Set calls produced.
                    switch (MatchDataManager.matchType)
                    {
                        case CSDEF.MATCH.TYPE.VS_MODE:
                        case CSDEF.MATCH.TYPE.TOURNAMENT:

                            matchInfo.dataTeamHome.SetTitleText(string.Empty);
                            matchInfo.dataTeamAway.SetTitleText(string.Empty);
                            break;
                    }

                    // The team data has to be handed over before Init, which is then yielded so
                    // the header is ready before PlayScene shows the canvas.
                    _MatchInfo.SetDataMatchTeam(matchInfo);
                    yield return _MatchInfo.Init();
                }
            }
            Ws.AsBundleManager.UnloadAssetBundle(Define.DicBundle[BUNDLE.MATCH_COMMON_BASE]);
        }

        /// <summary>
        /// スコア情報
        /// </summary>
		private System.Collections.IEnumerator SetUpScoreInfo()
        {
            // Loads one score info prefab and instantiates it twice, once per side.
            var asyncObj = Ws.AsBundleManager.LoadAssetAsync(Define.DicBundle[BUNDLE.MATCH_COMMON_BASE], Define.DicAsset[ASSET.SCORE_INFO], typeof(GameObject));
            yield return asyncObj;

            GameObject prefab = asyncObj.GetAsset<GameObject>();
            if (prefab != null)
            {
                // HOME
                GameObject go = (GameObject)Instantiate(prefab, _ObjScoreInfoHome.transform, false);
                _ScoreInfoHome = go.GetComponent<ScoreInfoScrollViewObj>();
                if (_ScoreInfoHome != null)
                {
                    // 各々設定
                    if (MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].scoredPlayer.Count > 0)
                    {
                        foreach (var scoredPlayer in MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].scoredPlayer)
                        {
                            // Each scorer becomes one item holding its time, added time and short
                            // player name, in the order of scoredPlayer.
                            _ScoreInfoHome.scoreItemInfoList.Add(new ScoreInfoScrollViewObj.ScoreItemInfo()
                            {
                                time = scoredPlayer.time,
                                timeAdd = scoredPlayer.timeAdd,
                                playerName = scoredPlayer.playerNameShort
                            });
                        }
                    }

                    // Waiting for the home list to initialise before building the away list keeps
                    // the two setups in sequence.
                    yield return _ScoreInfoHome.Init();
                }

                // AWAY
                go = (GameObject)Instantiate(prefab, _ObjScoreInfoAway.transform, false);
                _ScoreInfoAway = go.GetComponent<ScoreInfoScrollViewObj>();
                if (_ScoreInfoAway != null)
                {
                    // 各々設定
                    if (MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].scoredPlayer.Count > 0)
                    {
                        foreach (var scoredPlayer in MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].scoredPlayer)
                        {
                            _ScoreInfoAway.scoreItemInfoList.Add(new ScoreInfoScrollViewObj.ScoreItemInfo()
                            {
                                time = scoredPlayer.time,
                                timeAdd = scoredPlayer.timeAdd,
                                playerName = scoredPlayer.playerNameShort
                            });
                        }
                    }

                    yield return _ScoreInfoAway.Init();
                }
            }
            Ws.AsBundleManager.UnloadAssetBundle(Define.DicBundle[BUNDLE.MATCH_COMMON_BASE]);
        }

        /// <summary>
        /// LWF生成
        /// </summary>
        private System.Collections.IEnumerator SetUpLwf()
        {
            // The countdown stays invisible until PlayCountDown sets alpha back to 1.
            _ObjLwf.GetComponent<CanvasGroup>().alpha = 0f;
            // The first callback, which receives a texture dictionary, does nothing; only the
            // second one, which receives the created object, matters here.
            LWFLoader.CreateLWF(_ObjLwf.GetComponent<RectTransform>(),
                                Define.DicBundle[BUNDLE.MATCH_COMMON_BASE],
                                "Match_ani_count_down01_lwf",
                                "Match_ani_count_down01_info",
                                0,
                                (int id, Dictionary<string, Texture2D> dic) => { },
                                (int id, LWFObject obj) =>
                                {
                                    _Lwf = obj;
                                },
                                0u);
            // Polls every frame until the completion callback has stored the LWF object, so the
            // GotoAndStopMovie call below always has an object to act on.
            yield return new WaitWhile(() => _Lwf == null);
            // Holds the root movie on frame 1 until the countdown is due; PlayCountDown later
            // jumps to frame 2.
            _Lwf.GotoAndStopMovie("_root", 1, false);
        }

        /// <summary>
        /// テキスト情報セットアップ
        /// </summary>
		private void SetUpText()
        {
            //ホーム側
            _TextHomePossesion.text = string.Format("{0}%", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uPossession);
            // Shots show as "total(on target)", e.g. uShoot 12 and uShootInGoalMouth 5 give
            // "12(5)"; fouls use the same pattern with offsides in brackets.
            _TextHomeShoot.text = string.Format("{0}({1})", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uShoot,
                                                            MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uShootInGoalMouth);
            _TextHomeFoul.text = string.Format("{0}({1})", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uFoul,
                                                           MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uOffside);
            _TextHomeCK.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uCK);
            _TextHomeFK.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uFK);
            _TextHomePass.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uPass);
            _TextHomeCross.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uCross);
            _TextHomePassCut.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uPasscut);
            // Tackle shows the sum of uTackle and uChasing, e.g. 3 tackles and 2 chases display as
            // "5".
            _TextHomeTackle.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uTackle +
                                                        MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uChasing);
            _TextHomeSave.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispLeft].teamStats.uSave);

            //アウェイ側
            _TextAwayPossesion.text = string.Format("{0}%", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uPossession);
            _TextAwayShoot.text = string.Format("{0}({1})", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uShoot,
                                                            MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uShootInGoalMouth);
            _TextAwayFoul.text = string.Format("{0}({1})", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uFoul,
                                                           MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uOffside);
            _TextAwayCK.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uCK);
            _TextAwayFK.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uFK);
            _TextAwayPass.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uPass);
            _TextAwayCross.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uCross);
            _TextAwayPassCut.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uPasscut);
            _TextAwayTackle.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uTackle +
                                                        MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uChasing);
            _TextAwaySave.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[(int)MatchDataManager.dispRight].teamStats.uSave);
        }

        #endregion セットアップ

        protected override System.Collections.IEnumerator PlayScene()
        {
            // Keeps the screen invisible while the asynchronous setup below builds it.
            _CanvasGroup.alpha = 0f;

            // 戦績取得
            MatchDataManager.resultInfo.SetInfo();

            // Result info is refreshed first because both setup coroutines and SetUpText read from
            // it.
            _Tasks.Clear();
            _Tasks.Add(StartCoroutine(SetUpMatchInfo()));
            _Tasks.Add(StartCoroutine(SetUpScoreInfo()));

            // テキスト情報
            SetUpText();
            // SetUpText runs synchronously while the two coroutines proceed, and the wait here
            // covers only those coroutines.
            yield return WaitEndTask();

            _CanvasGroup.alpha = 1f;

            // Everything after this line begins only once the base scene playback has finished.
            yield return base.PlayScene();
            
            // タップ時飛ばす
            StartCoroutine(WaitTimeOrTap(() => { ChangeScene(); }));

            // アニメーション開始
            _TweenManager.Run(true);
            // The 0.5 second pause lets the tween and sound start before the scorer lists begin
            // scrolling.
            AudioManager.Play("se_sm_stats_01", -1f);
            yield return new WaitForSeconds(0.5f);
            _ScoreInfoHome.PlayScrollAnimation();
            _ScoreInfoAway.PlayScrollAnimation();
            // Started without waiting, so PlayScene returns while the countdown timer keeps
            // running.
            StartCoroutine(PlayCountDown());
        }

        /// <summary>
        /// カウントダウンアニメーションを再生
        /// </summary>
        private System.Collections.IEnumerator PlayCountDown()
        {
            // カウントダウン処理開始
            bool flagContinue = true;
            // Time counts from the moment this coroutine starts, after base.PlayScene and the 0.5
            // second delay, not from scene start.
            float time = 0f;
            // Adds the frame's deltaTime on each check and stops waiting once the remaining
            // display time is 6 seconds or less; with TimeDisp 10 this happens after about 4
            // seconds, and with TimeDisp at 6 or below it happens on the first check.
            yield return new WaitWhile(() =>
            {
                time += Time.deltaTime;
                if(_SceneConfig.TimeDisp - time <= 6f)
                {
                    // Once cleared the flag never becomes true again, so the wait cannot resume.
                    flagContinue = false;
                }
                return flagContinue;
            });

            // Makes the countdown visible and moves it to frame 2 of the root movie.
            _ObjLwf.GetComponent<CanvasGroup>().alpha = 1f;
            _Lwf.GotoAndStopMovie("_root", 2, false);
        }

        /// <summary>
        /// バックキー
        /// </summary>
        protected override void OnBackKeyRecieved()
        {
            // A skip needs both that no scene change has started yet and that DemoSkipOn is set;
            // in any other case, including a repeated press after a change has begun, only the NG
            // sound plays.
            if (!_IsClick && MatchDataManager.startInfo.matchSetting.DemoSkipOn)
            {
                AudioManager.Play(Ws.SoundManager.SE_OK, -1f);
                ChangeScene();
            }
            else
            {
                AudioManager.Play(Ws.SoundManager.SE_NG, -1f);
            }
        }

        /// <summary>
        /// 次画面へ
        /// </summary>
        private void ChangeScene()
        {
            // The flag makes InvokeSceneChanged fire only once, even when the tap or time callback
            // and the back key both call this method.
            if (!_IsClick)
            {
                _IsClick = true;
                EventManager.GetInstance().InvokeSceneChanged();
            }
        }

	}

}
