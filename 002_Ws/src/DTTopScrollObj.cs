/*
 * Shows a card list as a vertically scrolling grid of five columns backed by a fixed pool of ten
 * rows. Init builds and blanks the pool. SetUpElement takes a card-id-to-open-flag dictionary and
 * fills the first rows through SetUpElementRow. When more than ten rows are needed, it enlarges
 * the grid's bottom padding to stand in for the rows not built. While scrolling, Update moves the
 * top row's cells to the bottom or the reverse, shifts one row's height between top and bottom
 * padding, and refills the moved row from the dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DTTopScrollObj :MonoBehaviour
{
    public GameObject content;
    public GameObject element;

    private const uint ELEMENT_NUM_MAX = 50;

    private const uint ELEMENT_COLUMN_MAX = 5;
    private const uint ELEMENT_ROW_MAX = 10;

    private System.Action<uint, bool> _callbackOnClick = null;

    private ScrollRectEx _scrollRectEx;

    private bool _isInfinit = false;
    private float _eHeight = 0;
    private float _space = 0;

    private bool _isUpdate;

    private GridLayoutGroup _grid;
    private RectTransform _rectTransformContent;
    private float _anchoredPosContentPrev = 0;
    private RectOffset _padding;
    private RectOffset _paddingInit;

    /// <summary>
    /// Cells by 1-based row, then 1-based column. Recycling adds row keys as it goes, each pointing
    /// at the cells of the key ten below it, so keys k and k+10 share the same GameObjects.
    /// </summary>
    private Dictionary<uint, Dictionary<uint, GameObject>> _elements = new Dictionary<uint, Dictionary<uint, GameObject>>();

    /// <summary>
    /// _rowMinNow to _rowMaxNow are the rows the pool currently backs; _rowMax is the row count the
    /// whole dictionary needs.
    /// </summary>
    private uint _rowMinNow = 1;
    private uint _rowMaxNow = ELEMENT_ROW_MAX;
    private uint _rowMax = ELEMENT_ROW_MAX;

    /// <summary>
    /// Card id to open flag; cells are filled in this dictionary's enumeration order, five per row.
    /// </summary>
    private Dictionary<uint, bool> _directory = new Dictionary<uint, bool>();

    private bool _isLoadIcon = true;

    public bool IsLoadIcon
    {
        get
        {
            return _isLoadIcon;
        }
        set
        {
            _isLoadIcon = value;
        }
    }

    public uint RowMaxNow
    {
        get
        {
            return _rowMaxNow;
        }
    }

    /// <summary>
    /// Must precede each SetUpElement, since only here are padding, scroll position and row
    /// counters reset; SetUpElement adds to the bottom padding every time it finds extra rows.
    /// </summary>
    public IEnumerator Init(System.Action<uint, bool> callbackOnClick)
    {
        // The template is made active but transparent so its clones are active and coroutines can
        // be started on them; it is deactivated again once their Init calls finish.
        element.GetComponent<CanvasGroup>().alpha = 0;
        element.SetActive(true);

        List<Coroutine> coroutineList = new List<Coroutine>();

        _callbackOnClick = callbackOnClick;

        if (_scrollRectEx == null)
        {
            _scrollRectEx = GetComponent<ScrollRectEx>();
        }

        if (_grid == null)
        {
            _grid = content.GetComponent<GridLayoutGroup>();
        }

        if (_padding == null)
        {
            // GridLayoutGroup.padding returns its RectOffset object, so edits through _padding
            // change the grid itself; _paddingInit keeps a separate copy of the starting values.
            _padding = _grid.padding;
        }

        if (_paddingInit == null)
        {
            _paddingInit = new RectOffset()
            {
                left = _padding.left,
                right = _padding.right,
                top = _padding.top,
                bottom = _padding.bottom
            };
        }

        if (_rectTransformContent == null)
        {
            _rectTransformContent = content.GetComponent<RectTransform>();
        }

        // Cell height and vertical spacing are read once; their sum is the row pitch used by every
        // scrolling threshold.
        if (_eHeight == 0)
        {
            _eHeight = _grid.cellSize.y;
        }

        if (_space == 0)
        {
            _space = _grid.spacing.y;
        }

        for (uint j = _rowMinNow; j <= _rowMaxNow; j++)
        {
            for (uint i = 1; i <= ELEMENT_COLUMN_MAX; i++)
            {
                if (!_elements.ContainsKey(j))
                {
                    _elements.Add(j, new Dictionary<uint, GameObject>());
                }

                if (!_elements[j].ContainsKey(i))
                {
                    GameObject instance = Instantiate(element, content.transform, false);
                    _elements[j].Add(i, instance);
                }

                coroutineList.Add(StartCoroutine(_elements[j][i].GetComponent<DTTopElementObj>().Init(0, false, false, null, true)));
            }
        }

        for (uint j = 1; j <= ELEMENT_ROW_MAX; j++)
        {
            for (uint i = 1; i <= ELEMENT_COLUMN_MAX; i++)
            {
                _elements[j][i].transform.SetAsLastSibling();
            }
        }

        _anchoredPosContentPrev = 0;

        _rectTransformContent.anchoredPosition = new Vector2(_rectTransformContent.anchoredPosition.x, 0);

        _padding.top = _paddingInit.top;
        _padding.bottom = _paddingInit.bottom;

        _rowMinNow = 1;
        _rowMaxNow = ELEMENT_ROW_MAX;
        _rowMax = ELEMENT_ROW_MAX;

        if (coroutineList.Count > 0)
        {
            foreach (var coroutine in coroutineList)
            {
                yield return coroutine;
            }
        }

        element.SetActive(false);
    }

    public void InitVelocity()
    {
        if (_scrollRectEx == null)
        {
            return;
        }

        _scrollRectEx.velocity = Vector2.zero;
    }

    /// <summary>
    /// Does nothing when the dictionary is empty. Otherwise the row is first blanked as active
    /// cells. Then the dictionary is walked, counting column i and row j, and only entries landing
    /// on this row are applied. Example: with 12 cards and row 3, entries 11 and 12 fill columns 1
    /// and 2, the walk ends with i at 3, and columns 3 to 5 are hidden.
    /// </summary>
    public IEnumerator SetUpElementRow(uint row)
    {
        if (_directory.Count > 0)
        {
            List<Coroutine> coroutineList = new List<Coroutine>();

            for (uint n = 1; n <= ELEMENT_COLUMN_MAX; n++)
            {
                coroutineList.Add(StartCoroutine(_elements[row][n].GetComponent<DTTopElementObj>().Init(0, false, true, null, IsLoadIcon)));
            }

            if (coroutineList.Count > 0)
            {
                foreach (var coroutine in coroutineList)
                {
                    yield return coroutine;
                }
            }

            coroutineList.Clear();

            uint i = 1;
            uint j = 1;

            foreach (KeyValuePair<uint, bool> dir in _directory)
            {
                if (j == row)
                {
                    coroutineList.Add(StartCoroutine(_elements[j][i].GetComponent<DTTopElementObj>().Init(dir.Key, dir.Value, true,
                    (uint cardId, bool isOpen) =>
                    {
                        _callbackOnClick(cardId, isOpen);
                    }, IsLoadIcon)));
                }

                i++;

                if (i > ELEMENT_COLUMN_MAX)
                {
                    j++;

                    if (j > row)
                    {
                        break;
                    }

                    i = 1;
                }
            }

            if (i <= ELEMENT_COLUMN_MAX)
            {
                for (uint n = i; n <= ELEMENT_COLUMN_MAX; n++)
                {
                    coroutineList.Add(StartCoroutine(_elements[row][n].GetComponent<DTTopElementObj>().Init(0, false, false, null, IsLoadIcon)));
                }
            }

            if (coroutineList.Count > 0)
            {
                foreach (var coroutine in coroutineList)
                {
                    yield return coroutine;
                }
            }
        }

        yield break;
    }

    public IEnumerator SetUpElement(Dictionary<uint, bool> directory)
    {
        _isUpdate = true;

        _directory = directory;

        List<Coroutine> coroutineList = new List<Coroutine>();

        // Example: 73 cards need ceil(73/5) = 15 rows, of which only 10 are built.
        _rowMax = (uint)Mathf.Ceil((float)_directory.Count / (float)ELEMENT_COLUMN_MAX);
        _rowMinNow = 1;
        _rowMaxNow = _rowMax > ELEMENT_ROW_MAX ? ELEMENT_ROW_MAX : _rowMax;

        for (uint j = _rowMinNow; j <= _rowMaxNow; j++)
        {
            coroutineList.Add(StartCoroutine(SetUpElementRow(j)));
        }

        if (coroutineList.Count > 0)
        {
            foreach (var coroutine in coroutineList)
            {
                yield return coroutine;
            }
        }

        yield return 10;

        _isInfinit = false;

        if (_rowMax > _rowMaxNow)
        {
            _isInfinit = true;
        }

        if (_isInfinit)
        {
            // For the 15-row example this adds 5 cell heights and 4 spacings.
            _padding.bottom += (int)((_rowMax - _rowMaxNow) * _eHeight + (_rowMax - _rowMaxNow - 1) * _space);
        }

        _scrollRectEx.verticalScrollbar.transform.gameObject.SetActive(false);
        _scrollRectEx.verticalScrollbar.transform.gameObject.SetActive(true);

        _isUpdate = false;

        yield break;
    }

    /// <summary>
    /// Recycles the top row to the bottom. The cells of row _rowMinNow, reached through key
    /// _rowMaxNow+1, become last siblings. One row pitch moves from bottom padding to top padding
    /// so cells already on screen keep their place. The new row is filled by a coroutine that is
    /// not waited on.
    /// </summary>
    private void MoveFirstToLast()
    {
        if (_rowMaxNow + 1 <= _rowMax && !_isUpdate)
        {
            _isUpdate = true;

            if (!_elements.ContainsKey(_rowMaxNow + 1))
            {
                _elements.Add(_rowMaxNow + 1, new Dictionary<uint, GameObject>());
            }

            for (uint i = 1; i <= ELEMENT_COLUMN_MAX; i++)
            {
                if (!_elements[_rowMaxNow + 1].ContainsKey(i))
                {
                    // A key created on an earlier pass is kept; it already points at the same
                    // cells as _rowMinNow.
                    _elements[_rowMaxNow + 1].Add(i, _elements[_rowMinNow][i]);
                }

                _elements[_rowMaxNow + 1][i].transform.SetAsLastSibling();
            }

            _padding.top += (int)(_eHeight + _space);
            _padding.bottom -= (int)(_eHeight + _space);

            StartCoroutine(SetUpElementRow(_rowMaxNow + 1));

            _rowMaxNow++;
            _rowMinNow++;

            _anchoredPosContentPrev += _eHeight + _space;

            _isUpdate = false;
        }
    }

    /// <summary>
    /// Reverse of MoveFirstToLast. The bottom row's cells become first siblings, column 5 first so
    /// that column 1 ends up first. One row pitch goes back from top to bottom padding. Because
    /// _rowMinNow never drops below 1, this unsigned check stops at the top.
    /// </summary>
    private void MoveLastToFirst()
    {
        if (_rowMinNow - 1 > 0 && !_isUpdate)
        {
            _isUpdate = true;

            for (uint i = ELEMENT_COLUMN_MAX; i >= 1; i--)
            {
                _elements[_rowMaxNow][i].transform.SetAsFirstSibling();
            }

            _padding.top -= (int)(_eHeight + _space);
            _padding.bottom += (int)(_eHeight + _space);

            StartCoroutine(SetUpElementRow(_rowMinNow - 1));

            _rowMaxNow--;
            _rowMinNow--;

            _anchoredPosContentPrev -= _eHeight + _space;

            _isUpdate = false;
        }
    }

    private float GetRowPosY(uint row)
    {
        return (_padding.top + _eHeight * row + _space * (row - 1)) - (_eHeight / 2);
    }

    /// <summary>
    /// Positive y velocity means the content is moving up. Example with pitch 210 (cell 200,
    /// spacing 10): from prev 0, the top row is recycled once y passes 420, prev becomes 210 and
    /// the next recycle comes after 630. Going back, a row returns to the top while y stays below
    /// prev plus 420.
    /// </summary>
    private void Update()
    {
        if (_isInfinit)
        {
            if (!_isUpdate)
            {
                if (_scrollRectEx.velocity.y > 0)
                {
                    if (_rectTransformContent.anchoredPosition.y - (_eHeight + _space) * 2 > _anchoredPosContentPrev)
                    {
                        MoveFirstToLast();
                    }
                }

                if (_scrollRectEx.velocity.y < 0)
                {
                    if (_rectTransformContent.anchoredPosition.y - (_eHeight + _space) * 2 < _anchoredPosContentPrev)
                    {
                        MoveLastToFirst();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies Update's thresholds to a caller-supplied velocity without checking _isInfinit or
    /// _isUpdate; the Move methods' own guards still stop them past the first or last row.
    /// </summary>
    public void ForceUpdate(float velocity)
    {
        if (velocity > 0)
        {
            if (_rectTransformContent.anchoredPosition.y - (_eHeight + _space) * 2 > _anchoredPosContentPrev)
            {
                MoveFirstToLast();
            }
        }

        if (velocity < 0)
        {
            if (_rectTransformContent.anchoredPosition.y - (_eHeight + _space) * 2 < _anchoredPosContentPrev)
            {
                MoveLastToFirst();
            }
        }
    }

    /// <summary>
    /// Replaces the stored dictionary and sets each pooled cell's mask to the inverse of its card's
    /// open flag; cells whose card id is not a key keep their mask.
    /// </summary>
    public void UpdateMask(Dictionary<uint, bool> cards)
    {
        _directory = cards;

        foreach (Dictionary<uint, GameObject> elements in _elements.Values)
        {
            foreach (GameObject element in elements.Values)
            {
                DTTopElementObj element_obj = element.GetComponent<DTTopElementObj>();

                if (cards.ContainsKey(element_obj.CardId))
                {
                    element_obj.SetMask(!cards[element_obj.CardId]);
                }
            }
        }
    }
}
