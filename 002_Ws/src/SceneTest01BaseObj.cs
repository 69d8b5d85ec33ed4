/*
 * Icon display test. Setup instantiates 32 icon prefabs into the scroll view, one per frame. The
 * second 16 get their own Canvas, and each icon's Info is set to its index mod 16. Two toggles
 * show or hide icons depending on whether they have a Canvas. Clicking an icon steps its Info to
 * the next value, wrapping 15 to 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ws;


public class SceneTest01BaseObj : MonoBehaviour, SceneTest01IconRootObj.INotifyClicked
{
	[SerializeField]
	private GameObject	_template;
	[SerializeField]
	private ScrollRect	_view;
	[SerializeField]
	private GameObject	_prefab;
	[SerializeField]
	private Toggle		_tglBasic;
	[SerializeField]
	private Toggle		_tglExtend;

	private List<SceneTest01IconRootObj>	_icons = new List<SceneTest01IconRootObj>();

	public bool	IsBusy
	{
		get;
		private set;
	}

	private void Awake()
	{
		_template.SetActive(false);
	}

	public void Setup()
	{
		IsBusy = true;
		StartCoroutine( setupProc());
	}

	private IEnumerator setupProc()
	{
		bool isBasic = _tglBasic.isOn;
		bool isExtend = _tglExtend.isOn;
		for( int i=0; i<(16*2); ++i)
		{
			GameObject go = (GameObject)GameObject.Instantiate( _prefab, _view.content, false);
			SceneTest01IconRootObj	icon = go.GetComponent<SceneTest01IconRootObj>();

			// (i/16)&1 gives 0 for i in 0..15 (no canvas) and 1 for i in 16..31 (canvas).
			bool	hasCanvas = (( i / 16) & 0x01) != 0;
			icon.Setup( i, hasCanvas);

			icon.Info = (SceneTest01IconRootObj.INFO_TYPE)(i % 16);
			_icons.Add(icon);

			// Initial visibility follows the toggles as read when setup began; later changes go
			// through OnToggleValuChanged.
			if( (!hasCanvas && !isBasic)
			||  ( hasCanvas && !isExtend))
			{
				go.SetActive(false);
			}

			yield return null;
		}

		IsBusy = false;
	}

	public void OnBackKeyClicked()
	{
		if( !IsBusy)
		{
			IsBusy = true;
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Back, null, null, false);
		}
	}

	//表示タイプ切り替えが押された時
	public void OnToggleValuChanged()
	{
		bool isBasic = _tglBasic.isOn;
		bool isExtend = _tglExtend.isOn;

		foreach( SceneTest01IconRootObj icon in _icons)
		{
			if( icon.HaveCanvas)
			{
				icon.gameObject.SetActive( isExtend);
			}
			else
			{
				icon.gameObject.SetActive( isBasic);
			}
		}
	}

	void SceneTest01IconRootObj.INotifyClicked.OnClickedIcon( SceneTest01IconRootObj item)
	{
		// E.g. Info 15 (All) steps to 0, which turns every sub-icon and line off.
		int infoNo = (int)item.Info;
		infoNo++;
		if( infoNo >= 16)
		{
			infoNo = 0;
		}
		item.Info = (SceneTest01IconRootObj.INFO_TYPE)infoNo;
	}
}
