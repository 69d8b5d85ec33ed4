/*
 * One reward row of the list. Setup copies the RewardElm into read-only properties, which the base
 * view's long-press log reads. It also enables touch only for cards, sets the name and amount
 * texts and the rare panel sprite, and requests the icon asynchronously.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Ws;
using static TouchEx;

/// <summary>
/// 報酬項目
/// </summary>
public class EPRewardExplainRewardItem : MonoBehaviour
{
	//==============================
	// Property
	//==============================
	[SerializeField]
	private Image		_panel;
	[SerializeField]
	private Image		_icon;
	[SerializeField]
	private Text		_name;
	[SerializeField]
	private Text		_num;

	[SerializeField]
	private TouchEx		_touch;

	[SerializeField]
	private List<Sprite>	_panelList = new List<Sprite>();

	public CSDEF.REWARD.CATE RewardCat1 { get; private set; }
	public uint RewardCat2 { get; private set; }
	public uint RewardCat3 { get; private set; }
	public uint RewardValue { get; private set; }
	public bool IsRare { get; private set; }

	//----------
	public void Setup(EPRewardExplain.RewardElm elm)
	{
		RewardCat1 = elm.cate;
		RewardCat2 = elm.sub1;
		RewardCat3 = elm.sub2;
		RewardValue = elm.num;
		IsRare = elm.rare;

		// 長押し
		_touch.enabled = (RewardCat1 == CSDEF.REWARD.CATE.CARD && RewardCat2 != 0);
		_touch.Longtouch.Enable = true;

		// テキスト
		_name.text = elm.name;
		// MONEY shows no amount, and any other category shows "x" plus the number, so 3 gives
		// "x3".
		_num.text = (RewardCat1 == CSDEF.REWARD.CATE.MONEY) ? string.Empty : string.Format("x{0}", RewardValue);

		// レアバック
		int panelIndex = IsRare ? 1 : 0;
		// Index 0 is the normal panel and 1 the rare one. When the list is too short, the prefab's
		// sprite is kept.
		if (panelIndex < _panelList.Count) {
			_panel.sprite = _panelList[panelIndex];
		}

		// アイコン
		TextureLoader.IconAgent.ExecSprite((spr) => {
			ExtImage.SetSpriteAndEnabled(_icon, spr);
		}, RewardCat1, RewardCat2, RewardCat3);
	}
}
