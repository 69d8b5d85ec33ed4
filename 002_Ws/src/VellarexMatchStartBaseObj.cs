/*
 * Builds the match-opening effect panel for a debug screen. Init stops the BGM, removes any panel
 * left from a previous run, loads the opening prefab from the match-scene base bundle and places a
 * hidden copy under this object. Before the copy's own Init runs, it fills MatchDataManager with
 * the static match type, the power gap and fixed test teams, so the effect reads that data.
 * MatchType and TMPowerGap must be written before Init is called. OnClickback hands control back
 * through the callback that Init stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using AssetBundles;
using MatchScene;
using Ws;

/// <summary>
/// マッチ入場演出
/// /modules3/41_match_scene/MatchDataManager.cs
/// </summary>
public class VellarexMatchStartBaseObj : MonoBehaviour
{
    private Action _callback;
    private GameObject _obj2DStart;
    private MatchSceneStartObj _startObj;
    /// <summary>
    /// Init reads this value. It stays NONE until a caller sets it, and it keeps the last written
    /// value across runs.
    /// </summary>
    public static CSDEF.MATCH.TYPE MatchType = CSDEF.MATCH.TYPE.NONE;
    public static CSDEF.TM.MATCH_POWER_GAP TMPowerGap;
    /// <summary>
    /// リソースの読込が全て完了した際に行う処理をコールバックで渡して設定する
    /// </summary>
    /// <param name="callback"></param>
    public IEnumerator Init(Action callback)
    {
        SoundManager.StopBgm();
        _callback = callback;

        // 前回分
        if (_obj2DStart != null)
        {
            // DestroyImmediate removes the old panel at once, so it is gone before the new copy is
            // built under the same parent.
            UnityEngine.Object.DestroyImmediate(_obj2DStart);
            _obj2DStart = null;
        }
        // 開幕ベースプレハブより、取得
        AssetBundleLoadAssetOperation asyncObjStart = AsBundleManager.LoadAssetAsync(Define.DicBundle[BUNDLE.MATCH_SCENE_BASE], Define.DicAsset[ASSET.START], typeof(GameObject));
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
                // Setting alpha 0 on the prefab itself makes the new copy start invisible while
                // its Init runs. Alpha goes to 1 only after setup.
                prefab.GetComponent<CanvasGroup>().alpha = 0f;
                // 拡張部分(装飾部分)生成
                _obj2DStart = UnityEngine.Object.Instantiate(prefab, transform.gameObject.transform, false);
                _startObj = _obj2DStart.GetComponent<MatchSceneStartObj>();
                if (_startObj)
                {
                    // Everything written to MatchDataManager here is in place before
                    // _startObj.Init starts, so the opening effect sees these values.
                    MatchDataManager.SetMatchType(MatchType, 0, 0, 0, false);

                    MatchDataManager.debugTmPowerGap = TMPowerGap;

                    MatchDataManager.startInfo.matchSetting = new Ws.MasterMatchSetting();
                    
                    // Both teams get fixed test values. Only the emblem id and the winning streak
                    // differ between them.
                    MatchDataManager.startInfo.teamInfo[0] = new MatchDataManager.StartInfo.TeamInfo()
                    {
                        teamName = "test",
                        emblemId = 4021,
                        countryId = 203,
                        winningStreak = 10,
                        paramTeamTotal = 9999
                    };
                    MatchDataManager.startInfo.teamInfo[1] = new MatchDataManager.StartInfo.TeamInfo()
                    {
                        teamName = "test",
                        emblemId = 4022,
                        countryId = 203,
                        winningStreak = 5,
                        paramTeamTotal = 9999
                    };

                    MatchDataManager.startInfo.teamInfo[0].vsChallenge = new MatchDataManager.VsChallenge()
                    {
                        id = 43,
                        apBase = 9999,
                        apRate = 100,
                        fullBp = 3
                    };

                    MatchDataManager.startInfo.teamInfo[1].vsChallenge = new MatchDataManager.VsChallenge()
                    {
                        id = 2,
                        apBase = 9999,
                        apRate = 100,
                        fullBp = 3
                    };

                    // Waits for the effect's own setup to finish before the bundle unload and the
                    // reveal below.
                    yield return StartCoroutine(_startObj.Init(new MatchSceneConfig()));
                }
            }
        }

        //不要バンドルのアンロード
        AsBundleManager.UnloadAssetBundle(MatchDataManager.BUNDLE_PATH_NB_2D);

        if (_obj2DStart != null)
        {
            // Reveals the copy. The check keeps this line from failing if the instance lacks a
            // CanvasGroup.
            if(_obj2DStart.GetComponent<CanvasGroup>())_obj2DStart.GetComponent<CanvasGroup>().alpha = 1f;
        }
        _startObj.Play();
    }

    public void OnClickback()
    {
        _callback();
    }
}
