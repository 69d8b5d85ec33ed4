/*
 * Lays out up to three gacha buttons (ticket, single and multi) for one gacha group and keeps one
 * ButtonInfo per button kind. Setup reads the player's ticket count and hides all buttons. It then
 * fills and shows the single button when the single gacha draws one card. It shows the ticket
 * button when that same gacha also takes tickets, the player holds some and the gacha is not
 * paid-only. It shows the multi button when the multi gacha draws more than one card. The
 * resulting Types flags select fixed positions and widths, and the gem costs shown include any
 * matching first-time discount.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ws;

/// <summary>ガチャボタン群</summary>
public class GachaMenuPlateButtons : MonoBehaviour
{
	/// <summary>ガチャの種類</summary>
	[System.Flags]
	public enum FlagType
	{
		/// <summary>チケット</summary>
		Ticket = 1 << 0,
		/// <summary>一発</summary>
		Single = 1 << 1,
		/// <summary>連発</summary>
		Multi = 1 << 2,
	}
	
	/// <summary>ガチャボタン要素</summary>
	[System.Serializable]
	private class ButtonElm
	{
		/// <summary>
		/// getElm matches this against the requested type; each type needs at least one element,
		/// because First throws when none matches.
		/// </summary>
		public GachaMenuPlateItemObj.Type type;
		public RectTransform baseRect;
		public Button btnObj;
		public Text	numText;
		public Text costText;
		public GameObject paidIcon;

		public void SetPosAndWidth(int posX, int width)
		{
			baseRect.anchoredPosition = new Vector2(posX, 0f);
			baseRect.sizeDelta = new Vector2(width, 0f);
		}
	}

	/// <summary>ガチャボタン情報</summary>
	public class ButtonInfo
	{
		/// <summary>ガチャタイプ</summary>
		public GachaMenuPlateItemObj.Type type { get; set; }
		/// <summary>ガチャID</summary>
		public uint id { get; set; }
		/// <summary>消費ジェム/チケット</summary>
		public uint cost { get; set; }
		/// <summary>Paid限定パーティーか</summary>
		public bool isPaid { get; set; }
		/// <summary>引ける回数</summary>
		public int count
		{
			get
			{
				// Returns 0 when there is no id or no master row. Example: MaxPlayCount 5 with
				// PlayCnt 2 gives -3, the remaining plays as a negative number. Once PlayCnt
				// reaches the limit, or when there is no limit, a CountPerLap above 1 gives
				// PlayCnt + 1 passed through Util.Clamp with CountPerLap; otherwise the result is
				// 0.
				if (id == 0 || !MasterData.Gacha.Exists(id))
				{
					return 0;
				}
				int num = 0;
				MasterGacha mstGacha = MasterData.Gacha[id];
				WorkData.Mode.Gachas.GachaWork workGacha = WorkData.Work.Mode.Gacha.Gachas[id];
				if (mstGacha.MaxPlayCount != 0 && mstGacha.MaxPlayCount > workGacha.PlayCnt)
				{
					num = -(int)(mstGacha.MaxPlayCount - workGacha.PlayCnt);
				}
				else if (mstGacha.CountPerLap> 1)
				{
					num = (int)Util.Clamp(workGacha.PlayCnt + 1, mstGacha.CountPerLap);
				}
				return num;
			}
		}
		/// <summary>回数</summary>
		public uint times { get; set; }

		/// <summary>回数表示用テキストの取得</summary>
		public string GetTimesText()
		{
			string timesText;
			if (times == 0)
			{
				timesText = string.Empty;
			}
			else if (times > 10)
			{
				timesText = string.Format("{0}+1", times - 1);
			}
			else
			{
				timesText = times.ToString();
			}
			return timesText;
		}

		/// <summary>消費表示用テキストの取得</summary>
		public string GetCostText()
		{
			string costText;
			if (cost == 0)
			{
				costText = string.Empty;
			}
			else if (type == GachaMenuPlateItemObj.Type.Ticket)
			{
				costText = string.Format("x{0}", cost);
			}
			else
			{
				costText = cost.ToString();
			}
			return costText;
		}

		/// <summary>クリア</summary>
		public void Clear()
		{
			id = 0;
			cost = 0;
			times = 0;
			isPaid = false;
		}
	}

	[SerializeField]
	private ButtonElm[] _elms = new ButtonElm[3];
	[SerializeField]
	private Text _ticketNumText = null;

	/// <summary>
	/// initInfos assigns the types 0, 1 and 2 in index order, so GetInfo can find only those three
	/// types.
	/// </summary>
	private ButtonInfo[] _infos = new ButtonInfo[3];
	private bool _initialized;
	private RectTransform _rootRect;

	/// <summary>このUIで使用しているガチャグループID</summary>
	public uint GroupId { get; private set; }
	/// <summary>タイプ別ボタン情報</summary>
	public ButtonInfo GetInfo(GachaMenuPlateItemObj.Type type) { initInfos(); return _infos.First((ButtonInfo e) => e.type == type); }
	/// <summary>所持チケット数</summary>
	public uint HaveTicketNum { get; private set; }
	/// <summary>有料限定を含むか</summary>
	public bool IsPaid { get; private set; }
	/// <summary>あるべき高さを取得</summary>
	public float Height { get { return _rootRect.sizeDelta.y; } }
	/// <summary>内包している種タイプ</summary>
	public FlagType Types { get; private set; }

	/// <summary>要素の取得</summary>
	private ButtonElm getElm(GachaMenuPlateItemObj.Type type)
	{
		return _elms.First((ButtonElm e) => e.type == type);
	}

	// Awake
	private void Awake()
	{
		_rootRect = GetComponent<RectTransform>();
		// GetInfo also calls initInfos, so the infos exist even if Setup runs before Awake.
		initInfos();
	}

	/// <summary>内容初期化</summary>
	private void initInfos()
	{
		if (!_initialized)
		{
			_initialized = true;
			for (int i = 0; i < _infos.Length; i++)
			{
				_infos[i] = new ButtonInfo(){ type = (GachaMenuPlateItemObj.Type)i };
			}
		}
	}

	/// <summary>内容情報クリア</summary>
	private void clearInfos()
	{
		foreach (var info in _infos)
		{
			info.Clear();
		}
	}

	/// <summary>ガチャの消費ジェム数取得</summary>
	private uint getGachaCostNum(MasterGacha mstGacha)
	{
		uint cost = mstGacha.ConsumeNum;
		WorkData.Mode.Gachas.GachaWork workGacha = WorkData.Work.Mode.Gacha.Gachas[mstGacha.Id];
		uint discount = 0u;
		// Uses the first discount row for this gacha whose counter value equals FirstDiscountCnt +
		// 1.
		foreach (MasterGachaDiscount it in MasterData.GachaDiscount)
		{
			if (mstGacha.Id == (long)it.GachaId
				&& (workGacha.FirstDiscountCnt + 1) == it.DiscountCounterValue)
			{
				discount = it.DiscountNum;
				break;
			}
		}
		// Floors the result at zero instead of letting the unsigned value wrap: cost 300 with
		// discount 150 gives 150, and with discount 500 gives 0.
		return cost >= discount ? cost - discount : 0u;
	}

	/// <summary>セットアップ</summary>
	public void Setup(uint groupId, uint singleGid, uint multiGid)
	{
		GroupId = groupId;
		HaveTicketNum = WorkData.Work.User.GachaTicket;
		_ticketNumText.text = string.Format("x{0}", HaveTicketNum);
		IsPaid = false;
		Types = 0;

		ButtonElm elmSingle = getElm(GachaMenuPlateItemObj.Type.Single);
		ButtonElm elmTicket = getElm(GachaMenuPlateItemObj.Type.Ticket);
		ButtonElm elmMulti = getElm(GachaMenuPlateItemObj.Type.Multi);
		// All three buttons start hidden, so only those that qualify below are shown for this
		// group.
		elmSingle.baseRect.gameObject.SetActive(false);
		elmTicket.baseRect.gameObject.SetActive(false);
		elmMulti.baseRect.gameObject.SetActive(false);

		// 単発専用/両方兼用(一発分)
		MasterGacha mstGachaSingle = (singleGid != 0 && MasterData.Gacha.Exists(singleGid) ? MasterData.Gacha[singleGid] : null);
		// The single slot only accepts a gacha with CardNum 1; any other card count leaves it
		// hidden.
		if ((mstGachaSingle != null) && (mstGachaSingle.CardNum == 1))
		{
			Types |= FlagType.Single;
			ButtonInfo info = GetInfo(GachaMenuPlateItemObj.Type.Single);
			info.id = singleGid;
			info.cost = getGachaCostNum(mstGachaSingle);
			info.isPaid = mstGachaSingle.IsOnlyPaidPb;
			info.times = mstGachaSingle.CardNum;//1
			// IsPaid ends up true when either of the two gachas is paid-only.
			IsPaid |= info.isPaid;
			// ボタン1
			elmSingle.baseRect.gameObject.SetActive(true);
			elmSingle.costText.text = info.GetCostText();
			elmSingle.numText.text = info.GetTimesText();	// 一発
			elmSingle.paidIcon.SetActive(info.isPaid);
			// ボタン0
			uint ticketCost = mstGachaSingle.GachaTicketConsumeNum;
			// The ticket button needs a ticket price, at least one held ticket and a single gacha
			// that is not paid-only; it reuses the single gacha's id and draw count.
			if (ticketCost != 0 && HaveTicketNum != 0 && !info.isPaid)
			{
				Types |= FlagType.Ticket;
				ButtonInfo tinfo = GetInfo(GachaMenuPlateItemObj.Type.Ticket);
				tinfo.id = singleGid;
				tinfo.cost = ticketCost;
				tinfo.isPaid = false;
				tinfo.times = info.times;
				// ボタン0
				elmTicket.baseRect.gameObject.SetActive(true);
				elmTicket.costText.text = tinfo.GetCostText();
				elmTicket.numText.text = tinfo.GetTimesText();// 一発
				// The button is shown but disabled when the player holds fewer tickets than it
				// costs, for example 1 held against a cost of 2.
				elmTicket.btnObj.interactable = (HaveTicketNum >= ticketCost);
			}
		}
		
		// 連発専用/両方兼用(十連分)
		MasterGacha mstGachaMulti = (multiGid != 0 && MasterData.Gacha.Exists(multiGid) ? MasterData.Gacha[multiGid] : null);
		if ((mstGachaMulti != null) && (mstGachaMulti.CardNum > 1))
		{
			Types |= FlagType.Multi;
			ButtonInfo info = GetInfo(GachaMenuPlateItemObj.Type.Multi);
			info.id = multiGid;
			info.cost = getGachaCostNum(mstGachaMulti);
			info.isPaid = mstGachaMulti.IsOnlyPaidPb;
			info.times = mstGachaMulti.CardNum;
			IsPaid |= info.isPaid;
			// ボタン2
			elmMulti.baseRect.gameObject.SetActive(true);
			elmMulti.costText.text = info.GetCostText();
			elmMulti.numText.text = info.GetTimesText();
			elmMulti.paidIcon.SetActive(info.isPaid);
		}
		
		// ボタンのレイを設定
		switch (Types)
		{
		// Ticket is only ever set together with Single, so these cases cover every non-empty flag
		// set; with no flags, no layout is changed.
		case FlagType.Single:
			elmSingle.SetPosAndWidth(0, 300);	// 単独
			break;
		case FlagType.Multi:
			elmMulti.SetPosAndWidth(0, 300);	// 単独
			break;
		case FlagType.Ticket | FlagType.Single:
			elmTicket.SetPosAndWidth(-140, 250);// 左
			elmSingle.SetPosAndWidth(140, 250);	// 右
			break;
		case FlagType.Single | FlagType.Multi:
			elmSingle.SetPosAndWidth(-160, 270);// 左
			elmMulti.SetPosAndWidth(160, 270);	// 右
			break;
		case FlagType.Ticket | FlagType.Single | FlagType.Multi:
			elmTicket.SetPosAndWidth(-215, 190);// 左
			elmSingle.SetPosAndWidth(-15, 190);	// 中央
			elmMulti.SetPosAndWidth(200, 220);	// 右
			break;
		}
	}
	
	/// <summary>全ボタンの背景画像を設定</summary>
	public void SetAllButtonSprite(Sprite spr)
	{
		foreach (ButtonElm it in _elms)
		{
			// Applies to hidden buttons as well; an element whose button has no Image is skipped.
			Image im = it.btnObj.GetComponent<Image>();
			if (im != null)
			{
				ExtImage.SetSpriteAndEnabled(im, spr);
			}
		}
	}
}
