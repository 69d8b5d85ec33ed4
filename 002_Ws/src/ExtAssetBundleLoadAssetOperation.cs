using AssetBundles;
using UnityEngine;
using Ws;

internal static class ExtAssetBundleLoadAssetOperation
{
    //----------------
    // spriteを取得。
    // spriteアセットじゃなく、texture2dアセットだったり場合を考慮。
    //----------------
    public static Sprite GetAssetSprite(this AssetBundleLoadAssetOperation request )
    {
        // Falls back to a texture and builds a sprite from it when the asset was not stored as a
        // Sprite.
        Sprite spr = request.GetAsset<Sprite>(  );

        if ( spr == null )
        {
            Texture2D tex = request.GetAsset<Texture2D>(  );
            spr = Util.CreateSprite( tex );
        }

        return spr;
    } 
}
