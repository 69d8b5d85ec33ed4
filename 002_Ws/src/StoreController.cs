/*
 * Scene controller for the store screen. It keeps the TransitionLeader in its loading state during
 * Start, waiting one frame when _root is assigned. It also offers UI handlers that return to the
 * scene selector or open a URL in a web view.
 */
using UnityEngine;
using System.Collections;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class StoreController : MonoBehaviour
{
    [SerializeField]
    GameObject _root;
    TransitionLeader _leader;

    void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    // Use this for initialization
    IEnumerator Start()
    {
        _leader.IsLoading = true;
        if (_root != null)
            yield return null;
        _leader.IsLoading = false;
    }


    void OnAppearSceneStart(){
    }

    void OnAppearSceneEnd(){
    }
    
    void OnDisappearSceneStart(){
    }
    
    void OnDisappearSceneEnd(){
    }

    public void BackScene(){
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(
            SceneManager.Action.Reset,
            "SceneSelecter"
            );
    }

    public void ShowWeb(string url)
    {
        WebViewManager.OpenWebView(url, false);
    }
}
