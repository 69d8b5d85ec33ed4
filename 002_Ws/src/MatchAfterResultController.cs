/*
 * Hides the shared header and footer while the after-match result scene is shown, and turns both
 * back on when the scene ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using USnd;
using Ws;

public class MatchAfterResultController : MonoBehaviour
{
    void Start()
    {
        MenuManager.Instance.SetHeaderActive(false);
        MenuManager.Instance.SetFooterActive(false);        
    }

    // シーン終了時点(OnDisappear～OnAppearの間)に、このオブジェクトが無効だと呼ばれない
    private void OnDisappearSceneEnd()
    {
        MenuManager.Instance.SetHeaderActive(true);
        MenuManager.Instance.SetFooterActive(true);
    }

    public void NextScene()
    {

    }
}
