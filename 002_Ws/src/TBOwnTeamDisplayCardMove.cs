/*
 * Moves and resizes one UI rect between two points. Setup stores the start and end positions and
 * sizes plus a notify target, then snaps the rect to the start. StartMove runs an iTween value
 * from 0 to 1; its update callback interpolates position and size, and its completion callback
 * sends ICardMoveCompleteNotify to the target with this object as sender.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// カード移動用処理.
/// </summary>
public class TBOwnTeamDisplayCardMove: MonoBehaviour
{
	RectTransform	_rect;
	GameObject		_notifyTarget;
	Vector2			_startPos	= Vector2.zero;
	Vector2			_lastPos	= Vector2.zero;
	Vector2			_startSize	= Vector2.zero;
	Vector2			_lastSize	= Vector2.zero;

	/// <summary>
	/// プロパティ[IsBusy]取得.
	/// </summary>
	public bool IsBusy { get; private set; }

	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake()
	{
		// Setup writes through _rect, so it relies on Awake having run first.
		_rect = GetComponent<RectTransform>();
	}
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void Setup(
		GameObject target,
		Vector2 startPos,
		Vector2 lastPos,
		Vector2 startSize,
		Vector2 lastSize)
	{
		_notifyTarget = target;
		_startPos = startPos;
		_lastPos = lastPos;
		_startSize = startSize;
		_lastSize = lastSize;
		setRectTransform(_startPos, _startSize);
	}

	/// <summary>
	/// 開始.
	/// </summary>
	public void StartMove(
		float							sec		= 3.0f,
		float							delay	= 0.0f,
		iTween.EaseType					ease	= iTween.EaseType.easeOutCubic)
	{
		// IsBusy is set here and is not reset in this class, so calls after the first one return
		// without starting anything.
		if(IsBusy)
		{
			return;
		}
		IsBusy = true;
		// iTween finds the update and complete callbacks by name on this object, so those strings
		// must match the private methods below.
		Hashtable ht = iTween.Hash(
			"from",			0.0f,
	    	"to",			1.0f,
	    	"time",			sec,
			"delay",		delay,
	    	"easetype",		ease,
	    	"onUpdate",		"onUpdateValue",
	    	"onComplete",	"onCompleteValue");
    	iTween.ValueTo(gameObject, ht);
	}
	
	/// <summary>
	/// RectTransform反映.
	/// </summary>
	void setRectTransform(Vector2 pos, Vector2 size)
	{
		_rect.localPosition = pos;
		_rect.sizeDelta = size;
	}
	
	//==================================================
	// iTween.
	//==================================================
	/// <summary>
    /// 変化時.
    /// </summary>
	void onUpdateValue(float rate)
	{
		// rate is the eased 0 to 1 value, and both vectors use it. At rate 0.5 the rect sits
		// halfway between start and end, at the halfway size.
		Vector2 pos = Vector2.Lerp(_startPos, _lastPos, rate);
		Vector2 size = Vector2.Lerp(_startSize, _lastSize, rate);
		setRectTransform(pos, size);
	}

	/// <summary>
    /// 終了時.
    /// </summary>
	void onCompleteValue()
	{
		// Only a target with a component implementing the interface receives the notification.
		if(ExecuteEvents.CanHandleEvent<TBOwnTeamDisplay.ICardMoveCompleteNotify>(_notifyTarget))
		{
			ExecuteEvents.Execute<TBOwnTeamDisplay.ICardMoveCompleteNotify>(
				_notifyTarget,
				null,
				(target, eventData) =>
				{
					target.OnCardMoveCompleteNotify(gameObject);
				});
		}
	}
}
