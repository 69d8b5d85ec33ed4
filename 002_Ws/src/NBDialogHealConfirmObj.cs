/*
 * Shows a confirmation dialog for spending a heal resource on GP or BP. The caller passes the
 * cost, the current value and the chosen heal type to Set, then opens the dialog. OpenPreProcess
 * resets the result, picks the title, label and item name for the heal type, and fills the before
 * and after numbers through SetTextValue; OpenPostProcess then loads the two icons. The OK and
 * Cancel buttons record the choice and close the dialog, after which the caller reads
 * GetTypeButton and GetConsumeNum.
 */
using static CSDEF;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;

public class NBDialogHealConfirmObj : DialogBase
{
	/// <summary>
	/// Result of the dialog; CANCEL is the value at each open and after the back key.
	/// </summary>
	public enum TYPE_BUTTON
	{
		CANCEL,
		OK
	}

	public Image IconUse;

	public Image IconRecover;

	public Sprite IconGP;

	public Sprite IconBP;

	public Text TXT_TITLE;

	public Text TXT_ITEM_NAME;

	public Text TXT_ITEM_USE;

	public Text TXT_ARROW1;

	public Text TXT_ARROW2;

	public Text TXT_CANCEL;

	public Text TXT_OK;

	public Text TXT_USE_BEFORE;

	public Text TXT_USE_AFTER;

	public Text TXT_RECOVER_BEFORE;

	public Text TXT_RECOVER_AFTER;

	private TextInfo.List _TextInfoList;

	private Constants.Menu.Match.CostType _costType;

	private uint _costValue;

	private uint _paramValue;

	private NBDialogHealManager.TYPE_HEAL_SELECT _typeSelect;

	private NBDialogHealConfirmObj.TYPE_BUTTON _typeButton = NBDialogHealConfirmObj.TYPE_BUTTON.CANCEL;

	/// <summary>
	/// Reset to 0 on each open, filled by SetTextValue, and read by the caller through
	/// GetConsumeNum after the dialog closes.
	/// </summary>
	private uint _consumeNum = 0u;

	/// <summary>
	/// Maps each text id to the widget it fills. Ids 00052 and 00062 both target TXT_TITLE, and
	/// 00061 and 00068 both target TXT_ITEM_USE, so OpenPreProcess copies only one of each pair.
	/// The setter discards any value.
	/// </summary>
	private TextInfo.List _textInfoList
	{
		get
		{
			if (this._TextInfoList == null)
			{
				this._TextInfoList = new TextInfo.List
				{
					dic = new Dictionary<string, TextInfo.Replace>
					{ 
						{
							"TXT_NB__00052",
							new TextInfo.Replace
							{
								id = "TXT_NB__00052",
								text = this.TXT_TITLE
							}
						},
						{
							"TXT_NB__00061",
							new TextInfo.Replace
							{
								id = "TXT_NB__00061",
								text = this.TXT_ITEM_USE
							}
						},
						{
							"TXT_NB__00070",
							new TextInfo.Replace
							{
								id = "TXT_NB__00070",
								textList = new Text[]
								{
									this.TXT_ARROW1,
									this.TXT_ARROW2
								}
							}
						},
						{
							"TXT_NB__00057",
							new TextInfo.Replace
							{
								id = "TXT_NB__00057",
								text = this.TXT_CANCEL
							}
						},
						{
							"TXT_NB__00005",
							new TextInfo.Replace
							{
								id = "TXT_NB__00005",
								text = this.TXT_OK
							}
						},
						{
							"TXT_NB__00062",
							new TextInfo.Replace
							{
								id = "TXT_NB__00062",
								text = this.TXT_TITLE
							}
						},
						{
							"TXT_NB__00068",
							new TextInfo.Replace
							{
								id = "TXT_NB__00068",
								text = this.TXT_ITEM_USE
							}
						}
					}
				};
			}
			return this._TextInfoList;
		}
		set
		{
		}
	}

	/// <summary>
	/// Must be called before opening, since OpenPreProcess and the icon coroutines read these
	/// fields.
	/// </summary>
	public void Set(Constants.Menu.Match.CostType costType, uint costValue, uint paramValue, NBDialogHealManager.TYPE_HEAL_SELECT typeSelect)
	{
		this._costType = costType;
		this._costValue = costValue;
		this._paramValue = paramValue;
		this._typeSelect = typeSelect;
	}

	public override IEnumerator Init()
	{
		yield return base.StartCoroutine(this.BaseInit());
		yield break;
	}

