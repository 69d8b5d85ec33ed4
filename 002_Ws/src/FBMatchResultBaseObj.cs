/*
 * Runs the friend-match result screen. LoadObj prepares a store-coin reward panel and the icons
 * for any first-meeting rewards; PlayAnimation plays the coin tally and then shows the OK button;
 * OK leads to the rewards dialog and then the next scene. Init must finish before PlayAnimation,
 * because the animation uses the panel loaded there, and ProcessButtonOK checks the icon array to
 * decide whether the rewards dialog appears. The next scene is the supporter request list when any
 * suggested user qualifies, and otherwise the scene given by GetCallbackScene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;

//------------------------------------------------------------------------------
/// <summary>
/// マッチ後クラス
/// </summary>
//------------------------------------------------------------------------------
public class FBMatchResultBaseObj : MonoBehaviour, IBackKeyMessage {

	[SerializeField]
	public GameObject buttonOK = null;

	public GameObject title = null;

	// 獲得したストアコインの獲得表示
	StoreCoinRewardObj _storeCoinReward = null;
	/// <summary>
	/// Built in PlayAnimation and passed to the panel's Open.
	/// </summary>
	StoreCoinRewardObj.DataParam _dataStoreCoinReward = null;

	// 獲得アイテム
	private Sprite[] _rewardSpriteList = null;
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	//------------------------------------------------------------------------------
	public IEnumerator Init() {
		// Init only runs LoadObj, so awaiting either one gives the same result.
		yield return StartCoroutine(LoadObj());
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// オブジェクトの読み込み
	/// </summary>
	//------------------------------------------------------------------------------
	public System.Collections.IEnumerator LoadObj() {
		// ボタンを非表示
		SetActiveButtonOK(false);

		// ストアコインの獲得表示
		var asyncObj = AsBundleManager.LoadAssetAsync(FBDataManager.BUNDLE_PATH_MENU_COMMON, FBDataManager.ASSET_MENU_COMMON_STORE_COIN_REWARD, typeof(GameObject));
		// If the panel cannot be loaded, _storeCoinReward stays null and PlayAnimation shows the
		// OK button at once.
		if (asyncObj != null) {
			yield return StartCoroutine(asyncObj);
			
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if (prefab != null) {
				GameObject obj = Instantiate(prefab, this.gameObject.transform, false) as GameObject;
				_storeCoinReward = obj.GetComponent<StoreCoinRewardObj>();
			}
			
			AsBundleManager.UnloadAssetBundle(FBDataManager.BUNDLE_PATH_FB);
		}

		// 初対戦報酬があれば、アイコンを取得
		if(WorkData.Work.Result.Mode.Fm.EndMatch.FirstMeetingRewardPopup.Rewards.Count > 0) {
			// Icons are fetched one at a time in the order of the reward list, so index i holds
			// the icon for the reward at the same position.
			_rewardSpriteList = new Sprite[WorkData.Work.Result.Mode.Fm.EndMatch.FirstMeetingRewardPopup.Rewards.Count];

			int i = 0;
			foreach(var reward in WorkData.Work.Result.Mode.Fm.EndMatch.FirstMeetingRewardPopup.Rewards) {
				Sprite loadTexture = null;
				bool isLoadEnd = false;
				WSCCommon wscCommon = new WSCCommon();
				// The later WaitWhile covers the case where GetRewardIcon finishes its coroutine
				// before the callback has delivered the sprite.
				yield return StartCoroutine(wscCommon.GetRewardIcon(this.gameObject, reward.RewardCat1, reward.RewardCat2, reward.RewardCat3, (Sprite tex) => {
					loadTexture = tex;
					isLoadEnd = true;
				}));

				// 画像を取得するまで待つ
				yield return new WaitWhile(() => {
					return !isLoadEnd;
				});
				
				_rewardSpriteList[i] = loadTexture;
				i++;
			}
		}
	}

	//------------------------------------------------------------------------------
	/// <summary>
	/// 精算の演出
	/// </summary>
	//------------------------------------------------------------------------------
	public System.Collections.IEnumerator PlayAnimation() {
		// ストアコインの獲得表示
		if (_storeCoinReward != null) {
			// 表示データ作成
			_dataStoreCoinReward = new StoreCoinRewardObj.DataParam();
			// The same index, 2, is used as the store id and as the key into the player's coin
			// balance from before the match, which becomes the tally's starting total.
			_dataStoreCoinReward.storeId = 2;
			_dataStoreCoinReward.initTotalValue = (int)WorkData.Work.Before.User.StoreCoins[2].Coin;
			_dataStoreCoinReward.height = 260;
			if (WorkData.Work.Result.Mode.Fm.EndMatch.StoreCoinReward.StoreCoins.Count > 0) {
				foreach (var work in WorkData.Work.Result.Mode.Fm.EndMatch.StoreCoinReward.StoreCoins) {
					_dataStoreCoinReward.itemList.Add(new StoreCoinRewardObj.ItemParam() {
						text = TextResources.GetText(work.DispString.StrKey),
						value = work.Value,
					});
				}
			}

			// ストアコインの獲得表示
			_storeCoinReward.Open(_dataStoreCoinReward, OnClickButtonOK);
			// 演出完了待ち＆タップでスキップ
			yield return new WaitWhile(() => {
				// A tap during the tally skips it; the wait ends once the panel is no longer busy.
				if (Input.GetMouseButtonDown(0)) {
					_storeCoinReward.Skip();
				}
				return _storeCoinReward.IsBusy;
			});

		}

		// OK appears after the animation finishes or is skipped, or at once if the reward
		// object failed to load.
		SetActiveButtonOK(true);
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// ボタンのActive設定
	/// </summary>
	//------------------------------------------------------------------------------
	private void SetActiveButtonOK(bool isActive) {
		if (buttonOK != null) {
			buttonOK.SetActive(isActive);
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// OKボタンを押したら
	/// </summary>
	//------------------------------------------------------------------------------
	public void OnClickButtonOK() {
		// ストアコイン獲得表示が開いていたら閉じる
		if (_storeCoinReward == null || _storeCoinReward.IsOpened) {
			// SE
			USnd.AudioManager.Play(SoundManager.SE_OK);

			// Taps act only when there is no panel or the panel is open, so taps after it has
			// closed do nothing. With a panel, closing it is enough; without one, the OK button is
			// hidden directly.
			if (_storeCoinReward != null) {
				_storeCoinReward.Close();
			} else {
				SetActiveButtonOK(false);
			}

			// OK押下後の処理
			StartCoroutine(ProcessButtonOK());
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// OK押下後の処理
	/// </summary>
	//------------------------------------------------------------------------------
	public IEnumerator ProcessButtonOK() {
		// 初対戦報酬の案内
		if(_rewardSpriteList != null) {
			// 初対戦報酬の案内
			SingletonMonoBehaviour<DialogManager>.Instance.ShowItemGet(WorkData.Work.Result.Mode.Fm.EndMatch.FirstMeetingRewardPopup.Rewards.ToArray(), WorkData.WorkUtil.GetDispStr(WorkData.Work.Result.Mode.Fm.EndMatch.FirstMeetingRewardPopup.Message), WorkData.WorkUtil.GetDispStr(WorkData.Work.Result.Mode.Fm.EndMatch.FirstMeetingRewardPopup.Title));
			yield return new WaitWhile(() => {
				return SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == true;
			});
		}
		
		// タイトルは非表示
		title.SetActive(false);

		// サポーター登録リクエストがあれば、そのシーンに遷移する
		bool isFriendRequest = false;
		// The first suggested user whose state is NONE or SUPPORTER sends the player to the
		// request list; a list that holds only BOTH or other states falls through to the callback
		// scene.
		if(WorkData.Work.Result.Mode.Fm.EndMatch.SupportSuggests.Count > 0) {
			foreach(OtherUserWork dataRequest in WorkData.Work.Result.Mode.Fm.EndMatch.SupportSuggests) {
				// サポーター申請があったら
				switch(dataRequest.SupporterState) {
					case CSDEF.USER.SUPPORTER_STATE.NONE:
					case CSDEF.USER.SUPPORTER_STATE.SUPPORTER:
						isFriendRequest = true;
						break;
				}
				if(isFriendRequest == true) {
					break;
				}
			}
		}
		if(isFriendRequest) { 
			// サポーター登録リクエスト一覧画面へ遷移
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "FBFriendRequest");
		}
		else {
			// 本来遷移すべきシーンに遷移
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Follow, FBDataManager.GetCallbackScene());
		}
	}

	//------------------------------------------------------------------------------
	/// <summary>
	/// 戻るキーを押したら
	/// </summary>
	//------------------------------------------------------------------------------
	void IBackKeyMessage.OnBackKeyRecieved() {
		// SE
		USnd.AudioManager.Play(SoundManager.SE_NG);
	}
}
