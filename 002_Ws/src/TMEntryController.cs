/*
 * Loads the tournament entry prefab from its asset bundle and instantiates it under _root while it
 * is still invisible. It then awaits the prefab's Init and makes it visible. The TransitionLeader
 * reports loading during this work. Users who have already entered are sent straight to MTHome.
 * The entry animation starts only when the scene's appear transition ends, and back-key presses
 * are forwarded to the entry object.
 */
using System.Collections;
using UnityEngine;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class TMEntryController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
    [SerializeField]
    private GameObject _root;

    private TransitionLeader _leader = null;

    private TMEntryBaseObj _TMEntry = null;

    /// <summary>
    /// The back key is always enabled for this scene.
    /// </summary>
    bool ISceneInfo.BackKey.Enable()
    {
        return true;
    }

    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    private IEnumerator Start()
    {
        _leader.IsLoading = true;

        TMApiManager.Reset();

        if (_root != null)
        {
            // Users who have already entered never see the entry screen; the scene is reset to
            // MTHome.
            if (TMDataManager.work.User.Entered)
            {
                SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Reset, "MTHome");
                yield break;
            }
            else
            {
                var asyncObj = AsBundleManager.LoadAssetAsync(TMDataManager.BUNDLE_PATH_TM_BASE, TMDataManager.ASSET_TM_ENTRY, typeof(GameObject));
                if (asyncObj != null)
                {
                    yield return asyncObj;

                    var prefab = asyncObj.GetAsset<GameObject>();
                    if (prefab != null)
                    {
                        // Alpha 0 is set on the prefab before instantiating, so the copy starts
                        // invisible while Init loads its animations. Alpha is set to 1 only after
                        // Init finishes.
                        if (!prefab.GetComponent<CanvasGroup>())
                        {
                            prefab.AddComponent<CanvasGroup>();
                        }
                        prefab.GetComponent<CanvasGroup>().alpha = 0.0f;

                        GameObject go = Instantiate(prefab, _root.transform, false);
                        _TMEntry = go.GetComponent<TMEntryBaseObj>();

                        if (_TMEntry != null)
                        {
                            yield return StartCoroutine(_TMEntry.Init());
                        }

                        go.GetComponent<CanvasGroup>().alpha = 1.0f;
                    }
                    // The bundle is unloaded only after the instance exists and its Init has run.
                    AsBundleManager.UnloadAssetBundle(TMDataManager.BUNDLE_PATH_TM_BASE);
                }
            }
        } 

        _leader.IsLoading = false;
    }

    void OnAppearSceneStart()
    {
        SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetHeaderActive(false);
        SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetFooterActive(false);
    }

    /// <summary>
    /// Start has already awaited Init, so both animations exist when PlayAnimation runs.
    /// </summary>
    void OnAppearSceneEnd()
    {
        if (_TMEntry != null)
        {
            _TMEntry.PlayAnimation();
        }
    }

    void OnDisappearSceneStart()
    {
    }

    void OnDisappearSceneEnd()
    {
    }

    /// <summary>
    /// The cast is needed because TMEntryBaseObj implements this method explicitly.
    /// </summary>
    public void OnBackKeyRecieved()
    {
        if (this._TMEntry != null)
        {
            ((IBackKeyMessage)this._TMEntry).OnBackKeyRecieved();
        }
    }
}
