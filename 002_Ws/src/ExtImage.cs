using UnityEngine.UI;

using UnityEngine;

internal static class ExtImage
{
    //---------------
    // spriteをセットして、表示、非表示を切替。画面で多用するのでメソッドにまとめる
    //---------------
    public static void SetSpriteAndEnabled( this Image img, Sprite spr )
    {
        if( img == null )
        {
            return;
        }

        img.sprite  = spr;
        // A null sprite hides the image, so no empty image is drawn.
        img.enabled = ( spr != null );
    }

}
