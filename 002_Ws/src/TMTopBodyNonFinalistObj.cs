/*
 * Top-screen panel for users who are not finalists: a horizontally snapped page view with a page
 * toggle and arrows, plus rank and watch sub-panels. Init sizes the pages, selects page 0 and
 * subscribes to page changes, then runs UpdateObj to decide visibility. The sub-panels are
 * initialized together and UpdateObjLoop is started only if the panel is still active at that
 * point. OnEnable and OnDisable start and stop that loop through the single _corUpdateObjLoop
 * handle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TMTopBodyNonFinalistObj : TMObj, System.IDisposable
{
	public SnapScrollRect snap;									// ページめくりコンポーネント
	public GameObject objContent;								// ページめくりするコンテンツ
	public GameObject objScrollView;							// ScrollViewのオブジェクト
	public ButtonToggle buttonToggle;							// ページ状況を示すトグルボタン
	public GameObject objArrowL;								// ページ送りの矢印：左
	public GameObject objArrowR;								// ページ送りの矢印：右
	public TMTopBodyNonFinalistRankObj rank;
	public TMTopBodyNonFinalistWatchObj watch;

	private int _pageNum;
	private int _pageIndex;
	private Coroutine _corUpdateObjLoop = null;

	public IEnumerator Init()
	{
		// Each child of objContent is one page, so the page count equals the child count.
		_pageNum = objContent.transform.childCount;
		foreach( Transform tr in objContent.transform )
		{
			GameObject element = tr.gameObject;
			RectTransform rect = objScrollView.GetComponent<RectTransform>();
			// Each page gets the scroll view's width and keeps its own height, so one page fills
			// the view.
			element.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.rect.width, element.GetComponent<RectTransform>().sizeDelta.y);
		}

		// ページめくりの共通設定
		snap.MaxPageH = _pageNum;
		_pageIndex = 0;
		snap.SetPageIndexH(_pageIndex, true);
		buttonToggle.ChangeButton(_pageIndex);
		SetArrow(_pageIndex);
		
		snap.OnPageIndexChanged += OnPageIndexChanged;

		// This can deactivate the object; the checks that follow then skip the sub-panel setup.
		yield return UpdateObj();

		if (gameObject.activeInHierarchy)
		{
			_parallelProcessList.Clear();

			_parallelProcessList.Add(StartCoroutine(rank.Init()));
			_parallelProcessList.Add(StartCoroutine(watch.Init()));
			yield return ParallelPrecess();

			if (gameObject.activeInHierarchy)
			{
				_corUpdateObjLoop = StartCoroutine(UpdateObjLoop());
			}
		}
	}

	public override IEnumerator UpdateObj()
	{
		bool isActive = false;
		// The panel is shown only in these three finals-related states, and only when the user is
		// not a finalist. Every other state hides it.
		switch( TMDataManager.GetStateServer() )
		{
		case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
		case TMDataManager.STATE.FINALS_PERIOD:
		case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
			if (TMDataManager.work.User.IsFinalist)
			{
				isActive = false;
			} else
			{
				isActive = true;
			}
			break;
		default:
			isActive = false;
			break;
		}

		// Deactivating here triggers OnDisable, which stops the loop. Activating triggers
		// OnEnable, which starts the loop when none is running.
		if (isActive && !gameObject.activeInHierarchy)
		{
			gameObject.SetActive(true);
		}
		if (!isActive && gameObject.activeInHierarchy)
		{
			gameObject.SetActive(false);
		}

		yield return base.UpdateObj();
	}

	// ページめくりが行われた際に呼ばれる
	public void OnPageIndexChanged(int index)
	{
		buttonToggle.ChangeButton(index);
		_pageIndex = index;
		SetArrow(index);
	}

	// ページ送りの矢印のON/OFF処理
	private void SetArrow(int index)
	{
		// With 3 pages, index 0 shows only the right arrow, index 1 shows both arrows and index 2
		// shows only the left. With a single page, neither arrow shows.
		if (0 < index)
		{
			// 左矢印ON
			objArrowL.SetActive(true);
		}
		else
		{
			// 左矢印OFF
			objArrowL.SetActive(false);
		}

		if (index < _pageNum - 1)
		{
			// 右矢印ON
			objArrowR.SetActive(true);
		}
		else
		{
			// 右矢印OFF
			objArrowR.SetActive(false);
		}
	}

	// 矢印左クリック
	public void OnClickArrowL()
	{
		// The bound check keeps the index at 0 or above. The snap rect, the toggle and the arrows
		// are all updated together.
		if (0 < _pageIndex)
		{
			// 表示中ページのひとつ前を表示
			_pageIndex--;
			snap.SetPageIndexH(_pageIndex, false);
			buttonToggle.ChangeButton(_pageIndex);
			SetArrow(_pageIndex);
		}
	}

	// 矢印右クリック
	public void OnClickArrowR()
	{
		if (_pageIndex < _pageNum - 1)
		{
			// 表示中ページのひとつ次を表示
			_pageIndex++;
			snap.SetPageIndexH(_pageIndex, false);
			buttonToggle.ChangeButton(_pageIndex);
			SetArrow(_pageIndex);
		}
	}
	
	private void OnEnable()
	{
		if (_corUpdateObjLoop == null)
		{
			_corUpdateObjLoop = StartCoroutine(UpdateObjLoop());
		}
	}
	
	private void OnDisable()
	{
		if (_corUpdateObjLoop != null)
		{
			StopCoroutine(_corUpdateObjLoop);
			_corUpdateObjLoop = null;
		}
	}

	public void Dispose()
	{
	}
}
