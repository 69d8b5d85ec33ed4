/*
 * Drives a debug gacha screen that either runs a server-side debug draw or builds a fully local
 * draw from the UI settings, then hands off to the 3D gacha scene. Both paths fill the shared
 * LocalPlayData from GachaCommon.GetLocalPlayData and set sceneResultAfter so the play scene
 * returns here. They request GachaPlay3d only after every field is written. Start fills the
 * dropdowns and picks a first player card, and the leg buttons pick it again. Text fields are read
 * through intParse, so blank or non-numeric entries fall back to a default instead of throwing;
 * the unused-object list is the exception, since it uses int.Parse.
 */
using Ws;
using Ws.Net;
using Ws.Net.DebugWscs2.Gacha;
using Ws.WorkData;
using Ws.WorkData.Common;
using Ws.WorkData.Mode.Gachas;
using static Ws.WorkData.Work;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EvleraGachaController : MonoBehaviour
{
    [SerializeField] private Dropdown _gachaDropdown;
    [SerializeField] private ToggleGroup _gachaType;
    [SerializeField] private Text _cardNumText;
    [SerializeField] private Text _cardNameText;
    [SerializeField] private InputField _cardNameInputField;
    [SerializeField] private Toggle _kiraToggle;
    [SerializeField] private Toggle _gradeToggle;
    [SerializeField] private Dropdown _kanbanDropdown;
    [SerializeField] private Dropdown _rewardCat1Dropdown;
    [SerializeField] private Dropdown _rewardCat2Dropdown;
    [SerializeField] private Dropdown _rewardCat3Dropdown;
    [SerializeField] private InputField _rewardNumInputField;
    [SerializeField] private ToggleGroup _rarities;
    [SerializeField] private Toggle _cardTermToggle;
    [SerializeField] private Toggle _cardGloryToggle;
    [SerializeField] private Toggle _itemDispToggle;
    [SerializeField] private Toggle _cardKiraToggle;
    [SerializeField] private InputField _unuseObjectIdsInputField;
    [SerializeField] private InputField _ballIdsInputField;
    [SerializeField] private Toggle _rarelityUpToggle;
    [SerializeField] private Dropdown _voiceDropDown;

	private void Start ()
	{
        // ガチャ選択肢生成
        _gachaDropdown.ClearOptions();
        // Lists only master gachas whose Id matches the GachaId of an entry in the work gacha
        // list. DoGacha maps the shown name back to an Id, so two gachas with the same name
        // resolve to the first.
        _gachaDropdown.AddOptions(Ws.MasterData.Gacha
				.Where((MasterGacha m) => WorkData.Work.Mode.Gacha.Gachas.Any((GachaWork g) =>
						(long)(ulong)g.GachaId == m.Id)).Select((MasterGacha m) => m.GachaName)
				.ToList());

        // 報酬Cat1選択肢生成
		_rewardCat1Dropdown.ClearOptions();
		// DoCustomGacha casts the selected index straight to CSDEF.REWARD.CATE and adds a reward
		// only when the index is above 0.
		_rewardCat1Dropdown.AddOptions (Enum.GetNames (typeof(CSDEF.REWARD.CATE)).ToList());

        // ボイス
		_voiceDropDown.ClearOptions ();
		// Each option reads Announcer_Variant, and the whole caption is later copied into
		// VoiceVariant as it stands.
		_voiceDropDown.AddOptions (Ws.MasterData.SoundVoiceAnnouncer.Select((m) => m.Announcer + "_" + m.Variant).ToList ());

        // カード名設定
        UpdateRandomCardId(CSDEF.CARD.FOOT.RIGHT);
	}

	public void OnClickLeftLeg ()
	{
        UpdateRandomCardId(CSDEF.CARD.FOOT.LEFT);
	}

    public void OnClickRightLeg()
    {
		UpdateRandomCardId(CSDEF.CARD.FOOT.RIGHT);
    }

    // １回演出のとき
    public void OnClickDoGacha()
    {
        StartCoroutine(DoGacha());
    }

    private IEnumerator DoGacha()
    {
        // First throws if no master gacha has the caption's name, for example when the dropdown is
        // empty.
        int gachaId = Ws.MasterData.Gacha.First(m => m.GachaName == _gachaDropdown.captionText.text).Id;

        // Waits for the request to finish before the display result is read on the following
        // lines.
        yield return WebApiManager.Request<DoDebugGacha>(new DoDebugGacha
            {
                GachaId = (UInt32)gachaId,
                IsWrite = false
            }, useProgress: true, useError: true);
        
        SoundManager.StopBgm();
        GachaCommon.LocalPlayData local = GachaCommon.GetLocalPlayData();
        // Setup fills the play data from the gacha display result and must finish before
        // shootBallId is adjusted.
        yield return local.Setup(WorkData.Work.Result.Mode.Gacha.DoGacha.GachaDisp);
        local.sceneResultAfter = "EvleraGacha";
        // Example: with the toggle on, a shootBallId of 1005 becomes 1004, while 1003 and below
        // are left alone.
        if (_rarelityUpToggle.isOn && local.shootBallId > 1003 )// ボールレア度あげる（ボール単体の時のみ）
        {
            local.shootBallId--;
        }
        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "GachaPlay3d");
    }

    // 10個演出以上
    public void OnClickDoCustomGacha()
    {
        StartCoroutine(DoCustomGacha());
    }

	private IEnumerator DoCustomGacha ()
	{
        DateTime now = DateTime.Now;

        List<int> targetRarities = new List<int>();
		// Toggle names must be integers, or int.Parse throws. If no toggle is active the list is
		// empty, and rarity filtering is skipped.
		targetRarities = _rarities.ActiveToggles().Select((Toggle t) => int.Parse(t.name)).ToList ();

		// The config must be loaded before GetConfig is read for WideSekibanCardNum at the end.
		yield return GachaCommon.LoadConfig ();
        GachaCommon.LocalPlayData local = GachaCommon.GetLocalPlayData();

        // クリア
        local.Clear ();

        // ボイス
		local.VoiceVariant = _voiceDropDown.captionText.text;

        // カード情報作成
		local.billboardName = _kanbanDropdown.captionText.text;
        // Falls back to card id 1 when the field is not a number; isMirror below indexes the
        // master card table with this id.
        local.playerModelCardId = (uint)intParse(_cardNameInputField.text, 1);

        local.rewardType = GachaCommon.RewardType.CardOnly;

        // Example: "normal" with a count of 10 gives gachaId 2 and with a count of 1 gives 1; any
        // other type gives 0.
        local.gachaId = (UInt32)(_gachaType.ActiveToggles().First().name == "normal" ? (intParse(_cardNumText.text, 1)>1?2:1) : 0);
        local.shootIsKira = _kiraToggle.isOn;
        local.IsHighGradeEffect = _gradeToggle.isOn;

        List<MasterCard> cards = Ws.MasterData.Card.ToList();

        // 伝説カードだけ
        if(_cardGloryToggle.isOn)
            cards = cards.Where(c => c.IsGlory).ToList();
        // 有効なカードだけ
        if(_cardTermToggle.isOn)
            cards = cards.Where(c => DateTime.Compare(c.EmissionStartDt,now) <= 0 && DateTime.Compare(now,c.EmissionEndDt) <= 0).ToList();
        
        // 対象レア度のカードだけ
        if (targetRarities.Count > 0)
            cards = cards.Where(c => targetRarities.Contains((int)c.CardRarityId)).ToList();

        // Loops until enough cards pass the rarity filter; stops at once if no card is left to
        // draw.
        while (cards.Count > 0 && local.rewardItemList.Count < intParse(_cardNumText.text,1))
        {
            // Every card is kira when the toggle is on; otherwise each card has a 10 percent
            // chance. Each card is new with an 80 percent chance.
            bool itemIsKira = _cardKiraToggle.isOn ? true : UnityEngine.Random.Range(0, 100) < 10;
            bool itemIsNew = UnityEngine.Random.Range(0, 100) < 80;

            // Ordering by fresh GUIDs picks a random card on each pass. Cards are not removed, so
            // the same card can appear more than once.
            MasterCard r = cards.OrderBy(m => Guid.NewGuid()).First();

            if(targetRarities.Count > 0 && !targetRarities.Contains((int)r.CardRarityId))
                continue;

            local.rewardItemList.Add(new GachaCommon.RewardItemElm()
                {
                    cardId = (uint)r.Id,
                    isKira = itemIsKira,
                    isNew = itemIsNew,
                    userCardId = 0
                });
        }

        // 報酬情報
        if (_rewardCat1Dropdown.value > 0)
        {
            // The extra reward is appended after the cards, so it counts toward the wide-sekiban
            // threshold; an empty or non-numeric count falls back to 1.
            local.rewardItemList.Add(new GachaCommon.RewardItemElm()
            {
                rewardCat1 = (CSDEF.REWARD.CATE)_rewardCat1Dropdown.value,
                rewardCat2 = (uint)_rewardCat2Dropdown.value,
                rewardCat3 = (uint)_rewardCat3Dropdown.value,
                rewardNum = (uint)intParse(_rewardNumInputField.text, 1),
                cardId = 0,
                isKira = false,
                isNew = false,
                userCardId = 0
            });
        }

        if (!string.IsNullOrEmpty(_unuseObjectIdsInputField.text)) {
            // Expects space-separated integers. int.Parse throws on any token that is not a
            // number, including the empty token that two adjacent spaces produce.
            local.debugUnuseObjectId = _unuseObjectIdsInputField.text.Split (' ').Select (t => int.Parse(t.Trim())).ToList ();
        }


		// An empty field still splits into one empty token, so at least one ball is added, with id
		// 1 from intParse's fallback; flowBallList[0] below relies on that.
		string[] ballIds = _ballIdsInputField.text.Split (' ');
		foreach (string s in ballIds) {
			// Each ball gets an equal share of one million, floored; three ids give 333333 each.
			float p = 1.0f / ballIds.Count () * 1000000f;
			local.flowBallList.Add (new GachaCommon.FlowBallElm () { ballId = (uint)intParse(s, 1), prob = (uint)Math.Floor (p)});
		}

		local.shootBallId = local.flowBallList[0].ballId;
		// Uses the first active type toggle; First throws if no toggle is active.
		switch (_gachaType.ActiveToggles ().First ().name)
		{
        case "normal":
			// Uses the same count check as gachaId, so more than one card selects "bure".
			if (intParse(_cardNumText.text,1) > 1) {
				local.gachaSceneTakesName = "bure";
			} else {
				local.gachaSceneTakesName = "banana";
			}

            break;
	    case "rtg":
            local.gachaSceneTakesName = "rising";
	        break;
	    default:
            local.gachaSceneTakesName = "normal";
	        break;
		}

		// ユニフォーム
		Dictionary<string, object> uniformDic = new Dictionary<string, object>{ { "UniformId", 1L }, { "SocksUniformId", 1L },
				{ "MainColorId", 1L }, { "SubColorId", 1L }};
		// Every uniform id and colour id is fixed at 1.
		local.uniformWork = new UniformWork (uniformDic);

        local.isItemDisp = _itemDispToggle.isOn;
        // Mirrors the model when the chosen card's stronger leg is the left one.
        local.isMirror = (Ws.MasterData.Card[(int)local.playerModelCardId].StrongerLegId == CSDEF.CARD.FOOT.LEFT);

        local.sceneResultAfter = "EvleraGacha";
        local.useWideSekiban = local.rewardItemList.Count >= GachaCommon.GetConfig().WideSekibanCardNum;

        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "GachaPlay3d");
    }

    public void OnValueChangeCardNum(float value)
    {
        // Rounds the slider value up, so 2.3 shows "3". The gacha methods read this text, not the
        // slider.
        _cardNumText.text = Math.Ceiling(value).ToString();
    }

    public void UpdateRandomCardId(CSDEF.CARD.FOOT leg)
    {
        // Picks a random card whose stronger leg matches; First throws if no card has that leg.
        _cardNameInputField.text = Ws.MasterData.Card.Where(m => m.StrongerLegId == leg)
            .OrderBy(m => Guid.NewGuid())
            .First().Id.ToString();
        // Reads the id back from the field just written, so the name shown matches the id in the
        // field.
        _cardNameText.text = Ws.MasterData.Card[intParse(_cardNameInputField.text, 1)].CardFullName;
    }

    private int intParse(string value, int defaultValue)
    {
        // TryParse fails on null, empty, non-numeric or out-of-range text, and the default is then
        // returned; intParse("abc", 1) gives 1.
        int result = 0;
        if(!Int32.TryParse(value,out result))
        {
            result = defaultValue;
        }
        return result;
    }
}
