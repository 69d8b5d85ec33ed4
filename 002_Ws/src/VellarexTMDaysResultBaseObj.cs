/*
 * Shows the tournament qualifier or final result reward panel for testing. Init stores the chosen
 * DEBUG_MODE in a static field and keeps the back callback, then destroys any earlier panel and
 * starts the TM background for the matching state. It loads the result prefab from the TM base
 * bundle, builds a hidden copy, waits for its Init and reveals it. It then unloads the bundle and
 * starts the copy's animation coroutine. OnClickback returns through the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using AssetBundles;
using Ws;

/// <summary>
/// TM予選, 決勝結果報酬
/// </summary>
public class VellarexTMDaysResultBaseObj : MonoBehaviour
{
    public enum DEBUG_MODE
    {
        QUALIFIERES    = 1,
        FINAL          = 2,
    }

    private Action _callback;
    private GameObject _objTMDaysResult;
    private TMDaysResultBaseObj _TMDaysResult;
    /// <summary>
    /// This field is static and public, so the last selected mode stays readable from other code
    /// after Init returns.
    /// </summary>
    public static DEBUG_MODE mode = DEBUG_MODE.QUALIFIERES;
    public IEnumerator Init(DEBUG_MODE modeSelected, Action callback)
    {
        mode = modeSelected;
        _callback = callback;

        // 前回分
        if (_objTMDaysResult != null)
        {
            UnityEngine.Object.DestroyImmediate(_objTMDaysResult);
            _objTMDaysResult = null;
        }

        // The background coroutine is started but not awaited, so it runs alongside the prefab
        // load. FINAL maps to PR_ADVANCE_FINAL and QUALIFIERES maps to RESULT_WAITING.
        StartCoroutine(SingletonMonoBehaviour<TMBgManager>.Instance.SetBg( mode == DEBUG_MODE.FINAL ? TMDataManager.STATE.PR_ADVANCE_FINAL : TMDataManager.STATE.RESULT_WAITING));

        // TM結果報酬ベースプレハブより、取得
        AssetBundleLoadAssetOperation asyncObjDayResult = AsBundleManager.LoadAssetAsync(TMDataManager.BUNDLE_PATH_TM_BASE, TMDataManager.ASSET_TM_DAYS_RESULT, typeof(GameObject));
        if (asyncObjDayResult != null)
        {
            yield return asyncObjDayResult;
            // 取れてるのでそのまま使う
            GameObject prefab = asyncObjDayResult.GetAsset<GameObject>();

            if (prefab != null)
            {
                // 無い場合はCanvasGroupをAddComponentする
                if (!prefab.GetComponent<CanvasGroup>())
                {
                    prefab.AddComponent<CanvasGroup>();
                }
                // Alpha 0 on the prefab makes the copy start hidden until its Init finishes.
                prefab.GetComponent<CanvasGroup>().alpha = 0f;
                // 拡張部分(装飾部分)生成&ベースプレハブの配下に配置
                _objTMDaysResult = UnityEngine.Object.Instantiate(prefab, transform.gameObject.transform, false);
                _TMDaysResult = _objTMDaysResult.GetComponent<TMDaysResultBaseObj>();
                yield return StartCoroutine(_TMDaysResult.Init());
                _objTMDaysResult.GetComponent<CanvasGroup>().alpha = 1f;
            }
        }
        //アンロード
        AsBundleManager.UnloadAssetBundle(TMDataManager.BUNDLE_PATH_TM_BASE);

        // 演出の再生を開始
        StartCoroutine(_TMDaysResult.PlayAimation());
    }

    public void OnClickback()
    {
        _callback();
    }
}
