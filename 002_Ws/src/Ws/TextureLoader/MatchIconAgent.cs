//---------------------------------------------------------
/** @file	MatchIconAgent.cs
    @brief	MATCH画像取得 クラス
    @date	2016/11/21
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class MatchIconAgent
	@brief	MATCH画像取得 クラス
 */
public class MatchIconAgent : AgentBase
{
    private readonly string BUNDLE_PATH_BASE = "ws/menu/match_icon/menu_match_icon";
    /// <summary>
    /// The group id is padded to at least five digits: 42 becomes "match_ico_00042", and ids with
    /// six or more digits print in full.
    /// </summary>
    private readonly string ASSET_NAME_BASE = "match_ico_{0:d5}";
    /**
        @brief	コンストラクタ
     */
    public MatchIconAgent()
    {
    }

    /**
        @brief	MATCH画像アイコン画像取得
        @param	proc	コールバック
        @param	matchGroupId	MATCHグループID
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint matchGroupId )
    {
        // Category is 0 and the group id travels in the first sub slot, which loadTextureProc
        // reads back from _sub1.
        Exec<MatchIconAgent>(proc, 0, matchGroupId);
    }

    /**
        @brief	MATCH画像アイコン画像画像取得
        @param	proc	コールバック
        @param	matchGroupId	MATCHグループID
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint matchGroupId)
    {
        ExecSprite<MatchIconAgent>(proc, 0, matchGroupId);
    }

    /// MATCH画像のアセットパス取得
    private string GetBundlePath(uint matchGroupId)
    {
        // Every group resolves to this one bundle, whatever the id.
        string bundlePath = this.BUNDLE_PATH_BASE;
        return bundlePath;
    }

    /// MATCH画像のアセットネーム取得
    private string GetAssetName(uint matchGroupId)
    {
        string assetName = string.Format(ASSET_NAME_BASE, matchGroupId);
        return assetName;
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        CSDEF.REWARD.CATE cate = this._cate;
        uint matchGroupId = this._sub1;

        // The bundle path and the asset name are both derived from the same group id.
        string bundlePath = GetBundlePath(matchGroupId);
        string assetName = GetAssetName(matchGroupId);

        // The load runs only when both the bundle path and the asset name are non-empty.
        if (!string.IsNullOrEmpty(bundlePath) && !string.IsNullOrEmpty(assetName))
        {
            yield return this.loadTextureFromAssetBundle(bundlePath, assetName);
        }
    }
}

}
