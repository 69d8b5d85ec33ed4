//---------------------------------------------------------
/** @file	FormationIconAgent.cs
    @brief	陣形Icon取得 クラス
    @date	2014/08/26
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class FormationIconAgent
	@brief	陣形Icon取得 クラス
 */
public class FormationIconAgent : AgentBase
{
    private readonly string BUNDLE_PATH     = "ws/menu/ws_menu_formation_icon";
    /// <summary>
    /// The id is zero-padded to three digits, so formation 7 becomes "Obj_ico_formation_007".
    /// </summary>
    private readonly string ASSET_NAME_BASE = "Obj_ico_formation_{0:d3}";
    /**
        @brief	コンストラクタ
     */
    public FormationIconAgent()
    {
    }

    /**
        @brief	陣形Icon画像取得
        @param	proc	コールバック
        @param	formationId	陣形ID
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, uint formationId)
    {
        Exec<FormationIconAgent>(proc, 0, formationId);
    }

    /**
        @brief	陣形Icon画像取得
        @param	proc	コールバック
        @param	formationId	陣形ID
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint formationId)
    {
        ExecSprite<FormationIconAgent>(proc, 0, formationId);
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        uint formationId = this._sub1;
        // Id 0 is not filtered out, so it still requests "Obj_ico_formation_000". Ids of four or
        // more digits are not cut short.
        string assetName = string.Format(this.ASSET_NAME_BASE, formationId );
        {
            yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName );
        }
    }
}

}
