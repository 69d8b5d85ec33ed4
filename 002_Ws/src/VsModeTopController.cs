/*
 * Drives the versus-mode top screen. On start it loads two prefabs from the versus main asset
 * bundle, places them under the serialized roots, and sets up the base panel with the popup and
 * the TransitionLeader before clearing the loading flag. Back-key presses go either to the base
 * panel's back action or to closing the reward list, depending on what is showing. _bBusyFirst is
 * set when the scene finishes appearing and cleared only after the first-time explanation, so back
 * presses in that window only play an NG sound.
 */
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using Ws;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 対戦トップ用
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class VsModeTopController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
	/* ----- SerializeField ----- */

	[SerializeField] private GameObject _root = null;
	[SerializeField] private GameObject _rootPopup = null;

	/* ----- private ----- */

	// 管理driver
	private TransitionLeader _leader = null;

	// vs用base obj
	private VsModeTopBaseObj _VsModeTopBaseObj = null;
	// vs用popup obj
	private VsModeTopPopupObj _VsModeTopPopupObj = null;

	// 初回ボタン管理フラグ
	private bool _bBusyFirst = false;

	/* ----- Const ----- */

	// prefab asset名
	private readonly string VS_MODE_TOP_PREFAB_ASSET = "VsModeTopBaseObj";
	private readonly string VS_MODE_TOP_POPUP_PREFAB_ASSET = "VsModeTopPopupObj";

	#region ISceneInfo.BackKey

	bool ISceneInfo.BackKey.Enable()
	{
		// The back key is always reported as enabled; whether it does anything is decided in
		// OnBackKeyRecieved.
		return true;
	}

	#endregion

	#region MonoBehaviour

	private void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	/// <summary>
	/// Runs as a coroutine with IsLoading held true; if either load operation is null, nothing is
	/// built and only the flag is cleared.
	/// </summary>
	IEnumerator Start()
	{
		_leader.IsLoading = true;

		// BGM再生
		SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);

		// 全体用prefab
		AssetBundleLoadAssetOperation asyncObj = Ws.AsBundleManager.LoadAssetAsync(VsModeDataManager.VS_MODE_MAIN_BUNDLE, VS_MODE_TOP_PREFAB_ASSET, typeof(GameObject));
		// popup用prefab
		AssetBundleLoadAssetOperation asyncPopupObj = Ws.AsBundleManager.LoadAssetAsync(VsModeDataManager.VS_MODE_MAIN_BUNDLE, VS_MODE_TOP_POPUP_PREFAB_ASSET, typeof(GameObject));


		if (asyncObj != null && asyncPopupObj != null)
		{
			yield return StartCoroutine(asyncObj);
			yield return StartCoroutine(asyncPopupObj);

			// 本体生成
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			GameObject prefabPopup = asyncPopupObj.GetAsset<GameObject>();
			if (prefab != null && prefabPopup != null)
			{
				GameObject go = Instantiate<GameObject>(prefab, _root.transform, false);
				// Interaction stays off from here until firstExplainProc finishes.
				_leader.SetInteractable(false);

				_VsModeTopBaseObj = go.GetComponent<VsModeTopBaseObj>();

				// Popup
				GameObject goPopup = Instantiate<GameObject>(prefabPopup, _rootPopup.transform, false);
				_VsModeTopPopupObj = goPopup.GetComponent<VsModeTopPopupObj>();

				// The popup is passed into the base panel's init, so both components must exist
				// before either is initialized.
				if (_VsModeTopBaseObj != null && _VsModeTopPopupObj != null)
				{
					// パネルセットアップ
					yield return StartCoroutine(_VsModeTopBaseObj.init(_VsModeTopPopupObj, _leader));

					// ポップアップのセット
					_VsModeTopPopupObj.init();
				}
			}

			// バンドルアンロード
			Ws.AsBundleManager.UnloadAssetBundle(VsModeDataManager.VS_MODE_MAIN_BUNDLE);
			Ws.AsBundleManager.UnloadAssetBundle(VsModeDataManager.VS_MODE_MAIN_BUNDLE);
		}

		// Reached even when loading or instantiation failed, so the loading state never sticks.
		_leader.IsLoading = false;
	}
	#endregion MonoBehaviour

	#region IBackKeyMessage

	public void OnBackKeyRecieved()
	{
		if (!_bBusyFirst)
		{
			// Goes back only when none of the three popup objects is active and no dialog is open;
			// otherwise only an open reward list is closed, and any other case ignores the press.
			if (_VsModeTopPopupObj._objRewardList.activeInHierarchy == false &&
				_VsModeTopPopupObj._objPrevResultAnimeTop.activeInHierarchy == false &&
				_VsModeTopPopupObj._objBgNormal.activeInHierarchy == false &&
				SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == false)
			{
				// 戻る
				_VsModeTopBaseObj.OnClickBack();
			}
			else if (_VsModeTopPopupObj._objRewardList.activeInHierarchy)
			{
				// 報酬一覧をクローズ
				_VsModeTopPopupObj.onClickCloseRewardList();
			}
		}
		else
		{
			// 初回実施中orホーム遷移後戻るボタンが押下された時
			USnd.AudioManager.Play(Ws.SoundManager.SE_NG, -1f);
		}
	}

	#endregion IBackKeyMessage

	#region ISceneInfo


	private void OnAppearSceneStart()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(true);
		SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, false, true);
	}

	private void OnAppearSceneEnd()
	{
		// Set before the coroutines start so back presses during the explanation are rejected.
		_bBusyFirst = true;

		// 初回演出処理(如何にかかわらずボタン操作制御フラグは解除する)
		StartCoroutine(firstExplainProc());

		// New演出を何回か行う処理
		StartCoroutine(_VsModeTopBaseObj.playNewBonusAnime());
	}

	private void OnDisappearSceneStart()
	{
	}

	private void OnDisappearSceneEnd()
	{
	}
	#endregion

	/// <summary>
	/// 初回演出処理です
	/// </summary>
	/// <returns></returns>
	private IEnumerator firstExplainProc()
	{
		// Waits for the first-time explanation before re-enabling interaction and clearing the
		// busy flag.
		yield return FirstExplainManager.ShowExplain(5u);

		// トランスインタラクタブル変更
		_leader.SetInteractable(true);

		//　画面遷移フラグON
		_bBusyFirst = false;
	}
}
