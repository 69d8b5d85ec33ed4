/*
 * Displays the medal sprite for an EP level on the attached Image, crossfading between levels.
 * Setting EpLevel to a new non-negative value shows the sprite at once when no medal is displayed.
 * Otherwise it fades the current medal out over CHANGE_SEC, swaps in the new sprite and fades it
 * back in, keeping IsBusy true until the fade-in completes. _nowLevel and _nextLevel use -1 for no
 * medal.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;

[RequireComponent(typeof(Image))]
public class TBnxEpMedalIcon : MonoBehaviour
{
    private const float CHANGE_SEC = 0.1f;

    private Image _icon = null;

    [SerializeField]
    private List<Sprite> _medalSprites = new List<Sprite>();

    private int _nowLevel = -1;
    private int _nextLevel = -1;

    public bool IsBusy { get; private set; }

    // 表示中のレベル
    public int EpLevel
    {
        get { return _nowLevel; }
        // Negative values are ignored here; hiding the medal goes through Clear instead.
        set { if (value != _nowLevel && value >= 0) changeLevel(value); }
    }

    private void Awake()
    {
        _icon = GetComponent<Image>();

        _nowLevel = -1;
        _nextLevel = -1;

        _icon.SetSpriteAndEnabled(null);
        _icon.color = Color.clear;
    }

    public void Clear()
    {
        iTween.Stop(gameObject);

        _nowLevel = -1;
        _nextLevel = -1;

        _icon.SetSpriteAndEnabled(null);
        _icon.color = Color.clear;

        IsBusy = false;
    }

    private Sprite getSprite(int level)
    {
        // Level 5 looks for a sprite named EpMedal_ico_005; if none matches, the result is null.
        string name = string.Format("EpMedal_ico_{0:d3}", level);
        var sprite = _medalSprites.FirstOrDefault(spr => spr.name == name);
        return sprite;
    }

    private void changeLevel(int newLevel)
    {
        Sprite newSprite = getSprite(newLevel);

        // 表示中のメダルがない
        if (_nowLevel < 0)
        {
            _icon.SetSpriteAndEnabled(newSprite);
            _icon.color = Color.white;
            _nowLevel = newLevel;
        }
        else
        {
            IsBusy = true;

            // Stopping first replaces any fade still running, so the latest request sets
            // _nextLevel.
            iTween.Stop(gameObject);
            iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", CHANGE_SEC, "onupdate", "onUpdateValue",
                "oncomplete", "onCompleteErase"));

            _nextLevel = newLevel;
        }
    }

    private void onUpdateValue(float rate)
    {
        _icon.color = new Color(1.0f, 1.0f, 1.0f, rate);
    }

    private void onCompleteErase()
    {
        _icon.SetSpriteAndEnabled(getSprite(_nextLevel));

        // _nowLevel changes only when the new sprite is applied, so EpLevel reports the old level
        // during the fade-out.
        _nowLevel = _nextLevel;
        _nextLevel = -1;

        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", CHANGE_SEC, "onupdate", "onUpdateValue",
            "oncomplete", "onCompleteDisp"));
    }

    private void onCompleteDisp()
    {
        IsBusy = false;
    }
}
