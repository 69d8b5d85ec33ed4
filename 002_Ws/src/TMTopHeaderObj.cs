/*
 * Runs the header of the tournament top screen: the coin gain panel, the reward and academy
 * notices, and the help, coin store, reward and academy buttons. Init finds the parent
 * TransitionLeader, passes the coin panel the current store coins and the cached match gain, and
 * sets both notices. The public isClickButton flag is shared by all four buttons, so only one of
 * their actions runs at a time. Paths that stay on this screen clear it when they finish, while
 * scene requests leave it set.
 */
using System.Collections;
using Ws;
using UnityEngine;

public class TMTopHeaderObj : TMObj, System.IDisposable
{
	public GameObject	buttonHelp;
	public GameObject	objRewardNotice;
	public GameObject	objAcademyNotice;
	public TMTopHeaderCoinAddObj	coinAdd;

	public UnityEngine.UI.Text		textAcademyNoticeNum;

	private TransitionLeader			_leader;

	public bool						isClickButton = false;

	//-------------------------------------------------------------------------
	// 初期化.
	public IEnumerator Init()
	{
		// Help, coin store and reward use this to lock screen input; it is set only here, so Init
		// must run before any click.
		_leader = gameObject.GetComponentInParent<TransitionLeader>();
		// The cached gain is cleared right after being handed over, so the gain is displayed only
		// once.
		coinAdd.Init(WorkData.Work.User.StoreCoins[(uint)CSDEF.COIN_STORE.STORE_ID.TM].Coin, TMDataManager.cacheCoinMatchGet);
		TMDataManager.cacheCoinMatchGet = 0;

		// The reward notice needs the finals to have ended, the gacha not yet run, and a nonzero
		// gacha level.
		if (TMDataManager.GetStateServer() == TMDataManager.STATE.FINALS_END
			&& !TMDataManager.work.User.IsGachaExecuted
			&& 0 != TMDataManager.work.User.CurrentGachaLevel
			)
		{
			objRewardNotice.SetActive(true);
		}else
		{
			objRewardNotice.SetActive(false);
		}

		AcademyCommon.BuildLocalMissionDic();
		UpdateAcademyNotice();

		yield return 0;
	}

	//-------------------------------------------------------------------------
	// テーブルボウルアカデミー通知片を更新.
	public void UpdateAcademyNotice()
	{
		AcademyCommon.BuildLocalMissionDic();
		uint iChampionshipCleared = AcademyCommon.GetCategoryClearedNum(AcademyCommon.MissionCategory.EventChamp);
		// The notice shows the count of cleared championship missions, only when that count is
		// above zero and the beginner category has no missions. For example, 3 cleared shows "3".
		if (
			(iChampionshipCleared > 0)
			&& (AcademyCommon.GetCategoryTotalNum(AcademyCommon.MissionCategory.Beginner) == 0)
			)
		{
			objAcademyNotice.SetActive(true);
			textAcademyNoticeNum.text = iChampionshipCleared.ToString();
		}
		else
		{
			objAcademyNotice.SetActive(false);
			textAcademyNoticeNum.text = string.Empty;
		}
	}

