//---------------------------------------------------------
/** @file	TrophyIconAgent.cs
    @brief	強豪大会トロフィー画像取得 クラス
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class TrophyIconAgent
	@brief	強豪大会トロフィー画像取得 クラス
	大会(TmId)ごとのバンドルに、開催回(TmNo)・賞品の種類・画像の種類ごとの画像が入る.
 */
public class TrophyIconAgent : AgentBase
{
    /// 賞品の種類 (TMDataManager.GetTrophyIconTypeItem: 1位 トロフィー, 100位まで 盾, 他 メダル)
    public enum TYPE_ITEM
    {
        NONE = 0,
        /// <summary>
        /// Member names are lowercased into the asset name, so renaming TYPE_ITEM or TYPE_IMAGE
        /// members changes the files looked up. Their numbers only travel in the sub values.
        /// </summary>
        TROPHY,
        SHIELD,
        MEDAL,
    }

    /// 画像の種類
    public enum TYPE_IMAGE
    {
        NONE = 0,
        ICON,       // アイコン
        PHOTO,      // 写真
        ANIM,       // 演出用
        ILLUST,     // イラスト
    }

    /// <summary>
    /// There is one bundle per tournament, with the id padded to five digits: tmId 12 gives
    /// packdata/trophy/trophypack_00012.
    /// </summary>
    private readonly string BUNDLE_PATH_BASE = "packdata/trophy/trophypack_{0:d5}";
    private readonly string ASSET_NAME_BASE = "trophy_{0:d5}_{1:d3}_{2}_{3}";
    /**
        @brief	コンストラクタ
     */
    public TrophyIconAgent()
    {
    }

    /**
        @brief	トロフィー画像取得
        @param	proc	コールバック
        @param	tmId	大会ID
        @param	tmNo	開催回
        @param	item	賞品の種類
        @param	image	画像の種類
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint tmId, uint tmNo, TYPE_ITEM item, TYPE_IMAGE image)
    {
        // Both entry points pack the same four values, in the same order, into sub1 to sub4. Exec
        // yields a Texture2D and ExecSprite a Sprite.
        Exec<TrophyIconAgent>(proc, 0, tmId, tmNo, (uint)item, (uint)image);
    }

    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint tmId, uint tmNo, TYPE_ITEM item, TYPE_IMAGE image)
    {
        ExecSprite<TrophyIconAgent>(proc, 0, tmId, tmNo, (uint)item, (uint)image);
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        uint tmId = this._sub1;
        uint tmNo = this._sub2;
        TYPE_ITEM item = (TYPE_ITEM)this._sub3;
        TYPE_IMAGE image = (TYPE_IMAGE)this._sub4;
        // A tmId of 0, or a NONE item or image, loads nothing. tmNo is not checked, so 0 gives a
        // _000 segment.
        if (tmId != 0 && item != TYPE_ITEM.NONE && image != TYPE_IMAGE.NONE)
        {
            // 例: 大会 12 第3回 1位の写真 → trophy_00012_003_trophy_photo
            string bundlePath = string.Format(this.BUNDLE_PATH_BASE, tmId);
            string assetName = string.Format(this.ASSET_NAME_BASE, tmId, tmNo, item.ToString().ToLower(), image.ToString().ToLower());
            yield return this.loadTextureFromAssetBundle(bundlePath, assetName);
        }
    }
}

}
