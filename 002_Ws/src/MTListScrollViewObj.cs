/*
 * Builds a list of button elements under a content container and shows them in two steps.
 * CreateElement makes each element hidden and records it. SetUpElement then activates the elements
 * in creation order at zero alpha, and PlayAnimation makes them opaque. Clear, which Init also
 * runs, destroys every recorded element, so each rebuild starts from an empty list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MTButtonAgent = Ws.TextureLoader.MTButtonAgent;

/// <summary>
/// マッチ選択画面のリスト. MTHomeBaseObj が試合ごとにボタン要素を積み、SetUpElement で並べて PlayAnimation で見せる.
/// 要素の名前は "MT_種別_サブ種別_ID" (例 "MT_VS_MODE_0_0").
/// </summary>
public class MTListScrollViewObj : MonoBehaviour
{
	/// <summary>
	/// 要素を並べるコンテナ.
	/// </summary>
	public GameObject content;

	/// <summary>
	/// Holds every element made by CreateElement, in creation order; Clear, SetUpElement and
	/// PlayAnimation act only on the objects in this list.
	/// </summary>
	private readonly List<GameObject> _elements = new List<GameObject>();

	public IEnumerator Init()
	{
		Clear();
		yield break;
	}

	/// <summary>
	/// 要素をすべて破棄する.
	/// </summary>
	public void Clear()
	{
		foreach (GameObject go in _elements)
		{
			Destroy(go);
		}
		_elements.Clear();
	}

	/// <summary>
	/// ボタン要素を1つ作る. タップで onClick(id). 終了日時があれば名前の下に出す.
	/// </summary>
	public void CreateElement(CSDEF.MATCH.TYPE type, int subType, uint id, MTDataManager.TYPE_OBJECT typeObject, MTButtonAgent.BUTTON_COLOR color, string title,
		bool interactable, bool isNew, Action<uint> onClick, List<MTDataManager.CampaignInfo> campaigns, DateTime? endDt = null, List<MTDataManager.SPInfo> spInfos = null)
	{
		GameObject go = new GameObject(string.Format("MT_{0}_{1}_{2}", type, subType, id), typeof(RectTransform), typeof(CanvasGroup), typeof(Text), typeof(Button));
		go.transform.SetParent(content.transform, false);
		go.SetActive(false);
		// With an end date the label gets a second line: a "~" followed by the end time in
		// yyyy/MM/dd HH:mm form.
		go.GetComponent<Text>().text = endDt.HasValue ? title + "\n~" + endDt.Value.ToString("yyyy/MM/dd HH:mm") : title;
		Button button = go.GetComponent<Button>();
		// A null onClick leaves the button non-interactable even when interactable is true, so a
		// tap never calls a missing handler.
		button.interactable = interactable && onClick != null;
		if (onClick != null)
		{
			button.onClick.AddListener(() => onClick(id));
		}
		_elements.Add(go);
	}

	/// <summary>
	/// 作った順に並べて表示する (アニメーション前は透明).
	/// </summary>
	public IEnumerator SetUpElement()
	{
		foreach (GameObject go in _elements)
		{
			// Moving each element to the last sibling in list order makes the on-screen order
			// follow creation order, whatever order the container held before.
			go.transform.SetAsLastSibling();
			go.GetComponent<CanvasGroup>().alpha = 0f;
			go.SetActive(true);
		}
		yield break;
	}

	/// <summary>
	/// 要素を見せる.
	/// </summary>
	public void PlayAnimation()
	{
		foreach (GameObject go in _elements)
		{
			go.GetComponent<CanvasGroup>().alpha = 1f;
		}
	}
}
