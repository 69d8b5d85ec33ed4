/*
 * Ranking scene controller that turns off the back key and raises TransitionLeader.IsLoading
 * during Start. The flag is cleared after one frame when _root is assigned, or right away when it
 * is not. The appear and disappear scene callbacks are empty.
 */
using System.Collections;
using UnityEngine;
    
[RequireComponent(typeof(TransitionLeader))]
public class CRRankingController: MonoBehaviour, Ws.ISceneInfo.BackKey
{
    [SerializeField]
    private GameObject _root;
    
    private TransitionLeader _leader;
    
    bool Ws.ISceneInfo.BackKey.Enable()
    {
        // Returning false turns back-key handling off for this scene.
        return false;
    }
    
    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }
    
    private IEnumerator Start()
    {
        // Loading is reported until Start ends; the wait below only happens when _root is set.
        _leader.IsLoading = true;
        
        if (_root != null)
        {
            yield return null;
        }

        _leader.IsLoading = false;
    }
    
    private void OnAppearSceneStart()
    {}
    
    private void OnAppearSceneEnd()
    {}
    
    private void OnDisappearSceneStart()
    {}
    
    private void OnDisappearSceneEnd()
    {}
}
