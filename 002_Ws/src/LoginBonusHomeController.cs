/*
 * Scene controller for the normal login bonus. Start raises the loading flag, sets the basic
 * background, loads the LoginBonusHomeBaseObj prefab from the main login bonus bundle,
 * instantiates it under _root and calls init on it. It then unloads the bundle and clears the
 * loading flag. The back key is reported to the scene system as disabled, while the spawned object
 * answers it through its own dialog.
 */
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using UnityEngine.UI;
using UnityEngine;
using Ws;

// ログインボーナスシーンを司る
// ※専用スプラッシュシーンで持っていた機能無理やり同期
// - TransitionLeader
//
[RequireComponent(typeof(TransitionLeader))]
public class LoginBonusHomeController : MonoBehaviour, ISceneInfo.BackKey
{

    [SerializeField]
    private GameObject _root = null;

    // ローディングUIを持つクラスインスタンス取得用
    private TransitionLeader _leader = null;
    private LoginBonusHomeBaseObj _CRLoginBonusHomeBase = null;

    private readonly string CR_LB_MAIN_BUNDLE = "ws/loginbonus/login_bonus";
    private readonly string CR_LB_HOME_PREFAB_ASSET = "LoginBonusHomeBaseObj";

    /// <summary>
    /// Tells the scene system that this scene's back key is not enabled.
    /// </summary>
    bool ISceneInfo.BackKey.Enable()
    {
        return false;
    }

    #region UnityEventFunction
    // 起動時に最優先で呼ばれる
    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    // 生成時処理
    private IEnumerator Start()
    {
        // ローディング始まり
        _leader.IsLoading = true;
        SingletonMonoBehaviour<Ws.BgManager>.Instance.SetBg(Ws.BgManager.BUNDLE_BG_ID.Basic);

        // Bundleのロード
        AssetBundleLoadAssetOperation asyncObj =
            AsBundleManager.LoadAssetAsync(
                CR_LB_MAIN_BUNDLE,
                CR_LB_HOME_PREFAB_ASSET,
                typeof(GameObject));
        // Waits for the asset operation to finish; a null prefab skips instantiation and unload,
        // but loading is still marked done.
        yield return asyncObj;
        GameObject prefab = asyncObj.GetAsset<GameObject>();
        if (prefab != null)
        {
            // worldPositionStays is false, so the prefab keeps its local layout under _root.
            GameObject clone = Instantiate<GameObject>(prefab, this._root.transform, false);
            _CRLoginBonusHomeBase = clone.GetComponent<LoginBonusHomeBaseObj>();
            if (_CRLoginBonusHomeBase != null)
            {
                _CRLoginBonusHomeBase.init();
            }
            // Unloaded right after init; the luxury sprites loaded later by init's coroutines
            // request this bundle again through LoadAssetAsync.
            AsBundleManager.UnloadAssetBundle(CR_LB_MAIN_BUNDLE);
        }

        // ロード終わり
        _leader.IsLoading = false;
        yield break;
    }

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
}
