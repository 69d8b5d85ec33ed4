/*
 * Builds the league main screen and its ranking view from LeagueDataManager's static state and the
 * league work data, and handles the screen's buttons. init picks the visible panel from
 * _bRankingView and hides every optional marker. It then fills the subtitle and icon by league
 * category and writes rank and win, draw and lose counts to both panels. Last it rebuilds the
 * match rows from the League or SpLeague sections through setSecData, and the user ranking rows
 * from _userRankingWork, which must already be filled. The CanvasGroup alpha stays 0 from Awake
 * until init finishes. All button handlers share one _bTapButton lock that blocks further taps for
 * 0.2 seconds after an accepted tap.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Ws;
using Ws.WorkData;
using System.Runtime.CompilerServices;
using System;
using static CSDEF;

/// <summary>
/// Needs a CanvasGroup on the same GameObject; Awake and init fetch it with GetComponent.
/// </summary>
public class LeagueMainBaseObj : MonoBehaviour
{

    //リーグメイン表示オブジェクト
    public GameObject _objLeagueMain;
    //リーグランキング表示オブジェクト
    public GameObject _objLeagueRanking;

    //リーグメインポップアップスクリプト
    private LeagueMainPopupObj _LeagueMainPopupObj;

    //リーグメイン用オブジェクト群
    public GameObject _objLoopTop;
    /// <summary>
    /// Template cloned once per section; it must carry a LeagueMainMatchInfo component.
    /// </summary>
    public GameObject _objLoopItem;
    public GameObject _objCondition;
    public GameObject _objUp;
    public GameObject _objStay;
    public GameObject _objDown;

    public Image _imgTitle;
    public Image _imgLeagueIcon;
    public Text _txtSubTitle;
    public Text _txtNowDate;
    public Text _txtRank;
    public Text _txtWin;
    public Text _txtDraw;
    public Text _txtLose;
    public Text _txtConditionOk;
    public Text _txtConditionNg;
    public Text _txtLeagueCoin;

    public GameObject _objLoopTopRanking; //ユーザランキングを出す先
    public GameObject _objLoopItemRanking; //ユーザランキング用オブジェクト
    public GameObject _objTopButtons;      //上部ボタン群

    //リーグランキング用オブジェクト群
    public GameObject _objUpRanking;
    public GameObject _objStayRanking;
    public GameObject _objDownRanking;
    public Image _imgLeagueIconRanking;
    public Text _txtSubTitleRanking;
    public Text _txtNowDateRanking;
    public Text _txtRankRanking;
    public Text _txtWinRanking;
    public Text _txtDrawRanking;
    public Text _txtLoseRanking;

    /// <summary>
    /// Shared tap lock for every OnClick handler: set on an accepted tap and cleared by
    /// resetTapButtons.
    /// </summary>
    private bool _bTapButton = false;

    void Awake()
    {
        // Keeps the screen invisible until init has built all of its content.
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// UIの初期設定
    /// </summary>
    public IEnumerator init(LeagueMainPopupObj leagueMainPopupObj)
    {
        // _bRankingView is static, so after OnClickReload the panel chosen earlier with
        // OnClickRanking or OnClickRankingBack is shown again.
        if (LeagueDataManager._bRankingView)
        {
            _objLeagueMain.SetActive(false);
            _objLeagueRanking.SetActive(true);
        }
        else
        {
            _objLeagueMain.SetActive(true);
            _objLeagueRanking.SetActive(false);
        }

        _LeagueMainPopupObj = leagueMainPopupObj;

        // Hidden here too, so a second init call also hides the screen while it is rebuilt.
        gameObject.GetComponent<CanvasGroup>().alpha = 0;


        // Every marker is switched off first; the category and rank logic below then turns on only
        // the ones that apply.
        _imgTitle.SetSpriteAndEnabled(LeagueDataManager._spriteMainTitle);
        _objCondition.SetActive(false);
        _objUp.SetActive(false);
        _objStay.SetActive(false);
        _objDown.SetActive(false);

        _objUpRanking.SetActive(false);
        _objStayRanking.SetActive(false);
        _objDownRanking.SetActive(false);


        _txtNowDate.gameObject.SetActive(false);
        _txtNowDateRanking.gameObject.SetActive(false);
        _imgLeagueIcon.gameObject.SetActive(false);
        _objTopButtons.SetActive(false);

        string subTitle = string.Empty;
        // NORMAL and GP load the icon for the league Div into both panels' images; GP also shows
        // the top buttons. OPEN shows no icon. Any other category gets the special-league subtitle
        // and the date texts.
        switch (LeagueDataManager._targetLeagueCategory)
        {
            case LEAGUE.CAT.NORMAL:
                subTitle = "リーグ戦";
                TextureLoader.LeagueIconAgent.ExecSprite(tex =>
                {
                    _imgLeagueIcon.SetSpriteAndEnabled(tex);
                    _imgLeagueIconRanking.SetSpriteAndEnabled(tex);
                },
                    Work.Mode.League.Div
                );
                _imgLeagueIcon.gameObject.SetActive(true);
                break;
            case LEAGUE.CAT.GP:
                subTitle = "グランプリ";
                TextureLoader.LeagueIconAgent.ExecSprite(tex =>
                {
                    _imgLeagueIcon.SetSpriteAndEnabled(tex);
                    _imgLeagueIconRanking.SetSpriteAndEnabled(tex);
                },
                    Work.Mode.League.Div
                );
                _imgLeagueIcon.gameObject.SetActive(true);
                _objTopButtons.SetActive(true);
                break;
            case LEAGUE.CAT.OPEN:
                subTitle = "オープンリーグ";
                break;
            default:
                subTitle = "スペシャルリーグ";
                _txtNowDate.gameObject.SetActive(true);
                _txtNowDateRanking.gameObject.SetActive(true);
                break;
        }

        _txtSubTitle.text = subTitle;
        _txtSubTitleRanking.text = subTitle;

        // Values come from SpLeague when _bSpLeague is set, otherwise from League. SelfScore holds
        // the win count and RivalScore the draw count.
        uint Rank;
        uint PrevRank;
        uint SelfScore;
        uint RivalScore;
        uint LoseCnt;
        if (LeagueDataManager._bSpLeague == false)
        {
            Rank = Work.Mode.League.Rank;
            PrevRank = Work.Mode.League.PrevRank;
            SelfScore = Work.Mode.League.WinCnt;
            RivalScore = Work.Mode.League.DrawCnt;
            LoseCnt = Work.Mode.League.LoseCnt;
        }
        else
        {
            Rank = Work.Mode.SpLeague.Rank;
            PrevRank = Work.Mode.SpLeague.PrevRank;
            SelfScore = Work.Mode.SpLeague.WinCnt;
            RivalScore = Work.Mode.SpLeague.DrawCnt;
            LoseCnt = Work.Mode.SpLeague.LoseCnt;
        }

        _txtRank.text = Rank + "位";
        _txtRankRanking.text = Rank + "位";
        _txtWin.text = SelfScore + "勝";
        _txtWinRanking.text = SelfScore + "勝";
        _txtDraw.text = RivalScore + "分";
        _txtDrawRanking.text = RivalScore + "分";
        _txtLose.text = LoseCnt + "負";
        _txtLoseRanking.text = LoseCnt + "負";

        // A smaller rank number than before shows the up marker, a larger one the down marker;
        // equal shows stay.
        if (Rank < PrevRank)
        {
            _objUp.SetActive(true);
            _objUpRanking.SetActive(true);
        }
        else if (Rank > PrevRank)
        {
            _objDown.SetActive(true);
            _objDownRanking.SetActive(true);
        }
        else
        {
            _objStay.SetActive(true);
            _objStayRanking.SetActive(true);
        }

        // The coin label shows element 1 of StoreCoins.
        _txtLeagueCoin.text = Work.User.StoreCoins[1].Coin.ToString();

        //試合数分のオブジェクトを作成し、内容を反映させる
        //本当は試合回数分しかオブジェクトは作りたくないけど、渡ってくる情報が不十分なので仕方ない。

        foreach (Transform targetChild in _objLoopTop.transform)
        {
            // Destroy is deferred to the end of the frame, so the old rows still exist while the
            // new ones are added; they are gone by the next frame.
            GameObject.Destroy(targetChild.gameObject);
        }

        // One row per section of the chosen league, each filled by setSecData.
        if (LeagueDataManager._bSpLeague == false)
        {
            foreach (var sec in Work.Mode.League.Secs)
            {
                var obj = GameObject.Instantiate(_objLoopItem, _objLoopTop.transform, false);
                var objScript = obj.GetComponent<LeagueMainMatchInfo>();
                setSecData(objScript, sec.SecNo, sec.MatchDt, sec.RivalTeam.TeamName, sec.RivalTeam.EmblemId, sec.SelfScore, sec.RivalScore);
            }
        }
        else
        {
            foreach (var sec in Work.Mode.SpLeague.Secs)
            {
                var obj = GameObject.Instantiate(_objLoopItem, _objLoopTop.transform, false);
                var objScript = obj.GetComponent<LeagueMainMatchInfo>();
                setSecData(objScript, sec.SecNo, sec.MatchDt, sec.RivalTeam.TeamName, sec.RivalTeam.EmblemId, sec.SelfScore, sec.RivalScore);
            }
        }

        //リーグランキングのユーザ順位表示
        foreach (Transform targetChild in _objLoopTopRanking.transform)
        {
            GameObject.Destroy(targetChild.gameObject);
        }

        // One ranking row per entry in _userRankingWork.Ranking, with its emblem loaded
        // asynchronously.
        foreach (var ranking in LeagueDataManager._userRankingWork.Ranking)
        {
            var obj = GameObject.Instantiate(_objLoopItemRanking, _objLoopTopRanking.transform, false);
            var objScript = obj.GetComponent<LeagueMainRankingInfo>();
            objScript._txtRank.text = ranking.Rank.ToString();
            objScript._txtTeamName.text = ranking.Team.TeamName;
            objScript._txtWin.text = ranking.WinCnt.ToString();
            objScript._txtLose.text = ranking.LoseCnt.ToString();
            objScript._txtDraw.text = ranking.DrawCnt.ToString();
            objScript._txtGetPoint.text = ranking.GoalFor.ToString();
            objScript._txtLostPoint.text = ranking.GoalAgainst.ToString();

            //エンブレム
            TextureLoader.EmblemAgent.ExecSprite(tex =>
            {
                objScript._imgEmblem.SetSpriteAndEnabled(tex);
            }, ranking.Team.EmblemId, true);

            // The user's row is found by rank number: with _userRankingWork.Rank 3, each entry
            // whose Rank is 3 shows _objMyTeam and all others hide it.
            if (ranking.Rank == LeagueDataManager._userRankingWork.Rank)
            {
                objScript._objMyTeam.SetActive(true);
            }
            else
            {
                objScript._objMyTeam.SetActive(false);
            }
        }



        //全オブジェクトの用意が完了したので、背景を表示させる
        gameObject.GetComponent<CanvasGroup>().alpha = 1;

        yield break;
    }

    /// <summary>
    /// Fills one match row. Day and time text come from the date converted by WTTime.TransLocal;
    /// the weekday label comes from the switch below, and any value the switch does not match
    /// leaves it empty.
    /// </summary>
    private void setSecData(LeagueMainMatchInfo objScript, uint secNo, DateTime matchDate, string teamName, uint emblemId, uint myScore, uint rivalScore)
    {
        objScript._txtSec.text = secNo.ToString();
        var jstDate = WTTime.TransLocal(matchDate);
        string dayOfWeek = string.Empty;
        switch (matchDate.DayOfWeek)
        {
            case DayOfWeek.Sunday:
                dayOfWeek = "日";
                break;
            case DayOfWeek.Monday:
                dayOfWeek = "月";
                break;
            case DayOfWeek.Tuesday:
                dayOfWeek = "火";
                break;
            case DayOfWeek.Wednesday:
                dayOfWeek = "水";
                break;
            case DayOfWeek.Thursday:
                dayOfWeek = "木";
                break;
            case DayOfWeek.Friday:
                dayOfWeek = "金";
                break;
            case DayOfWeek.Saturday:
                dayOfWeek = "土";
                break;
        }

        objScript._txtDay.text = Util.GetDateString(jstDate, "m") + " (" + (dayOfWeek) + ")";
        objScript._txtTime.text = Util.GetDateString(jstDate, "t");
        objScript._txtTeamName.text = teamName;
        TextureLoader.EmblemAgent.ExecSprite(tex =>
        {
            objScript._imgEmblem.SetSpriteAndEnabled(tex);
        }, emblemId, true);

        // All result and replay states are cleared first; below, at most one of win, draw or lose
        // and one replay state is turned on.
        objScript._objWin.SetActive(false);
        objScript._objDraw.SetActive(false);
        objScript._objLose.SetActive(false);
        objScript._objReplayOff.SetActive(false);
        objScript._objReplayOn.SetActive(false);
        objScript._btnReplay.gameObject.SetActive(false);

        // Played means the section number is below the NextSecNo of the league being shown.
        if ((LeagueDataManager._bSpLeague ? Work.Mode.SpLeague.NextSecNo : Work.Mode.League.NextSecNo) > secNo)
        {
            // Example: myScore 2 and rivalScore 1 show the win marker, the text "2 - 1" and the
            // replay button.
            if (myScore > rivalScore)
            {
                objScript._objWin.SetActive(true);
            }
            else if (myScore < rivalScore)
            {
                objScript._objLose.SetActive(true);
            }
            else
            {
                objScript._objDraw.SetActive(true);
            }

            objScript._txtResult.text = myScore + " - " + rivalScore;

            objScript._objReplayOn.SetActive(true);
            objScript._btnReplay.gameObject.SetActive(true);
        }
        else
        {
            // Example: NextSecNo 5 and secNo 5 is not played, so the result is blank and only the
            // replay-off marker shows.
            objScript._txtResult.text = string.Empty;
            objScript._objReplayOff.SetActive(true);
        }
    }
    /// <summary>
    /// Switches panels in place without a scene request and stores the choice so init restores it.
    /// </summary>
    public void OnClickRanking()
    {
        if (_bTapButton)
        {
            return;
        }
        _bTapButton = true;
        LeagueDataManager._bRankingView = true;


        _objLeagueMain.SetActive(false);
        _objLeagueRanking.SetActive(true);

        StartCoroutine(resetTapButtons());
    }

    public void OnClickRankingBack()
    {
        if (_bTapButton)
        {
            return;
        }
        _bTapButton = true;
        LeagueDataManager._bRankingView = false;

        _objLeagueMain.SetActive(true);
        _objLeagueRanking.SetActive(false);

        StartCoroutine(resetTapButtons());
    }

    /// <summary>
    /// Opens the reward popup on the popup script passed to init, so init must have run before this
    /// handler.
    /// </summary>
    public void OnClickReward()
    {
        if (_bTapButton)
        {
            return;
        }
        _bTapButton = true;

        USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);

        _LeagueMainPopupObj._objPopupReward.SetActive(true);
        StartCoroutine(resetTapButtons());
    }

    /// <summary>
    /// The category is stored in static state before the LeaguePlayerRanking scene is requested;
    /// getLeagueCardRankingData sends this value.
    /// </summary>
    public void OnClickScorerRanking()
    {
        if (_bTapButton)
        {
            return;
        }
        _bTapButton = true;

        LeagueDataManager._targetRankingCategory = LEAGUE.CARD_RANKING_CAT.SCORER;

        USnd.AudioManager.Play(SoundManager.SE_OK);

        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "LeaguePlayerRanking");

        StartCoroutine(resetTapButtons());
    }

    /// <summary>
    /// Same flow as OnClickScorerRanking, with the ASSIST category.
    /// </summary>
    public void OnClickAssistRanking()
    {
        if (_bTapButton)
        {
            return;
        }
        _bTapButton = true;

        LeagueDataManager._targetRankingCategory = LEAGUE.CARD_RANKING_CAT.ASSIST;

        USnd.AudioManager.Play(SoundManager.SE_OK);

        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "LeaguePlayerRanking");

        StartCoroutine(resetTapButtons());
    }

    /// <summary>
    /// Same flow as OnClickScorerRanking, with the MVP category.
    /// </summary>
    public void OnClickMvpRanking()
    {
        if (_bTapButton)
        {
            return;
        }
        _bTapButton = true;

        LeagueDataManager._targetRankingCategory = LEAGUE.CARD_RANKING_CAT.MVP;

        USnd.AudioManager.Play(SoundManager.SE_OK);

        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "LeaguePlayerRanking");

        StartCoroutine(resetTapButtons());
    }

    /// <summary>
    /// Opens a help page in the web view; unlike the other handlers it plays no sound.
    /// </summary>
    public void OnClickHelp()
    {
        if (_bTapButton)
        {
            return;
        }
        _bTapButton = true;

        WebViewManager.OpenWebViewWcSite("mode/rtg/rtg_top.php");

        StartCoroutine(resetTapButtons());
    }


    public void OnClickFormation()
    {
        if (_bTapButton)
        {
            return;
        }
        _bTapButton = true;
        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "FormationMain");

        StartCoroutine(resetTapButtons());
    }

    public void OnClickCoinStore()
    {
        if (_bTapButton)
        {
            return;
        }
        _bTapButton = true;
        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "CoinStoreTop");

        StartCoroutine(resetTapButtons());
    }

    /// <summary>
    /// Requests the LeagueMain scene again; the static _bRankingView keeps the current panel
    /// choice.
    /// </summary>
    public void OnClickReload()
    {
        if (_bTapButton)
        {
            return;
        }
        _bTapButton = true;
        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "LeagueMain");

        StartCoroutine(resetTapButtons());
    }

    /// <summary>
    /// Clears the lock after 0.2 seconds. The coroutine runs on this MonoBehaviour, so if the
    /// GameObject is deactivated before then, the coroutine stops and _bTapButton stays set.
    /// </summary>
    IEnumerator resetTapButtons()
    {
        yield return new WaitForSeconds(0.2f);
        _bTapButton = false;
    }

}
