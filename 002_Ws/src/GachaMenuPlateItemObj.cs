/*
 * Builds one gacha menu plate from a single-draw and a multi-draw gacha id. Setup hides the plate
 * and starts a coroutine that reads master and work data, then fills the limit, banner, condition,
 * count, button and paid-currency sections and stacks them from top to bottom. Each shown section
 * is placed at a running y offset, and its height is added to a running total that becomes the
 * plate height. Only when that coroutine ends does the plate become visible and clickable and
 * notify the target. Button clicks and the finished setup reach the notify target through the
 * IEventNotify interface.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/* ----------------------------------------------------------------------------------- */
///  @class : GachaMenuPlateItemObj
/* ----------------------------------------------------------------------------------- */
public class GachaMenuPlateItemObj : MonoBehaviour
{
	public const int MAX_TYPE = 3;
	private const int MAX_PLATE_TYPE = 3;
	/// <summary>
	/// Plate style that setupProc picks from the gachas' work data; it is None when neither gacha
	/// names a known style.
	/// </summary>
	private PlateType _plateType;
	private const int COUNT_TYPE_NUM = 2;

	/* ----------------------------------------------------------------------------------- */
	#region inner class

	private enum COUNT_TYPE
	{
		Single,
		Multi
	}

	/// <summary>
	/// Sprites for one plate style; setupProc uses the first entry whose type matches the chosen
	/// PlateType.
	/// </summary>
	[System.Serializable]
	private class PlateInfo
	{
		public PlateType type;
		public Sprite baseSpr;
		public Sprite frameSpr;
		public Sprite buttonSpr;
	}
	#endregion

	#region enum

	/// <summary>
	/// Button kinds, used to look up a button's id and cost in the button area and sent with click
	/// notifications.
	/// </summary>
	public enum Type
	{
		Ticket,
		Single,
		Multi
	}

	/// <summary>
	/// Names are compared case-insensitively with the work data's plate type string; None stands
	/// for no match.
	/// </summary>
	private enum PlateType
	{
		None,
		Normal,
		Red,
		Gold
	}
	#endregion	// enum

	/* ----------------------------------------------------------------------------------- */
	#region field

	[SerializeField] private Image _baseImage = null;
	[SerializeField] private Image _frameImage = null;
	[SerializeField] private RectTransform _limitArea = null;
	[SerializeField] private Text _limitText = null;
	[SerializeField] private Image _bannerImage = null;
	[SerializeField] private RectTransform _conditionArea = null;
	[SerializeField] private Text _conditionText = null;
	[SerializeField] private RectTransform _countArea = null;
	/// <summary>
	/// Indexed by COUNT_TYPE, so Single is slot 0 and Multi is slot 1; the length comes from
	/// COUNT_TYPE_NUM.
	/// </summary>
	[SerializeField] private GachaMenuPlateCount[] _countObj = new GachaMenuPlateCount[(int)COUNT_TYPE_NUM];
	[SerializeField] private GachaMenuPlateButtons _buttonArea = null;
	[SerializeField] private GachaMenuPlatePBInfo _pbInfo = null;

	/// <summary>
	/// Default length only; the inspector supplies the entries, which are matched by their type
	/// field rather than by index.
	/// </summary>
	[SerializeField] private PlateInfo[] _plateInfo = new PlateInfo[(int)MAX_PLATE_TYPE];

	/// <summary>
	/// Receives IEventNotify calls; each Setup call replaces it, and it may be null.
	/// </summary>
	private GameObject _notifyTarget = null;
	private CanvasGroup _canvasGroup = null;

	/// <summary>
	/// Set in setupProc from the multi gacha's master data, falling back to the single gacha's, and
	/// otherwise 0.
	/// </summary>
	public uint GroupId { get; private set; }

	#endregion

	/* ----------------------------------------------------------------------------------- */
	#region public plop

	public uint GetGachaId(Type type)
	{
		// Returns 0 when the button area has no info for this type.
		var btnInfo = _buttonArea.GetInfo(type);
		return (btnInfo != null) ? btnInfo.id : 0U;
	}

