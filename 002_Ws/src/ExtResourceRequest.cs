using UnityEngine;
using Ws;

internal static class ExtResourceRequest
{
    //----------------
    // spriteを取得。
    // spriteアセットじゃなく、texture2dアセットだったり場合を考慮。
    //----------------
    public static Sprite GetAssetSprite(this ResourceRequest request )
    {
        // Builds a sprite from the texture when the loaded asset is a Texture2D rather than a
        // Sprite.
        Sprite spr = request.asset as Sprite;

        if ( spr == null )
        {
            Texture2D tex = request.asset as Texture2D;
            spr = Util.CreateSprite( tex );
        }

        return spr;
    } 
}
