/*
 * Shows the tournament entry panel for testing. Instead of instantiating the prefab, it loads the
 * entry prefab from the TM base bundle and activates the existing child whose name matches the
 * asset name. It waits for that child's Init, then unloads the bundle and sets the
 * qualifier-period background. Last, it reveals the child and plays its animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using AssetBundles;
using Ws;

/// <summary>
/// TM参加登録
/// </summary>
public class VellarexTMEntryBaseObj : MonoBehaviour
{
    private Action _callback;
    private GameObject _objTMEntry;
    private TMEntryBaseObj _TMEntry;
    public IEnumerator Init(Action callback)
    {
        _callback = callback;
        if (_objTMEntry != null)
        {
            // The earlier child is only hidden and its reference cleared, because the same child
            // is found again below.
            _objTMEntry.SetActive(false);
            _objTMEntry = null;
        }
        // TM開催告知ベースプレハブより、取得
        AssetBundleLoadAssetOperation asyncObjStart = AsBundleManager.LoadAssetAsync(TMDataManager.BUNDLE_PATH_TM_BASE, TMDataManager.ASSET_TM_ENTRY, typeof(GameObject));
        if (asyncObjStart != null)
        {
            yield return asyncObjStart;
            // 取れてるのでそのまま使う
            GameObject prefab = asyncObjStart.GetAsset<GameObject>();

            if (prefab != null)
            {
                // 無い場合はCanvasGroupをAddComponentする
                if (!prefab.GetComponent<CanvasGroup>())
                {
                    prefab.AddComponent<CanvasGroup>();
                }
                prefab.GetComponent<CanvasGroup>().alpha = 0f;

                // 子オブジェクトから取得
                _objTMEntry = transform.Find(TMDataManager.ASSET_TM_ENTRY).gameObject;
                _objTMEntry.SetActive(true);
                _TMEntry = _objTMEntry.GetComponent<TMEntryBaseObj>();
                
                yield return StartCoroutine(_TMEntry.Init());
            }
        }

        //アンロード
        AsBundleManager.UnloadAssetBundle(TMDataManager.BUNDLE_PATH_TM_BASE);
        StartCoroutine(SingletonMonoBehaviour<TMBgManager>.Instance.SetBg(TMDataManager.STATE.QUALIFIERS_PERIOD));
        if (_objTMEntry != null)
        {
            if(_objTMEntry.GetComponent<CanvasGroup>()) _objTMEntry.GetComponent<CanvasGroup>().alpha = 1f;
        }
        _TMEntry.PlayAnimation();
    }

    public void OnClickback()
    {
        _callback();
    }
}