	/// <summary>
	/// Prefers the multi-draw gacha and falls back to the single one; returns 0 when neither is
	/// set.
	/// </summary>
	public uint GetGachaId()
	{
		var gachaId = GetGachaId(Type.Multi);
		if (gachaId == 0u)
		{
			gachaId = GetGachaId(Type.Single);
		}
		return gachaId;
	}

	public uint GetCost(Type type)
	{
		var btnInfo = _buttonArea.GetInfo(type);
		return (btnInfo != null) ? btnInfo.cost : 0u;
	}

	public bool IsPaidOnly()
	{
		return _buttonArea.IsPaid;
	}

	#endregion

	/* ----------------------------------------------------------------------------------- */
	#region Accessor (Get/Set)

	public bool IsSetuped { get; private set; }
	#endregion

	/* ----------------------------------------------------------------------------------- */
	#region MonoBehaviour functions

	private void Awake()
	{
		// Setup and setupProc hide and show the plate through this CanvasGroup, so one must sit on
		// the same object and Awake must run before Setup.
		_canvasGroup = GetComponent<CanvasGroup>();
		// Buttons stay inert until setupProc finishes and enables them again.
		setAllButtonActionEnable(false);
	}
	#endregion

	/* ----------------------------------------------------------------------------------- */
	#region Setup 初期化系処理

	/* ----------------------------------------------------------------------------------- */
	private void setAllButtonActionEnable(bool isEnable)
	{
		var btnActions = GetComponentsInChildren<ButtonAction>();
		foreach (var btnAction in btnActions)
		{
			btnAction.enabled = isEnable;
		}
	}

	/* ----------------------------------------------------------------------------------- */
	private string getConditionText(uint gachaId)
	{
		// Returns null for id 0 or for an id missing from master data, and setupProc treats that
		// like empty text.
		if (gachaId == 0 || !Ws.MasterData.Gacha.Exists(gachaId))
			return null;

		var mstGacha = Ws.MasterData.Gacha[gachaId];
		var wkGacha = Ws.WorkData.Work.Mode.Gacha.Gachas[gachaId];

		// The counters hold draws already done, so adding 1 gives the number of the next draw,
		// which the lottery and reward rows are keyed by; e.g. LotteryCnt 4 matches rows with
		// LotteryCounterValue 5.
		var lotCnt = wkGacha.FirstLotteryCnt + 1;			// 初回抽選状態の抽選回数
		var lotRepCnt = wkGacha.LotteryCnt + 1;				// 通常抽選状態の抽選回数
		var rewCnt = wkGacha.FirstRewardCnt + 1;			// 初回抽選状態の報酬回数
		var rewRepCnt = wkGacha.RewardCnt + 1;				// 通常抽選状態の報酬回数

		// 抽選条件テキスト
		List<string> condTextList1 = new List<string>();	// 初回抽選状態
		List<string> condTextList2 = new List<string>();	// 通常抽選状態
		foreach (var mstGachaLottery in Ws.MasterData.GachaLottery)
		{
			// Keeps only rows for this gacha whose counter value matches the next draw of their
			// own counter kind, first-draw or repeat.
			if (mstGachaLottery.GachaId != gachaId
				|| (mstGachaLottery.IsFirstCounter && mstGachaLottery.LotteryCounterValue != lotCnt)
				|| (!mstGachaLottery.IsFirstCounter && mstGachaLottery.LotteryCounterValue != lotRepCnt))
				continue;

			if (mstGachaLottery.IsFirstCounter)
			{
				condTextList1.Add(mstGachaLottery.DispText);
			}
			else
			{
				condTextList2.Add(mstGachaLottery.DispText);
			}
		}

		// 報酬テキスト
		List<string> condTextList3 = new List<string>();	// 初回抽選状態
		List<string> condTextList4 = new List<string>();	// 通常抽選状態
		foreach (var mstGachaReward in Ws.MasterData.GachaReward)
		{
			if (mstGachaReward.GachaId != gachaId
				|| (mstGachaReward.IsFirstCounter && mstGachaReward.RewardCounterValue != rewCnt)
				|| (!mstGachaReward.IsFirstCounter && mstGachaReward.RewardCounterValue != rewRepCnt))
				continue;

			// The four arrays are read in parallel by index, one reward per slot; slots with no
			// category or a zero amount are dropped.
			var catArr = mstGachaReward.REWARD_CAT_1S();
			var typeArr = mstGachaReward.REWARD_CAT_2S();
			var idArr = mstGachaReward.REWARD_CAT_3S();
			var numArr = mstGachaReward.REWARD_NUMS();
			var strList = new List<string>();
			for (int i=0; i<catArr.Count; ++i)
			{
				var cat = catArr[i];
				var type = typeArr[i];
				var id = idArr[i];
				var num = numArr[i];

				if (cat == CSDEF.REWARD.CATE.NONE || num == 0)
					continue;

				string s;
				// Money names take the amount as an argument; other rewards show the name followed
				// directly by x and the amount.
				if (cat == CSDEF.REWARD.CATE.MONEY)
				{
					s = Ws.ItemUtil.GetRewardName(cat, type, id, num);
				}
				else
				{
					s = string.Format("{0}x{1}", Ws.ItemUtil.GetRewardName(cat, type, id), num);
				}
				strList.Add(s);
			}

			if (strList.Count > 0)
			{
				// All rewards of one row are joined into a single line separated by slashes.
				var s = string.Join(" / ", strList.ToArray());
				if (mstGachaReward.IsFirstCounter)
				{
					condTextList3.Add(s);
				}
				else
				{
					condTextList4.Add(s);
				}
			}
		}

		// First-draw lottery texts replace the repeat ones when there are any; reward lines of
		// both counter kinds are then appended, and the result is joined one entry per line.
		List<String> condTextList = condTextList1.Any() ? condTextList1 : condTextList2;
		condTextList.AddRange(condTextList3);
		condTextList.AddRange(condTextList4);

		return string.Join("\n", condTextList.ToArray());
	}

