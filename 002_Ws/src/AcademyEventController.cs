/*
 * Scene controller that marks the transition as loading while it loads the event base prefab from
 * an asset bundle. It instantiates the prefab under the root, fills it with three items and then
 * unloads the bundle. The back key is always allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ws;
using static CSDEF;


/// <summary>
/// アカデミー　イベントシーン制御クラス
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class AcademyEventController : MonoBehaviour, Ws.ISceneInfo.BackKey
{
    //-------------------------------------
    // Const
    //-------------------------------------
    [SerializeField] private GameObject _root;
    TransitionLeader _leader;

    AcademyEventBaseObj _AcademyEventBase;

    private readonly string ACADEMY_EVENT_BUNDLE = "ws/menu/academy/academy_event";
    private readonly string ACADEMY_EVENT_PREFAB_ASSET = "BaseObj";

    //------------------------------------------------------------------------
    // Event
    //------------------------------------------------------------------------
    void Awake()
    {
        // Cached in Awake so Start can set IsLoading; RequireComponent makes sure the component is
        // present.
        _leader = GetComponent<TransitionLeader>();

    }

    IEnumerator Start()
    {
        // Loading stays set until the coroutine finishes, including when the load request is null
        // and nothing is instantiated.
        _leader.IsLoading = true;

        var asyncObj = AsBundleManager.LoadAssetAsync(ACADEMY_EVENT_BUNDLE, ACADEMY_EVENT_PREFAB_ASSET, typeof(GameObject));
        if (asyncObj != null)
        {
            yield return StartCoroutine(asyncObj);

            GameObject prefab = asyncObj.GetAsset<GameObject>();

            if (prefab != null)
            {
                GameObject instance = Instantiate(prefab, _root.transform, false);

                _AcademyEventBase =  instance.GetComponent<AcademyEventBaseObj>();

                if (_AcademyEventBase != null) {
                    // Three copies of the template item are created in the loaded base object.
                    _AcademyEventBase.loopItem (3);
                }
            }

            // The bundle is unloaded whenever a load request existed, whether or not the prefab
            // came back.
            AsBundleManager.UnloadAssetBundle(ACADEMY_EVENT_BUNDLE);
        }

        _leader.IsLoading = false;
    }

    private void OnAppearSceneStart()
    {
    }

    private void OnAppearSceneEnd()
    {
    }

    private void OnDisappearSceneStart()
    {
    }

    private void OnDisappearSceneEnd()
    {
    }

    bool ISceneInfo.BackKey.Enable()
    {
        return true;
    }

}
