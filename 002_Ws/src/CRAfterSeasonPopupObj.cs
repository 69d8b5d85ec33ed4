/*
 * Holds the season popup's rank animation, OK button and stage image, and chooses the scene that
 * follows it. onClickOkNext hides the animation and the button, which ends the controller's wait.
 * onClickOk sets CRDataManager.ScrollSec. It goes to CRSeasonResult when the pre-match section was
 * the last one, and otherwise goes back to CRHome.
 */
using UnityEngine;
using Ws;
using Ws.WorkData;
using UnityEngine.UI;
using System.Linq;

public class CRAfterSeasonPopupObj : MonoBehaviour
{
    public GameObject _objRankLwf;
    public GameObject _objOkButton;
    public Image _imgStageBg;
    
    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
    }

    public void onClickOkNext()
    {
        _objRankLwf.SetActive(false);
        _objOkButton.SetActive(false);
    }

    public void onClickOk()
    {
        Ws.WorkData.Mode.RoadToGlory.CurrentStageWork currentStageDataPrev = Ws.WorkData.Work.Before.Mode.RoadToGlory.CurrentStage;
        if (CRDataManager.EventFlag == true)
        {
            currentStageDataPrev = Ws.WorkData.Work.Before.Mode.RoadToGlory.CurrentStageEvent;
        }

        string sceneName = "CRHome";
        var action = SceneManager.Action.Follow;
        CRDataManager.ScrollSec = true;

        // Example: a pre-match SecNo of 3 with 3 sections means the season ended, so the scene
        // moves ahead to CRSeasonResult instead of following back to CRHome.
        if (currentStageDataPrev.SecNo == currentStageDataPrev.Secs.Count)
        {
            sceneName = "CRSeasonResult";
            action = SceneManager.Action.Ahead;
        }
        SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(action, sceneName);
    }
}
