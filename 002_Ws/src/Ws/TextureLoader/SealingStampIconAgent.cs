//---------------------------------------------------------
/** @file	SealingStampIconAgent.cs
    @brief	 封印弾画像取得 クラス
    @date	2016/02/16
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class SealingStampIconAgent
	@brief	 封印弾画像取得 クラス
 */
public class SealingStampIconAgent : AgentBase
{
    private readonly string BUNDLE_PATH     = VsModeDataManager.VS_MODE_MAIN_BUNDLE_SUB;
    private readonly string ASSET_NAME_BASE = "VS_img_stamp_{0:d4}";
    /**
        @brief	コンストラクタ
     */
    public SealingStampIconAgent()
    {
    }
    
    /**
        @brief	封印弾画像取得
        @param	proc	コールバック
        @param	rank	ランク
        @param	lang	言語指定
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint rank, CSDEF.OPTION.LANGUAGE lang = CSDEF.OPTION.LANGUAGE.NONE)
    {
        // The language is stored in the second slot without going through CheckLanguage.
        Exec<SealingStampIconAgent>(proc, 0, rank, (uint)lang);
    }

    /**
        @brief	封印弾画像取得
        @param	proc	コールバック
        @param	rank	ランク
        @param	lang	言語指定
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint rank, CSDEF.OPTION.LANGUAGE lang = CSDEF.OPTION.LANGUAGE.NONE)
    {
        ExecSprite<SealingStampIconAgent>(proc, 0, rank, (uint)lang);
    }

    

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        // The language is read back here, but the asset name does not use it, so every language
        // loads the same image.
        CSDEF.OPTION.LANGUAGE lang = (CSDEF.OPTION.LANGUAGE)this._sub2;
        // The rank is padded to four digits, so rank 3 gives "VS_img_stamp_0003".
        string assetName = string.Format(this.ASSET_NAME_BASE, this._sub1);
        yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName);
    }
}

}
