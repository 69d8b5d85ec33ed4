using UnityEngine;
using UnityEngine.UI;
using Ws;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// リーグエントリースクリーン ベースオブジェクト
/// </summary>
public class LeagueSpecialEntryBaseObj : MonoBehaviour
{
    /// <summary>リーグメイン ポップアップオブジェクト</summary>
    private LeagueMainPopupObj _LeagueMainPopupObj;

    /// <summary>ScrollRect: エントリ可能条件</summary>
    public ScrollRect _scrPrecondition;
    /// <summary>ScrollRect: 試合スケジュール</summary>
    public ScrollRect _scrGameSchedule;
    /// <summary>Text: エントリ可能条件</summary>
    public Text _txtPrecondition;
    /// <summary>Text: 試合スケジュール</summary>
    public Text _txtGameSchedule;
    /// <summary>Text: エントリ可能条件OK▲表示</summary>
    public Text _txtConditionOk;
    /// <summary>Text: エントリ可能条件NG▲表示</summary>
    public Text _txtConditionNg;



    // Use this for initialization
    void Start ()
    {

	}

    // Update is called once per frame
    void Update () {

	}

    /// <summary>
    /// 初期化
    /// </summary>
    public IEnumerator init(LeagueMainPopupObj leagueMainPopupObj)
    {
        // Kept transparent until the text is filled in below.
        gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;

        this._LeagueMainPopupObj = leagueMainPopupObj;

        // スペシャルリーグ情報からスケジュールを取得
        // ----------------------------------------
        WorkData.Mode.SpLeague.SpLeagueWork spLeagueWork = WorkData.Work.Mode.SpLeague;

        // 前提条件
        // ----------------------------

        // マスタからスペシャルリーグ情報を取得
        MasterSpLeague msSpLeague = MasterData.SpLeague[spLeagueWork.SpLeagueId];

        // マスタDescを表示
        string desc = msSpLeague.Desc;
        // The entry conditions are shown as the master description text as is.
        _txtPrecondition.text = desc;


        // 開催期間
        // ----------------------------

        DateTime startDt = spLeagueWork.LeagueStartDt;
        // The end is the start plus MaxDay days; e.g. a start on day 1 with MaxDay 7 ends on day
        // 8.
        DateTime endDt   = spLeagueWork.LeagueStartDt.AddDays(spLeagueWork.MaxDay);
        

        uint days = spLeagueWork.MaxDay;
        WorkData.WorkNodeDic<WorkData.Common.UintValueWork> hours = spLeagueWork.MatchStartHours;

        // エントリ情報
        WSCCommon wscCom = new WSCCommon();
        // Scroll sizes are checked after the text is set, so they measure this init's text.
        yield return StartCoroutine(wscCom.checkScrollSize(_scrPrecondition));

        // リーグスケジュール情報
        yield return StartCoroutine(wscCom.checkScrollSize(_scrGameSchedule));

        gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;

        yield break;
    }

    // ---------------

    /// <summary>
    /// 報酬Popupを表示
    /// </summary>
    public void OnClickReward()
    {
        USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN, -1f);
        // The reward popup here is the one handed in by init; clicking before init has run would
        // find no popup.
        _LeagueMainPopupObj._objPopupReward.SetActive(true);
    }

    /// <summary>
    /// HEADER 戻るボタン押下時
    /// </summary>
    public void OnClickBack()
    {
        USnd.AudioManager.Play(SoundManager.SE_CANCEL, -1f);
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);
    }

    /// <summary>
    /// エントリ完了
    /// </summary>
    public void OnClickEntry()
    {
        // The category is set to NORMAL before moving on to LeagueMain.
        LeagueDataManager._targetLeagueCategory = CSDEF.LEAGUE.CAT.NORMAL;
        USnd.AudioManager.Play(SoundManager.SE_OK, -1f);
        // Moves forward to the league main scene, which then fetches its league data again in its
        // own Start.
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead ,"LeagueMain");
    }

    /// <summary>
    /// リーグ用ヘルプ
    /// </summary>
    public void OnClickHelp()
    {
        WebViewManager.OpenWebViewWcSite("mode/rtg/rtg_top.php", false);
    }

    /// <summary>
    /// フォーメーション
    /// </summary>
    public void OnClickFormation()
    {
        USnd.AudioManager.Play(SoundManager.SE_OK, -1f);
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead ,"FormationMain");
    }
}