	//-------------------------------------------------------------------------
	// ヘルプボタンくりっく.
	public void OnClickButtonHelp()
	{
		if (!isClickButton)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
			isClickButton = true;

			// Help locks its own button repeat, the transition leader and the menu manager until
			// the web view closes.
			buttonHelp.GetComponent<ButtonAction>().SetEnableRepeat(false);
			_leader.SetInteractable(false);
			SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(false);
			StartCoroutine(DispHelp());
		}
	}

	private IEnumerator DispHelp()
	{
		// The page path is built from the tournament's TmId and TmNo.
		WebViewManager.OpenWebViewWcSite("mode/tm/tm_top_" + TMDataManager.work.TmId + "_" + TMDataManager.work.TmNo + ".php", false);
		yield return new WaitWhile(() => { return WebViewManager.IsWebViewOpen() == true; });

		isClickButton = false;

		_leader.SetInteractable(true);
		SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);
		buttonHelp.GetComponent<ButtonAction>().SetEnableRepeat(true);
	}

	//-------------------------------------------------------------------------
	// コインストアくりっく.
	public void OnClickButtonCoinStore()
	{
		if (!isClickButton)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			isClickButton = true;

			// The flag and the leader lock stay in place as the screen hands over to the coin
			// store scene.
			_leader.SetInteractable(false);

			CoinStoreCommon.ActiveStoreId = CSDEF.COIN_STORE.STORE_ID.TM;
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "CoinStorePurchase", null);
		}
	}
	
	//-------------------------------------------------------------------------
	// 報酬受け取りボタンくりっく.
	public void OnClickButtonReward()
	{
		if (!isClickButton)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			isClickButton = true;

			_leader.SetInteractable(false);

			StartCoroutine(ShowReward());
		}
	}

	private IEnumerator ShowReward()
	{
		// In pre-open, the reward list opens as a dialog, and the method waits for loading and
		// then for the dialog to go away before unlocking. Otherwise it moves to the reward scene
		// and leaves the lock set.
		if (TMDataManager.work.IsPreOpen)
		{
			SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialogTMRewardList(true);
			yield return new WaitWhile(() => { return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsLoading() == true; });
			yield return new WaitWhile(() => { return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActiveDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogRewardList) == true; });

			isClickButton = false;

			_leader.SetInteractable(true);
		}else
		{
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "TMReward", null);
		}
	}
	
	//-------------------------------------------------------------------------
	// テーブルボウルアカデミーアイコンくりっく.
	public void OnClickButtonAcademy()
	{
		if (!isClickButton)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			isClickButton = true;

			StartCoroutine(ShowAcademy());
		}
	}

	private IEnumerator ShowAcademy()
	{
		// 準備中.
		if (AcademyCommon.GetCategoryTotalNum(AcademyCommon.MissionCategory.Beginner) == 0)
		{
			// When the beginner category has no missions, the academy scene opens in championship
			// mode; otherwise a one-button message dialog is shown.
			USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);

			AcademyCommon.SetChampionshipMode(true);

			// 「テーブルボウルアカデミー」デジの一覧へ
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, null, "AcademyRegular");

			// Ends only once isClickButton is cleared from outside this method, since this branch
			// never clears it.
			yield return new WaitWhile(() => { return isClickButton == true; });
		}
		else
		{
			// 準備中メッセージダイアログ.
			DialogManager dm = SingletonMonoBehaviour<DialogManager>.Instance;
			string body = Ws.TextResources.GetText("TXT_TM__00299");
			DialogManager.TemplateType templateType = DialogManager.TemplateType.Button1;
			string buttonLabel = Ws.TextResources.GetText("TXT_AC__00038");
			int buttonWidth = 0;
			int buttonHeight = 0;
			DialogManager.SizeType sizeType = DialogManager.SizeType.Size4x2;

			MessageDialog.Option oOption = new MessageDialog.Option(MessageDialog.Option.Default);
			oOption.isTournament = true;
			dm.ShowDialog(body, templateType, buttonLabel, null, buttonWidth, buttonHeight, sizeType, null, null, oOption);

			// Waits while any dialog is active, then releases the shared flag.
			yield return new WaitWhile(() => { return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() == true; });

			isClickButton = false;
		}
	}

	//-------------------------------------------------------------------------
	// アニメーション.
	public void PlayAnimation()
	{
		// Forwards to the coin panel; call it after Init so the panel's values are set.
		coinAdd.PlayAnimation();
    }
    	
	//-------------------------------------------------------------------------
	// かいほう.
	public new void Dispose()
	{
		// Stops the sounds started by the coin panel.
		coinAdd.Dispose();
	}
}
