/*
 * Shows the EP reward result. Start keeps the loading flag set for a single frame, and the scene
 * is left by going back, either when the back key is pressed or when the panel is clicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class MatchResultEpRewardController : MonoBehaviour
{
    [SerializeField]
    private TransitionLeader _leader = null;
    [SerializeField]
    private Text EpText = null;

    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    private IEnumerator Start()
    {
        // Loading is on for one frame only, and nothing is loaded in between.
        _leader.IsLoading = true;


        yield return null;

        _leader.IsLoading = false;
    }

    private void Update()
    {
        if(SingletonMonoBehaviour<InputManager>.Instance.IsBackKeyClicked)
        {
            // The flag is cleared before the request, so one press is not seen again on the next
            // frame and sends only one Back request.
            SingletonMonoBehaviour<InputManager>.Instance.ClearBackKeyClicked();

            Ws.SceneManager.Instance.RequestScene(SceneManager.Action.Back);       
        }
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

    public void OnClickPanel()
    {
        // Clicking the panel leads to the same Back request as the back key.
        Ws.SceneManager.Instance.RequestScene(SceneManager.Action.Back);  
    }

}
