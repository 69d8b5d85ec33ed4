/*
 * Runs the store top screen. Setup removes debug-only UI outside debug builds and shows the
 * remaining time of the running campaign that ends soonest. The button handlers start coroutines
 * for GP recovery, BP recovery and card-box expansion. These flows share _isBusy through setBusy,
 * which also switches MenuManager interaction off, so handlers that check the flag refuse a second
 * flow while one runs. Each flow checks a limit first and shows an OK-only refusal dialog when it
 * is reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using USnd;
using Ws;


/// <summary>
/// PBストア本体.
/// </summary>
public class PBStoreTopBaseObj : MonoBehaviour
{
	#region Define

	/// <summary>
	/// メッセージ間スペース.
	/// </summary>
	private const int SPACE_MSG = 50;
	/// <summary>
	/// アイテム間スペース.
	/// </summary>
	private const int SPACE_ITEM = 20;

	#endregion



	#region Field

	[SerializeField]
	private GameObject _debugRoot;

	[SerializeField]
	private GameObject _campaignRoot;

	[SerializeField]
	private Text _campaignRestText;

	[SerializeField]
	private Image _campaignIcon;

	/// <summary>
	/// Set while a recovery or expansion flow or a back transition runs. The button handlers return
	/// early while it is true, and the scene controllers play an NG sound on the back key.
	/// </summary>
	private bool _isBusy;
	#endregion



	#region Properties

	public bool IsBusy { get { return _isBusy; } }

	#endregion



	#region Unity event

	private void Awake()
	{
		// The campaign banner and icon start hidden. Setup reveals the banner only when a campaign
		// is running, and nothing in this class re-enables the icon.
		_campaignRoot.SetActive(false);
		_campaignIcon.gameObject.SetActive(false);
		//デバッグメニューを削除.
		if (!Debug.isDebugBuild && _debugRoot != null)
		{
			_debugRoot.SetActive(false);
		}
	}
	#endregion

	#region Public method

	public void Setup()
	{
		//デバッグメニューを削除.
		if (!Debug.isDebugBuild && _debugRoot != null)
		{
			// Awake only deactivated the debug root. Here it is destroyed and the reference is
			// nulled, so the null check stops a second Setup call from touching it.
			GameObject.Destroy(_debugRoot);
			_debugRoot = null;
		}

		DateTime nowDt = WTTime.GetNowJST();
		WorkData.Mode.PbStore.PbStoreWork apiResults = WorkData.Work.Mode.PbStore;

		//nulldefaultで初期化しちゃうと↓のif文を通過してしまうので、conciderの値を入れておく
		DateTime closestDt = DateTime.MaxValue;
		// Keeps the earliest EndDt among the ranges that contain now, with the start inclusive and
		// the end exclusive. Example: at 12:00, ranges 10:00–18:00, 09:00–20:00 and 13:00–15:00
		// give 18:00, because the last has not started. An empty list leaves MaxValue and the
		// banner hidden.
		foreach (Ws.WorkData.Common.DatetimeRangeValueWork times in apiResults.CampaignDts)
		{
			// 現在参照している期間内にキャンペーンが存在しているか
			if (times.StartDt <= nowDt && nowDt < times.EndDt
				&& times.EndDt < closestDt)
			{
				// 一番近いEndDtを取得する
				closestDt = times.EndDt;
			}
		}
		if (closestDt < DateTime.MaxValue)
		{
			// 時間を整形して取得する処理
			string remainingTime = Util.GetRestTimeString(nowDt, closestDt);
			_campaignRestText.text = string.Format(TextResources.GetText("TXT_ST__00104"), remainingTime);
			_campaignRoot.SetActive(true);
		}
	}

	/// <summary>
	/// Central toggle for the busy state. It also blocks MenuManager input while busy and restores
	/// it on release, so every exit of a flow must call setBusy(false) or the menu stays locked.
	/// </summary>
	private void setBusy(bool busy)
	{
		_isBusy = busy;
		//操作不能フィルター(背景タップしても反応無し).
		MenuManager.Instance.SetInteractable(!busy);
	}

	/// <summary>
	/// ビット購入ボタン押下.
	/// </summary>
	public void OnClickPremiumBallPurchaseButton()
	{
		// Unlike the other handlers, this one ignores _isBusy and moves straight to the
		// PBStorePurchase scene.
		AudioManager.Play(SoundManager.SE_OK);
		//決済画面に移動.
		SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "PBStorePurchase", null);
	}

	/// <summary>
	/// GP回復押下.
	/// </summary>
	public void OnClickGCRecoverButton()
	{
		if (_isBusy)
		{
			return;
		}

		setBusy(true);
		StartCoroutine(gpRecoverProc());
	}

	/// <summary>
	/// GP回復演出.
	/// </summary>
	private IEnumerator gpRecoverProc()
	{
		AudioManager.Play(SoundManager.SE_OK);

		DateTime nowDt = WTTime.GetNowJST();
		uint maxGp = ExUserWork.GetMaxGp(WorkData.Work.User);
		uint nowGp = ExUserWork.GetNowGp(WorkData.Work.User, nowDt);
		uint limitGp = ExUserWork.GetRecoveryMaxGp(WorkData.Work.User);

		// Recovery is refused only when current GP is strictly above the recoverable limit; at
		// exactly the limit the heal dialog still opens. Busy is released only after the OK dialog
		// closes.
		if (nowGp > limitGp)
		{
			string title = TextResources.GetText("TXT_ST__00003");
			string msg = TextResources.GetText("TXT_ST__00061");

			DialogManager di = DialogManager.Instance;
			di.ShowDialog(
				msg, DialogManager.TemplateType.OkOnly,
				title, null, 999, 0, DialogManager.SizeType.Small);

			yield return new WaitWhile(() => { return DialogManager.Instance.IsActive(); });

			setBusy(false);
			yield break;
		}

		int typeIndex = (int)Constants.Menu.Match.CostType.GP;
		//選択肢を作成
		var selects = new List<NBDialogHealManager.TYPE_HEAL_SELECT>
		{
			NBDialogHealManager.TYPE_HEAL_SELECT.GP_PB,
			NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL,
			NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL_HALF,
		};
		// The heal dialog is offered three GP choices. Its result callback is empty, so this flow
		// ignores the choice and only waits for the dialog to close before releasing busy.
		yield return NBDialogHealManager.ShowHealDialog(
			(Constants.Menu.Match.CostType)typeIndex,
			selects, 1, (limitGp + 1), (res) => { },
			false, true, false, false, true);

		yield return new WaitWhile(() => { return NBDialogHealManager.IsActive(); });

		setBusy(false);
	}

	/// <summary>
	/// BP回復押下.
	/// </summary>
	public void OnClickBTRecoverButton()
	{
		if (_isBusy)
		{
			return;
		}

		setBusy(true);
		StartCoroutine(bpRecoverProc());
	}

	/// <summary> BP回復演出 チェック処理 </summary>
	private IEnumerator bpLimitOverCheckProc(System.Action<bool> callback)
	{
		// 結果返却用変数
		bool isOver = false;
		DateTime nowDt = WTTime.GetNowJST();
		uint nowBp = ExUserWork.GetNowBp(WorkData.Work.User, nowDt);
		uint limitBp = ExUserWork.GetRecoveryMaxBp(WorkData.Work.User);

		if (nowBp > limitBp)
		{
			isOver = true;

			string title = TextResources.GetText("TXT_ST__00004");
			string msg = TextResources.GetText("TXT_ST__00062");

			DialogManager di = DialogManager.Instance;
			di.ShowDialog(
				msg, DialogManager.TemplateType.OkOnly,
				title, null, 999, 0, DialogManager.SizeType.Small);

			yield return new WaitWhile(() => { return DialogManager.Instance.IsActive(); });
		}

		// Invoked on both paths, so the caller always gets a result. When over the limit, this
		// happens only after the refusal dialog has closed.
		callback.Invoke(isOver);
	}

	/// <summary>
	/// BP回復演出.
	/// </summary>
	private IEnumerator bpRecoverProc()
	{
		AudioManager.Play(SoundManager.SE_OK);
		bool overFlg = false;
		yield return bpLimitOverCheckProc((res) => { overFlg = res; });

		if (overFlg)
		{
			setBusy(false);
			yield break;
		}

		int typeIndex = (int)Constants.Menu.Match.CostType.BP;
		//選択肢を作成
		var selects2 = new List<NBDialogHealManager.TYPE_HEAL_SELECT>
		{
			NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_FULL,
			NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_1,
			NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL,
			NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI_1,
		};
		// Unlike the GP flow, this offers four choices and passes the user's max BP where the GP
		// flow passes limitGp + 1.
		yield return NBDialogHealManager.ShowHealDialog(
			(Constants.Menu.Match.CostType)typeIndex,
			selects2, 1, ExUserWork.GetMaxBp(WorkData.Work.User), (res) => { },
			false, true, false, false, true);
		yield return new WaitWhile(() => { return NBDialogHealManager.IsActive(); });

		setBusy(false);
	}

	/// <summary>
	/// ボックス拡張押下.
	/// </summary>
	public void OnClickBoxExpansionButton()
	{
		if (_isBusy)
		{
			return;
		}

		setBusy(true);
		StartCoroutine(boxExpansionProc());
	}

	/// <summary>
	/// ボックス拡張演出.
	/// </summary>
	private IEnumerator boxExpansionProc()
	{
		AudioManager.Play(SoundManager.SE_OK);

		DateTime nowDt = WTTime.GetNowJST();
		// Fixed card-box limit. At or above it, expansion is refused before any balance check.
		uint maxBox = 300;
		uint nowBox = WorkData.Work.User.CardMax;

		//最大数のとき.
		if (nowBox >= maxBox)
		{
			string title = TextResources.GetText("TXT_ST__00005");
			string msg = TextResources.GetText("TXT_ST__00063");

			DialogManager di = DialogManager.Instance;
			di.ShowDialog(
				msg, DialogManager.TemplateType.OkOnly,
				title, null, 999, 0, DialogManager.SizeType.Small);

			yield return new WaitWhile(() => { return DialogManager.Instance.IsActive(); });

			setBusy(false);
			yield break;
		}

		//課金ビット
		uint nowPb = WorkData.Work.User.Pb;
		//消費数
		uint costPb = 5;
		//増加数
		uint unitBox = 5;

		//ビットが足りないとき.
		if (nowPb < costPb)
		{
			// Reached when the balance is below costPb, for example 4 against a cost of 5. It
			// shows this refusal and releases busy.
			string title = TextResources.GetText("TXT_ST__00005");
			string msg = TextResources.GetText("TXT_ST__00093");

			DialogManager di = DialogManager.Instance;
			di.ShowDialog(
				msg, DialogManager.TemplateType.OkOnly,
				title, null, 999, 0, DialogManager.SizeType.Small);

			yield return new WaitWhile(() => { return DialogManager.Instance.IsActive(); });

			setBusy(false);
			yield break;
		}

		//追加表示コンテンツ.
		List<GameObject> appendContent = new List<GameObject>();
		//ビット名.
		string pbName = ItemUtil.GetRewardName(CSDEF.REWARD.CATE.EB, 0, 0, 0, 0);
		//ボックス名.
		string boxName = TextResources.GetText("TXT_ST__00102");

		//拡張後ビット.
		uint afterPb = Util.USub(nowPb, costPb);
		//拡張後ボックス.
		uint afterBox = Util.Clamp(nowBox + unitBox, maxBox);

		//拡張確認ダイアログ.
		{
			// The confirmation shows before and after values that are computed locally with
			// Util.USub and Util.Clamp before any request is sent.
			string title = TextResources.GetText("TXT_ST__00043");
			string msg = string.Format(TextResources.GetText("TXT_ST__00105"), pbName, costPb, boxName, unitBox);

			appendContent.Add(MessageDialog.CreateAddItem(SPACE_MSG));
			appendContent.Add(MessageDialog.CreateAddItem(pbName, (int)nowPb, (int)afterPb));
			appendContent.Add(MessageDialog.CreateAddItem(SPACE_ITEM));
			appendContent.Add(MessageDialog.CreateAddItem(boxName, (int)nowBox, (int)afterBox));

			// btnId stays -1 unless the callback fires, so the check below treats a dialog closed
			// without an id as a cancel, as well as any id of 0 or less.
			int btnId = -1;
			DialogManager di = DialogManager.Instance;
			di.ShowDialog(
				msg, DialogManager.TemplateType.CancelOk,
				title, (id) => { btnId = id; }, 0, 0, DialogManager.SizeType.Default,
				appendContent: appendContent.ToArray());

			// ToArray already copied the items into the array given to ShowDialog, so clearing the
			// list here lets the result dialog reuse it.
			appendContent.Clear();

			yield return new WaitWhile(() => { return DialogManager.Instance.IsActive(); });

			//キャンセル.
			if (btnId <= 0)
			{
				setBusy(false);
				yield break;
			}
		}

		//ボックス拡張.
		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Store.ExtendCardBox>(new Ws.Net.Mode.Store.ExtendCardBox(), true, true);

		//拡張後.
		afterBox = WorkData.Work.User.CardMax;
		// The result dialog uses values read back from WorkData after the request, not the local
		// preview. nowPb and nowBox still hold the pre-request figures for the before column.
		afterPb = WorkData.Work.User.Pb;
		//額後カード拡張完了.
		{
			string title = TextResources.GetText("TXT_ST__00046");
			string msg = TextResources.GetText("TXT_ST__00047");

			appendContent.Add(MessageDialog.CreateAddItem(SPACE_MSG));
			appendContent.Add(MessageDialog.CreateAddItem(pbName, (int)nowPb, (int)afterPb));
			appendContent.Add(MessageDialog.CreateAddItem(SPACE_ITEM));
			appendContent.Add(MessageDialog.CreateAddItem(boxName, (int)nowBox, (int)afterBox));

			DialogManager di = DialogManager.Instance;
			di.ShowDialog(
				msg, DialogManager.TemplateType.OkOnly,
				title, null, 999, 0, DialogManager.SizeType.Default,
				appendContent: appendContent.ToArray());

			appendContent.Clear();

			yield return new WaitWhile(() => { return DialogManager.Instance.IsActive(); });
		}

		setBusy(false);
	}

	/// <summary>
	/// 戻る押下.
	/// </summary>
	public void OnClickBackButton()
	{
		if (_isBusy)
		{
			return;
		}

		// Sets the flag directly rather than through setBusy, so MenuManager interaction is left
		// unchanged. Nothing here clears it afterward, so further taps are ignored while the scene
		// change runs.
		_isBusy = true;

		//メインへ遷移する際はメインで表示したメニューを再度表示する.
		MainHomeBaseObj.IsShowMenuDefault = true;
		SceneManager.Instance.RequestScene(SceneManager.Action.Back);
	}
	#endregion
}
