/*
 * Shows the sprite for a difficulty value on the attached Image, refreshing whenever Difficulty is
 * set and once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TBnxDiffIconObj : MonoBehaviour
{
    [SerializeField]
    private Sprite[] _sprites = new Sprite[3];

    private Image _icon = null;

    private CSDEF.EM.DIFFICULTY _difficulty;

    public CSDEF.EM.DIFFICULTY Difficulty {
        get
        {
            return _difficulty;
        }
        set
        {
            _difficulty = value;
            updateIcon();
        }
    }

    private void Awake()
    {
        _icon = GetComponent<Image>();
        updateIcon();
    }

    private void updateIcon()
    {
        Sprite sprite = null;

        if (_difficulty != CSDEF.EM.DIFFICULTY.NONE)
        {
            // CSDEF.EM.DIFFICULTY は難易度0始まりだのでスプライト取得用は-1
            int index = (int)_difficulty - 1;
            if (index >= 0 && index < _sprites.Length)
            {
                sprite = _sprites[index];
            }
        }

        // If Difficulty is set before Awake, only the value is stored; Awake then applies it.
        if (_icon != null)
        {
            _icon.SetSpriteAndEnabled(sprite);
        }
    }
}
