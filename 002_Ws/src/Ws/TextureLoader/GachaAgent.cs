//---------------------------------------------------------
/** @file	GachaAgent.cs
    @brief	ガチャ画像取得 クラス
    @date	2014/08/04
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class GachaAgent
	@brief	ガチャ画像取得 クラス
 */
public class GachaAgent : AgentBase
{
    /// <summary>
    /// {0} is the gacha id and {1} is the group id from GetGroupId. Both are zero-padded to at
    /// least five digits.
    /// </summary>
    private readonly string BUNDLE_PATH     = "packdata/gacha/{1:d5}/gchpack_{0:d5}";
    /// <summary>
    /// The fields are the gacha id (5 digits), subNo (2 digits) and the lower-cased language name.
    /// Gacha 12 with subNo 3 gives "gacha_00012_03_" followed by the language name.
    /// </summary>
    private readonly string ASSET_NAME_BASE = "gacha_{0:d5}_{1:d2}_{2}";
    /**
        @brief	コンストラクタ
     */
    public GachaAgent()
    {
    }
    
    /// subを特定の文字数に固定して数値に置き換え
    private static uint getValueFromParam(uint subNo, CSDEF.OPTION.LANGUAGE lang)
    {
        //上位16bitにsubId、下位16bitにlang
        uint value = (subNo << 16) | (uint)lang;
        // Both values must fit in 16 bits. The shift drops any subNo bits above 16, so 0x10001
        // comes back as 1, and a language value above 0xFFFF would spill into the subNo half.
        // subNo 3 with language value 2 packs to 0x00030002.
        return value;
    }

    //数値を2つの値に分解
    private static void getParamFromValue(uint value,out uint subNo, out CSDEF.OPTION.LANGUAGE lang )
    {
        // This is the inverse of getValueFromParam: 0x00030002 splits into subNo 3 and language
        // value 2.
        subNo = (value >> 16) & 0xFFFF;
        lang = (CSDEF.OPTION.LANGUAGE)(value & 0xFFFF);
    }

    /**
        @brief	ガチャ画像取得
        @param	proc	コールバック
        @param	gachaId	ガチャーID
        @param  subNo    規約画像等の差分番号
        @param  lang    ガチャ画像の言語指定
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint gachaId, uint subNo = 0, CSDEF.OPTION.LANGUAGE lang = CSDEF.OPTION.LANGUAGE.NONE)
    {
        // The language goes through CheckLanguage before packing, so loadTextureProc receives that
        // result rather than the raw argument.
        uint sub2 = getValueFromParam(subNo, CheckLanguage(lang));
        Exec<GachaAgent>(proc, 0, gachaId, sub2);
    }

    /**
        @brief	ガチャ画像画像取得
        @param	proc	コールバック
        @param	gachaId	ガチャーID
        @param  subNo    規約画像等の差分番号
        @param  lang    ガチャ画像の言語指定
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint gachaId, uint subNo = 0, CSDEF.OPTION.LANGUAGE lang = CSDEF.OPTION.LANGUAGE.NONE)
    {
        uint sub2 = getValueFromParam(subNo, CheckLanguage(lang));
        ExecSprite<GachaAgent>(proc, 0, gachaId, sub2);
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        uint gachaId = this._sub1;
        uint subNo;
        CSDEF.OPTION.LANGUAGE lang;
        // The packed second slot is split back into subNo and language here, before any name is
        // built.
        getParamFromValue(this._sub2,out subNo, out lang);
        // Gacha id 0 loads nothing.
        if (gachaId != 0)
        {
            string bundleName = string.Format(this.BUNDLE_PATH, gachaId, GetGroupId(gachaId));            
            string assetName = string.Format(this.ASSET_NAME_BASE, gachaId, subNo, lang.ToString().ToLower());
            yield return this.loadTextureFromAssetBundle(bundleName, assetName);
        }
    }
}

}
