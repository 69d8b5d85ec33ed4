/*
 * Scene controller for the gacha result. `Start` raises the `TransitionLeader` loading flag, plays
 * the menu BGM, loads the result prefab from the main CR bundle and places it under `_root`. It
 * then starts the panel's `init`, unloads the bundle and clears the loading flag. `init` is
 * started without being awaited, so loading can end while the panel is still building; the panel
 * stays transparent until its own `init` ends. The back key forwards to the panel's `onClickOk`,
 * so it acts like the OK button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TransitionLeader))]
public class CRGachaResultController : MonoBehaviour, Ws.ISceneInfo.BackKey, Ws.IBackKeyMessage {
  /* obj変数 */
  [SerializeField] private GameObject _root = null;

  /* 変数 */
  private TransitionLeader _leader = null;  // シーン遷移マネージャー

  private CRGachaResultBaseObj _CRGachaResultBaseObj;

  /* 定数 */
  // リソース(アセットバンドルをもとめにいく)
  readonly string CR_GACHA_RESULT_PREFAB_ASSET = "CRGachaResultBaseObj";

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

    Ws.SoundManager.PlayBgm(Ws.SoundManager.BGM_TYPE.MainMenu);

    // prefab等取得
    AssetBundles.AssetBundleLoadAssetOperation asyncObj = Ws.AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CR_GACHA_RESULT_PREFAB_ASSET, typeof(GameObject));

    if (asyncObj != null) {
      yield return StartCoroutine(asyncObj);
      GameObject prefab = asyncObj.GetAsset<GameObject>();

      if (prefab != null) {
        // Mainシーンの子要素にする
        GameObject go = Instantiate(prefab, _root.transform, false);

        // prefabのシーンを取得する
        _CRGachaResultBaseObj = go.GetComponent<CRGachaResultBaseObj>();

        // scriptから、クラスメソッド呼び出す
        if (_CRGachaResultBaseObj != null) {
          // Not yielded, so `Start` goes on to unload and clear loading at once.
          StartCoroutine(_CRGachaResultBaseObj.init());
        }
      }

      // Runs whether or not the prefab was found, once the load operation has finished.
      Ws.AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);
    }

    this._leader.IsLoading = false;
  }

  // 戻るキー処理
  public void OnBackKeyRecieved() {
    // Depends on `Start` having found the panel component.
    _CRGachaResultBaseObj.onClickOk();
  }

  // 広域シーンが移動する前の処理
  private void OnAppearSceneStart() {
    Ws.BgManager.Instance.SetBg(Ws.BgManager.BUNDLE_BG_ID.Basic);
  }

  // 広域シーンが移動した後の処理
  private void OnAppearSceneEnd() {
    // Fades to clear over 0.5 seconds once the scene has appeared.
    Ws.FadeManager.StartFade(Color.clear, 0.5f);
  }

  // シーン離脱前の処理
  private void OnDisappearSceneStart() {
  }

  // シーン離脱後の処理
  private void OnDisappearSceneEnd() {
  }
}
