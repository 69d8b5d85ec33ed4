/*
 * Clones one ScoreInfoItemObj row per entry in scoreItemInfoList under content and measures
 * whether the rows overflow the viewport. If they do, PlayScrollAuto loops: it pauses, scrolls up
 * to the end, pauses, then jumps back to the start. Init must complete before PlayScrollAnimation,
 * since the scroll uses _rectContent, _targetHeight and the row list set by LoadObj.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreInfoScrollViewObj : MonoBehaviour {
	public GameObject content;
	public GameObject view_port;
	public GameObject element;
	
	/// <summary>
	/// Non-positive values are replaced by the defaults below, but only once LoadObj finds that the
	/// content needs scrolling.
	/// </summary>
	public float scrollTimeDelayInit;
	public float scrollTimeDelayEnd;
	public float scrollSpeed;
	
	private const float SCROLL_SPEED_DEFAULT       = 100f;
	private const float SCROLL_TIME_DELAY_INIT_DEFAULT    = 1f;
	private const float SCROLL_TIME_DELAY_END_DEFAULT = 1f;

	private RectTransform _rectContent;
	/// <summary>
	/// How far content must move up to show its last row: content height minus viewport height, for
	/// example 800 - 500 = 300.
	/// </summary>
	private float _targetHeight;
	private bool _isAutoScroll;
	
	private Vector2 _anchoredPosInit = new Vector2();
	//分数
	public List<ScoreItemInfo> scoreItemInfoList = new List<ScoreItemInfo>();
	
	private List<ScoreInfoItemObj> _scoreInfoItemList = new List<ScoreInfoItemObj>();
	
	public IEnumerator Init()
	{
		yield return StartCoroutine(LoadObj());
	}

	public IEnumerator LoadObj()
	{
		if( 0 < scoreItemInfoList.Count )
		{
			foreach(ScoreItemInfo scoreItemInfo in scoreItemInfoList)
			{
				GameObject go = UnityEngine.Object.Instantiate(element, content.transform, false) as GameObject;
				ScoreInfoItemObj item = go.GetComponent<ScoreInfoItemObj>();
				if(item != null)
				{
					item.SetData(scoreItemInfo.time, scoreItemInfo.timeAdd, scoreItemInfo.playerName);
					yield return StartCoroutine(item.Init());
				}

				_scoreInfoItemList.Add(item);
			}
		}
		
		// Hides the template only after cloning, so the clones are created active while the
		// template itself never shows as a row.
		element.SetActive(false);


		//目标前的准备工作
		yield return 10;

		_rectContent = content.GetComponent<RectTransform>();
		_anchoredPosInit = new Vector2(0f, 0f);

		float heightViewPort = view_port.GetComponent<RectTransform>().rect.height;
		float heightContent  = content.GetComponent<RectTransform>().rect.height;
		
		// If content fits in the viewport, _isAutoScroll stays false and PlayScrollAuto only shows
		// the rows.
		if( heightViewPort < heightContent )
		{
			_targetHeight = heightContent - heightViewPort;
			if( scrollSpeed <= 0.0f )
			{
				scrollSpeed = SCROLL_SPEED_DEFAULT;
			}
			if( scrollTimeDelayInit <= 0.0f )
			{
				scrollTimeDelayInit = SCROLL_TIME_DELAY_INIT_DEFAULT;
			}
			if( scrollTimeDelayEnd <= 0.0f )
			{
				scrollTimeDelayEnd = SCROLL_TIME_DELAY_END_DEFAULT;
			}
			
			_isAutoScroll = true;
		}
	}

	/// <summary>
	/// 滚动处理
	/// </summary>
	public void PlayScrollAnimation()
	{
		StartCoroutine(PlayScrollAuto());
	}

	/// <summary>
	/// 自动滚动处理
	/// </summary>
	private IEnumerator PlayScrollAuto()
	{
		_rectContent.anchoredPosition = new Vector2(_anchoredPosInit.x, _anchoredPosInit.y);

		if( 0 < _scoreInfoItemList.Count )
		{
			foreach(ScoreInfoItemObj item in _scoreInfoItemList)
			{
				item.Display();
			}
		}

		if (_isAutoScroll)
		{
			bool flagContinue = true;
			// One timer is shared by all three phases, and each phase resets it to 0 when it ends.
			float time = 0f;
			// Repeats pause, scroll, pause and jump back for as long as the coroutine keeps
			// running.
			while (true)
			{
				// 位置補正
				_rectContent.anchoredPosition = new Vector2(_anchoredPosInit.x, _anchoredPosInit.y);

				flagContinue = true;
				// 滚动前延时
                yield return new WaitWhile(() => 
				{
					time += Time.deltaTime;
					if (time > scrollTimeDelayInit) 
					{ 
						time= 0f;
						flagContinue = false; 
					}
					return flagContinue;
				} );

				flagContinue = true;
				// 滚动
				yield return new WaitWhile(() =>  
				{
					time += Time.deltaTime;

					float move = Time.deltaTime * scrollSpeed;
					// 点に热到达しているか
					if (_targetHeight <= ( _rectContent.anchoredPosition.y + move ))
					{
						time = 0f;
						// 再構成
						_rectContent.anchoredPosition = new Vector2(_anchoredPosInit.x, _targetHeight);
						flagContinue = false;
					}
					else
					{
						_rectContent.anchoredPosition = _rectContent.anchoredPosition + new Vector2(0f, move);
					}
					return flagContinue;
				} );

				flagContinue = true;
				// 滚动后延时
				yield return new WaitWhile(() => 
				{
					time += Time.deltaTime;
					if (time > scrollTimeDelayEnd) 
					{ 
						time = 0f;
						flagContinue = false; 
					}
					return flagContinue;
				} );
			}
		}
	}

	public class ScoreItemInfo
	{
		public int time;
		public int timeAdd;
		public string playerName;
	}

}