	/* ----------------------------------------------------------------------------------- */
	private int getStepValue(uint gachaId, out bool isOver)
	{
		// isOver stays false on every path except the lap-count branch.
		isOver = false;
		if (gachaId == 0 || !Ws.MasterData.Gacha.Exists(gachaId))
			return 0;

		int value = 0;
		var mstGacha = Ws.MasterData.Gacha[gachaId];
		var wkGacha = Ws.WorkData.Work.Mode.Gacha.Gachas[gachaId];

		// A limited gacha with draws left returns the remaining count as a negative number, e.g.
		// MaxPlayCount 10 and PlayCnt 3 give -7; one already at its limit falls through and
		// returns 0.
		if (mstGacha.MaxPlayCount != 0 && mstGacha.MaxPlayCount > wkGacha.PlayCnt)
		{
			// ボックスガチャかつ、総抽選回数が定義値より少ない場合は残りの抽選回数を表示
			value = -(int)(mstGacha.MaxPlayCount - wkGacha.PlayCnt);
		}
		else if (mstGacha.MaxPlayCount == 0 && mstGacha.CountPerLap > 1)
		{
			// ガチャ抽選カウント表示値取得
			var cnt = wkGacha.LotteryCnt + 1;
			// Only unlimited gachas with more than one draw per lap reach this branch; over is
			// flagged when the next draw reaches the last counter value and the reset kind is
			// REPEAT_LAST_TIME.
			var resetKind = (CSDEF.GACHA.COUNTER_RESET_CAT)mstGacha.LotteryCounterResetCat;

			// 連続x回表示以外の条件で最終抽選回数に到達するならオーバー表示
			isOver = (cnt >= mstGacha.LotteryCounterLastValue && resetKind == CSDEF.GACHA.COUNTER_RESET_CAT.REPEAT_LAST_TIME);
			
			// A result of 0 means no count for this gacha; setupProc hides the whole count area
			// only when both gachas return 0.
			value = (int)Ws.Util.Clamp(cnt, mstGacha.CountPerLap);
		}

		return value;
	}

	/* ----------------------------------------------------------------------------------- */
	private void setGachaPlateImage()
	{
		// The banner is looked up by the preferred gacha id together with its ResetCnt; with id 0
		// the count stays 0.
		uint id = GetGachaId();
		uint count = 0;
		if (id != 0)
		{
			var wkGacha = Ws.WorkData.Work.Mode.Gacha.Gachas[id];
			count = wkGacha.ResetCnt;
		}

		// Clears the old banner first, so an earlier plate's image is not left showing until the
		// loader's callback sets the new one.
		ExtImage.SetSpriteAndEnabled(_bannerImage, null);
		Ws.TextureLoader.GachaAgent.ExecSprite(spr =>
		{
			ExtImage.SetSpriteAndEnabled(_bannerImage, spr);
		}, id, count);
	}