	public override void OpenPreProcess()
	{
		this._typeButton = NBDialogHealConfirmObj.TYPE_BUTTON.CANCEL;
		this._consumeNum = 0u;
		this.IconUse.transform.gameObject.SetActive(false);
		this.IconRecover.transform.gameObject.SetActive(false);
		WSCCommon wSCCommon = new WSCCommon();
		uint healItemConsumeNum = NBDialogHealManager.GetHealItemConsumeNum(this._costValue, this._paramValue, this._typeSelect);
		// A fresh table is built on every open, holding the shared arrow and button texts plus one
		// title and label pair, so Add never meets a key twice.
		TextInfo.List list = new TextInfo.List();
		list.dic.Add("TXT_NB__00070", this._textInfoList.dic["TXT_NB__00070"]);
		list.dic.Add("TXT_NB__00057", this._textInfoList.dic["TXT_NB__00057"]);
		list.dic.Add("TXT_NB__00005", this._textInfoList.dic["TXT_NB__00005"]);
		// GP types take the 00052/00061 pair and BP types the 00062/00068 pair. EB cases name the
		// reward with zero item arguments, while item cases pass category 1 and an item id. A type
		// matching no case leaves the item name text unchanged.
		switch (this._typeSelect)
		{
		case NBDialogHealManager.TYPE_HEAL_SELECT.GP_PB:
			list.dic.Add("TXT_NB__00052", this._textInfoList.dic["TXT_NB__00052"]);
			list.dic.Add("TXT_NB__00061", this._textInfoList.dic["TXT_NB__00061"]);
			this.TXT_ITEM_NAME.text = wSCCommon.GetRewardName(REWARD.CATE.EB, 0u, 0u, healItemConsumeNum, 0uL);
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL:
			list.dic.Add("TXT_NB__00052", this._textInfoList.dic["TXT_NB__00052"]);
			list.dic.Add("TXT_NB__00061", this._textInfoList.dic["TXT_NB__00061"]);
			this.TXT_ITEM_NAME.text = wSCCommon.GetRewardName(REWARD.CATE.ITEM, 1u, 7u, healItemConsumeNum, 0uL);
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL_HALF:
			list.dic.Add("TXT_NB__00052", this._textInfoList.dic["TXT_NB__00052"]);
			list.dic.Add("TXT_NB__00061", this._textInfoList.dic["TXT_NB__00061"]);
			this.TXT_ITEM_NAME.text = wSCCommon.GetRewardName(REWARD.CATE.ITEM, 1u, 6u, healItemConsumeNum, 0uL);
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB:
			list.dic.Add("TXT_NB__00062", this._textInfoList.dic["TXT_NB__00062"]);
			list.dic.Add("TXT_NB__00068", this._textInfoList.dic["TXT_NB__00068"]);
			this.TXT_ITEM_NAME.text = wSCCommon.GetRewardName(REWARD.CATE.EB, 0u, 0u, healItemConsumeNum, 0uL);
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL:
			list.dic.Add("TXT_NB__00062", this._textInfoList.dic["TXT_NB__00062"]);
			list.dic.Add("TXT_NB__00068", this._textInfoList.dic["TXT_NB__00068"]);
			this.TXT_ITEM_NAME.text = wSCCommon.GetRewardName(REWARD.CATE.ITEM, 1u, 9u, healItemConsumeNum, 0uL);
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI:
			list.dic.Add("TXT_NB__00062", this._textInfoList.dic["TXT_NB__00062"]);
			list.dic.Add("TXT_NB__00068", this._textInfoList.dic["TXT_NB__00068"]);
			this.TXT_ITEM_NAME.text = wSCCommon.GetRewardName(REWARD.CATE.ITEM, 1u, 8u, healItemConsumeNum, 0uL);
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
			list.dic.Add("TXT_NB__00062", this._textInfoList.dic["TXT_NB__00062"]);
			list.dic.Add("TXT_NB__00068", this._textInfoList.dic["TXT_NB__00068"]);
			this.TXT_ITEM_NAME.text = wSCCommon.GetRewardName(REWARD.CATE.ITEM, 1u, 8u, healItemConsumeNum, 0uL);
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_FULL:
			list.dic.Add("TXT_NB__00062", this._textInfoList.dic["TXT_NB__00062"]);
			list.dic.Add("TXT_NB__00068", this._textInfoList.dic["TXT_NB__00068"]);
			this.TXT_ITEM_NAME.text = wSCCommon.GetRewardName(REWARD.CATE.EB, 0u, 0u, healItemConsumeNum, 0uL);
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_1:
			list.dic.Add("TXT_NB__00062", this._textInfoList.dic["TXT_NB__00062"]);
			list.dic.Add("TXT_NB__00068", this._textInfoList.dic["TXT_NB__00068"]);
			this.TXT_ITEM_NAME.text = wSCCommon.GetRewardName(REWARD.CATE.EB, 0u, 0u, healItemConsumeNum, 0uL);
			break;
		}
		// The texts are applied and the numbers filled before the base open step runs.
		list.Set();
		this.SetTextValue();
		base.OpenPreProcess();
	}

