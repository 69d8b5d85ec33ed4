/*
 * Drives the home popups. It fills the reward popup from master data, in two tabbed lists,
 * champion-count rewards and win-point rewards. It fills the EP gacha popup from the stage's
 * reward probabilities. Each fill coroutine hides its panel with CanvasGroup alpha while rows are
 * rebuilt. A flag stops a second run from overlapping the first. The tab handlers swap which list
 * and button state is visible and recheck the scroll size.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CRHomePopupObj : MonoBehaviour {
	public GameObject _objLoopTopRewardWp;
	public GameObject _objLoopItemRewardWp;
	public GameObject _objLoopTopRewardVictory;
	public GameObject _objLoopItemRewardVictory;
	public GameObject _objVictoryCntTop;
	public GameObject _objButtonWPOn;
	public GameObject _objButtonChampionOn;
	public GameObject _objWinPointComp;
	public GameObject _objChampionComp;
	public Button _btnWPOff;
	public Button _btnChampionOff;
	public GameObject _objLoopTopEpGacha;
	public GameObject _objLoopItemEpGacha;
	public Image _imgPopUpRanking;
	public Image _imgPopUpRewardWp;
	public Image _imgPopUpEpGacha;
	public Image _imgPopUpNormal;
	public ScrollRect _scrRewardWp;
	public ScrollRect _scrEpGacha;
	public Text _objTextVictoryCnt;
	public Text _objTextEpBonus;
	public Text _objTextGachaNeed;
	/// <summary>
	/// Re-entry guard for loopItemRewardWp; while it is set, a second call returns at once and the
	/// tab handlers skip their switch sound.
	/// </summary>
	bool is_do_show;
	/// <summary>
	/// Re-entry guard for loopItemEpGacha.
	/// </summary>
	bool is_do_show_ep;

	void Start () {
	}

	/// <summary>
	/// Hides the ranking, reward and gacha panels at creation; the normal panel keeps its prefab
	/// state.
	/// </summary>
	void Awake() {
		_imgPopUpRanking.gameObject.SetActive(false);
		_imgPopUpRewardWp.gameObject.SetActive(false);
		_imgPopUpEpGacha.gameObject.SetActive(false);
	}

	public IEnumerator loopItemRewardWp(uint stageId) {
		if (is_do_show) {
			yield break;
		}
		is_do_show = true;
		// Alpha 0 keeps the panel invisible while rows are destroyed and rebuilt and icons load;
		// it is set back to 1 at the end.
		_imgPopUpRewardWp.GetComponent<CanvasGroup>().alpha = 0;
		// Destroy takes effect at the end of the frame, so the old rows still exist during this
		// frame.
		foreach (Transform temp in _objLoopTopRewardVictory.transform) {
			Destroy(temp.gameObject);
		}
		var stageData = Ws.WorkData.Work.Mode.RoadToGlory.Stages[stageId];
		var msRgStage = Ws.MasterData.RgStage[stageId];

		var rewardDataVictory = Ws.MasterData.Reward.Where(n =>n.RewardGroupId == msRgStage.ChampionCntRewardGroupId);
		_objTextVictoryCnt.text =
			string.Format(Ws.TextResources.GetText("TXT_CR__00030"), stageData.ChampionCnt.ToString());
		Dictionary<string, Sprite> allItemIconSprite = new Dictionary<string, Sprite>();
		WSCCommon wscCom = new WSCCommon();
		// The icon cache spans both lists, so an item seen in the champion list is not loaded
		// again for the win-point list.
		foreach (var temp in rewardDataVictory) {
			var loopItem = Instantiate(_objLoopItemRewardVictory, _objLoopTopRewardVictory.transform, false);
			var loopVictoryRewardInfo = loopItem.GetComponent<CRHomeLeagueItemData>();
			Sprite loadTexture = null;
				// The key joins the three category ids, so ids 1, 20 and 3 give "1_20_3"; a hit
				// skips the icon coroutine.
				if(!allItemIconSprite.ContainsKey(temp.RewardCat1Id+"_"+temp.RewardCat2Id+"_"+temp.RewardCat3Id)) {
					yield return StartCoroutine(wscCom.GetRewardIcon(this.gameObject, temp.RewardCat1Id, temp.RewardCat2Id, temp.RewardCat3Id, (r) => {
						loadTexture = r;
					}));
					// Whatever the callback delivered is cached, null included, so that
					// combination is not requested again.
					allItemIconSprite[temp.RewardCat1Id+"_"+temp.RewardCat2Id+"_"+temp.RewardCat3Id] = loadTexture;
				} else {
					loadTexture = allItemIconSprite[temp.RewardCat1Id+"_"+temp.RewardCat2Id+"_"+temp.RewardCat3Id];
				}
			loopVictoryRewardInfo._imgItemIcon.SetSpriteAndEnabled(loadTexture);
			loopVictoryRewardInfo._txtItemName.text =
				wscCom.GetRewardName(temp.RewardCat1Id, temp.RewardCat2Id, temp.RewardCat3Id, 0, 0);
			loopVictoryRewardInfo._txtVictoryNum.text =
				string.Format(Ws.TextResources.GetText("TXT_CR__00001"), temp.RewardRangeStart.ToString());
			loopVictoryRewardInfo._txtItemNum.text =
				string.Format(Ws.TextResources.GetText("TXT_CR__00064"), temp.RewardNum.ToString());
			// A row is marked as obtained once the champion count reaches its threshold; with
			// count 3 and thresholds 1, 3, 5, the first two rows are marked.
			if (stageData.ChampionCnt >= temp.RewardRangeStart) {
				loopVictoryRewardInfo._imgGet.gameObject.SetActive(true);
				loopVictoryRewardInfo._imgGetBg.gameObject.SetActive(true);
			} else {
				loopVictoryRewardInfo._imgGet.gameObject.SetActive(false);
				loopVictoryRewardInfo._imgGetBg.gameObject.SetActive(false);
			}
		}

		_objChampionComp.SetActive(false);
		// With thresholds 1, 3, 5 the complete mark needs a count of 5; a count of 0 leaves it
		// hidden.
		if (stageData.ChampionCnt > 0u) {
			var maxChampio = Ws.MasterData.Reward.Where(n =>n.RewardGroupId == msRgStage.ChampionCntRewardGroupId).Max(b => b.RewardRangeStart);
			if (stageData.ChampionCnt >= maxChampio) {
				_objChampionComp.SetActive(true);
			}
		}
		 
		foreach (Transform temp in _objLoopTopRewardWp.transform) {
			Destroy(temp.gameObject);
		}

		var rewardDataWp = Ws.MasterData.Reward.Where(n =>n.RewardGroupId == msRgStage.WinPtRewardGroupId);
		foreach (var temp in rewardDataWp) {
			var loopItem = Instantiate(_objLoopItemRewardWp, _objLoopTopRewardWp.transform, false);
			var loopWpRewardInfo = loopItem.GetComponent<CRHomeWinPointItemData>();
			Sprite loadTexture = null;
				if(!allItemIconSprite.ContainsKey(temp.RewardCat1Id+"_"+temp.RewardCat2Id+"_"+temp.RewardCat3Id)) {
					yield return StartCoroutine(wscCom.GetRewardIcon(this.gameObject, temp.RewardCat1Id, temp.RewardCat2Id, temp.RewardCat3Id, (r) => {
						loadTexture = r;
					}));
					allItemIconSprite[temp.RewardCat1Id+"_"+temp.RewardCat2Id+"_"+temp.RewardCat3Id] = loadTexture;
				} else {
					loadTexture = allItemIconSprite[temp.RewardCat1Id+"_"+temp.RewardCat2Id+"_"+temp.RewardCat3Id];
				}
			loopWpRewardInfo._imgItemIcon.SetSpriteAndEnabled(loadTexture);
			loopWpRewardInfo._txtItemNameWp.text =
				wscCom.GetRewardName(temp.RewardCat1Id, temp.RewardCat2Id, temp.RewardCat3Id, 0, 0);
			loopWpRewardInfo._txtWinPoint.text =
				temp.RewardRangeStart.ToString();
			loopWpRewardInfo._txtItemNumWp.text =
				string.Format(Ws.TextResources.GetText("TXT_CR__00064"), temp.RewardNum.ToString());
			// Win-point rows compare against the stage's best win points rather than a current
			// value.
			if (stageData.BestRgWinPt >= temp.RewardRangeStart) {
				loopWpRewardInfo._imgGet.gameObject.SetActive(true);
				loopWpRewardInfo._imgGetBg.gameObject.SetActive(true);
			} else {
				loopWpRewardInfo._imgGet.gameObject.SetActive(false);
				loopWpRewardInfo._imgGetBg.gameObject.SetActive(false);
			}
		}

		// The complete mark appears when the best win points reach the highest threshold of the
		// win-point group.
		var rewardDataWpCnt = Ws.MasterData.Reward.Where(n =>n.RewardGroupId == msRgStage.WinPtRewardGroupId).Max(b => b.RewardRangeStart);
		if (stageData.BestRgWinPt >= rewardDataWpCnt) {
			_objWinPointComp.SetActive(true);
		} else {
			_objWinPointComp.SetActive(false);
		}
		
		// Opens on the win-point tab; the guard flag is still set here, so no switch sound plays.
		onClickWPRewardOn();

		_imgPopUpRewardWp.GetComponent<CanvasGroup>().alpha = 1;
		// Cleared only after the panel is visible again, so a second call during icon loading is
		// ignored.
		is_do_show = false;
		yield break;
	}

	public void onClickRewardWpOk() {
		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		_imgPopUpRewardWp.gameObject.SetActive(false);
	}

	public IEnumerator loopItemEpGacha(uint stageId) {
		if (is_do_show_ep) {
			yield break;
		}
		is_do_show_ep = true;
		_imgPopUpEpGacha.GetComponent<CanvasGroup>().alpha = 0;
		foreach (Transform temp in _objLoopTopEpGacha.transform) {
			Destroy(temp.gameObject);
		}
		
		var currentStageData = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStage;
		if (CRDataManager.EventFlag) {
			currentStageData = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStageEvent;
		}

		// The manager's values are the defaults. Without a current stage, the end-match gacha
		// result replaces them when present. With a stage, the stage's count and the master
		// per-gacha cost are used.
		uint epBonusCnt = CRDataManager.EpBonusCnt;
		uint needEpBonus = CRDataManager.NeedEpBonus;
		if (!currentStageData.Exists()) {
			if (Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.RtgGacha.Exists()) {
				epBonusCnt = Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.RtgGacha.EpBonusCnt;
				needEpBonus = Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.RtgGacha.EpBonusPerGacha;
			}
		} else {
			epBonusCnt = currentStageData.EpBonusCnt;
			needEpBonus = Ws.MasterData.RgStage[stageId].EpBonusPerGacha;
		}

		var msRgStage = Ws.MasterData.RgStage[stageId];
		var rewardDataEpGacha = Ws.MasterData.RewardProb.Where(n =>n.RewardProbGroupId == msRgStage.RgGachaRewardProbGroupId);

		_objTextEpBonus.text = epBonusCnt.ToString();
		_objTextGachaNeed.text =
			string.Format(Ws.TextResources.GetText("TXT_CR__00064"), needEpBonus.ToString());
		WSCCommon wscCom = new WSCCommon();
		foreach (var temp in rewardDataEpGacha) {
			// Entries whose first probability is zero or less get no row.
			if (temp.RewardProb1 > 0) {
				var loopItem = Instantiate(_objLoopItemEpGacha, _objLoopTopEpGacha.transform, false);
				var loopEpRewardInfo = loopItem.GetComponent<CRHomeEpGachaItemData>();
				// The icon arrives through a callback. Because loopEpRewardInfo is declared inside
				// the loop, each callback sets its own row.
				Ws.TextureLoader.IconAgent.ExecSprite((tex) => {
					loopEpRewardInfo._imgItemIcon.SetSpriteAndEnabled(tex);
				}, (CSDEF.REWARD.CATE) temp.RewardCat1Id, temp.RewardCat2Id, temp.RewardCat3Id);
				loopEpRewardInfo._txtItemNameEpGacha.text = wscCom.GetRewardName((CSDEF.REWARD.CATE) temp.RewardCat1Id, temp.RewardCat2Id, temp.RewardCat3Id, 0, 0);
				loopEpRewardInfo._txtItemNumEpGacha.text =
					string.Format(Ws.TextResources.GetText("TXT_CR__00064"), temp.RewardNum.ToString());
			}
		}

		// The scroll size is checked before the panel is shown.
		yield return StartCoroutine(wscCom.checkScrollSize(_scrEpGacha));

		_imgPopUpEpGacha.GetComponent<CanvasGroup>().alpha = 1;
		is_do_show_ep = false;
		yield break;
	}

	public void onClickEpGachaOk() {
		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		_imgPopUpEpGacha.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the win-point list and disables both the win-point off button and its ButtonAction so
	/// the active tab cannot be pressed again. The champion tab is re-enabled. The scroll check is
	/// started without waiting.
	/// </summary>
	public void onClickWPRewardOn() {
		if (!is_do_show) {
			USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
		}

		_objLoopTopRewardWp.SetActive(true);
		_objLoopTopRewardVictory.SetActive(false);
		_objVictoryCntTop.SetActive(false);
		_objButtonWPOn.SetActive(true);
		_objButtonChampionOn.SetActive(false);
		_btnWPOff.enabled = false;
		_btnWPOff.GetComponent<ButtonAction>().enabled = false;
		_btnChampionOff.enabled = true;
		_btnChampionOff.GetComponent<ButtonAction>().enabled = true;

		WSCCommon wscCom = new WSCCommon();
		StartCoroutine(wscCom.checkScrollSize(_scrRewardWp));
	}

	/// <summary>
	/// Mirror of onClickWPRewardOn for the champion list, which also shows the champion-count
	/// header.
	/// </summary>
	public void onClickChampionRewardOn() {
		if (!is_do_show) {
			USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
		}

		_objLoopTopRewardWp.SetActive(false);
		_objLoopTopRewardVictory.SetActive(true);
		_objVictoryCntTop.SetActive(true);
		_objButtonWPOn.SetActive(false);
		_objButtonChampionOn.SetActive(true);
		_btnWPOff.enabled = true;
		_btnWPOff.GetComponent<ButtonAction>().enabled = true;
		_btnChampionOff.enabled = false;
		_btnChampionOff.GetComponent<ButtonAction>().enabled = false;

		WSCCommon wscCom = new WSCCommon();
		StartCoroutine(wscCom.checkScrollSize(_scrRewardWp));
	}
}
