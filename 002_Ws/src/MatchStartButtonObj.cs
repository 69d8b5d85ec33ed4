/*
 * Drives a kick-off button that shows a match cost in GP or BP. Init stores the cost type and
 * value, writes the value into both cost texts and shows or hides the full-power icon. UpdateObj,
 * given the player's current amount, shows the matching currency image and either the enabled or
 * the disabled cost text. The button sprite follows MatchDataManager's match type; it is set on
 * Awake and again on each update.
 */
using Ws;
using UnityEngine;
using UnityEngine.UI;
using static Constants;
using static CSDEF;
using static Ws.TextInfo;
using System.Collections.Generic;

public class MatchStartButtonObj : MonoBehaviour
{
	public GameObject TXT_KICK_OFF;

	public GameObject textCostValueEnable;

	public GameObject textCostValueDisable;

	public GameObject imageGP;

	public GameObject imageBP;

	public GameObject iconFullPower;

	public ButtonSpriteChanger buttonSpriteChanger;

	private Menu.Match.CostType _costType;

	private uint _costValue;

	private List _TextInfoList;

	/// <summary>
	/// Built on first use, so TXT_KICK_OFF is already assigned by then; the setter ignores any
	/// value.
	/// </summary>
	private List _textInfoList
	{
		get
		{
			if (this._TextInfoList == null)
			{
				this._TextInfoList = new List
				{
					dic = new Dictionary<string, Replace>
					{ 
						{
							"TXT_NB__00003",
							new Replace
							{
								id = "TXT_NB__00003",
								obj = this.TXT_KICK_OFF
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

	private void Awake()
	{
		// Only the enabled cost text takes the BP text colour; the disabled one keeps its own.
		this.textCostValueEnable.GetComponent<Text>().color = MatchDataManager.GetBpTextColor();
		this.SetButtonImage();
	}

	public void Init(Menu.Match.CostType costType, uint costValue, bool isFullPower)
	{
		this._costType = costType;
		this._costValue = costValue;
		this._textInfoList.Set();
		this.textCostValueEnable.GetComponent<Text>().text = costValue.ToString();
		this.textCostValueDisable.GetComponent<Text>().text = costValue.ToString();
		if (this.iconFullPower != null)
		{
			if (isFullPower)
			{
				this.iconFullPower.SetActive(true);
			}
			else
			{
				this.iconFullPower.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Any cost type other than GP or BP leaves both currency images hidden. The cost shows as
	/// enabled when it does not exceed paramValue: cost 10 is enabled at 10 and disabled at 9.
	/// </summary>
	public void UpdateObj(uint paramValue)
	{
		this.imageGP.SetActive(false);
		this.imageBP.SetActive(false);
		switch (this._costType)
		{
		case Menu.Match.CostType.GP:
			this.imageGP.SetActive(true);
			break;
		case Menu.Match.CostType.BP:
			this.imageBP.SetActive(true);
			break;
		}
		this.textCostValueEnable.SetActive(false);
		this.textCostValueDisable.SetActive(false);
		if (this._costValue <= paramValue)
		{
			this.textCostValueEnable.SetActive(true);
		}
		else
		{
			this.textCostValueDisable.SetActive(true);
		}
		this.SetButtonImage();
	}

	/// <summary>
	/// Tournament matches get the TOURNAMENT sprite and every other match type the default one;
	/// nothing happens without a sprite changer.
	/// </summary>
	private void SetButtonImage()
	{
		if (this.buttonSpriteChanger != null)
		{
			CSDEF.MATCH.TYPE matchType = MatchDataManager.matchType;
			if (matchType != CSDEF.MATCH.TYPE.TOURNAMENT)
			{
				this.buttonSpriteChanger.SetSprite(ButtonSpriteChanger.TYPE.DEFAULT);
			}
			else
			{
				this.buttonSpriteChanger.SetSprite(ButtonSpriteChanger.TYPE.TOURNAMENT);
			}
		}
	}
}
