/*
 * Builds the friend-battle home panel: it fills the coin, bonus and next-reward labels from user
 * and mode data, and preloads a hidden reward dialog under itself. Init must run first, because
 * the reward button only works once that dialog exists. A single click flag shared by every button
 * blocks a second press while one action is running. The invite button asks for payment through a
 * heal dialog and creates a room before changing scene. Entry, search and coin store switch scene,
 * while the reward button opens the preloaded dialog and clears the flag once it has fully closed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using AssetBundles;
using Ws;

public class FBHomeBaseObj : MonoBehaviour {

	/// <summary>
	/// Mask and next-item marker are shown in opposite states by UpdateText: the marker when the
	/// next bonus gives items, the mask when it gives none.
	/// </summary>
	[SerializeField]
	GameObject _ObjMask;
	[SerializeField]
	GameObject _ObjItemNext;
	[SerializeField]
	Text _TextCoinNum;
	[SerializeField]
	Text _TextItemNum;
	[SerializeField]
	Text _TextBonusNum;
	//ダイアログ
	bool _IsClick = false;
	/// <summary>
	/// Set by LoadObj, opened by OpenReward and destroyed in OnDestroy.
	/// </summary>
	FBDialogRewardObj _DialogReward;

	public IEnumerator Init()
	{

		// Labels are filled at once from data already in memory, before the dialog load is
		// awaited.
		UpdateText();
		yield return LoadObj();
	}

	IEnumerator LoadObj()
	{
		// The asset is loaded by bundle path and name, and the result is awaited before the prefab
		// is read.
		var asyncObj = AsBundleManager.LoadAssetAsync(FBDataManager.BUNDLE_PATH_FB, FBDataManager.ASSET_FB_DIALOG_REWARD, typeof(GameObject));
		yield return asyncObj;
		GameObject prefab = asyncObj.GetAsset<GameObject>();
		if (prefab != null)
		{

			// Alpha is set to 0 on the prefab itself, so the clone starts invisible while its own
			// Init runs.
			if (!prefab.GetComponent<CanvasGroup>()) prefab.AddComponent<CanvasGroup>();
			prefab.GetComponent<CanvasGroup>().alpha = 0;

			// Parented to this panel with worldPositionStays false, so the dialog keeps its local
			// layout.
			GameObject dialog = Instantiate(prefab, transform, false);


			_DialogReward = dialog.GetComponent<FBDialogRewardObj>();
			if (_DialogReward != null)
			{

				yield return _DialogReward.Init();
			}
			// Shown only after the dialog's Init has finished.
			_DialogReward.GetComponent<CanvasGroup>().alpha = 1;
		}

		// The bundle is unloaded once the instance exists.
		AsBundleManager.UnloadAssetBundle(FBDataManager.BUNDLE_PATH_FB);
	}

	void UpdateText()
	{
		//所持CoinNum
		uint coinLocal = WorkData.Work.User.StoreCoins[2] != null ? WorkData.Work.User.StoreCoins[2].Coin : 0;
		//現在のoinCounter取得
		uint bonusNum = (FBDataManager.GetRewardsNumMax() - WorkData.Work.Mode.Fm.RemainFirstMeetingBonusNum) > 0 ? FBDataManager.GetRewardsNumMax() - WorkData.Work.Mode.Fm.RemainFirstMeetingBonusNum : 0;
		//最大値＆現在値比較用＋１
		uint bonusNumPlusOne = bonusNum + 1;
		//今回もらえるトロフィー数
		this._TextCoinNum.text = coinLocal.ToString();
		// Bonus count is the maximum minus the remaining count; with a maximum of 10 and 7
		// remaining this shows "3/10", and bonusNumPlusOne becomes 4.
		this._TextBonusNum.text = bonusNum.ToString() + "/" + FBDataManager.GetRewardsNumMax();

		var rewards = FBDataManager.GetRewards();
		uint rewardNum = 0;
		// The first reward whose inclusive range holds the next bonus number wins; with the value
		// 4, a range of 1 to 5 matches. If no range matches, rewardNum stays 0.
		foreach (var reward in rewards)
		{
			if (reward.RewardRangeStart <= bonusNumPlusOne && bonusNumPlusOne <= reward.RewardRangeEnd)
			{
				rewardNum = reward.RewardNum;
				break;
			}
		}

		_TextItemNum.text = rewardNum.ToString();
		if (rewardNum > 0)
		{
			_ObjMask.SetActive(false);
			_ObjItemNext.SetActive(true);
		}
		else
		{
			_ObjMask.SetActive(true);
			_ObjItemNext.SetActive(false);
		}
	}

	/// <summary>
	/// Sets a friend match, initialises match data and stores the pre-match info, since the heal
	/// dialog below reads its cost type and value from it.
	/// </summary>
	IEnumerator CreateRoom(System.Action callback)
	{
		MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.FRIEND, 0,0,0,false);
		MatchDataManager.Init();
		//ルームスタート画面の情報格納
		MatchDataManager.startInfo.SetInfoForMatchBefore();

		bool isEnable = false;

		yield return NBDialogHealManager.ShowHealDialog(
			healTypeTemp: MatchDataManager.startInfo.costType ,
			healTypeList: NBDialogHealManager.GetDefaultTypeSelectList(MatchDataManager.startInfo.costType),
			currentValue: MatchDataManager.startInfo.costValue,
			mHealPointForReCheck: MatchDataManager.startInfo.costValue,
			action:(bool res) => {
				isEnable = res;
			}
		);

		// The dialog's result arrives through the callback, so this waits until the dialog is no
		// longer active before reading isEnable.
		yield return new WaitWhile(() => { return NBDialogHealManager.IsActive() == true; });
		// On cancel the click flag is cleared so the buttons work again; on success it stays set
		// while the scene changes.
		if (isEnable)
		{
			yield return FBApiManager.GetInstance().CreateRoom(WorkData.Work.User.CurrentDeckId, CSDEF.UNIFORM.SIDE.HOME);

			callback();
		}
		else
		{
			_IsClick = false;
		}
	}

	public void OnClickButtonBack()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back, null, null, false);
	}

	public void OnClickButtonInvite()
	{
		// A true flag means another action is still running, so the press is ignored.
		if (_IsClick) return;
		_IsClick = true;
		MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.FRIEND, 0,0,0,false);
		USnd.AudioManager.Play(SoundManager.SE_OK);
		StartCoroutine(CreateRoom(() =>
		{
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "FBMatchBefore");
		}));
	}

	public void OnClickButtonEntry()
	{
		if (_IsClick) return;
		_IsClick = true;
		MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.FRIEND, 0,0,0,false);
		USnd.AudioManager.Play(SoundManager.SE_OK);
		// Goes straight to the code-entry scene without a server call.
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "FBInputCode");
	}

	public void OnClickButtonSearch()
	{
		if (_IsClick) return;
		_IsClick = true;
		// Runs as a coroutine because the room list must be fetched before the FBRoomList scene is
		// requested.
		StartCoroutine(SearchRooms());
	}

	IEnumerator SearchRooms()
	{
		MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.FRIEND, 0, 0, 0, false);
		USnd.AudioManager.Play(SoundManager.SE_OK);

		yield return FBApiManager.GetInstance().GetUnlockedRooms();

		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "FBRoomList");
	}

	public void OnClickButtonCoinStore()
	{
		if (_IsClick) return;
		_IsClick = true;
		USnd.AudioManager.Play(SoundManager.SE_OK);
		// The store scene reads this static id to know which store to show.
		CoinStoreCommon.ActiveStoreId = CSDEF.COIN_STORE.STORE_ID.FRIEND;
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "CoinStorePurchase");
	}

	public void OnClickButtonReward()
	{
		if (_IsClick) return;
		_IsClick = true;
		USnd.AudioManager.Play(SoundManager.SE_OK);
		StartCoroutine(OpenReward());
	}

	IEnumerator OpenReward()
	{
		// Without the preloaded dialog nothing opens, and the click flag stays set.
		if (_DialogReward)
		{
			yield return _DialogReward.Open(true, false);
			// Waits through all three phases in turn (opening, open, closing), so the buttons
			// unlock only after the close animation ends.
			yield return new WaitWhile(() => _DialogReward.isOpenProcess == true);
			yield return new WaitWhile(() => _DialogReward.isOpen == true);
			yield return new WaitWhile(() => _DialogReward.isCloseProcess == true);
			//最後までダイアログで扱って欲しい
			_IsClick = false;
		}
	}

	void OnDestroy()
	{
		// The dialog was created as a child at runtime, so it is destroyed here together with this
		// panel.
		if (_DialogReward != null)
			DestroyImmediate(_DialogReward.transform.gameObject);
	}
}
