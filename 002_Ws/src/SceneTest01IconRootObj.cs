/*
 * A test icon with four sub-icons and two connecting lines, shown according to the Info bit flags;
 * setting Info refreshes them. Setup records the icon number and can add a Canvas and
 * GraphicRaycaster, which is what HaveCanvas reports. A click is sent through the EventSystem to
 * _baseObj as INotifyClicked, so the owner decides the reaction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SceneTest01IconRootObj : MonoBehaviour, IPointerClickHandler
{
	[System.Flags]
	public enum INFO_TYPE
	{
		IconA	= 1 << 0,
		IconB	= 1 << 1,
		IconC	= 1 << 2,
		IconD	= 1 << 3,

		LineAB	= IconA | IconB,
		LineCD	= IconC | IconD,
		All		= LineAB | LineCD
	}
	public	int		IconNo
	{
		get;
		private set;
	}

	public bool	HaveCanvas
	{
		get { return _cv != null; }
	}

	[SerializeField]
	private GameObject	_baseObj;
	private Canvas		_cv;
	[SerializeField]
	private GameObject[]	_lines = new GameObject[2];
	[SerializeField]
	private GameObject[]	_icons = new GameObject[4];

	/// <summary>
	/// Starts as All, but updateValue runs only when Info is assigned, so the children keep their
	/// scene state until then.
	/// </summary>
	private INFO_TYPE	_infoValue = INFO_TYPE.All;
	public INFO_TYPE	Info
	{
		get { return _infoValue; }
		set
		{
			_infoValue = value;
			updateValue();
		}
	}


	/** IconNo, Canvasの有無をセット */
	public void Setup( int iconNo, bool addCanvas)
	{
		IconNo = iconNo;
		if( addCanvas)
		{
			_cv = gameObject.AddComponent<Canvas>();
			gameObject.AddComponent<GraphicRaycaster>();
		}

		//タイルイメージをシェーダーで切替し忘れるので対策
		var sel = GetComponent<ImageSelecter>();
		if( sel != null)
		{
			sel.Value = addCanvas ? 1 : 0;
		}
	}

	/** 表示更新 */
	private void updateValue()
	{
		for( int i=0; i<4; ++i)
		{
			INFO_TYPE bit = (INFO_TYPE)( 1 << i);
			_icons[i].SetActive( (_infoValue & bit) == bit);
		}

		_lines[0].SetActive( (_infoValue & INFO_TYPE.LineAB) != 0);
		_lines[1].SetActive( (_infoValue & INFO_TYPE.LineCD) != 0);
	}

	//--------------------------------------
	// interface
	//--------------------------------------

	/** クリック反映タイプ */
	public interface INotifyClicked : IEventSystemHandler
	{
		void OnClickedIcon( SceneTest01IconRootObj item);
	}
	void IPointerClickHandler.OnPointerClick (PointerEventData eventData)
	{
		if( ExecuteEvents.CanHandleEvent<INotifyClicked>( _baseObj))
		{
			ExecuteEvents.Execute<INotifyClicked>(
				_baseObj,
				null,
				(rec, data) => { rec.OnClickedIcon(this); }
			);
		}
	}
}