	/* ----------------------------------------------------------------------------------- */
	private void getGachaInfo(uint gachaId, out Ws.MasterGacha mstGacha, out Ws.WorkData.Mode.Gachas.GachaWork wkGacha)
	{
		// Both outs are null unless the id exists in both master and work data, so callers need
		// only a null check.
		if (gachaId == 0 || !Ws.MasterData.Gacha.Exists(gachaId) || !Ws.WorkData.Work.Mode.Gacha.Gachas.ContainsKey(gachaId))
		{
			mstGacha = null;
			wkGacha = null;
			return;
		}

		mstGacha = Ws.MasterData.Gacha[gachaId];
		wkGacha = Ws.WorkData.Work.Mode.Gacha.Gachas[gachaId];
	}

	/* ----------------------------------------------------------------------------------- */
	private PlateType getPlateType(Ws.WorkData.Mode.Gachas.GachaWork wkGacha)
	{
		if (wkGacha != null)
		{
			// Skips None and returns the first style whose name equals the work string ignoring
			// case, e.g. "gold" gives Gold; an unknown string gives None.
			var values = Enum.GetValues(typeof(PlateType));
			foreach (PlateType type in values)
			{
				if (type == PlateType.None)
				{
					continue;
				}

				if (string.Compare(type.ToString(), wkGacha.PlateType, true) == 0)
				{
					return type;
				}
			}
		}

		return PlateType.None;
	}

	/* ----------------------------------------------------------------------------------- */
	private PlateType getPlateType(Ws.WorkData.Mode.Gachas.GachaWork wkGachaS, Ws.WorkData.Mode.Gachas.GachaWork wkGachaM)
	{
		// The multi gacha's style wins; the single gacha's style is used only when the multi one
		// gives None.
		var type = getPlateType(wkGachaM);
		if (type == PlateType.None)
		{
			type = getPlateType(wkGachaS);
		}

		return type;
	}

