/*
 * Drives one card cell in the grid built by DTTopScrollObj. Init resets the cell to the dummy
 * sprite with its mask shown and shows or hides the GameObject. For active cells it also starts
 * SetIcon, which asks TextureLoader for the card's middle-size sprite and waits for the callback.
 * SetIcon then swaps the sprite in and, for open cards, hides the mask. _isLoadEnd gates OnClick,
 * so the stored callback fires only after that load has finished, or at once when no load was
 * started.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class DTTopElementObj : MonoBehaviour
{
    public GameObject icon;
    public GameObject mask;
    public Sprite dummy;

    private uint _cardId;
    private bool _isOpen;
    private bool _isActive;

    private System.Action<uint, bool> _callbackOnClick = null;

    private CardIcon _cardIcon;
    private bool _isLoadEnd;

    private Coroutine _coroutineSetIcon;

    public uint CardId
    {
        get
        {
            return _cardId;
        }
    }

    /// <summary>
    /// Returns after one frame without waiting for the sprite, so a caller that yields on it may
    /// still see the dummy sprite.
    /// </summary>
    public IEnumerator Init(uint cardId = 0, bool isOpen = false, bool isActive = false, System.Action<uint, bool> callbackOnClick = null, bool isLoadIcon = true)
    {
        _isLoadEnd = false;
        gameObject.GetComponent<CanvasGroup>().alpha = 0;

        _cardId = cardId;
        _isOpen = isOpen;
        _isActive = isActive;
        _callbackOnClick = callbackOnClick;

        if (_cardIcon == null)
        {
            _cardIcon = icon.GetComponent<CardIcon>();
        }

        SetActive(_isActive);

        icon.GetComponent<Image>().sprite = dummy;

        mask.SetActive(true);

        gameObject.GetComponent<CanvasGroup>().alpha = 1;

        if (_isActive && isLoadIcon)
        {
            // Stopping a load left over from an earlier Init keeps a late sprite for the previous
            // card from overwriting this one.
            if (_coroutineSetIcon != null)
            {
                StopCoroutine(_coroutineSetIcon);
                _coroutineSetIcon = null;
            }

            _coroutineSetIcon = StartCoroutine(SetIcon());
        }
        else
        {
            _isLoadEnd = true;
        }

        yield return 0;
    }

    private IEnumerator SetIcon()
    {
        Sprite sprite = null;
        bool isLoadEnd = false;

        // The callback only fills the locals; WaitWhile polls isLoadEnd each frame until it
        // arrives.
        TextureLoader.CardAgent.ExecSprite(
            (Sprite texture) =>
            {
                sprite = texture;
                isLoadEnd = true;
            },
            _cardId,
            CSDEF.CARD.SIZE.MIDDLE
        );

        yield return new WaitWhile(() =>
        {
            return !isLoadEnd;
        });

        icon.GetComponent<Image>().sprite = sprite;

        // Closed cards keep the mask over their real sprite.
        if (_isOpen)
        {
            mask.SetActive(false);
        }

        _isLoadEnd = true;
    }

    public void OnClick()
    {
        if (_isLoadEnd)
        {
            _callbackOnClick(_cardId, _isOpen);
        }
    }

    private void SetActive(bool isActive)
    {
        if (isActive && !gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        if (!isActive && gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetMask(bool flg)
    {
        // flg true means closed: the mask is shown and _isOpen cleared, with the sprite left as it
        // is.
        _isOpen = !flg;
        mask.SetActive(flg);
    }
}
