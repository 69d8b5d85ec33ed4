/*
 * Shows the store coins won in a versus match, using a shared StoreCoinRewardObj prefab. init
 * loads that prefab from the common menu bundle and instantiates it under this panel, keeping the
 * panel transparent and the OK button hidden. playAnimation returns at once when no coins were won
 * or the prefab was not created. Otherwise it opens the reward view, lets a mouse press skip the
 * animation, shows OK, and waits for OnClickButtonOK before making the panel transparent again.
 */
using UnityEngine;
using System.Collections;
using Ws;
using UnityEngine.UI;
using Ws.WorkData;
using System.Collections.Generic;

public class VsModeResultGetCoin : MonoBehaviour {
	public GameObject buttonOK;

	StoreCoinRewardObj _storeCoinReward;
	StoreCoinRewardObj.DataParam _dataStoreCoinReward;
	
	private bool _isClickButtonOK;

	void Start() {
	}

	void Update() {
	}


	public IEnumerator init() {
		gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;
		buttonOK.gameObject.SetActive(false);

		AssetBundles.AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(TMDataManager.BUNDLE_PATH_MENU_COMMON, TMDataManager.ASSET_MENU_COMMON_STORE_COIN_REWARD, typeof(GameObject));
		if (asyncObj != null) {
			yield return StartCoroutine(asyncObj);
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if (prefab != null) {
				GameObject go = (GameObject)Instantiate(prefab, gameObject.transform, false);
				_storeCoinReward = go.GetComponent<StoreCoinRewardObj>();
			}

			// ダウンロードしたファイルのキャッシュを削除
			AsBundleManager.UnloadAssetBundle(TMDataManager.BUNDLE_PATH_MENU_COMMON);
		}


	}

	public IEnumerator playAnimation() {
		// 獲得したストアコインがない場合は終了
		if (WorkData.Work.Result.Mode.Vs.EndMatch.StoreCoinReward.StoreCoins.Exists() == false)
			yield break;

		if (_storeCoinReward == null)
			yield break;

		gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;

		_dataStoreCoinReward = new StoreCoinRewardObj.DataParam();
		_dataStoreCoinReward.storeId = 6;
		// The starting total is the pre-match coin count read with the same key 6 as storeId, cast
		// to int.
		_dataStoreCoinReward.initTotalValue = (int)WorkData.Work.Before.User.StoreCoins[6].Coin;
		_dataStoreCoinReward.height = 260;

		// Each won reward becomes one list item built from its localised display text and its
		// value.
		if (WorkData.Work.Result.Mode.Vs.EndMatch.StoreCoinReward.StoreCoins.Count > 0) {
			foreach (var work in WorkData.Work.Result.Mode.Vs.EndMatch.StoreCoinReward.StoreCoins) {
				StoreCoinRewardObj.ItemParam item = new StoreCoinRewardObj.ItemParam();
				item.text= TextResources.GetText(work.DispString.StrKey);
				item.value = work.Value;

				_dataStoreCoinReward.itemList.Add(item);
			}
		}

		// OnClickButtonOK is passed to Open as a callback. Its flag guard means only the first
		// call plays the sound and sets the flag.
		_storeCoinReward.Open(_dataStoreCoinReward, OnClickButtonOK);
		yield return new WaitWhile(() => {
			// The predicate is checked every frame. A mouse press during the animation calls Skip,
			// and the wait ends when IsBusy turns false.
			if (Input.GetMouseButtonDown(0)) {
				_storeCoinReward.Skip();
			}
			return _storeCoinReward.IsBusy;
		});

		buttonOK.gameObject.SetActive(true);

		// Ends only after OnClickButtonOK has set the flag; the flag is never reset here.
		yield return new WaitWhile(() => {
			return _isClickButtonOK == false;
		});

		USnd.AudioManager.Play(SoundManager.SE_OK);

		gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;
	}

	public void OnClickButtonOK() {
		if (_isClickButtonOK == false) {
			USnd.AudioManager.Play(SoundManager.SE_OK);
			_isClickButtonOK = true;
		}
	}
}
