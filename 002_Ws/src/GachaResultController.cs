/*
 * Drives the gacha result scene. Start flags the TransitionLeader as loading, starts the
 * background load for the display mode, finds or instantiates the result object under _root and
 * calls its Setup. It then applies the background and clears the loading flag. The scene callbacks
 * set BGM, fade and header/footer, and OnAppearSceneEnd starts the card animation on the object
 * Start prepared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ws;

/// <summary>
/// Gacha result controller.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class GachaResultController : MonoBehaviour, ISceneInfo.BackKey {
	private const string BASE_ASSET = "GachaResultBaseObj";
	
	private TransitionLeader _leader;

	[SerializeField]
	private GameObject _root = null;

	private GachaResultBaseObj _base;

	/// <summary>
	/// Returning false disables the back key for the whole result scene.
	/// </summary>
	bool ISceneInfo.BackKey.Enable()
	{
		//戻るキーは無効
		return false;
	}

	/// <summary>
	/// 起動時の処理.
	/// </summary>
	private void Awake() {
		_leader = this.GetComponent<TransitionLeader>();
	}

	/// <summary>
	/// 開始時の処理.
	/// </summary>
	/// <returns>The start.</returns>
	private IEnumerator Start() {
		// IsLoading stays true until both the result object and the background are ready at the
		// end of Start.
		_leader.IsLoading = true;

		// ローカルデータ取得.
		GachaCommon.LocalPlayData local = GachaCommon.GetLocalPlayData();

		// 背景読込.
		AssetBundles.AssetBundleLoadAssetOperation asyncBg = null;
		// Tournament mode loads a GameObject background from the tournament bundle, and every
		// other mode loads a Sprite from the gacha bundle; the load runs while the result object
		// is prepared.
		switch (local.modeDisp)
		{
			case GachaCommon.MODE_DISP.TOURNAMENT:
				asyncBg = Ws.AsBundleManager.LoadAssetAsync(TMDataManager.BUNDLE_PATH_TM_BASE, Ws.TMBgManager.ASSET_TM_BACKGROUND_REWARD, typeof(GameObject));
				break;
			default:
				asyncBg = Ws.AsBundleManager.LoadAssetAsync("ws/menu/gacha/ws_menu_gacha", "gacha_img_bg_results_etc", typeof(Sprite));
				break;
		}

		// An instance already under _root is reused; otherwise the prefab is loaded, its bundle
		// unloaded, and the prefab instantiated under _root keeping its local transform values.
		GachaResultBaseObj testBase = _root.transform.GetComponentInChildren<GachaResultBaseObj>();
		if(testBase != null) {
			_base = testBase.GetComponent<GachaResultBaseObj>();
		}else{
			// ページシステム読込.
			AssetBundles.AssetBundleLoadAssetOperation asyncBase = Ws.AsBundleManager.LoadAssetAsync("ws/menu/gacha/ws_menu_gacha", BASE_ASSET, typeof(GameObject));
			yield return asyncBase;
			GameObject prefab = asyncBase.GetAsset<GameObject>();

			//アンロード
			AsBundleManager.UnloadAssetBundle("ws/menu/gacha/ws_menu_gacha");
	
			// プレファブをインスタンス化してプレイヤーオブジェクトを作成.

			GameObject goBase = (GameObject)GameObject.Instantiate(prefab, _root.transform, false);
			_base = goBase.GetComponentInChildren<GachaResultBaseObj>();

		}
		
		// Setup runs before the background wait so the card views are filled during that wait.
		this._base.Setup();
	
		// 背景の読込が完了するまで待機する.
		yield return asyncBg;
		// The asset type read in each case must match the type requested in the first switch.
		switch (local.modeDisp)
		{
			case GachaCommon.MODE_DISP.TOURNAMENT:
				{
					GameObject asset = asyncBg.GetAsset<GameObject>();
					// A missing tournament background is skipped, but the bundle is still
					// unloaded.
					if (asset != null)
					{
						GameObject bg = GameObject.Instantiate(asset);
						SingletonMonoBehaviour<BgManager>.Instance.SetBg(bg, true, false);
					}
					AsBundleManager.UnloadAssetBundle(TMDataManager.BUNDLE_PATH_TM_BASE);
				}
				break;
			default:
				{
					Sprite bg = asyncBg.GetAssetSprite();

					//アンロード
					AsBundleManager.UnloadAssetBundle("ws/menu/gacha/ws_menu_gacha");
					SingletonMonoBehaviour<BgManager>.Instance.SetBg(bg, false, false);
				}
				break;
		}
		
		_leader.IsLoading = false;
	}
	
	/// <summary>
	/// リザルトシーンが表示されるとき
	/// </summary>
	void OnAppearSceneStart() {
		//BGMは開始時から鳴らしておく
		SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);

		//フェード時間が0でフェード色を透明にすることで白フラッシュを消す
		FadeManager.StartFade(Color.white, 0.0f);

		// The header is shown and the footer hidden while the result is on screen;
		// OnDisappearSceneEnd shows both again.
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
	}
	
	/// <summary>
	/// リザルトシーンが表示された時の処理
	/// </summary>
	void OnAppearSceneEnd() {
		//フェードを戻す
		FadeManager.FadeIn(0.5f);

		//カード演出開始
		_base.StartCardDisp();
	}
	
	/// <summary>
	/// ガチャ回し結果シーンが終了される時
	/// </summary>
	void OnDisappearSceneStart() {

	}
	
	/// <summary>
	///ガチャ回し結果シーンが終了された時
	/// </summary>
	void OnDisappearSceneEnd() {
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(true);
	}
}
