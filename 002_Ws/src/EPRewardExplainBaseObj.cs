/*
 * Builds the reward-contents view from a WorkData. Setup adds one box prefab per norma under the
 * grid and one reward prefab per reward under the scroll content, and hands each instance its
 * element. Nothing is removed first, so a second Setup call appends more rows. Start hides the
 * template root. The OK button forwards an OK action to the root object's IBasicActionNotify
 * handler, and a long press on a reward row only logs that row's fields.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ws;
using static TouchEx;

/// <summary>
/// 報酬内容表示BaseObj
/// </summary>
public class EPRewardExplainBaseObj : MonoBehaviour, ILongTouchMessage
{
	//==============================
	// Property
	//==============================
	private EPRewardExplain.WorkData _data;

	[SerializeField]
	private GridLayoutGroup	_boxList;
	[SerializeField]
	private ScrollRect		_rewardList;
	[SerializeField]
	private GameObject		_boxPrefab;
	[SerializeField]
	private GameObject		_rewardPrefab;
	[SerializeField]
	private GameObject		_templateRoot;

	//----------
	void Start()
	{
		_templateRoot.SetActive(false);
	}

	//----------
	public void Setup(EPRewardExplain.WorkData data)
	{
		_data = data;

		List<EPRewardExplain.NormaElm> normas = _data.normas;
		foreach (EPRewardExplain.NormaElm elm in normas) {
			// With worldPositionStays false the instance keeps its prefab local layout under the
			// layout group.
			GameObject go = Object.Instantiate(_boxPrefab, _boxList.transform, false);
			EPRewardExplainStrongBox comp = go.GetComponent<EPRewardExplainStrongBox>();
			comp.Setup(elm.box, elm.ep);
		}

		List<EPRewardExplain.RewardElm> rewards = _data.rewards;
		foreach (EPRewardExplain.RewardElm elm in rewards) {
			GameObject go = Object.Instantiate(_rewardPrefab, _rewardList.content.transform, false);
			EPRewardExplainRewardItem comp = go.GetComponent<EPRewardExplainRewardItem>();
			comp.Setup(elm);
		}
	}

	//----------
	void ILongTouchMessage.OnLongTouched(GameObject sender)
	{
		// The sender is expected to carry an EPRewardExplainRewardItem, whose properties were
		// filled by its Setup.
		EPRewardExplainRewardItem item = sender.GetComponent<EPRewardExplainRewardItem>();
		Debug.LogFormat("RewardItemが長押しされた Cat1={0} Cat2={1} Cat3={2} Num={3}", item.RewardCat1, item.RewardCat2, item.RewardCat3, item.RewardValue);
	}

	//----------
	public void OnOkButton()
	{
		GameObject menuObj = Util.GetRootObject(this.gameObject);
		// The CanHandleEvent check means nothing is sent when the object from Util.GetRootObject
		// has no IBasicActionNotify handler.
		if (ExecuteEvents.CanHandleEvent<SceneControllerMessage.IBasicActionNotify>(menuObj))
		{
			ExecuteEvents.Execute<SceneControllerMessage.IBasicActionNotify>(menuObj, null, (target, eventData) => {
				target.OnBasicActionNotify(SceneControllerMessage.BASIC_ACTION.TYPE.OK);
			});
		}
	}
}
