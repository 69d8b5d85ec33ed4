/*
 * Shows the experience reward result and routes its buttons. The detail and combo buttons push
 * MatchResultExpDetail and MatchResultSkillCombo ahead, and the OK button goes back. Start keeps
 * the loading flag set for one frame, and the shared header is turned on as the scene starts to
 * appear.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using USnd;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class MatchResultExpRewardController : MonoBehaviour
{
    [SerializeField]
    private TransitionLeader _leader = null;

    //--------------------------------------------------

    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    private IEnumerator Start()
    {
        // Loading stays on for one frame, with nothing loaded in between.
        _leader.IsLoading = true;

        yield return null;

        _leader.IsLoading = false;
    }

    private void Update()
    {

    }

    #region UnityEventFunction

    // シーン開始直前(OnDisappear～OnAppearの間)に、このオブジェクトが無効なら呼ばれない
    private void OnAppearSceneStart()
    {
        // Turns the shared header on before this screen appears.
        MenuManager.Instance.SetHeaderActive(true);
    }

    // シーン開始時点(OnAppear,OnAppearのすぐあと)に、このオブジェクトが無効だと呼ばれない
    private void OnAppearSceneEnd()
    {

    }

    // シーン終了直前(OnDisappear,OnDisappearのすぐ前)に、このオブジェクトが無効なら呼ばれない
    private void OnDisappearSceneStart()
    {
    }

    // シーン終了時点(OnDisappear～OnAppearの間)に、このオブジェクトが無効だと呼ばれない
    private void OnDisappearSceneEnd()
    {
    }

    #endregion

    public void OnClickDetailBtn()
    {
        // Pairs with OnClickBack in MatchResultExpDetailController, which requests Back.
        Ws.SceneManager.Instance.RequestScene(
            SceneManager.Action.Ahead, "MatchResultExpDetail");
    }

    public void RequestSceneBy()
    {

    }

    public void OnClickComboBtn()
    {
        // Pairs with OnClickBack in MatchResultSkillComboController, which requests Back.
        Ws.SceneManager.Instance.RequestScene
            (SceneManager.Action.Ahead, "MatchResultSkillCombo");
    }

    public void OnClickOkBtn()
    {
        Ws.SceneManager.Instance.RequestScene(SceneManager.Action.Back);  

    }
}
