//---------------------------------------------------------
/** @file	StadiumRankEmblemAgent.cs
    @brief	スタジアムランクエンブレム画像取得 クラス
    @date	2015/07/10
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class StadiumRankEmblemAgent
	@brief	スタジアムランクエンブレム画像取得 クラス
 */
public class StadiumRankEmblemAgent : AgentBase
{
    /// <summary>
    /// This uses the main VS-mode bundle, while the rank icon uses the "_sub" variant.
    /// </summary>
    private readonly string BUNDLE_PATH = VsModeDataManager.VS_MODE_MAIN_BUNDLE;
    private readonly string ASSET_NAME_BASE = "VSmode_img_KRS_emblem_{0:d4}";
    /**
        @brief	コンストラクタ
     */
    public StadiumRankEmblemAgent()
    {
    }
    /**
    @brief	スタジアムランク画像取得
    @param	proc	コールバック
    @param	rank	ランク
 */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint rank)
    {
        Exec<StadiumRankEmblemAgent>(proc, 0, rank);
    }
    /**
    @brief	スタジアムランク画像画像取得
    @param	proc	コールバック
    @param	rank	ランク
 */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint rank)
    {
        ExecSprite<StadiumRankEmblemAgent>(proc, 0, rank);
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        // The rank is padded to four digits. Rank 0 is not filtered out.
        string assetName = string.Format(this.ASSET_NAME_BASE, this._sub1);
        yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName);
    }
}

}
