/*
 * One schedule marker. Set only stores whether the slot exists and whether it is current, and
 * nothing visible changes until UpdateObj applies those flags by fading the marker, toggling
 * currentObj and running or stopping the tween.
 */
using UnityEngine;

public class TMTopBodyScheduleElementObj : MonoBehaviour
{
	public TweenManager tweenManager = null;
	public GameObject currentObj = null;
	public CanvasGroup canvasGroup = null;

	private bool _isExist = false;
	private bool _isCurrent = false;

	public void Set(bool isExist, bool isCurrent)
	{
		_isExist = isExist;
		_isCurrent = isCurrent;
	}

	public void UpdateObj()
	{
		if (_isExist)
		{
			canvasGroup.alpha = 1f;
			if (_isCurrent)
			{
				TMDataManager.SetActive(ref currentObj, true);
				if (!tweenManager.bMoving)
				{
					tweenManager.Run(true);
				}
			}
			else
			{
				TMDataManager.SetActive(ref currentObj, false);
				if (tweenManager.bMoving)
				{
					tweenManager.Stop();
				}
			}
		}
		else
		{
			// A missing slot has its tween stopped and is made invisible, while currentObj is left
			// as it was.
			if (tweenManager.bMoving)
			{
				tweenManager.Stop();
			}
			canvasGroup.alpha = 0f;
		}
	}
}