	/* ----------------------------------------------------------------------------------- */
	private IEnumerator setupProc(uint gachaIdS, uint gachaIdM)
	{
		Ws.MasterGacha mstGachaS;
		Ws.WorkData.Mode.Gachas.GachaWork wkGachaS;
		getGachaInfo(gachaIdS, out mstGachaS, out wkGachaS);

		Ws.MasterGacha mstGachaM;
		Ws.WorkData.Mode.Gachas.GachaWork wkGachaM;
		getGachaInfo(gachaIdM, out mstGachaM, out wkGachaM);

		// The multi gacha's master data decides the group, then the single gacha's, and otherwise
		// the group is 0.
		var groupId = (mstGachaM != null) ? mstGachaM.GachaGroupId : (mstGachaS != null) ? mstGachaS.GachaGroupId : 0u;
		GroupId = groupId;
		_buttonArea.Setup(groupId, gachaIdS, gachaIdM);

		// プレート情報 （背景・枠など）
		_plateType = getPlateType(wkGachaS, wkGachaM);
		// When no entry matches, the base, frame and button sprites keep what they already had.
		var info = _plateInfo.FirstOrDefault(e => e.type == _plateType);
		if (info != null)
		{
			ExtImage.SetSpriteAndEnabled(_baseImage, info.baseSpr);
			ExtImage.SetSpriteAndEnabled(_frameImage, info.frameSpr);
			_buttonArea.SetAllButtonSprite(info.buttonSpr);
		}

		float fy = 0.0f;
		float fh = 0.0f;
		// fy is the top of the next section and fh the running plate height; each shown section is
		// placed at fy, then its height is subtracted from fy and added to fh. E.g. limit 40,
		// banner 200 and buttons 100 with nothing else give fh 340, and 356 after the bottom
		// margin.
		fy = _limitArea.anchoredPosition.y;

		// 期間 一番ちかいやつ
		DateTime endDtS = (wkGachaS != null) ? wkGachaS.EndDt : DateTime.MaxValue;
		DateTime endDtM = (wkGachaM != null) ? wkGachaM.EndDt : DateTime.MaxValue;
		DateTime endDt = (endDtS < endDtM) ? endDtS : endDtM;

		// The limit area is hidden for group 1 and then adds no height.
		bool isLimitEnable = (groupId != 1u);
		_limitArea.gameObject.SetActive(isLimitEnable);
		if (isLimitEnable)
		{
			// The end time is converted to local time, formatted with a text-resource pattern and
			// shown together with the local UTC offset.
			endDt = Ws.WTTime.TransLocal(endDt);
			var endStr = endDt.ToString(Ws.TextResources.GetText("TXT_PD__00026"));
			_limitText.text = string.Format(Ws.TextResources.GetText("TXT_PD__00024"), endStr, Ws.WTTime.GetLocalUtcOffsetSring());

			fy -= _limitArea.rect.height;
			fh += _limitArea.rect.height;
		}

		// バナー
		setGachaPlateImage();
		var bannerRect = _bannerImage.transform as RectTransform;
		bannerRect.anchoredPosition = new Vector2(0, fy);
		fy -= bannerRect.rect.height;
		fh += bannerRect.rect.height;

		// 抽選条件
		// 　ガチャ毎の個別表示分
		string condText = getConditionText(gachaIdM);
		// The multi gacha's condition text wins when it is not empty; otherwise the single gacha's
		// text is used.
		if (string.IsNullOrEmpty(condText))
		{
			condText = getConditionText(gachaIdS);
		}
		_conditionText.text = (condText != null) ? condText : string.Empty;

		bool isEnableCondition = !string.IsNullOrEmpty(condText);
		_conditionArea.gameObject.SetActive(isEnableCondition);
		if (isEnableCondition)
		{
			var textRect = _conditionText.transform as RectTransform;
			// Two frames pass before the area's height is read, so the layout can resize it for
			// the new text; this wait is why setup runs as a coroutine.
			yield return null;
			yield return null;

			_conditionArea.anchoredPosition = new Vector2(0, fy);
			fy -= _conditionArea.rect.height;
			fh += _conditionArea.rect.height;
		}

		// カウント
		bool overS;
		int stepS = getStepValue(gachaIdS, out overS);
		bool overM;
		int stepM = getStepValue(gachaIdM, out overM);

		// The count area is shown when either gacha has a nonzero step value.
		bool isEnableStep = (stepS != 0 || stepM != 0);
		_countArea.gameObject.SetActive(isEnableStep);
		if (isEnableStep)
		{
			var countS = _countObj[(int)COUNT_TYPE.Single];
			var countM = _countObj[(int)COUNT_TYPE.Multi];
			// Both counters get their values even when only one of them is positioned below.
			countS.SetValue(stepS, overS);
			countM.SetValue(stepM, overM);

			// Positions and widths depend on which buttons the area shows; combinations not
			// listed, such as Ticket alone, leave the counters as they were.
			switch (_buttonArea.Types)
			{
				case GachaMenuPlateButtons.FlagType.Single:
				{
					countS.SetPos(0);
					countS.SetWidth(300);
					break;
				}
				case GachaMenuPlateButtons.FlagType.Multi:
				{
					countM.SetPos(0);
					countM.SetWidth(300);
					break;
				}
				case GachaMenuPlateButtons.FlagType.Single | GachaMenuPlateButtons.FlagType.Ticket:
				{
					countS.SetPos(0);
					countS.SetWidth(350);
					break;
				}
				case GachaMenuPlateButtons.FlagType.Single | GachaMenuPlateButtons.FlagType.Multi:
				{
					countS.SetPos(-160);
					countS.SetWidth(300);
					countM.SetPos(160);
					countM.SetWidth(300);
					break;
				}
				case GachaMenuPlateButtons.FlagType.Single | GachaMenuPlateButtons.FlagType.Multi | GachaMenuPlateButtons.FlagType.Ticket:
				{
					countS.SetPos(-120);
					countS.SetWidth(350);
					countM.SetPos(200);
					countM.SetWidth(200);
					break;
				}
			}

			_countArea.anchoredPosition = new Vector2(0, fy);
			fy -= _countArea.rect.height;
			fh += _countArea.rect.height;
		}

		// ボタン
		var buttonRect = _buttonArea.transform as RectTransform;
		buttonRect.anchoredPosition = new Vector2(0, fy);
		fy -= buttonRect.rect.height;
		fh += buttonRect.rect.height;
		
		// P&Bポイントの表示
		var isEnablePbInfo = _buttonArea.IsPaid;
		_pbInfo.gameObject.SetActive(isEnablePbInfo);
		if (isEnablePbInfo)
		{
			_pbInfo.Setup();
		}

		// Fixed 16-unit bottom margin; the P&B info adds no height of its own.
		fh += 16;	// 下側 余白

		// サイズ調整
		var rect = transform as RectTransform;
		// Only the height changes; the width keeps its current value.
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, fh);

