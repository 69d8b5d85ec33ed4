//---------------------------------------------------------
/** @file	MatchEpRankIconAgent.cs
    @brief	成績アイコン取得 クラス
    @date	2016/11/21
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class MatchEpRankIconAgent
	@brief	成績アイコン取得 クラス
 */
public class MatchEpRankIconAgent : AgentBase
{
    private readonly string BUNDLE_PATH     = "ws/menu/match/common/menu_match_common";
    private readonly string ASSET_NAME_BASE_1 = "Match_ico_SMZ_0003";
    private readonly string ASSET_NAME_BASE_2 = "Match_ico_SMZ_0004";
    private readonly string ASSET_NAME_BASE_3 = "Match_ico_SMZ_0005";
    /**
        @brief	コンストラクタ
     */
    public MatchEpRankIconAgent()
    {
    }

    /**
        @brief	成績画像アイコン画像取得
        @param	proc	コールバック
        @param	rank	成績ランク
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint rank )
    {
        // The rank goes in the first slot.
        Exec<MatchEpRankIconAgent>(proc, 0, rank );
    }

    /**
        @brief	成績画像アイコン画像画像取得
        @param	proc	コールバック
        @param	rank	成績ランク
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint rank )
    {
        ExecSprite<MatchEpRankIconAgent>(proc, 0, rank );
    }

    /// 成績ランク画像アセットネーム
    private string GetAssetName(uint rank)
    {
        string assetName = string.Empty;
        switch (rank)
        {
        case 1: assetName = ASSET_NAME_BASE_1; break;//金
        case 2: assetName = ASSET_NAME_BASE_2; break;//銀
        case 3: assetName = ASSET_NAME_BASE_3; break;//銅
        }
        return assetName;
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        uint rank = this._sub1;
        // The empty name for an unknown rank is passed to the bundle loader without a check,
        // unlike the other agents that skip the load.
        yield return this.loadTextureFromAssetBundle(BUNDLE_PATH, GetAssetName(rank));
    }
}

}
