/*
 * Season result view for the player's team. init attaches handlers to the background LWF movie: on
 * postLoad they set the rank digit movies, and on named events they play sound effects. It also
 * shows the background and writes the team's points and win, draw, loss and goal-difference texts.
 * onClickRanking opens the ranking popup, and onClickOk starts doPopUp. doPopUp shows any reward
 * dialogs one after another, then moves to CRAfterAddTotalEP, either directly or after a
 * stage-unlock dialog. is_do_open_confirm blocks a second doPopUp from running and mutes the
 * rank-flash sound while the popups run.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Ws.WorkData.Common;
using Result = Ws.WorkData.Result;

public class CRSeasonResultBaseObj : MonoBehaviour
{
    /// lwfObject関連情報-------------------------------------------

    //BG用
    public GameObject _objLwfBg                       = null;
    public GameObject _objLwfVictory                  = null;

    //リザルト背景画像用
    public GameObject _objImageBg                     = null;

    //報酬受け取りポップアップ用
    public Image _imgPopUpGetReward                   = null;

    //リーグ開催ポップアップ用
    public Image _imgPopUpOpenLeague                  = null;

    //ランキング用
    public Image _imgPopUpRanking                     = null;

    //勝利時アニメ演出用
    public Image _imgVictoryAnime                     = null;
    public ParticleSystem _psKamiFubuki               = null;

    //勝ち点、W、D、L
    public Text _txtWinPoint                          = null;
    public Text _txtWin                               = null;
    public Text _txtDraw                              = null;
    public Text _txtLose                              = null;
    public Text _txtGoalDiff                          = null;

    //勝利アニメ中のOkボタン
    public GameObject _objButtonVictoryOk             = null;

    /// <summary>
    /// Set from the start of doPopUp until the scene request completes; it also gates the
    /// seRnkLight01 sound effect.
    /// </summary>
    private Boolean is_do_open_confirm = false;

    private void Awake()
    {
        // If Shader.Find returns null, the material keeps its current shader; changing
        // sharedMaterial affects every renderer that shares that material.
        Shader shader = Shader.Find("Particles/Priority Alpha Blended");
        if (shader != null)
        {
            _psKamiFubuki.GetComponent<Renderer>().sharedMaterial.shader = shader;
        }
    }

    // Use this for initialization
    void Start ()
    {
    }

    public void init(LWFObject lwf, Ws.WorkData.Mode.RoadToGlory.TeamWork myTeam)
    {
        //LWF用--------------------------------------------------

        //イベントハンドラ設定
        lwf.lwf.rootMovie.AddEventHandler("postLoad", delegate (LWF.Movie movie)
        {
            //自分の順位変更
            string myRank = myTeam.Rank.ToString();
            // Each digit is shown through a frame number of digit plus one, as passed to
            // GotoAndStop.
            int toBeTarget = 0;
            // For one digit only keta_1 is used and keta_2 and keta_3 are hidden; e.g. rank 7
            // stops keta_1 on frame 8.
            if (myRank.Length == 1)      //1桁の場合
            {
                for (int n = 1; n <= 3; n++)
                {
                    LWF.Movie targetMovie = lwf.lwf.rootMovie["keta_" + n];

                    toBeTarget = int.Parse(myRank) + 1;
                    // Any keta movie that is not found is skipped rather than failing.
                    if (targetMovie != null)
                    {
                        if (n == 1)
                        {
                            targetMovie.GotoAndStop(toBeTarget);
                        }
                        else
                        {
                            targetMovie.SetVisible(false);
                        }
                    }
                }
            }
            else
            {
                // Digits are read left to right into keta_3 and then keta_2, and keta_1 is hidden;
                // e.g. rank 12 puts '1' on keta_3 at frame 2 and '2' on keta_2 at frame 3.
                int n = 3;
                foreach (var w in myRank)
                {
                    toBeTarget = int.Parse(w.ToString()) + 1;
                    LWF.Movie targetMovie = lwf.lwf.rootMovie["keta_" + n];
                    if (targetMovie != null)
                    {
                        targetMovie.GotoAndStop(toBeTarget);
                    }
                    n--;
                }
                LWF.Movie targetMovie1 = lwf.lwf.rootMovie["keta_1"];
                if (targetMovie1 != null)
                {
                    targetMovie1.SetVisible(false);
                }
            }
        });

        //タイピングSE
        lwf.AddEventHandler("seTyping01", delegate (LWF.Movie arg1, LWF.Button arg2)
        {
            USnd.AudioManager.Play(Ws.SoundManager.SE_RTG_TYPING01);
        });
        lwf.AddEventHandler("seTxtOpn01", delegate (LWF.Movie arg1, LWF.Button arg2)
        {
            USnd.AudioManager.Play(Ws.SoundManager.SE_RTG_TYPING02);
        });
        lwf.AddEventHandler("seRnkOpn01", delegate (LWF.Movie arg1, LWF.Button arg2)
        {
            USnd.AudioManager.Play(Ws.SoundManager.SE_RTG_RANK_HIT01);
        });
        lwf.AddEventHandler("seRnkLight01", delegate (LWF.Movie arg1, LWF.Button arg2)
        {
            // Once doPopUp has started, the flash sound is no longer played.
            if (!is_do_open_confirm)
            {
                USnd.AudioManager.Play(Ws.SoundManager.SE_RTG_RANK_FLASH01);
            }
        });

        //BGはとりあえず表示してごまかす
        this._objLwfBg.gameObject.SetActive(true);
        this._objImageBg.gameObject.SetActive(true);

        // The stats use the same sign rule as the ranking rows, so only positive goal differences
        // get a leading plus.
        this._txtWinPoint.text = myTeam.WinPt.ToString();
        this._txtWin.text = myTeam.WinCnt.ToString();
        this._txtDraw.text = myTeam.DrawCnt.ToString();
        this._txtLose.text = myTeam.LoseCnt.ToString();
        if (myTeam.GoalDiff > 0)
        {
            this._txtGoalDiff.text = "+" + myTeam.GoalDiff.ToString();
        }
        else
        {
            this._txtGoalDiff.text = myTeam.GoalDiff.ToString();
        }
    }

    public void onClickRanking()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
        // The popup is activated first because GetComponentInChildren skips inactive objects by
        // default, so it would not find the ranking component inside a hidden popup.
        this._imgPopUpRanking.gameObject.SetActive(true);
        StartCoroutine(this._imgPopUpRanking.GetComponentInChildren<CRRankingBaseObj>().changeHeight());
    }

    public void onClickOk()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
        // Repeated clicks still play the sound, but the guard makes any extra doPopUp end at once.
        StartCoroutine(doPopUp());
    }

    public void onClickLwfVictoryOk()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
        this._imgVictoryAnime.gameObject.SetActive(false);
    }

    /// <summary>
    /// ポップアップ表示処理
    /// </summary>
    private IEnumerator doPopUp()
    {
        if (is_do_open_confirm)
        {
            yield break;
        }

        // Set before the first wait, so a second call made while dialogs are showing stops at the
        // check above.
        is_do_open_confirm = true;

        // 戦勝報酬があれば表示
        if (Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.VictoryRewardPopup.Exists())
        {
            var wdReward = Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.VictoryRewardPopup;
            var title = wdReward.Title;
            var message = wdReward.Message;
            // 報酬ダイアログ表示
            Ws.DialogManager.Instance.ShowItemGet(wdReward.Rewards.ToArray(), message, title);
            // WaitWhile checks each frame until the dialog closes, so the victory and stage-clear
            // reward dialogs never show at the same time.
            yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());
        }

        // ステージクリア報酬があれば表示
        if (Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.StageClearRewardPopup.Exists())
        {
            var wdReward = Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.StageClearRewardPopup;
            var title = wdReward.Title;
            var message = wdReward.Message;
            // 報酬ダイアログ表示
            Ws.DialogManager.Instance.ShowItemGet(wdReward.Rewards.ToArray(), message, title);
            yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());
        }

        // Without a stage unlock the scene moves straight on; the guard is cleared and the reward
        // popup hidden only after the scene manager stops being busy.
        if (!Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.StageUnlockPopup.Exists())
        {
            USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
            Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "CRAfterAddTotalEP");
            yield return new WaitWhile(() => Ws.SceneManager.Instance.IsBusy);
            is_do_open_confirm = false;
            this._imgPopUpGetReward.gameObject.SetActive(false);
            yield break;
        }

        // 次期ステージに移動する事前提とする
        this._imgPopUpOpenLeague.gameObject.SetActive(true);
        this._imgPopUpGetReward.gameObject.SetActive(false);
        Ws.AchievementManager.GetInstance().Report(Constants.Achievement.CATEGORY.RTG_STAGE);

        var wsOpenStage = Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.StageUnlockPopup;
        Ws.DialogManager.Instance.ShowDialog(wsOpenStage.Message, Ws.DialogManager.TemplateType.OkOnly, wsOpenStage.Title);
        USnd.AudioManager.Play(Ws.SoundManager.SE_GAME_CLEAR, 0.2f);
        yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

        // The flag is set only on the unlock path, and before the scene request is made.
        CRDataManager.ScrollSecStage = true;
        Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "CRAfterAddTotalEP");
        yield return new WaitWhile(() => Ws.SceneManager.Instance.IsBusy);

        is_do_open_confirm = false;
        this._imgPopUpOpenLeague.gameObject.SetActive(false);
    }
}
