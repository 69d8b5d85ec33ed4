/*
 * Sends control straight on to the Initial scene by requesting it with a Reset action from Start.
 * The back key reports itself as disabled, and the scene transition callbacks do nothing.
 */
using UnityEngine;
using System.Collections;
using Ws;
using AssetBundles;

[RequireComponent(typeof(TransitionLeader))]
public class InitialRedirectController : MonoBehaviour, Ws.ISceneInfo.BackKey
{
    bool Ws.ISceneInfo.BackKey.Enable()
    {
        return false;
    }

    TransitionLeader _leader = null;
    void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    IEnumerator Start()
    {
        SceneManager.Instance.RequestScene( SceneManager.Action.Reset, "Initial" );
        yield break;
    }
    void OnAppearSceneStart()
    {
    }
    void OnAppearSceneEnd()
    {
    }
    void OnDisappearSceneStart()
    {
    }
    void OnDisappearSceneEnd()
    {
    }
}
