/*
 * Switches the button Image between a default and a tournament sprite, comparing sprite names so
 * an identical sprite is not reassigned. It then copies the sprite to a direct child named
 * ImageMask, if present, so a mask built by ButtonAction keeps clipping to the new shape. Any type
 * other than TOURNAMENT selects the default sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSpriteChanger : MonoBehaviour
{
    public enum TYPE
    {
        DEFAULT,
        TOURNAMENT,
    };

    [SerializeField]
    private Image _image;

    [SerializeField]
    private Sprite _spriteDefault;
    [SerializeField]
    private Sprite _spriteTournament;

    public void SetSprite(TYPE type)
    {
        switch (type)
        {
            case TYPE.TOURNAMENT:
                if (_image.sprite.name != _spriteTournament.name)
                {
                    _image.sprite = _spriteTournament;
                }
                break;
            default:
                if (_image.sprite.name != _spriteDefault.name)
                {
                    _image.sprite = _spriteDefault;
                }
                break;
        }

        // FindChild looks only at direct children, by exact name.
        if (gameObject.transform.childCount > 0 && gameObject.transform.FindChild("ImageMask"))
        {
            GameObject imageMask = gameObject.transform.FindChild("ImageMask").gameObject;
            if (imageMask && imageMask.GetComponent<Image>().sprite.name != _image.sprite.name)
            {
                imageMask.GetComponent<Image>().sprite = _image.sprite;
            }
        }
    }
}
