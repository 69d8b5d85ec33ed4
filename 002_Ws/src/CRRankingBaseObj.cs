/*
 * Fills the ranking popup with one row per team in the current stage, using the event stage
 * instead when CRDataManager.EventFlag is set. loopItemRanking clears the old rows, sorts the
 * teams and clones either the player-row or the NPC-row prefab for each, then writes every stat
 * into that row's CRRankingTeamInfo texts. init must receive the popup image before onClickOk can
 * hide it. changeHeight resizes the scroll view through WSCCommon, using the same CanvasGroup that
 * Awake sets to zero alpha.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CRRankingBaseObj : MonoBehaviour
{
    //親グループ
    public GameObject _objLoopTopRanking		   = null;

    //ランキングループ用
    public GameObject _objLoopItemRanking          = null;
    public GameObject _objLoopItemMyRanking        = null;
    public GameObject _objScrollView               = null;

    //親ウィンドウ用
    private Image _imgPopUpParent                  = null;

    private void Awake()
    {
        // GetComponentInChildren also checks this object itself, so the group may sit on the root;
        // changeHeight later hands this same group to the scroll helper.
        this.gameObject.GetComponentInChildren<CanvasGroup>().alpha = 0.0f;  //クロスフェード中被ってしまい問題が発生
    }


    // Use this for initialization
    void Start ()
    {
    }

    public void init(Image parent)
    {
        // onClickOk deactivates this image, so init has to run before the OK button can be used.
        this._imgPopUpParent = parent;         //親ウィンドウを登録
    }

    public void loopItemRanking(Dictionary<uint, Sprite> spriteTeamEmb)
    {
        // Destroy is deferred to the end of the frame in Unity, so old rows still exist under the
        // parent while this frame's new clones are added.
        foreach (Transform n in this._objLoopTopRanking.transform)
        {
            GameObject.Destroy(n.gameObject);
        }

        Ws.WorkData.Mode.RoadToGlory.CurrentStageWork currentStage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStage;
        // Choosing the event stage here keeps the list consistent with the season result scene,
        // which makes the same choice.
        if (CRDataManager.EventFlag)
        {
            currentStage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStageEvent;
        }
        // Ties on Rank are broken by ascending NpcId; e.g. (rank 2, id 5), (1, 9), (1, 3) are
        // listed as (1, 3), (1, 9), (2, 5).
        var teams = currentStage.Teams.OrderBy(a => a.Rank).ThenBy(a => a.NpcId);

        foreach (var team in teams)
        {
            GameObject goClone = null;
            // Both prefabs need a CRRankingTeamInfo component, because the result of GetComponent
            // is used without a check; passing false keeps the prefab's local layout under the
            // parent.
            if (team.IsPlayer)
            {
                goClone = GameObject.Instantiate(_objLoopItemMyRanking, this._objLoopTopRanking.transform, false);
            }
            else
            {
                goClone = GameObject.Instantiate(_objLoopItemRanking, this._objLoopTopRanking.transform, false);
            }

            var itemScript = goClone.GetComponent<CRRankingTeamInfo>();
            itemScript._txtDataRank.text = team.Rank.ToString();
            // In section 1 the rank is shown as "-", overwriting the number set just above.
            if (currentStage.SecNo == 1)
            {
                itemScript._txtDataRank.text = "-";
            }
            if (team.IsPlayer)
            {
                itemScript._txtDataTeamName.text = Ws.WorkData.Work.User.Team.TeamName;
            }
            else
            {
                // The NPC name comes from two lookups: NpcId gives an RgNpc entry, whose NpcDeckId
                // gives the Npc entry holding NpcTeamName.
                itemScript._txtDataTeamName.text = Ws.MasterData.Npc[Ws.MasterData.RgNpc[team.NpcId].NpcDeckId].NpcTeamName;
            }
            itemScript._txtDataWinPoint.text = team.WinPt.ToString();
            itemScript._txtDataWinCnt.text = team.WinCnt.ToString();
            itemScript._txtDataDrawCnt.text = team.DrawCnt.ToString();
            itemScript._txtDataLoseCnt.text = team.LoseCnt.ToString();
            // Only positive values get an explicit plus: 3 shows "+3", 0 shows "0", and -2 shows
            // "-2" because ToString already adds the minus sign.
            if (team.GoalDiff > 0)
            {
                itemScript._txtDataGoalDiff.text = "+" + team.GoalDiff.ToString();
            }
            else
            {
                itemScript._txtDataGoalDiff.text = team.GoalDiff.ToString();
            }
        }
    }

    /// <summary>
    /// This is a coroutine and must be started with StartCoroutine;
    /// CRSeasonResultBaseObj.onClickRanking does this after activating the popup.
    /// </summary>
    public IEnumerator changeHeight()
    {
        WSCCommon wscCom = new WSCCommon();

        ScrollRect scrMain = _objScrollView.GetComponent<ScrollRect>();
        //スクロール位置をもとに戻す
        yield return StartCoroutine(wscCom.changeScrollHeightAndSize(scrMain, 880, this.gameObject.GetComponentInChildren<CanvasGroup>()));
    }

    public void onClickOk()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
        // Closing works by hiding the parent popup image, not this object, so the built rows stay
        // in place for the next time it opens.
        this._imgPopUpParent.gameObject.SetActive(false);
    }
}
