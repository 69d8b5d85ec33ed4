/*
 * Shows the skill combo result. Start keeps the loading flag set for one frame, and OnClickBack
 * requests the previous scene.
 */
using System.Collections;
using UnityEngine;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class MatchResultSkillComboController : MonoBehaviour
{
    [SerializeField]
    private GameObject _root = null;

    private TransitionLeader _leader = null;

    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    private IEnumerator Start()
    {
        // Stays on for a single frame; the yield lets one frame pass before loading is marked
        // done.
        _leader.IsLoading = true;
        
        yield return null;

        _leader.IsLoading = false;
    }

    #region UnityEventFunction

    // シーン開始直前(OnDisappear～OnAppearの間)に、このオブジェクトが無効なら呼ばれない
    private void OnAppearSceneStart()
    {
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

    public void OnClickBack()
    {
        Ws.SceneManager.Instance.RequestScene(SceneManager.Action.Back);  
    }
}
