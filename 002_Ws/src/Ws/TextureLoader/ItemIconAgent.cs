//---------------------------------------------------------
/** @file	ItemIconAgent.cs
    @brief	アイテムアイコン取得 クラス
    @date	2014/08/28
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class ItemIconAgent
	@brief	アイテムアイコン取得 クラス
 */
public class ItemIconAgent : AgentBase
{
    private readonly string BUNDLE_PATH     = "ws/menu/ws_menu_item_icon";
    /**
        @brief	コンストラクタ
     */
    public ItemIconAgent()
    {
    }

    /**
        @brief	アイテムアイコン取得
        @param	proc	コールバック
        @param	itemId	アイテムＩＤ
     */
    public static void Exec( System.Action<UnityEngine.Texture2D> proc, CSDEF.ITEM.CATE cate, uint itemId)
    {
        // The item category goes in the first sub slot and the item id in the second, matching how
        // loadTextureProc reads _sub1 and _sub2.
        Exec<ItemIconAgent>(proc, 0, (uint)cate,itemId );
    }

    /**
        @brief	アイテムアイコン画像取得
        @param	proc	コールバック
        @param	itemId	アイテムＩＤ
     */
    public static void ExecSprite( System.Action<UnityEngine.Sprite> proc, CSDEF.ITEM.CATE cate, uint itemId)
    {
        ExecSprite<ItemIconAgent>(proc, 0, (uint)cate, itemId );
    }

    private string getAssetName( CSDEF.ITEM.CATE cate, uint itemId ){
        string assetName = string.Empty;
        // Only four categories have a name pattern. Each pads the id to at least four digits, so
        // PARAM_RECOVERY with id 7 gives "Obj_item_recover_0007". Any other category returns the
        // empty string.
        switch(cate){
        case CSDEF.ITEM.CATE.PARAM_RECOVERY :
                assetName = string.Format( "Obj_item_recover_{0:d4}", itemId );
            break;
        case CSDEF.ITEM.CATE.SP_SKILL_MATERIAL :
            assetName = string.Format("Obj_item_skill_{0:d4}", itemId );
        break;
        case CSDEF.ITEM.CATE.CARD_EXP :
            assetName = string.Format("Obj_item_exp_{0:d4}", itemId );
        break;
        case CSDEF.ITEM.CATE.SP_MATCH_UNLOCK :
            assetName = string.Format("Obj_item_unlock_{0:d4}", itemId );
        break;
        }
        return assetName;
    }
    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        CSDEF.ITEM.CATE cate = (CSDEF.ITEM.CATE)this._sub1;
        uint itemId = this._sub2;
        // A zero category or a zero id loads nothing. A category unknown to getAssetName also
        // loads nothing, because the empty name fails the check below.
        if (cate != 0 && itemId != 0)
        {
            string assetName = getAssetName(cate, itemId );
            if( !string.IsNullOrEmpty(assetName) ){
                yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName );
            }
        }
    }
}

}
