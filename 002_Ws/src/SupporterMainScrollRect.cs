/*
 * Scroll view that keeps a limited window of supporter rows built and shifts that window as the
 * user nears either end of the content. Two paths call changeItem: a drag that ends with the
 * finger moved up or down, and the Update check while _bCheckScroll is set. changeItem moves the
 * current index of the active list (support or supporter, chosen by
 * _SupporterMainBaseObj._bSupport) and decides how many rows to shift. createData then rebuilds
 * the rows through the base object and offsets the content by that many row heights.
 * setPrefabSupport must run first, because it sets the row height, page height and window size
 * used by this math.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ws;

public class SupporterMainScrollRect : ScrollRect {
    /// <summary>
    /// Rows per page. One page of height _childHeight times this value is the edge zone that
    /// triggers a shift, and also the default number of rows shifted.
    /// </summary>
    public const int DISP_PAGE_NUM = 10;
    public const int DISP_PAGE_MAX = 4;

	public GameObject _prefabSupport;
	public SupporterMainBaseObj _SupporterMainBaseObj;
    public GameObject _objDisabledBg;
	public GameObject _objDragTarget;
	public GameObject _objDropAreaDeck;
	public GameObject _objDropAreaFormationMain;
	public GameObject _objDropAreaFormationSub;
	public GameObject _objDropMain;
	public GameObject _objDropSub;
	public GameObject _objOriginalDragTarget;
	public bool _bDrag;
	public bool _bDragLocal;
	public bool _bSamePlayer;

    /// <summary>
    /// Set only when changeItem finds the content away from the edge it checked; each drag start
    /// and each changeItem call clear it.
    /// </summary>
    private bool _bCheckScroll;
	private int _childHeight;
    /// <summary>
    /// Rows kept built at once, fixed at 40 by setPrefabSupport.
    /// </summary>
    private int _pageTotalNum;
	private int _pageHeight;
    /// <summary>
    /// True while createData rebuilds rows; drags are ignored and further createData calls do
    /// nothing until it clears.
    /// </summary>
    bool bLoading = false;

    void Update()
    {
        if (_bCheckScroll)
        {
            // Within one page of the bottom of the content, shift toward later rows; within one
            // page of the top, shift toward earlier ones.
            if (content.anchoredPosition.y > (content.sizeDelta.y - _pageHeight) )
            {
                changeItem(true);
            }
            else if (content.anchoredPosition.y < _pageHeight)
            {
                changeItem(false);
            }
        }
    }

    public override void OnBeginDrag (PointerEventData e)
    {
        _bCheckScroll = false;
        if (!bLoading)
            base.OnBeginDrag (e);
    }

    public override void OnDrag (PointerEventData e)
    {
        if (!bLoading)
            base.OnDrag (e);
    }

    public override void OnEndDrag (PointerEventData e)
    {
        if (!bLoading)
        {
            base.OnEndDrag (e);
            // The finger moved up on screen, which scrolls toward later rows; a drag with no
            // vertical movement shifts nothing.
            if ((e.pressPosition.y - e.position.y) < 0) {
                changeItem(true);
            } else if ((e.pressPosition.y - e.position.y) > 0) {
                changeItem(false);
            }
        }
    }

    private void changeItem(bool bDown)
    {
        _bCheckScroll = false;
        int chgTargetNum = 0;
        int supportNum = WorkData.Work.Mode.Supporter.SupportUserIds.Count;
        int supporterNum = WorkData.Work.Mode.Supporter.SupporterUserIds.Count;
        if(bDown)
        {
            if (content.anchoredPosition.y > (content.sizeDelta.y-_pageHeight) )
            {
                chgTargetNum = DISP_PAGE_NUM;
                if (_SupporterMainBaseObj._bSupport)
                {
                    int index = _SupporterMainBaseObj._currentIndexSupport;
                    // Nothing to shift when the index has reached the end of the list or when the
                    // whole list fits in the window.
                    if (_SupporterMainBaseObj._currentIndexSupport == supportNum ||
                        _pageTotalNum>= supportNum )
                    {
                        chgTargetNum = 0;
                    }
                    else
                    {
                        if (index == 0)
                        {
                            _SupporterMainBaseObj._currentIndexSupport = _pageTotalNum;
                            index = _pageTotalNum;
                        }

                        // Example with 45 supports and index 0: the index becomes 40, the step of
                        // 30 leaves 10, and 45 - 10 = 35 is within 40, so the shift becomes 5 rows
                        // and the index 5. With 100 supports the index stays 10 and the shift
                        // stays 10.
                        _SupporterMainBaseObj._currentIndexSupport -= (chgTargetNum * 3);
                        if((supportNum - _SupporterMainBaseObj._currentIndexSupport) <= _pageTotalNum)
                        {
                            chgTargetNum = supportNum - index;
                            _SupporterMainBaseObj._currentIndexSupport = supportNum - _pageTotalNum;
                        }
                    }
                }
                else
                {
                    // Same steps as above for the supporter list, using its own count and index.
                    int index = _SupporterMainBaseObj._currentIndexSupporter;
                    if (_SupporterMainBaseObj._currentIndexSupporter == supporterNum ||
                        _pageTotalNum>= supporterNum )
                    {
                        chgTargetNum = 0;
                    }
                    else
                    {
                        if (index == 0)
                        {
                            _SupporterMainBaseObj._currentIndexSupporter = _pageTotalNum;
                            index = _pageTotalNum;
                        }

                        _SupporterMainBaseObj._currentIndexSupporter -= (chgTargetNum * 3);
                        if((supporterNum - _SupporterMainBaseObj._currentIndexSupporter) <= _pageTotalNum)
                        {
                            chgTargetNum = supporterNum - index;
                            _SupporterMainBaseObj._currentIndexSupporter = supporterNum - _pageTotalNum;
                        }
                    }
                }

                if (chgTargetNum > 0)
                {
                    StartCoroutine (createData (bDown, chgTargetNum, _childHeight));
                }
            }
            else
            {
                _bCheckScroll = true;
            }
        }
        else
        {
            if (content.anchoredPosition.y < _pageHeight )
            {
                chgTargetNum = DISP_PAGE_NUM;
                if (_SupporterMainBaseObj._bSupport)
                {
                    int index = _SupporterMainBaseObj._currentIndexSupport;
                    // Nothing to shift when the index is already 0 or when the whole list fits in
                    // the window.
                    if(index == 0 ||
                        _pageTotalNum >= supportNum )
                    {
                        chgTargetNum = 0;
                    }
                    else
                    {
                        // Steps back one page plus the window size, and on underflow the shift
                        // shrinks to what is left. Example: index 60 leaves 10 with a 10-row
                        // shift; index 45 gives -5, so the shift becomes 5 rows and the index 0.
                        _SupporterMainBaseObj._currentIndexSupport -= (chgTargetNum + _pageTotalNum );
                        if(_SupporterMainBaseObj._currentIndexSupport < 0)
                        {
                            chgTargetNum = index - _pageTotalNum;
                            _SupporterMainBaseObj._currentIndexSupport = 0;
                        }
                    }
                }
                else
                {
                    int index = _SupporterMainBaseObj._currentIndexSupporter;
                    if(index == 0 ||
                        _pageTotalNum >= supporterNum )
                    {
                        chgTargetNum = 0;
                    }
                    else
                    {
                        _SupporterMainBaseObj._currentIndexSupporter -= (chgTargetNum + _pageTotalNum );
                        if(_SupporterMainBaseObj._currentIndexSupporter < 0)
                        {
                            chgTargetNum = index - _pageTotalNum;
                            _SupporterMainBaseObj._currentIndexSupporter = 0;
                        }
                    }
                }

                if (chgTargetNum > 0)
                {
                    StartCoroutine (createData (bDown, chgTargetNum, _childHeight));
                }
            }
            else
            {
                _bCheckScroll = true;
            }
        }
    }


    public void setPrefabSupport(GameObject go)
	{
		_prefabSupport = go;
		// Every row is assumed to share this prefab's height, truncated to an int.
		_childHeight = (int)(_prefabSupport.GetComponent<RectTransform>().sizeDelta.y);
        _pageTotalNum = 40;
		_pageHeight = _childHeight * DISP_PAGE_NUM;
	}
		
    private IEnumerator createData(bool bDown, int chgCnt, int childHeight)
    {
        if (!bLoading)
        {
            bLoading = true;

            // The scrollbar graphics are hidden while the content is rebuilt and moved, then shown
            // again at the end.
            verticalScrollbar.GetComponent<Image>().enabled = false;
            verticalScrollbar.handleRect.GetComponent<Image>().enabled = false;

            // The base object rebuilds the rows for the list currently chosen by its _bSupport
            // flag.
            yield return StartCoroutine(_SupporterMainBaseObj.createSupportDetail(_SupporterMainBaseObj._bSupport, false));

			yield return new WaitForSeconds (0.1f);
            // Offsets the content to make up for the rows shifted by the rebuild: with 100-unit
            // rows, a 10-row shift moves it 1000 units.
            int chgHight = childHeight * chgCnt;

            if (bDown)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, content.anchoredPosition.y - chgHight);
            }
            else
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, content.anchoredPosition.y + chgHight);
            }
            verticalScrollbar.GetComponent<Image>().enabled = true;
            verticalScrollbar.handleRect.GetComponent<Image>().enabled = true;
            bLoading = false;
        }
    }
}
