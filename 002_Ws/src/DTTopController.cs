/*
 * Builds this screen's content when the scene starts. The leader is flagged as loading, and the
 * background and menu music are set. A prefab is then loaded from an asset bundle, instantiated
 * hidden under _root and given time to finish its own Init coroutine. After that it is shown, the
 * bundle is unloaded and the flag is cleared. A back key press gets the NG sound while the footer
 * is up but the menu is not interactable; otherwise it is handed to the instantiated object.
 */
using System.Collections;
using AssetBundles;
using UnityEngine;
using Ws;

/// <summary>
/// Awake reads TransitionLeader with GetComponent, so this attribute makes sure that component is
/// present.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class DTTopController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
    [SerializeField]
    private GameObject _root = null;

    private TransitionLeader _leader = null;
    private DTTopBaseObj _DTTop = null;

    /// <summary>
    /// The back key is always reported as enabled; whether a press does anything is decided in
    /// OnBackKeyRecieved.
    /// </summary>
    bool ISceneInfo.BackKey.Enable() { return true; }

    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    private IEnumerator Start()
    {
        _leader.IsLoading = true;

        SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic);
        SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);

        AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(DTDataManager.BUNDLE_PATH_DT_BASE, DTDataManager.ASSET_DT_TOP, typeof(GameObject));

        if (asyncObj != null)
        {
            yield return asyncObj;

            GameObject prefab = asyncObj.GetAsset<GameObject>();

            if (prefab != null)
            {
                // The CanvasGroup is added to the loaded prefab itself, so the instance cloned
                // from it starts at alpha 0 and go.GetComponent<CanvasGroup>() below finds one.
                if (!prefab.GetComponent<CanvasGroup>())
                {
                    prefab.AddComponent<CanvasGroup>();
                }

                prefab.GetComponent<CanvasGroup>().alpha = 0;

                GameObject go = Instantiate(prefab, _root.transform, false);
                _DTTop = go.GetComponent<DTTopBaseObj>();

                if (_DTTop != null)
                {
                    // The instance stays transparent until its Init coroutine has finished.
                    yield return StartCoroutine(_DTTop.Init(_leader));
                }

                go.GetComponent<CanvasGroup>().alpha = 1;
            }

            // Reached even when the asset came back null; skipped only when the load operation
            // itself was null.
            AsBundleManager.UnloadAssetBundle(DTDataManager.BUNDLE_PATH_DT_BASE);
        }

        _leader.IsLoading = false;
    }

    private void OnAppearSceneStart()
    {
        MenuManager.Instance.SetHeaderActive(true);
        MenuManager.Instance.SetFooterActive(true);
    }

    private void OnAppearSceneEnd() { }

    private void OnDisappearSceneStart() { }

    private void OnDisappearSceneEnd() { }

    public void OnBackKeyRecieved()
    {
        if (SingletonMonoBehaviour<MenuManager>.Instance.IsFooterActive() && !SingletonMonoBehaviour<MenuManager>.Instance.IsInteractable())
        {
            USnd.AudioManager.Play(SoundManager.SE_NG);
            return;
        }

        // _DTTop stays null until Start has instantiated a prefab carrying DTTopBaseObj, so
        // presses before that do nothing.
        if (_DTTop != null)
        {
            ((IBackKeyMessage)_DTTop).OnBackKeyRecieved();
        }
    }
}
