//---------------------------------------------------------
/** @file	StampAgent.cs
    @brief	スタンプ画像取得 クラス
    @date	2014/08/02
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class StampAgent
	@brief	スタンプ画像取得 クラス
 */
public class StampAgent : AgentBase
{
    private readonly string BUNDLE_PATH_BASE    = "ws/menu/stamp_icon/menu_stamp_icon";
    private readonly string BUNDLE_PATH_SUB     = "ws/menu/stamp_icon/menu_stamp_icon_sub";
    /// <summary>
    /// The stamp id is padded to at least five digits: 123 becomes "stp_00123".
    /// </summary>
    private readonly string ASSET_NAME_BASE     = "stp_{0:d5}";
    /**
        @brief	コンストラクタ
     */
    public StampAgent()
    {
    }

    /**
        @brief	スタンプ画像取得
        @param	proc	コールバック
        @param	stampId	スタンプID
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint stampId )
    {
        // Unlike most agents, this passes CSDEF.REWARD.CATE.STAMP as the category, with the stamp
        // id in the first sub slot.
        Exec<StampAgent>(proc, CSDEF.REWARD.CATE.STAMP, stampId);
    }

    /**
        @brief	スタンプ画像画像取得
        @param	proc	コールバック
        @param	stampId	スタンプID
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint stampId)
    {
        ExecSprite<StampAgent>(proc, CSDEF.REWARD.CATE.STAMP, stampId);
    }

    /// スタンプ画像のアセットパス取得
    private string GetBundlePath( uint stampId )
    {
        // Every stamp resolves to BUNDLE_PATH_BASE, whatever the id.
        string bundlePath = this.BUNDLE_PATH_BASE;
        return bundlePath;
    }

    /// スタンプ画像のアセットネーム取得
    private string GetAssetName( uint stampId ){
        // Uses the same zero-padded pattern for every stamp id, so the name is never empty.
        string assetName = string.Format(ASSET_NAME_BASE, stampId);
        return assetName;
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        uint stampId = this._sub1;

        // The bundle path and the asset name are both derived from the stamp id read from _sub1.
        string bundlePath = this.GetBundlePath(stampId);
        string assetName = this.GetAssetName(stampId);

        // The load runs only when both the bundle path and the asset name are non-empty.
        if( !string.IsNullOrEmpty(bundlePath) && !string.IsNullOrEmpty(assetName)){
            yield return this.loadTextureFromAssetBundle(bundlePath, assetName);
        }
    }
}

}
