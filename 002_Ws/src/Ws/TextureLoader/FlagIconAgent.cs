//---------------------------------------------------------
/** @file	FlagIconAgent.cs
    @brief	旗Icon取得 クラス
    @date	2014/08/25
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class FlagIconAgent
	@brief	旗Icon取得 クラス
 */
public class FlagIconAgent : AgentBase
{
    /// <summary>
    /// Checked before the master lookup in loadTextureProc, so this id always maps to
    /// ASSET_NAME_UNKNOWN, even if the country master had a row with the same id.
    /// </summary>
    public static readonly uint unknownId = 999;//Masterにない
    /// <summary>
    /// Also checked before the master lookup, so 0 always selects ASSET_NAME_DEFAULT rather than
    /// any master row.
    /// </summary>
    public static readonly uint defaultId = 0;//不明、または指定なし.未設定.国の指定おかしいとき

    private readonly string BUNDLE_PATH     = "ws/menu/ws_menu_flag_icon";
    private readonly string ASSET_NAME_BASE = "flag_";
    private readonly string ASSET_NAME_DEFAULT = "flag_FRE";
    private readonly string ASSET_NAME_UNKNOWN = "flag_UNKNOWN";
    /**
        @brief	コンストラクタ
     */
    public FlagIconAgent()
    {
    }

    /**
        @brief	旗アイコンテクスチャ取得
        @param	proc	コールバック
        @param	flagId	国ID
        @param  flagType    旗のクローム
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint flagId, CSDEF.OPTION.FLAGTYPE flagType = CSDEF.OPTION.FLAGTYPE.SQUARE)
    {
        // Category is 0. flagId goes in the first sub slot and the flag type, cast to uint, goes
        // in the second. loadTextureProc reads them back from _sub1 and _sub2, so this order must
        // match.
        Exec<FlagIconAgent>(proc, 0, flagId, (uint)flagType);
    }

    /**
        @brief	旗アイコン画像取得
        @param	proc	コールバック
        @param	flagId	国ID
        @param  flagType    旗のクローム
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint flagId, CSDEF.OPTION.FLAGTYPE flagType = CSDEF.OPTION.FLAGTYPE.SQUARE)
    {
        ExecSprite<FlagIconAgent>(proc, 0, flagId, (uint)flagType);
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        uint flagId = this._sub1;
        CSDEF.OPTION.FLAGTYPE flagType = (CSDEF.OPTION.FLAGTYPE)this._sub2;
        string assetName = string.Empty;
        if(flagId == defaultId){
            assetName = this.ASSET_NAME_DEFAULT;
        }else if( flagId == unknownId ){
            assetName = this.ASSET_NAME_UNKNOWN;
        }else if (MasterData.Country.Exists(flagId)){
            MasterCountry country = MasterData.Country[flagId];
            assetName = this.ASSET_NAME_BASE + country.ShortCountryName.ToUpper();
        }
        if(!string.IsNullOrEmpty(assetName) ){
            // HEX adds "_l" to whichever name was chosen, the default and unknown ones included,
            // so "flag_ABC" becomes "flag_ABC_l". SQUARE and every other type keep the plain name.
            if (flagType == CSDEF.OPTION.FLAGTYPE.HEX)
            {
                assetName += "_l";
            }
            yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName );
        }
    }
}

}
