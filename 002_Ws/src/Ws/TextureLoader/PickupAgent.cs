//---------------------------------------------------------
/** @file	PickupAgent.cs
    @brief	ピックアップバナー取得 クラス
    @date	2016/06/06
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class PickupAgent
	@brief	ピックアップ画像取得 クラス
 */
public class PickupAgent : AgentBase
{
    private readonly string BUNDLE_PATH     = "packdata/pickup/{1:d9}/pickpack_{0:d9}";
    private readonly string ASSET_NAME_BASE = "pickup_{0:d9}_{1}";
    /**
        @brief	コンストラクタ
     */
    public PickupAgent()
    {
    }

    /**
        @brief	ピックアップ画像取得
        @param	proc	コールバック
        @param	pickupId	ピックアップID
        @param  lang    ピックアップ画像の言語指定
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint pickupId, CSDEF.OPTION.LANGUAGE lang = CSDEF.OPTION.LANGUAGE.NONE)
    {
        // The language goes through CheckLanguage before it is stored, so the loader uses the
        // value CheckLanguage returns.
        Exec<PickupAgent>(proc, 0, pickupId, (uint)CheckLanguage(lang));
    }

    /**
        @brief	ピックアップ画像画像取得
        @param	proc	コールバック
        @param	pickupId	ピックアップID
        @param  lang    ピックアップ画像の言語指定
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint pickupId, CSDEF.OPTION.LANGUAGE lang = CSDEF.OPTION.LANGUAGE.NONE)
    {
        ExecSprite<PickupAgent>(proc, 0, pickupId, (uint)CheckLanguage(lang));
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        uint pickupId = this._sub1;
        CSDEF.OPTION.LANGUAGE lang = (CSDEF.OPTION.LANGUAGE)this._sub2;
        // Pickup id 0 loads nothing.
        if (pickupId != 0)
        {
            // Both the group folder and the pack name are padded to nine digits, with the group
            // taken from GetGroupId.
            string bundleName = string.Format(this.BUNDLE_PATH, pickupId, GetGroupId(pickupId));
            // The language part is the lower-cased enum member name.
            string assetName = string.Format(this.ASSET_NAME_BASE, pickupId, lang.ToString().ToLower());
            yield return this.loadTextureFromAssetBundle(bundleName, assetName);
        }
    }
}

}
