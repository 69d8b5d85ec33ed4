/*
 * Scene controller that builds the after-EP screen. Start loads the panel prefab from the CR main
 * bundle under _root, then loads the home popup prefab inside the panel's reward container and
 * passes that popup to the panel's init. TransitionLeader.IsLoading is held true during the whole
 * load. The back key is enabled and only closes the reward container while it is shown.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using Ws;
using Ws.Net;
using Ws.WorkData;
using UnityEngine.SceneManagement;
using AssetBundles;

/// <summary>
/// Guarantees that the GetComponent call in Awake finds a TransitionLeader.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class CRAfterAddTotalEPController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
    [SerializeField]
    private GameObject _root = null;

    private TransitionLeader _leader;
    readonly string CR_AFTER_ADD_TOTAL_EP_PREFAB_ASSET = "CRAfterAddTotalEPBaseObj";

    private CRAfterAddTotalEPBaseObj _CRAfterAddTotalEPBaseObj = null;
    private CRHomePopupObj _CRHomePopup = null;

    // 戻るボタン
    bool ISceneInfo.BackKey.Enable()
    {
        return true;
    }

    // Use this for initialization
    void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    IEnumerator Start()
    {
        // Stays true across both asynchronous loads and is cleared at the end even if a load
        // returned null.
        _leader.IsLoading = true;

        var asyncObj = AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CR_AFTER_ADD_TOTAL_EP_PREFAB_ASSET, typeof(GameObject));
        // With a null operation no prefab is created and the panel never gets init.
        if (asyncObj != null)
        {
            yield return StartCoroutine(asyncObj);
            var prefab = asyncObj.GetAsset<GameObject>();
            if (prefab != null)
            {
                var go = Instantiate(prefab, _root.transform, false) as GameObject;
                _CRAfterAddTotalEPBaseObj = go.GetComponent<CRAfterAddTotalEPBaseObj>();
                if (_CRAfterAddTotalEPBaseObj != null)
                {
                    var asyncRewardPopupObj = AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CRHomeController.CR_HOME_POPUP_PREFAB_ASSET, typeof(GameObject));
                    if (asyncRewardPopupObj != null)
                    {
                        yield return StartCoroutine(asyncRewardPopupObj);
                        var prefabRewardPopup = asyncRewardPopupObj.GetAsset<GameObject>();
                        if (prefabRewardPopup != null)
                        {
                            // Parenting the popup under _objPopupReward means hiding that
                            // container also hides the popup.
                            var goRewardPopup = Instantiate(prefabRewardPopup, _CRAfterAddTotalEPBaseObj._objPopupReward.transform, false) as GameObject;
                            _CRHomePopup = goRewardPopup.GetComponent<CRHomePopupObj>();
                        }
                        AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);
                    }
                    // Runs even if the popup prefab failed to load; _CRHomePopup is then still
                    // null.
                    _CRAfterAddTotalEPBaseObj.init(_CRHomePopup);
                }
            }
            AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);
        }
        _leader.IsLoading = false;
    }

    public void OnBackKeyRecieved()
    {
        // The back key acts only while the reward container is shown; at any other time it does
        // nothing.
        if (_CRAfterAddTotalEPBaseObj._objPopupReward.activeInHierarchy)
        {
            USnd.AudioManager.Play(SoundManager.SE_OK);
            _CRAfterAddTotalEPBaseObj._objPopupReward.SetActive(false);
        }
    }

    void OnAppearSceneStart()
    {
        // Switches to the Basic background as the scene starts to appear.
        SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, false, true);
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
