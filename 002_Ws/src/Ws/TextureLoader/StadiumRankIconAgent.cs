//---------------------------------------------------------
/** @file	StadiumRankIconAgent.cs
    @brief	スタジアムランク画像取得 クラス
    @date	2015/07/10
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class StadiumRankIconAgent
	@brief	スタジアムランク画像取得 クラス
 */
public class StadiumRankIconAgent : AgentBase
{
    /// <summary>
    /// "_sub" is added to the shared main bundle name, which separates this from
    /// StadiumRankEmblemAgent.
    /// </summary>
    private readonly string BUNDLE_PATH = VsModeDataManager.VS_MODE_MAIN_BUNDLE + "_sub";
    private readonly string ASSET_NAME_BASE = "VSmode_img_KRS_{0:d4}";
    /**
        @brief	コンストラクタ
     */
    public StadiumRankIconAgent()
    {
    }
    /**
    @brief	スタジアムランク画像取得
    @param	proc	コールバック
    @param	rank	ランク
 */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint rank)
    {
        Exec<StadiumRankIconAgent>(proc, 0, rank);
    }
    /**
    @brief	スタジアムランク画像画像取得
    @param	proc	コールバック
    @param	rank	ランク
 */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint rank)
    {
        ExecSprite<StadiumRankIconAgent>(proc, 0, rank);
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        // The rank is padded to four digits, so rank 12 gives "VSmode_img_KRS_0012".
        string assetName = string.Format(this.ASSET_NAME_BASE, this._sub1);
        yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName);
    }
}

}
