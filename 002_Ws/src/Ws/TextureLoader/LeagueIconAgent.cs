//---------------------------------------------------------
/** @file	LeagueIconAgent.cs
    @brief	リーグアイコン取得 クラス
    @date	2014/09/08
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class LeagueIconAgent
	@brief	リーグアイコン取得 クラス
 */
public class LeagueIconAgent : AgentBase
{
    private readonly string BUNDLE_PATH     = "ws/menu/menu_common_sub";
    private readonly string ASSET_NAME_BASE = "Obj_ico_league_";
    /**
        @brief	コンストラクタ
     */
    public LeagueIconAgent()
    {
    }

    /**
        @brief	リーグアイコン取得
        @param	proc	コールバック
        @param	div	リーグ区分
     */
    public static void Exec( System.Action<UnityEngine.Texture2D> proc, CSDEF.LEAGUE.DIV div )
    {
        // The division goes in the first slot; loadTextureProc casts it back.
        Exec<LeagueIconAgent>(proc, 0, (uint)div );
    }

    /**
        @brief	リーグアイコン画像取得
        @param	proc	コールバック
        @param	div	リーグ区分
     */
    public static void ExecSprite( System.Action<UnityEngine.Sprite> proc, CSDEF.LEAGUE.DIV div )
    {
        ExecSprite<LeagueIconAgent>(proc, 0, (uint)div );
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        CSDEF.LEAGUE.DIV div = (CSDEF.LEAGUE.DIV)this._sub1;
        // Division 0 loads nothing.
        if (div != 0 )
        {
            // The asset name comes from the enum member name in lower case, so renaming a member
            // changes which asset is loaded.
            string assetName = this.ASSET_NAME_BASE+div.ToString().ToLower();
            yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName );
        }
    }
}

}
