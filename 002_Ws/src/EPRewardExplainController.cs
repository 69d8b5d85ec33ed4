/*
 * Controls the reward-contents screen. Start marks the TransitionLeader as loading, then builds
 * WorkData from master data through setLocalData. It then takes a base view already under _root or
 * loads one from an asset bundle, passes it the data and clears the loading flag. setLocalData
 * reads the EpReward row chosen by EPRewardExplain.Common and builds the norma list plus a
 * deduplicated, sorted reward list. An OK notification from the view requests a Back scene change,
 * and when disappearance ends every scene controller handling IEventNotifyClose is told.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine.EventSystems;
using Ws;

/// <summary>
/// 報酬内容画面制御
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class EPRewardExplainController : MonoBehaviour, ISceneInfo.BackKey, SceneControllerMessage.IBasicActionNotify
{
	//==============================
	// Property
	//==============================
	private readonly string BUNDLE_PATH	= "ws/menu/match/ep/menu_match_ep_reward";
	private readonly string ASSET_BASE = "EPRewardExplainBaseObj";

	[SerializeField]
	private GameObject _root;

	private TransitionLeader		_leader;

	private EPRewardExplainBaseObj	_base;
	private EPRewardExplain.WorkData _data = new EPRewardExplain.WorkData();

	//============================================================
	// BaseSceneController Override
	//============================================================
	bool ISceneInfo.BackKey.Enable() { return true; }

	//============================================================
	// MonoBehaviour
	//============================================================
	void Awake()
	{
		// Start depends on this cached leader, which Awake sets first.
		_leader = GetComponent<TransitionLeader>();
	}

	//----------
	private void setLocalData()
	{
		// Both lists are cleared so that rebuilding never doubles the rows.
		_data.normas.Clear();
		_data.rewards.Clear();

		// EpRewardId comes from Common.Set, which must have run before this screen starts.
		MasterEpReward epReward = MasterData.EpReward[EPRewardExplain.Common.EpRewardId];

		uint rewardProbGroupId = epReward.RewardProbGroupId;
		ReadOnlyCollection<uint> epCol = epReward.GetNormaEps();
		ReadOnlyCollection<uint> catCol = epReward.GetEpRewardBoxCats();
		ReadOnlyCollection<uint> probCol = epReward.GetRewardProbCols();

		// 通常BOX
		int num = epCol.Count;
		// The EP list and the box-category list are paired by index up to the shorter length. With
		// 5 EP values and 3 categories, only 3 pairs are read.
		int loopNum = (num < catCol.Count) ? num : catCol.Count;
		for (int i = 0; i < loopNum; i++) {
			CSDEF.REWARD.BOX box = (CSDEF.REWARD.BOX)catCol[i];
			uint ep = epCol[i];

			// A NONE box is skipped, but the index still advances, so later boxes keep their own
			// EP values.
			if (box == CSDEF.REWARD.BOX.NONE) {
				continue;
			}
			_data.normas.Add(new EPRewardExplain.NormaElm() { box = box, ep = ep });
		}

		// 当たり報酬
		foreach (uint id in EPRewardExplain.Common.RewardProbIds) {
			MasterRewardProb msProb = MasterData.RewardProb[id];
			// Only prob rows in this EpReward's prob group are listed, and any other id is passed
			// over.
			if (msProb.RewardProbGroupId != rewardProbGroupId) {
				continue;
			}

			// 当選確率チェック(0%はスキップ)
			foreach (uint col in probCol) {
				// A column value of 0 is skipped. Other values are 1-based indexes into the
				// probability array, so column 3 reads element [2].
				if (col == 0) {
					continue;
				}

				// A zero probability in this column moves on to the next column. The first
				// non-zero column adds the element and the break that follows stops the loop, so
				// each prob row adds at most one element.
				uint prob = msProb.GetRewardProbs()[(int)col - 1];
				if (prob == 0) {
					// 0%は見えない
					continue;
				}

				// リストに追加
				CSDEF.REWARD.CATE cat1 = (CSDEF.REWARD.CATE)msProb.RewardCat1Id;
				uint cat2 = msProb.RewardCat2Id;
				uint cat3 = msProb.RewardCat3Id;
				uint val = msProb.RewardNum;
				bool isHighlight = msProb.IsHighlight;
				EPRewardExplain.RewardElm elm = new EPRewardExplain.RewardElm() { cate = cat1, sub1 = cat2, sub2 = cat3, num = val, rare = isHighlight };
				// Contains uses RewardElm.Equals, so prob rows that match on all five fields
				// appear only once.
				if (!_data.rewards.Contains(elm)) {
					_data.rewards.Add(elm);
				}
				break;
			}
		}

		// 報酬をソート
		System.Func<uint, uint, int> compAsc = (priA, priB) => (priA == priB) ? (0) : (priA < priB ? -1 : 1);
		System.Func<uint, uint, int> compDsc = (priA, priB) => (priA == priB) ? (0) : (priA > priB ? -1 : 1);
		// Order is category priority from high to low, then a per-category key, then amount from
		// high to low. Ties return 0, and List.Sort is unstable, so tied rows may come out in any
		// order.
		_data.rewards.Sort((eA, eB) => {
			uint priCatA = ItemUtil.GetRewardPriority(eA.cate);
			uint priCatB = ItemUtil.GetRewardPriority(eB.cate);
			if (priCatA != priCatB) {
				return compDsc(priCatA, priCatB);
			}
			// Once the priorities tie, the branch is chosen by eA's category alone.
			switch (eA.cate) {
			case CSDEF.REWARD.CATE.CARD: {
					if (eA.sub1 != eB.sub1) {
						// Cards with different ids compare by CardGrade, higher first, then by
						// card id, higher first. A grade 5 card comes before a grade 3 card.
						MasterCard ca = MasterData.Card[eA.sub1];
						MasterCard cb = MasterData.Card[eB.sub1];
						if (ca.CardGrade != cb.CardGrade) {
							return compDsc(ca.CardGrade, cb.CardGrade);
						}
						return compDsc(eA.sub1, eB.sub1);
					}
				}
				break;
			case CSDEF.REWARD.CATE.UNIFORM:
			case CSDEF.REWARD.CATE.EMBLEM:
			case CSDEF.REWARD.CATE.STAMP:
			case CSDEF.REWARD.CATE.FORMATION:
				if (eA.sub1 != eB.sub1) {
					return compDsc(eA.sub1, eB.sub1);
				}
				break;
			// Store coins differing in sub1 are ordered with the smaller sub1 first.
			case CSDEF.REWARD.CATE.STORE_COIN:
				if (eA.sub1 != eB.sub1) {
					return compAsc(eA.sub1, eB.sub1);
				}
				break;
			case CSDEF.REWARD.CATE.ITEM:
				// Items sort first by sub1 ascending. Within the same sub1, sub2 is looked up in
				// that category's master table and the higher OrderPriority comes first. Other
				// categories, or equal priorities, fall through to the amount.
				if (eA.sub1 != eB.sub1) {
					return compAsc(eA.sub1, eB.sub1);
				}
				if (eA.sub2 != eB.sub2) {
					switch ((CSDEF.ITEM.CATE)eA.sub1) {
					case CSDEF.ITEM.CATE.PARAM_RECOVERY: {
							MasterItemRecovery a = MasterData.ItemRecovery[eA.sub2];
							MasterItemRecovery b = MasterData.ItemRecovery[eB.sub2];
							if (a.OrderPriority != b.OrderPriority) {
								return compDsc(a.OrderPriority, b.OrderPriority);
							}
						}
						break;
					case CSDEF.ITEM.CATE.SP_SKILL_MATERIAL: {
							MasterItemSkillMaterial a = MasterData.ItemSkillMaterial[eA.sub2];
							MasterItemSkillMaterial b = MasterData.ItemSkillMaterial[eB.sub2];
							if (a.OrderPriority != b.OrderPriority) {
								return compDsc(a.OrderPriority, b.OrderPriority);
							}
						}
						break;
					case CSDEF.ITEM.CATE.CARD_EXP: {
							MasterItemCardExp a = MasterData.ItemCardExp[eA.sub2];
							MasterItemCardExp b = MasterData.ItemCardExp[eB.sub2];
							if (a.OrderPriority != b.OrderPriority) {
								return compDsc(a.OrderPriority, b.OrderPriority);
							}
						}
						break;
					default:
						break;
					}
				}
				break;
			case CSDEF.REWARD.CATE.CARD_LOTTERY: {
					// Card lotteries with different ids compare by their master OrderPriority,
					// higher first.
					if (eA.sub1 != eB.sub1) {
						MasterCardLottery a = MasterData.CardLottery[eA.sub1];
						MasterCardLottery b = MasterData.CardLottery[eB.sub1];
						if (a.OrderPriority != b.OrderPriority) {
							return compDsc(a.OrderPriority, b.OrderPriority);
						}
					}
				}
				break;
			default:
				break;
			}
			// The last tiebreak is the amount, larger first, so x10 comes before x5.
			if (eA.num != eB.num) {
				return compDsc(eA.num, eB.num);
			}
			return 0;
		});
	}
	//----------
	private IEnumerator Start()
	{
		// The leader stays loading while the data is built and the view is found or loaded.
		_leader.IsLoading = true;

		// 表示内容セット
		setLocalData();

		// A base object already under _root, such as one placed in the editor, is used directly
		// and no bundle is loaded.
		EPRewardExplainBaseObj testBase = _root.transform.GetComponentInChildren<EPRewardExplainBaseObj>();
		if (testBase != null) {
			// EditorFix
			_base = testBase;
		}
		else {
			// Load
			AssetBundles.AssetBundleLoadAssetOperation asyncBase = AsBundleManager.LoadAssetAsync(BUNDLE_PATH, ASSET_BASE, typeof(GameObject));
			// Resumes only after the asset has loaded, so GetAsset below has the prefab.
			yield return asyncBase;
			GameObject prefab = asyncBase.GetAsset<GameObject>();
			GameObject goBase = Instantiate(prefab, _root.transform, false);
			_base = goBase.GetComponentInChildren<EPRewardExplainBaseObj>();

			// The bundle is unloaded only after the instance has been created from its prefab.
			AsBundleManager.UnloadAssetBundle(BUNDLE_PATH);
		}
		// Setup runs after setLocalData, so the view receives the finished lists.
		_base.Setup(_data);
		_leader.IsLoading = false;
	}

	/// <summary>
	/// 表示開始時.
	/// </summary>
	private void OnAppearSceneStart()
	{
		// The header and the footer are both turned on as the screen starts to appear.
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(true);
	}

	/// <summary>
	/// 表示完了時(アニメーション終了後).
	/// </summary>
	private void OnAppearSceneEnd()
	{
	}

	/// <summary>
	/// 非表示開始時
	/// </summary>
	private void OnDisappearSceneStart()
	{
	}

	/// <summary>
	/// 非表示完了時(アニメーション終了後).
	/// </summary>
	private void OnDisappearSceneEnd()
	{
		//----------
		//画面が閉じることを通知.
		//----------
		List<GameObject> controllers = SceneManager.GetSceneControllers(true);
		// Only controllers that can handle IEventNotifyClose receive OnCloseEPRewardExplain, and
		// the rest are skipped.
		foreach (GameObject controller in controllers) {
			if (ExecuteEvents.CanHandleEvent<EPRewardExplain.IEventNotifyClose>(controller)) {
				ExecuteEvents.Execute<EPRewardExplain.IEventNotifyClose>(controller, null, (target, data) => {
					target.OnCloseEPRewardExplain();
				});
			}
		}
	}


	/**
	 * 基本アクション画面（はい・いいえ・ボタンの画面）からの通知を受け取る。
		 * @params type : OK = 0, YES = 1, NO, = 2
		 */
	void SceneControllerMessage.IBasicActionNotify.OnBasicActionNotify(SceneControllerMessage.BASIC_ACTION.TYPE type)
	{
		// Only OK is handled, by going back one scene. YES and NO do nothing here.
		switch (type) {
		case SceneControllerMessage.BASIC_ACTION.TYPE.OK:
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene (SceneManager.Action.Back, null, null, false);
			break;
		}
	}
}
