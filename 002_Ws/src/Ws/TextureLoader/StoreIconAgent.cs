//---------------------------------------------------------
/** @file	StoreIconAgent.cs
    @brief	ストアアイコン取得 クラス
    @date	2015/01/02
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class StoreIconAgent
	@brief	ストアアイコン取得 クラス
 */
public class StoreIconAgent : AgentBase
{
    private readonly string BUNDLE_PATH     = "ws/menu/menu_common";
    private readonly string ASSET_NAME_BASE = "Store_ico_{0:d3}_coin";
    /**
        @brief	コンストラクタ
     */
    public StoreIconAgent()
    {
    }

    /**
        @brief	ストアアイコン取得
        @param	proc	コールバック
        @param	storeIcon	コインアイコングループID
        @param	small	小を使用するか、大を使用するか
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint storeIcon, bool small = false )
    {
        // The small flag is stored as 1 or 0 in the second slot.
        Exec<StoreIconAgent>(proc, CSDEF.REWARD.CATE.NONE, storeIcon, small ? 1 : (uint)0);
    }

    /**
        @brief	ストアアイコン画像取得
        @param	proc	コールバック
        @param	storeIcon	コインアイコングループID
        @param	small	小を使用するか、大を使用するか
     */
    public static void ExecSprite( System.Action<UnityEngine.Sprite> proc, uint storeIcon, bool small = false)
    {
        ExecSprite<StoreIconAgent>(proc, CSDEF.REWARD.CATE.NONE, storeIcon, small ? 1 : (uint)0 );
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        uint storeIcon = this._sub1;
        // Any nonzero value counts as small.
        bool isSmall = this._sub2 == 0 ? false : true;
        // Store icon 0 loads nothing.
        if (storeIcon != 0)
        {
            string assetName = string.Format(this.ASSET_NAME_BASE, storeIcon );
            if (isSmall)
            {
                // Small icons have their own asset with "_s" at the end, for example
                // "Store_ico_005_coin_s".
                assetName += "_s";
            }
            yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName );
        }
    }
}

}