	public override IEnumerator OpenPostProcess()
	{
		// Both icon coroutines start at once and run side by side. The loop only waits for each to
		// finish before the base post-process runs.
		List<Coroutine> list = new List<Coroutine>
		{
			base.StartCoroutine(this.SetIconUse()),
			base.StartCoroutine(this.SetIconRecover())
		};
		foreach (Coroutine item in list)
		{
			yield return item;
		}
		yield return this.BaseOpenPostProcess();
		yield break;
	}

	private IEnumerator SetIconUse()
	{
		Sprite icon = null;
		bool isLoaded = false;
		// EB heal types keep item category and id at 0, while item heal types use category 1 and
		// the id from NBDialogHealManager. A type matching no case loads with category NONE.
		REWARD.CATE catReward = REWARD.CATE.NONE;
		uint catItem = 0u;
		uint id = 0u;
		switch (this._typeSelect)
		{
		case NBDialogHealManager.TYPE_HEAL_SELECT.GP_PB:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_FULL:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_1:
			catReward = REWARD.CATE.EB;
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL:
		case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL_HALF:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
			catReward = REWARD.CATE.ITEM;
			catItem = 1u;
			id = NBDialogHealManager.GetHealItemId(this._typeSelect);
			break;
		}
		TextureLoader.IconAgent.ExecSprite(delegate(Sprite spr)
		{
			icon = spr;
			isLoaded = true;
		}, catReward, catItem, id);
		// Waits until the loader calls back, also with a null sprite.
		yield return new WaitWhile(() => !isLoaded);
		this.IconUse.sprite = icon;
		this.IconUse.transform.gameObject.SetActive(true);
	}

	/// <summary>
	/// Uses an inspector sprite: GP for the three GP types and BP for all others. The one-frame
	/// yield lets this be awaited like SetIconUse.
	/// </summary>
	private IEnumerator SetIconRecover()
	{
		switch (this._typeSelect)
		{
		case NBDialogHealManager.TYPE_HEAL_SELECT.GP_PB:
		case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL:
		case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL_HALF:
			this.IconRecover.sprite = this.IconGP;
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_FULL:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_1:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
			this.IconRecover.sprite = this.IconBP;
			break;
		}
		yield return 0;
		this.IconRecover.transform.gameObject.SetActive(true);
	}

