/*
 * Shows stamps in a horizontally scrolling grid laid out by a GridLayoutGroup, four rows per
 * column, using a fixed pool of 100 element objects. Init builds the pool once and then calls
 * Reset. Reset binds up to the first 100 dictionary entries to the pool and pads the right side to
 * make room for columns beyond it. When there are more than 100 stamps, Update watches the content
 * position and moves four elements from one end of the sibling order to the other, shifting
 * padding by one column width so the layout does not jump. Update also shows and hides the left
 * and right arrows from the scrollbar value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SCTopStampScrollView : MonoBehaviour
{
    /// <summary>
    /// Pool size. SetColFirst reads child index 99, which assumes the pool holds exactly this many
    /// children.
    /// </summary>
    private const uint ELEMENT_NUM = 100;
    private const uint ROW_CNT = 4;

    public GameObject content;
    public GameObject element;
    public GameObject arrowLeft;
    public GameObject arrowRight;
    public ScrollRect scrollRect;
    public Scrollbar scrollBar;

    private float _elementWidth;
    private float _elementSpace;
    private int _paddingDefaultLeft;
    private int _paddingDefaultRight;
    private bool _isDispArrow;

    private List<GameObject> _elemetList = new List<GameObject>();
    /// <summary>
    /// Maps stamp ID to frame flag; the dictionary's enumeration order decides each stamp's
    /// position in the grid.
    /// </summary>
    private Dictionary<uint, bool> _stampIdDic = new Dictionary<uint, bool>();

    /// <summary>
    /// Set while a column shift runs, so that neither Update nor the other shift starts a second
    /// one.
    /// </summary>
    private bool _isUpdate;
    /// <summary>
    /// The content x position where the current window of columns lines up; it moves by one column
    /// width with each shift.
    /// </summary>
    private Vector2 _anchoredPosPrev = new Vector2();

    /// <summary>
    /// Columns are 1-based. _colMin.._colMax span all stamps, and _colNowMin.._colNowMax are the
    /// columns currently held by the pool.
    /// </summary>
    private int _colNowMin = 1;
    private int _colNowMax = 1;
    private int _colMin = 1;
    private int _colMax = 1;

    public IEnumerator Init(Dictionary<uint, bool> stampIdDic)
    {
        // Cell width, spacing and default padding are cached so padding can later be restored and
        // shifted by whole columns.
        _elementWidth = content.GetComponent<GridLayoutGroup>().cellSize.x;
        _elementSpace = content.GetComponent<GridLayoutGroup>().spacing.x;
        _paddingDefaultLeft = content.GetComponent<GridLayoutGroup>().padding.left;
        _paddingDefaultRight = content.GetComponent<GridLayoutGroup>().padding.right;

        // The pool is built only on the first call; later calls go straight to Reset.
        if (_elemetList.Count <= 0)
        {
            List<Coroutine> coroutineList = new List<Coroutine>();
            for (var i = 1; i <= ELEMENT_NUM; i++)
            {
                GameObject obj = Instantiate(element, content.transform, false);
                obj.GetComponent<CanvasGroup>().alpha = 0.0f;
                coroutineList.Add(StartCoroutine(obj.GetComponent<SCTopStampElementOwnObj>().Init(0, false)));
                _elemetList.Add(obj);
            }
            // All element coroutines are started first and then awaited, so they run side by side.
            foreach (Coroutine coroutine in coroutineList)
            {
                yield return coroutine;
            }

            foreach (var item in _elemetList)
            {
                item.SetActive(false);
            }
        }

        yield return StartCoroutine(Reset(stampIdDic));
    }


    public IEnumerator Reset(Dictionary<uint, bool> stampIdDic)
    {
        _stampIdDic = stampIdDic;

        content.GetComponent<GridLayoutGroup>().padding.left = _paddingDefaultLeft;
        content.GetComponent<GridLayoutGroup>().padding.right = _paddingDefaultRight;

        element.GetComponent<CanvasGroup>().alpha = 0.0f;
        element.SetActive(true);

        // The list is rebuilt from the content's current children, because column shifts reorder
        // siblings. Each child is hidden before being rebound.
        _elemetList.Clear();
        foreach (Transform child in content.transform)
        {
            child.GetComponent<CanvasGroup>().alpha = 0.0f;
            child.gameObject.SetActive(false);

            _elemetList.Add(child.gameObject);
        }

        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
        _anchoredPosPrev = new Vector2(0, 0);
        arrowRight.SetActive(false);
        arrowLeft.SetActive(false);
        _isDispArrow = false;

        int index = 0;
        List<Coroutine> coroutineList = new List<Coroutine>();
        foreach (KeyValuePair<uint, bool> stampIdPair in _stampIdDic)
        {
            // At most ELEMENT_NUM stamps are bound here; later stamps are reached only through
            // column shifts.
            if (index > (ELEMENT_NUM - 1))
            {
                break;
            }

            _elemetList[index].GetComponent<CanvasGroup>().alpha = 0.0f;
            _elemetList[index].SetActive(true);

            coroutineList.Add(StartCoroutine(_elemetList[index].GetComponent<SCTopStampElementOwnObj>().Reset(stampIdPair.Key, stampIdPair.Value)));
            index++;
        }
        if (coroutineList.Count > 0)
        {
            foreach (Coroutine coroutine in coroutineList)
            {
                yield return coroutine;
            }
        }

        // The right arrow starts visible only when the content is wider than this view.
        if (content.GetComponent<RectTransform>().sizeDelta.x > gameObject.GetComponent<RectTransform>().sizeDelta.x)
        {
            arrowRight.SetActive(true);
            _isDispArrow = true;
        }

        element.GetComponent<CanvasGroup>().alpha = 0.0f;
        element.SetActive(false);

        _colMin = 1;
        // Example: 250 stamps give _colMax = ceil(250 / 4) = 63, while _colNowMax = 100 / 4 = 25.
        // The right padding therefore grows by 38 column widths, so the scroll range covers every
        // stamp.
        _colMax = (int)(Mathf.CeilToInt((float)_stampIdDic.Count / ROW_CNT));
        _colNowMin = 1;
        _colNowMax = (int)(Mathf.CeilToInt(ELEMENT_NUM / ROW_CNT));

        if (_colMax > _colNowMax)
        {
            content.GetComponent<GridLayoutGroup>().padding.right += ((_colMax - _colNowMax) * (int)(_elementWidth + _elementSpace));
        }
    }

    public void ResetFrame(Dictionary<uint, bool> stampIdDic)
    {
        _stampIdDic = stampIdDic;

        // Only the frames of stamps present in the new dictionary are updated; no element is
        // rebound or moved.
        if (_elemetList.Count > 0)
        {
            foreach (GameObject item in _elemetList)
            {
                SCTopStampElementOwnObj elementOwnObj = item.GetComponent<SCTopStampElementOwnObj>();

                if (_stampIdDic.ContainsKey(elementOwnObj.GetStampId()))
                {
                    elementOwnObj.SetFrame(_stampIdDic[elementOwnObj.GetStampId()]);
                }
            }
        }
    }

    private IEnumerator SetColFirst()
    {
        // Runs only when there are columns to the left of the window and no shift is in progress.
        if (!_isUpdate && _colNowMin > _colMin)
        {
            _isUpdate = true;

            // Moving one column width from the left padding to the right, while inserting one
            // column at the front, keeps the visible stamps where they were.
            content.GetComponent<GridLayoutGroup>().padding.left -= (int)(_elementWidth + _elementSpace);
            content.GetComponent<GridLayoutGroup>().padding.right += (int)(_elementWidth + _elementSpace);

            List<Coroutine> coroutineList = new List<Coroutine>();

            // 1列作る
            for (long i = 0; i < ROW_CNT; i++)
            {
                uint eleNum = 1;
                uint id = 0;
                bool frame = false;
                foreach (KeyValuePair<uint, bool> pair in _stampIdDic)
                {
                    // Picks the stamp at 1-based position (_colNowMin - 1) * 4 - i, which walks
                    // the column just before the window from its bottom row up. Each pick is moved
                    // to the front, so the column ends up in top-to-bottom order. Example:
                    // _colNowMin 3 gives positions 8, 7, 6, 5, laid out as 5, 6, 7, 8.
                    if ((((_colNowMin - 1) * ROW_CNT) - i) == eleNum)
                    {
                        id = pair.Key;
                        frame = pair.Value;
                        break;
                    }

                    eleNum++;
                }

                // The last child is recycled to the front, which relies on the pool having exactly
                // 100 children.
                GameObject resetObj = content.transform.GetChild(99).gameObject;
                resetObj.GetComponent<CanvasGroup>().alpha = 0.0f;
                resetObj.SetActive(true);
                resetObj.transform.SetAsFirstSibling();

                coroutineList.Add(StartCoroutine(resetObj.GetComponent<SCTopStampElementOwnObj>().Reset(id, frame)));
            }

            if (coroutineList.Count > 0)
            {
                foreach (Coroutine coroutine in coroutineList)
                {
                    yield return coroutine;
                } 
            }

            // The window and the saved position move one column to the left.
            _colNowMin -= 1;
            _colNowMax -= 1;
            _anchoredPosPrev.x += _elementWidth + _elementSpace;
            _isUpdate = false;
        }
    }
    private IEnumerator SetColLast()
    {
        if (!_isUpdate && _colNowMax < _colMax)
        {
            _isUpdate = true;

            List<Coroutine> coroutineList = new List<Coroutine>();

            // The mirror of SetColFirst: padding moves from right to left while one column is
            // appended at the end.
            content.GetComponent<GridLayoutGroup>().padding.left += (int)(_elementWidth + _elementSpace);
            content.GetComponent<GridLayoutGroup>().padding.right -= (int)(_elementWidth + _elementSpace);

            for (long i = 0; i < ROW_CNT; i++)
            {
                uint eleNum = 1;
                uint id = 0;
                bool frame = false;
                foreach (KeyValuePair<uint, bool> pair in _stampIdDic)
                {
                    // Binds positions _colNowMax * 4 + 1 to + 4. Example: _colNowMax 25 gives 101
                    // to 104. With 250 stamps, the last column's positions 251 and 252 match
                    // nothing and keep id 0 and frame false.
                    if (((_colNowMax * ROW_CNT) + i + 1) == eleNum)
                    {
                        id = pair.Key;
                        frame = pair.Value;
                        break;
                    }

                    eleNum++;
                }
                // The first child is recycled to the end.
                GameObject resetObj = content.transform.GetChild(0).gameObject;
                resetObj.GetComponent<CanvasGroup>().alpha = 0.0f;
                resetObj.SetActive(true);
                resetObj.transform.SetAsLastSibling();

                coroutineList.Add(StartCoroutine(resetObj.GetComponent<SCTopStampElementOwnObj>().Reset(id, frame)));
            }

            if (coroutineList.Count > 0)
            {
                foreach (Coroutine coroutine in coroutineList)
                {
                    yield return coroutine;
                }
            }

            _colNowMin += 1;
            _colNowMax += 1;
            // The saved position moves one column width further negative, matching the content
            // having scrolled left.
            _anchoredPosPrev.x -= _elementWidth + _elementSpace;
            _isUpdate = false;
        }
    }

    void Update()
    {
        // Column shifting applies only when there are more stamps than pooled elements.
        if (_stampIdDic.Count > ELEMENT_NUM && !_isUpdate)
        {
            // Scrolling two column widths left of the saved position appends a column at the end;
            // scrolling right of it brings one back at the front. Example: with 100-wide cells and
            // no spacing, a saved 0 and a position below -200 trigger SetColLast, after which the
            // saved position is -100.
            if (content.GetComponent<RectTransform>().anchoredPosition.x < _anchoredPosPrev.x - ((_elementWidth + _elementSpace) * 2))
            {
                StartCoroutine(SetColLast());
            }

            if (content.GetComponent<RectTransform>().anchoredPosition.x > _anchoredPosPrev.x)
            {
                StartCoroutine(SetColFirst());
            }
        }

        if (_isDispArrow)
        {
            // One element width as a fraction of the content width sets a margin at each end of
            // the scrollbar where that arrow is hidden. Example: 100 over 2000 gives 0.05, so a
            // value of 0.03 hides the left arrow, above 0.95 hides the right, and values in
            // between show both.
            float moveSizeByElement = (_elementWidth / content.GetComponent<RectTransform>().sizeDelta.x);

            if (scrollBar.value < moveSizeByElement && arrowLeft.activeInHierarchy)
            {
                arrowLeft.SetActive(false);
            }
            if (scrollBar.value > (1 - moveSizeByElement) && arrowRight.activeInHierarchy)
            {
                arrowRight.SetActive(false);
            }
            if (moveSizeByElement <= scrollBar.value && scrollBar.value <= (1 - moveSizeByElement))
            {
                if (!arrowLeft.activeInHierarchy)
                {
                    arrowLeft.SetActive(true);
                }

                if (!arrowRight.activeInHierarchy)
                {
                    arrowRight.SetActive(true);
                }
            }
        }
    }
}
