/*
 * Lists the debug screen's choices. MODE names each test panel, Init stores the handler given by
 * VellarexSelectBaseObj, and each click handler passes one MODE to it. The match start handlers
 * also write VellarexMatchStartBaseObj's static match type first. The tournament buttons write the
 * power gap as well, before calling the handler.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using Net = Ws.Net;

/// <summary>
/// dev_scene_selectのボタン一覧
/// </summary>
public class VellarexSelectButtonListBaseObj : MonoBehaviour
{
    /// <summary>
    /// ChangeMode also uses this as its switch key. SELECT_BUTTON is the list itself, and every
    /// other value has a matching click handler below.
    /// </summary>
    public enum MODE
    {
        SELECT_BUTTON,
        IMAGE_CHECK,
        MATCH_RESULT_3_LOSE,
        MATCH_RESULT_3_DROW,
        MATCH_RESULT_3_WIN,
        UNIFORM_COLOR_CHECK,
        MATCH_START,
        RANK_SORT,
        TM_ENTRY,
        TUTORIAL_MATCH,
        TM_DAYS_RESULT_Q,
        TM_DAYS_RESULT_F,
        ANIME_PLAYER,
        SNS_CHECKER,
        CARD_LB_EFFECT,
        SCRATCH,
        REVIEW,
    }

    /// <summary>
    /// This is null until Init runs. Any click before that invokes a null delegate and throws
    /// NullReferenceException.
    /// </summary>
    private Action<MODE> _callback;

    /// <summary>
    /// Called each time the list is shown, replacing the previous handler. VellarexSelectBaseObj
    /// passes one that starts ChangeMode with the clicked mode.
    /// </summary>
    public void Init(Action<MODE> callback)
    {
        _callback = callback;
    }

    public void OnClickButtonImageCheck()
    {
        _callback(MODE.IMAGE_CHECK);
    }

    public void OnClickButtonMatchResult3Win()
    {
        _callback(MODE.MATCH_RESULT_3_WIN);
    }

    public void OnClickButtonMatchResult3Drow()
    {
        _callback(MODE.MATCH_RESULT_3_DROW);
    }

    public void OnClickButtonMatchResult3Lose()
    {
        _callback(MODE.MATCH_RESULT_3_LOSE);
    }

    public void OnClickButtonUniformColorCheck()
    {
        _callback(MODE.UNIFORM_COLOR_CHECK);
    }

    /// <summary>
    /// The match start buttons write static settings on VellarexMatchStartBaseObj before switching
    /// mode. That panel reads them in its Init, so the assignment must come first.
    /// </summary>
    public void OnClickButtonmatchStartVS()
    {
        // The VS handler does not touch TMPowerGap, so it keeps the value from the last tournament
        // button.
        VellarexMatchStartBaseObj.MatchType = CSDEF.MATCH.TYPE.VS_MODE;
        _callback(MODE.MATCH_START);
    }

    public void OnClickButtonmatchStartTMVeryEasy()
    {
        // The five tournament handlers differ only in the power gap they store.
        VellarexMatchStartBaseObj.MatchType = CSDEF.MATCH.TYPE.TOURNAMENT;
        VellarexMatchStartBaseObj.TMPowerGap = CSDEF.TM.MATCH_POWER_GAP.VERY_EASY;
        _callback(MODE.MATCH_START);
    }

    public void OnClickButtonmatchStartTMEasy()
    {
        VellarexMatchStartBaseObj.MatchType = CSDEF.MATCH.TYPE.TOURNAMENT;
        VellarexMatchStartBaseObj.TMPowerGap = CSDEF.TM.MATCH_POWER_GAP.EASY;
        _callback(MODE.MATCH_START);
    }

    public void OnClickButtonmatchStartTMNormal()
    {
        VellarexMatchStartBaseObj.MatchType = CSDEF.MATCH.TYPE.TOURNAMENT;
        VellarexMatchStartBaseObj.TMPowerGap = CSDEF.TM.MATCH_POWER_GAP.NORMAL;
        _callback(MODE.MATCH_START);
    }

    public void OnClickButtonmatchStartTMHard()
    {
        VellarexMatchStartBaseObj.MatchType = CSDEF.MATCH.TYPE.TOURNAMENT;
        VellarexMatchStartBaseObj.TMPowerGap = CSDEF.TM.MATCH_POWER_GAP.HARD;
        _callback(MODE.MATCH_START);
    }

    public void OnClickButtonmatchStartTMVeryHard()
    {
        VellarexMatchStartBaseObj.MatchType = CSDEF.MATCH.TYPE.TOURNAMENT;
        VellarexMatchStartBaseObj.TMPowerGap = CSDEF.TM.MATCH_POWER_GAP.VERY_HARD;
        _callback(MODE.MATCH_START);
    }

    public void OnClickButtonRankSort()
    {
        _callback(MODE.RANK_SORT);
    }

    public void OnClickButtonTMEntry()
    {
        _callback(MODE.TM_ENTRY);
    }

    public void OnClickButtonTMDayResultQ()
    {
        _callback(MODE.TM_DAYS_RESULT_Q);
    }

    public void OnClickButtonTMDayResultF()
    {
        _callback(MODE.TM_DAYS_RESULT_F);
    }

    /// <summary>
    /// The tutorial button only asks for a mode here. ChangeMode sets the match type and requests
    /// the scene.
    /// </summary>
    public void OnClickButtonTutorialMatch()
    {
        _callback(MODE.TUTORIAL_MATCH);
    }

    public void OnClickButtonAnimePlayer()
    {
        _callback(MODE.ANIME_PLAYER);
    }

    public void OnClickButtonSnsChecker()
    {
        _callback(MODE.SNS_CHECKER);
    }

    public void OnClickButtonCardLbEffect()
    {
        _callback(MODE.CARD_LB_EFFECT);
    }

    public void OnClickButtonScratch()
    {
        _callback(MODE.SCRATCH);
    }

    public void OnClickButtonReview()
    {
        _callback(MODE.REVIEW);
    }
}
