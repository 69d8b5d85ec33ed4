/*
 * Sets up the scratch panel. Init removes a previous panel, has DataManager set debug results,
 * then loads the background sprite from the base bundle and applies it. It then loads the base
 * prefab from the same bundle, builds a hidden copy and waits for the copy's Init. Finally it
 * shows the copy and starts its Play coroutine without waiting for it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Generic;
using Ws;
using UnityEngine;
using UnityEngine.Serialization;
using Ws.Net;
using Scratch;
using AssetBundles;
using Net = Ws.Net;

public class VellarexScratchBaseObj : MonoBehaviour
{
    Scratch.ScratchBaseObj _Base;

    /// <summary>
    /// 初期化
    /// </summary>
    public IEnumerator Init()
    {
        if (_Base != null)
        {
            UnityEngine.Object.DestroyImmediate(_Base.transform.gameObject);
            _Base = null;
        }

        DataManager.GetInstance().SetDebugResults();

        var loaderBg = AsBundleManager.LoadAssetAsync(Define.BUNDLE_PATH_BASE, Define.ASSET_BG, typeof(Sprite));
        yield return loaderBg;

        Sprite bg = loaderBg.GetAsset<Sprite>();

        if (bg != null)
        {
            SingletonMonoBehaviour<BgManager>.Instance.SetBg(bg);
        }

        // The bundle is unloaded once the sprite has been read, then loaded again for the prefab
        // just below.
        AsBundleManager.UnloadAssetBundle(Define.BUNDLE_PATH_BASE);

        // 開幕ベースプレハブより、取得
        AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(Define.BUNDLE_PATH_BASE, Define.ASSET_BASE, typeof(GameObject));
        if (asyncObj != null)
        {
            yield return asyncObj;
            // 取れてるのでそのまま使う
            GameObject prefab = asyncObj.GetAsset<GameObject>();

            if (prefab != null)
            {
                // 無い場合はCanvasGroupをAddComponentする
                if (!prefab.GetComponent<CanvasGroup>())
                {
                    prefab.AddComponent<CanvasGroup>();
                }
                // Alpha 0 on the prefab makes the copy start hidden. It is set to 1 after the
                // copy's Init finishes, whether or not the copy has a ScratchBaseObj.
                prefab.GetComponent<CanvasGroup>().alpha = 0f;
                // 拡張部分(装飾部分)生成
                GameObject go = UnityEngine.Object.Instantiate(prefab, transform.gameObject.transform, false);
                _Base = go.GetComponent<Scratch.ScratchBaseObj>();
                if (_Base != null)
                {
                    yield return StartCoroutine(_Base.Init());
                }
                go.GetComponent<CanvasGroup>().alpha = 1f;

            }
            AsBundleManager.UnloadAssetBundle(Define.BUNDLE_PATH_BASE);
        }

        StartCoroutine(_Base.Play());
    }
}
