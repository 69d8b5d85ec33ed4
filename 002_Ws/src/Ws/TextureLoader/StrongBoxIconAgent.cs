//---------------------------------------------------------
/** @file	StrongBoxIconAgent.cs
    @brief	EP報酬の宝箱画像取得 クラス
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class StrongBoxIconAgent
	@brief	EP報酬の宝箱画像取得 クラス
 */
public class StrongBoxIconAgent : AgentBase
{
    private readonly string BUNDLE_PATH     = "ws/menu/match/ep/menu_match_ep_reward";
    /// <summary>
    /// d3 pads the box value to three digits, so a value of 7 gives Menu_img_box_007.
    /// </summary>
    private readonly string ASSET_NAME_BASE = "Menu_img_box_{0:d3}";
    private readonly string ASSET_NAME_OPEN = "_open";
    /**
        @brief	コンストラクタ
     */
    public StrongBoxIconAgent()
    {
    }

    /**
        @brief	宝箱画像取得
        @param	proc	コールバック
        @param	box		箱の種類
        @param	isOpen	開いた箱
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, CSDEF.REWARD.BOX box, bool isOpen = false)
    {
        // The box goes into the first sub value and isOpen as 1 or 0 into the second;
        // loadTextureProc reads them back as _sub1 and _sub2.
        ExecSprite<StrongBoxIconAgent>(proc, 0, (uint)box, isOpen ? 1u : 0u);
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        CSDEF.REWARD.BOX box = (CSDEF.REWARD.BOX)this._sub1;
        // 箱なしは読まない(コールバックには null)
        if (box != CSDEF.REWARD.BOX.NONE)
        {
            // 例: 金の箱 → Menu_img_box_003, 開いた金の箱 → Menu_img_box_003_open
            string assetName = string.Format(this.ASSET_NAME_BASE, (int)box);
            // Any non-zero value counts as open.
            if (this._sub2 != 0)
            {
                assetName += this.ASSET_NAME_OPEN;
            }
            // Loading happens only on this branch; for NONE the coroutine ends without loading
            // anything.
            yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName);
        }
    }
}

}
