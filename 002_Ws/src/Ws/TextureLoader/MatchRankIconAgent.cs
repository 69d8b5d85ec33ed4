//---------------------------------------------------------
/** @file	MatchRankIconAgent.cs
    @brief	リザルトランクアイコン取得 クラス
    @date	2015/12/04
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class MatchRankIconAgent
	@brief	リザルトランクアイコン取得 クラス
 */
public class MatchRankIconAgent : AgentBase
{
    /// <summary>
    /// All five result-rank icons come from this single bundle.
    /// </summary>
    private readonly string BUNDLE_PATH = "ws/menu/menu_common";
    private readonly string ASSET_NAME_BASE_E = "Match_ico_014_resultE_0";
    private readonly string ASSET_NAME_BASE_D = "Match_ico_015_resultD_1";
    private readonly string ASSET_NAME_BASE_C = "Match_ico_016_resultC_2";
    private readonly string ASSET_NAME_BASE_B = "Match_ico_017_resultB_3";
    private readonly string ASSET_NAME_BASE_A = "Match_ico_018_resultA_4";

    /**
        @brief	コンストラクタ
     */
    public MatchRankIconAgent()
    {
    }

    /**
        @brief	リザルトランク画像アイコン画像取得
        @param	proc	コールバック
        @param	rank	ランク
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint rank)
    {
        // The rank is passed as a raw uint. It is cast to CSDEF.PLAYER.RANK only inside
        // loadTextureProc.
        Exec<MatchRankIconAgent>(proc, 0, rank);
    }

    /**
        @brief	リザルトランク画像アイコン画像画像取得
        @param	proc	コールバック
        @param	rank	ランク
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint rank)
    {
        ExecSprite<MatchRankIconAgent>(proc, 0, rank);
    }

    /// ランク画像のアセットネーム取得
    private string GetAssetName(CSDEF.PLAYER.RANK rank)
    {
        string assetName = string.Empty;
        // Maps WORST through BEST onto the E through A icons. A value that matches none of the
        // five ranks returns the empty string.
        switch (rank)
        {
        case CSDEF.PLAYER.RANK.WORST : assetName = ASSET_NAME_BASE_E; break;
        case CSDEF.PLAYER.RANK.BAD : assetName = ASSET_NAME_BASE_D; break;
        case CSDEF.PLAYER.RANK.NORMAL : assetName = ASSET_NAME_BASE_C; break;
        case CSDEF.PLAYER.RANK.GOOD : assetName = ASSET_NAME_BASE_B; break;
        case CSDEF.PLAYER.RANK.BEST : assetName = ASSET_NAME_BASE_A; break;
        }
        return assetName;
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        // The uint from the first sub slot is cast straight to the rank enum, so the caller's
        // number must equal one of that enum's values.
        CSDEF.PLAYER.RANK rank = (CSDEF.PLAYER.RANK)this._sub1;
        // There is no empty-name check here, so an unmatched rank still reaches
        // loadTextureFromAssetBundle with an empty asset name.
        yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, this.GetAssetName(rank));
    }
}

}
