/*
 * Loads the supporter main screen when the scene starts and routes the back key to it. Start runs
 * as a coroutine with the leader flagged as loading. It first takes the plate prefab from the
 * common SupportWindowPopup asset, then instantiates the main prefab under _root and awaits its
 * init with that plate prefab, unloading each bundle after use. Interaction stays off from
 * instantiation until the first-time explanation started at appear end has finished, and
 * _bBusyFirst marks that span so the back key is refused meanwhile.
 */
using System.Collections;
using UnityEngine;
using Ws;

/// <summary>
/// Awake fetches the leader from this same GameObject, and the attribute makes sure the component
/// is there.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class SupporterMainController : MonoBehaviour, Ws.ISceneInfo.BackKey
{
    [SerializeField]
    private GameObject _root;
    private TransitionLeader _leader;
    private SupporterMainBaseObj _SupporterMainBaseObj;
    private readonly string SUPPORTER_MAIN_BUNDLE = "ws/menu/supporter/supporter_main";
    private readonly string SUPPORTER_MAIN_PREFAB_ASSET = "SupporterMainBaseObj";
    /// <summary>
    /// True from the end of the appear transition until firstExplainProc finishes.
    /// </summary>
    private bool _bBusyFirst = false;

    bool Ws.ISceneInfo.BackKey.Enable()
    {
        return true;
    }
    private void Awake()
    {
        _leader = this.GetComponent<TransitionLeader>();
    }

    private IEnumerator Start()
    {
        _leader.IsLoading = true;
        
        AssetBundles.AssetBundleLoadAssetOperation asyncSupportObj = AsBundleManager.LoadAssetAsync("ws/menu/menu_common", "SupportWindowPopup", typeof(GameObject));
        GameObject prefabSupporter = null;

        if (asyncSupportObj != null)
        {
            yield return StartCoroutine(asyncSupportObj);
            var prefab = asyncSupportObj.GetAsset<GameObject>();

            if (prefab != null)
            {
                // Only the plate prefab is kept and handed to the base object's init below; it
                // stays null if this asset fails to load.
                prefabSupporter = prefab.GetComponent<SupportWindowPopup>().getPlatePrefab();
            }
            // delete cach
            AsBundleManager.UnloadAssetBundle("ws/menu/menu_common");
        }

        AssetBundles.AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(SUPPORTER_MAIN_BUNDLE, SUPPORTER_MAIN_PREFAB_ASSET, typeof(GameObject));
        if (asyncObj != null)
        {
            yield return StartCoroutine(asyncObj);
            var prefab = asyncObj.GetAsset<GameObject>();

            if (prefab != null)
            {
                var go = Instantiate<GameObject>(prefab, _root.transform, false);
                // Stays off until firstExplainProc re-enables it; if the main prefab fails to
                // load, this call is skipped.
                _leader.SetInteractable(false);
                _SupporterMainBaseObj = go.GetComponent<SupporterMainBaseObj>();

                if (_SupporterMainBaseObj != null)
                {
                    yield return StartCoroutine(_SupporterMainBaseObj.init(prefabSupporter));
                }
            }
            // delete cach
            AsBundleManager.UnloadAssetBundle(SUPPORTER_MAIN_BUNDLE);
        }
        _leader.IsLoading = false;

    }
    public void OnBackKeyRecieved()
    {
        if (_bBusyFirst)
        {
            USnd.AudioManager.Play(SoundManager.SE_NG);
        }
        else
        {
            // Back is ignored while a dialog is open, so it is not passed on to the screen behind
            // the dialog.
            if (!DialogManager.Instance.IsActive())
            {
                _SupporterMainBaseObj.OnClickBack();
            }
        }
        
    }
    private void OnAppearSceneStart()
    {
        MenuManager.Instance.SetHeaderActive(true);
        MenuManager.Instance.SetFooterActive(true);
        BgManager.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, false, true);
    }

    private void OnAppearSceneEnd()
    {
        _bBusyFirst = true;
        StartCoroutine(firstExplainProc());
    }

    private void OnDisappearSceneStart()
    {
    }

    private void OnDisappearSceneEnd()
    {
    }
    private IEnumerator firstExplainProc()
    {
        yield return FirstExplainManager.ShowExplain((uint)eFirstExplainTiming.SupporterRentSetting);
        _leader.SetInteractable(true);
        _bBusyFirst = false;
    }
}
