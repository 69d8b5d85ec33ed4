/*
 * Drives the bulk download scene. Start marks the transition as loading and sets the background.
 * It reuses a BulkDownloadBaseObj already placed under _root, or otherwise loads that prefab from
 * an asset bundle and instantiates it there. It then calls Setup and clears the loading flag. The
 * back key is disabled, and the header and footer are hidden when the scene starts to appear.
 */
using Ws;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TransitionLeader))]
public class BulkDownloadController : MonoBehaviour, ISceneInfo.BackKey
{
    [SerializeField]
    GameObject _root;
    TransitionLeader _leader;
    BulkDownloadBaseObj _base;

    private readonly string BUNDLE_PATH = "ws/misc/bulkdownload/ws_misc_bulkdownload";

    bool ISceneInfo.BackKey.Enable()
    {
        return false;
    }

    void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    IEnumerator Start()
    {
        _leader.IsLoading = true;
        
        BgManager.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic2, true, true);

        // ベースの配置
        var testBase = _root.transform.GetComponentInChildren<BulkDownloadBaseObj>();
        if (testBase != null)
        {
            // デバッグ用に挿入済みなので素直に取得するのみ
            _base = testBase;
        }
        else
        {
            // ベース共通部分生成
            var asyncBase = AsBundleManager.LoadAssetAsync(BUNDLE_PATH, typeof(BulkDownloadBaseObj).ToString(), typeof(GameObject));
            yield return asyncBase;
            GameObject prefab = asyncBase.GetAsset<GameObject>();
            AsBundleManager.UnloadAssetBundle(BUNDLE_PATH);
            GameObject goBase = GameObject.Instantiate(prefab, _root.transform, false);
            _base = goBase.GetComponentInChildren<BulkDownloadBaseObj>();
        }

        _base.Setup();

        _leader.IsLoading = false;

    }

    void OnAppearSceneStart()
    {
        MenuManager.Instance.SetHeaderActive(false);
        MenuManager.Instance.SetFooterActive(false);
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
