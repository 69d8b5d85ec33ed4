/*
 * Scene controller for the game-over screen. `Start` raises the loading flag and loads the panel
 * prefab from the main CR bundle, then places it under `_root`. If the panel has
 * `CRGameOverBaseObj`, it loads the road background LWF animation into `_objLwfBg`, then unloads
 * the bundle and clears the flag. The animation load is awaited, unlike the gacha result's `init`,
 * so loading covers it. The header and footer are hidden when the scene appears, and the back key
 * acts as the OK button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TransitionLeader))]
public class CRGameOverController : MonoBehaviour, Ws.ISceneInfo.BackKey, Ws.IBackKeyMessage {
  /* obj変数 */
  [SerializeField]
  private GameObject _root = null;

  /* 変数 */
  private TransitionLeader _leader = null;  // シーン遷移マネージャー

  private CRGameOverBaseObj _CRGameOverBase;

  /* 定数 */
  // リソース(アセットバンドルをもとめにいく)
  readonly string CR_GAME_OVER_PREFAB_ASSET = "CRGameOverBaseObj";
  readonly string CR_GAME_OVER_BG_LWF_FILE = "Match_ani_road_bg01";
  readonly string CR_GAME_OVER_BG_LWF_INFO = "Match_ani_road_bg01_info";

  // 戻るキー
  bool Ws.ISceneInfo.BackKey.Enable() {
    return true;
  }

  // 独自Awake(シーン遷移マネージャーまで読み込むのに時間がかかる場合があるので、Awakeで読み込んでおく)
  void Awake() {
    _leader = this.GetComponent<TransitionLeader>();
  }

  // Use this for initialization
  IEnumerator Start() {
    this._leader.IsLoading = true;

    // prefab等取得
    AssetBundles.AssetBundleLoadAssetOperation asyncObj = Ws.AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CR_GAME_OVER_PREFAB_ASSET, typeof(GameObject));

    if (asyncObj != null) {
      yield return StartCoroutine(asyncObj);
      GameObject prefab = asyncObj.GetAsset<GameObject>();

      if (prefab != null) {
        // Mainシーンの子要素にする
        GameObject go = Instantiate(prefab, _root.transform, false);

        // prefabのシーンを取得する
        _CRGameOverBase = go.GetComponent<CRGameOverBaseObj>();

        if (_CRGameOverBase != null) {
          // LWF 読み込み
          WSCCommon wscCom = new WSCCommon();

          LWFObject lwf = null;

          // Yielded so the LWF is read while the bundle is still loaded; the unload comes after
          // it.
          yield return StartCoroutine(wscCom.getAnimeLwf(CRDataManager.CR_MAIN_BUNDLE, CR_GAME_OVER_BG_LWF_FILE, CR_GAME_OVER_BG_LWF_INFO, _CRGameOverBase._objLwfBg, 1280, (r) => { lwf = r; }));
        }
      }

      // Runs even if the prefab or its component was missing.
      Ws.AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);
    }

    this._leader.IsLoading = false;
  }

  // 戻るキー処理
  public void OnBackKeyRecieved() {
    // Depends on `Start` having found `CRGameOverBaseObj` on the instantiated panel.
    _CRGameOverBase.onClickOk();
  }

  // 広域シーンが移動する前の処理
  private void OnAppearSceneStart() {
    Ws.MenuManager.Instance.SetHeaderActive(false);
    Ws.MenuManager.Instance.SetFooterActive(false);
  }

  // 広域シーンが移動した後の処理
  private void OnAppearSceneEnd() {
  }

  // シーン離脱前の処理
  private void OnDisappearSceneStart() {
  }

  // シーン離脱後の処理
  private void OnDisappearSceneEnd() {
  }
}