	/// <summary>
	/// num and num2 are the heal resource held before and after use; num3 and num4 are the GP or BP
	/// value before and after. When the resource is missing, the use numbers stay 0 and the
	/// recovery row shows paramValue on both sides.
	/// </summary>
	private void SetTextValue()
	{
		uint num = 0u;
		uint num2 = 0u;
		uint num3 = 0u;
		uint num4 = 0u;
		this._consumeNum = NBDialogHealManager.GetHealItemConsumeNum(this._costValue, this._paramValue, this._typeSelect);
		switch (this._typeSelect)
		{
		case NBDialogHealManager.TYPE_HEAL_SELECT.GP_PB:
			num3 = this._paramValue;
			num4 = num3;
			// GP_PB raises GP by the full GpMax, whatever the consume count. For example,
			// paramValue 20, GpMax 100, Pb 5 and consume 1 show 5 to 4 and 20 to 120.
			if (Work.User.Pb > 0u)
			{
				num = Work.User.Pb;
				num2 = num - this._consumeNum;
				num3 = this._paramValue;
				num4 += Work.User.GpMax;
			}
			break;
		// Here the recovery equals the consume count: paramValue 3 with consume 2 shows 3 to 5.
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_1:
			num3 = this._paramValue;
			num4 = num3;
			if (Work.User.Pb > 0u)
			{
				num = Work.User.Pb;
				num2 = num - this._consumeNum;
				num3 = this._paramValue;
				num4 += this._consumeNum;
			}
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_FULL:
			num3 = this._paramValue;
			num4 = num3;
			// Unlike BP_PB, the numbers are only filled when the Pb held covers the whole consume
			// count.
			if (Work.User.Pb >= this._consumeNum)
			{
				num = Work.User.Pb;
				num2 = num - this._consumeNum;
				num3 = this._paramValue;
				num4 += this._consumeNum;
			}
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL:
		case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL_HALF:
			num3 = this._paramValue;
			num4 = num3;
			// Uses the first stack in item list 1 whose id matches the heal item and whose count
			// is above 0. The recovery per item is derived from GpMax and multiplied by the
			// consume count.
			if (Work.User.Items[1].Count > 0)
			{
				foreach (ItemWork current in Work.User.Items[1])
				{
					if (current.ItemId == NBDialogHealManager.GetHealItemId(this._typeSelect) && current.ItemNum > 0u)
					{
						num = current.ItemNum;
						num2 = num - this._consumeNum;
						num3 = this._paramValue;
						num4 = num3 + NBDialogHealManager.GetItemRecoveryValue(current.ItemId, Work.User.GpMax) * this._consumeNum;
						break;
					}
				}
			}
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL:
			num3 = this._paramValue;
			num4 = num3;
			if (Work.User.Items[1].Count > 0)
			{
				foreach (ItemWork current2 in Work.User.Items[1])
				{
					if (current2.ItemId == NBDialogHealManager.GetHealItemId(this._typeSelect) && current2.ItemNum > 0u)
					{
						num = current2.ItemNum;
						num2 = num - this._consumeNum;
						num3 = this._paramValue;
						// The sum is capped at ExUserWork.GetMaxBp. For example, paramValue 10, a
						// recovery of 30 per item, consume 2 and a max of 50 give min(70, 50) =
						// 50.
						num4 = (uint)Mathf.Min((int)(num3 + NBDialogHealManager.GetItemRecoveryValue(current2.ItemId, Work.User.BpMax) * this._consumeNum), (int)ExUserWork.GetMaxBp(Work.User));
						break;
					}
				}
			}
			break;
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI:
		case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
			num3 = this._paramValue;
			num4 = num3;
			if (Work.User.Items[1].Count > 0)
			{
				foreach (ItemWork current3 in Work.User.Items[1])
				{
					if (current3.ItemId == NBDialogHealManager.GetHealItemId(this._typeSelect) && current3.ItemNum > 0u)
					{
						num = current3.ItemNum;
						num2 = num - this._consumeNum;
						num3 = this._paramValue;
						// Recovery per item is derived from BpMax and multiplied by the consume
						// count, and the sum is shown as it is.
						num4 = num3 + NBDialogHealManager.GetItemRecoveryValue(current3.ItemId, Work.User.BpMax) * this._consumeNum;
						break;
					}
				}
			}
			break;
		}
		this.TXT_USE_BEFORE.text = num.ToString();
		this.TXT_USE_AFTER.text = num2.ToString();
		this.TXT_RECOVER_BEFORE.text = num3.ToString();
		this.TXT_RECOVER_AFTER.text = num4.ToString();
	}

	/// <summary>
	/// The choice is stored before Close starts, so it is ready when the caller reads it after
	/// closing.
	/// </summary>
	public void OnClickButtonCancel()
	{
		USnd.AudioManager.Play(SoundManager.SE_CANCEL, -1f);
		this._typeButton = NBDialogHealConfirmObj.TYPE_BUTTON.CANCEL;
		base.StartCoroutine(base.Close(false));
	}

	public void OnClickButtonOK()
	{
		USnd.AudioManager.Play(SoundManager.SE_OK, -1f);
		this._typeButton = NBDialogHealConfirmObj.TYPE_BUTTON.OK;
		base.StartCoroutine(base.Close(false));
	}

	public NBDialogHealConfirmObj.TYPE_BUTTON GetTypeButton()
	{
		return this._typeButton;
	}

	public uint GetConsumeNum()
	{
		return this._consumeNum;
	}

	/// <summary>
	/// The back key counts as cancel, with the same sound and result.
	/// </summary>
	protected override void OnBackKey()
	{
		this.OnClickButtonCancel();
	}

	/// <summary>
	/// Lets the overriding Init run the DialogBase version as a coroutine.
	/// </summary>
	[DebuggerHidden]
	private IEnumerator BaseInit()
	{
		return base.Init();
	}

	/// <summary>
	/// Lets the overriding OpenPostProcess yield the DialogBase version after the icons have
	/// loaded.
	/// </summary>
	[DebuggerHidden]
	private IEnumerator BaseOpenPostProcess()
	{
		return base.OpenPostProcess();
	}
}
