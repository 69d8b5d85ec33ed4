/*
 * Keeps static league state shared between screens and provides coroutines that fetch league data
 * from the web API into it. getLeagueData and getSpLeagueData send the current NextSecNo with
 * their league request, then request the user ranking and store a DeepClone of that result in
 * _userRankingWork. getLeagueCardRankingData sends _targetRankingCategory, so that must be set
 * first, and stores a DeepClone of the card ranking result in _userCardRankingWork. The static
 * properties outlive any one screen: values set by one screen, such as the ranking category or
 * _bRankingView, are read by later screens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeagueDataManager : MonoBehaviour
{


    public static readonly string LEAGUE_MAIN_BUNDLE = "ws/menu/league/league_main";
    public static readonly string LEAGUE_MAIN_POPUP_PREFAB_ASSET = "LeagueMainPopupObj";


    public static readonly string LEAGUE_MAIN_LEAGUE_BG = "lgue_bg_SMZ_0001_etc";
    public static readonly string LEAGUE_MAIN_GRANDPRIX_BG = "lgue_bg_SMZ_0002_gpx_etc";
    public static readonly string LEAGUE_MAIN_OPEN_LEAGUE_BG = "lgue_bg_SMZ_0003_openleague_etc";

    public static readonly string LEAGUE_MAIN_LEAGUE_TITLE = "lgue_img_SMZ_0001_leaguetitle";
    public static readonly string LEAGUE_MAIN_GRANDPRIX_TITLE = "lgue_img_SMZ_0003_gpxtitle";
    public static readonly string LEAGUE_MAIN_OPEN_LEAGUE_TITLE = "lgue_img_SMZ_0002_opentitle";
    public static readonly string LEAGUE_MAIN_SP_LEAGUE_TITLE = "lgue_img_SMZ_0008_spleague";

    public static readonly string LEAGUE_RANKING_SCORER_TITLE = "Leag_pnl_SMZ_0002_scorerankling";
    public static readonly string LEAGUE_RANKING_ASSIST_TITLE = "Leag_pnl_SMZ_0001_asistrankling";
    public static readonly string LEAGUE_RANKING_MVP_TITLE = "Leag_pnl_SMZ_0003_mvprankling";



    /// <summary>
    /// Filled only by the fetch coroutines below, from the shared result work data after each
    /// request has finished.
    /// </summary>
    public static Ws.WorkData.Result.Mode.League.UserRankingWork _userRankingWork { get; set; }
    public static Ws.WorkData.WorkNodeDic<Ws.WorkData.Result.Mode.League.CardRankingWork> _userCardRankingWork { get; set; }
    /// <summary>
    /// _targetRankingCategory is set by the ranking buttons before the scene changes, and
    /// getLeagueCardRankingData sends it as an int.
    /// </summary>
    public static CSDEF.LEAGUE.CAT _targetLeagueCategory { get; set; }
    public static CSDEF.LEAGUE.CARD_RANKING_CAT _targetRankingCategory { get; set; }

    /// <summary>
    /// Decides whether screens read the League or the SpLeague work data.
    /// </summary>
    public static bool _bSpLeague { get; set; }

    public static Sprite _spriteMainBg { get; set; }
    public static Sprite _spriteMainTitle { get; set; }
    public static Sprite _spriteMainRankingTitle { get; set; }
    /// <summary>
    /// Remembers whether the ranking panel or the main panel was last shown, so a rebuilt screen
    /// can restore it.
    /// </summary>
    public static bool _bRankingView { get; set; }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns false only for READY, FINISHED, LAST_SEC_FINISHED and LAST_COLLECT; every other
    /// state, including any added later, counts as accessible.
    /// </summary>
    public static bool isSrvLeagueAccessible()
    {
        var LeagueWork = Ws.WorkData.Work.Mode.League;
        return LeagueWork.LeagueState != CSDEF.LEAGUE.STATE.READY && LeagueWork.LeagueState != CSDEF.LEAGUE.STATE.FINISHED && LeagueWork.LeagueState != CSDEF.LEAGUE.STATE.LAST_SEC_FINISHED && LeagueWork.LeagueState != CSDEF.LEAGUE.STATE.LAST_COLLECT;
    }

    /// <summary>
    /// Same rule as isSrvLeagueAccessible, applied to the special league state values.
    /// </summary>
    public static bool isSrvSpLeagueAccessible()
    {
        var SpLeagueWork = Ws.WorkData.Work.Mode.SpLeague;
        return SpLeagueWork.SpLeagueState != CSDEF.SP_LEAGUE.STATE.READY && SpLeagueWork.SpLeagueState != CSDEF.SP_LEAGUE.STATE.FINISHED && SpLeagueWork.SpLeagueState != CSDEF.SP_LEAGUE.STATE.LAST_SEC_FINISHED && SpLeagueWork.SpLeagueState != CSDEF.SP_LEAGUE.STATE.LAST_COLLECT;
    }

    /// <summary>
    /// Must run as a coroutine: each yield waits for its request. The clone is taken after the
    /// ranking request's yield, so it reads that request's result.
    /// </summary>
    public static IEnumerator getLeagueData()
    {
        var LeagueWork = Ws.WorkData.Work.Mode.League;

        var requestGetLeagueData = new Ws.Net.Mode.League.GetLeagueData();
        requestGetLeagueData.NextSecNo = LeagueWork.NextSecNo;
        yield return Ws.Net.WebApiManager.Request(requestGetLeagueData);


        yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.League.GetUserRanking>(null);

        _userRankingWork = Ws.Util.DeepClone<Ws.WorkData.Result.Mode.League.UserRankingWork>(Ws.WorkData.Work.Result.Mode.League.GetUserRanking.UserRanking);

        yield break;
    }

    /// <summary>
    /// Uses its own data request but the same league user ranking request and result slot as
    /// getLeagueData, so either coroutine overwrites _userRankingWork.
    /// </summary>
    public static IEnumerator getSpLeagueData()
    {
        var SpLeagueWork = Ws.WorkData.Work.Mode.SpLeague;

        var requestGetSpLeagueData = new Ws.Net.Mode.SpLeague.GetSpLeagueData();
        requestGetSpLeagueData.NextSecNo = SpLeagueWork.NextSecNo;
        yield return Ws.Net.WebApiManager.Request(requestGetSpLeagueData);


        yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.League.GetUserRanking>(null);

        _userRankingWork = Ws.Util.DeepClone<Ws.WorkData.Result.Mode.League.UserRankingWork>(Ws.WorkData.Work.Result.Mode.League.GetUserRanking.UserRanking);

        yield break;
    }

    /// <summary>
    /// Precondition: _targetRankingCategory already holds the wanted category, for example SCORER
    /// set by OnClickScorerRanking.
    /// </summary>
    public static IEnumerator getLeagueCardRankingData()
    {
        var requestGetLeagueCardRankingData = new Ws.Net.Mode.League.GetCardRanking();
        requestGetLeagueCardRankingData.LeagueCardRankingCat = (int)LeagueDataManager._targetRankingCategory;
        yield return Ws.Net.WebApiManager.Request(requestGetLeagueCardRankingData);

        _userCardRankingWork = Ws.Util.DeepClone<Ws.WorkData.WorkNodeDic<Ws.WorkData.Result.Mode.League.CardRankingWork>>(Ws.WorkData.Work.Result.Mode.League.GetCardRanking.CardRanking);

        yield break;
    }
}
