//---------------------------------------------------------
/** @file	ScratchIconAgent.cs
    @brief	スクラッチアイコン取得 クラス
    @date	2017/04/05
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class ScratchIconAgent
	@brief	スクラッチアイコン取得 クラス
 */
public class ScratchIconAgent : AgentBase
{
    private readonly string BUNDLE_PATH = "ws/menu/scratch_icon/ws_menu_scratch_icon_sub";
    private readonly string ASSET_NAME_BASE = "Obj_item_sc_{0:d4}";
    /**
        @brief	コンストラクタ
     */
    public ScratchIconAgent()
    {
    }

    /**
        @brief	スクラッチアイコン画像取得
        @param	proc	コールバック
        @param	id	スクラッチID
     */
    public static void Exec( System.Action<UnityEngine.Texture2D> proc, uint id )
    {
        // Unlike most agents, this passes the SCRATCH_CARD category rather than 0.
        Exec<ScratchIconAgent>( proc, CSDEF.REWARD.CATE.SCRATCH_CARD, id );
    }

    /**
        @brief	スクラッチアイコン画像画像取得
        @param	proc	コールバック
        @param	id	スクラッチID
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint id )
    {
        ExecSprite<ScratchIconAgent>( proc, CSDEF.REWARD.CATE.SCRATCH_CARD, id );
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        CSDEF.REWARD.CATE cate = this._cate;
        uint id = this._sub1;
        string pathName = this.BUNDLE_PATH;
        // The id is padded to four digits. Id 0 is not filtered out and still requests
        // "Obj_item_sc_0000".
        string assetName = string.Format(this.ASSET_NAME_BASE, id);
        yield return this.loadTextureFromAssetBundle( pathName, assetName );
    }
}

}