		// 表示して 押下可
		_canvasGroup.alpha = 1.0f;
		_canvasGroup.interactable = true;
		setAllButtonActionEnable(true);

		// ここで処理完了
		IsSetuped = true;
		// IsSetuped turns true, and the target hears OnCompleteSetup, only after every section has
		// been laid out.
		if (ExecuteEvents.CanHandleEvent<IEventNotify>(_notifyTarget))
		{
			ExecuteEvents.Execute<IEventNotify>(_notifyTarget, null, (target, data) => { target.OnCompleteSetup(this); });
		}
	}

	/* ----------------------------------------------------------------------------------- */
	public void Setup(uint singleGachaId = 0, uint multiGachaId = 0, GameObject notifyTarget = null)
	{
		// Each call resets the plate to hidden and non-interactable before the coroutine rebuilds
		// it.
		_notifyTarget = notifyTarget;
		_canvasGroup.alpha = 0.0f;
		_canvasGroup.interactable = false;
		IsSetuped = false;
		StartCoroutine(setupProc(singleGachaId, multiGachaId));
	}
	#endregion

	/* ----------------------------------------------------------------------------------- */
	#region Button Trigger Method

	/* ----------------------------------------------------------------------------------- */
	private void onClickGachaButtonNotify(Type type)
	{
		var target = _notifyTarget;
		// The notice is sent only when the target has a handler for IEventNotify; otherwise the
		// click does nothing.
		if (ExecuteEvents.CanHandleEvent<IEventNotify>(target))
		{
			ExecuteEvents.Execute<IEventNotify>(target, null, (tgt, data) => { tgt.OnClickGachaButton(this, type); });
		}
	}
	
	/* ----------------------------------------------------------------------------------- */
	public void OnClickTicketButton()
	{
		// Linked to the ticket button; the single and multi handlers differ only in the Type they
		// send.
		onClickGachaButtonNotify(Type.Ticket);
	}
	
	/* ----------------------------------------------------------------------------------- */
	public void OnClickSingleButton()
	{
		onClickGachaButtonNotify(Type.Single);
	}

	/* ----------------------------------------------------------------------------------- */
	public void OnClickMultiButton()
	{
		onClickGachaButtonNotify(Type.Multi);
	}

	/* ----------------------------------------------------------------------------------- */
	public void OnClickHelpButton()
	{
		var target = _notifyTarget;
		if (ExecuteEvents.CanHandleEvent<IEventNotify>(target))
		{
			ExecuteEvents.Execute<IEventNotify>(target, null, (tgt, data) => { tgt.OnClickHelpButton(this); });
		}
	}

	#endregion	// button trigger

	/* ----------------------------------------------------------------------------------- */
	#region Event Handler

	/* ----------------------------------------------------------------------------------- */
	public interface IEventNotify : IEventSystemHandler
	{
		/// <summary>
		/// Implemented by the notify target passed to Setup; every call passes this plate, so one
		/// handler can serve many plates.
		/// </summary>
		void OnClickGachaButton(GachaMenuPlateItemObj itemObj, Type type);
		void OnClickHelpButton(GachaMenuPlateItemObj itemObj);
		void OnCompleteSetup(GachaMenuPlateItemObj itemObj);
	}
	#endregion
}   // GachaMenuPlateItemObj
