//---------------------------------------------------------
/** @file	IconAgent.cs
    @brief	アイコン取得 クラス
    @date	2014/07/22
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class IconAgent
	@brief	アイコン取得 クラス
 */
public class IconAgent : AgentBase
{
    private readonly string BUNDLE_PATH     = "ws/menu/reward_icon/ws_menu_reward_icon";
    /// <summary>
    /// This name is used only by the default branch. It is the lower-cased category name followed
    /// by sub1 and sub2, each padded to three digits, so NONE with 5 and 12 gives
    /// "reward_icon_none_005_012".
    /// </summary>
    private readonly string ASSET_NAME_BASE = "reward_icon_{0}_{1:d3}_{2:d3}";
    /**
        @brief	コンストラクタ
     */
    public IconAgent()
    {
    }

    /**
        @brief	アイコン画像取得
        @param	proc	コールバック
        @param	cate	報酬カテゴリ
        @param	sub1	報酬パラメータ1
        @param	sub2	報酬パラメータ2
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, CSDEF.REWARD.CATE cate, uint sub1 = 0, uint sub2 = 0 )
    {
        // Categories that have their own agent are forwarded to it with sub1, and with sub2 as
        // well for items. Every other category falls to the default branch and this class's
        // generic reward icon. STORE_COIN and UNIFORM have cases only in ExecSprite, so on this
        // texture path they take the default branch.
        switch( cate )
        {
            case CSDEF.REWARD.CATE.CARD:
                CardAgent.Exec(proc, sub1, CSDEF.CARD.SIZE.SMALL );
                break;
            case CSDEF.REWARD.CATE.EMBLEM:
                // Texture requests pass false as EmblemAgent's third argument, while the sprite
                // path passes true.
                EmblemAgent.Exec(proc, sub1, false );
                break;
            case CSDEF.REWARD.CATE.STAMP:
                StampAgent.Exec(proc, sub1 );
                break;
            case CSDEF.REWARD.CATE.ITEM:
                // For items, sub1 carries the item category and sub2 carries the item id.
                ItemIconAgent.Exec(proc, (CSDEF.ITEM.CATE)sub1, sub2 );
                break;
            case CSDEF.REWARD.CATE.CARD_LOTTERY:
                CardLotteryIconAgent.Exec(proc, sub1 );
                break;
            case CSDEF.REWARD.CATE.SCRATCH_CARD:
                ScratchIconAgent.Exec(proc, sub1 );
                break;
			case CSDEF.REWARD.CATE.REWARD_ID :
                // REWARD_ID looks up the reward master by sub1 and re-enters with that row's three
                // category ids. An id absent from the master makes no request at all.
                if( MasterData.Reward.Exists( sub1 ) ){
                    MasterReward reward = MasterData.Reward[sub1];
                    Exec(proc, reward.RewardCat1Id, reward.RewardCat2Id, reward.RewardCat3Id);
                }
				break;
            default:
                Exec<IconAgent>(proc, cate, sub1, sub2);
                break;
        }
    }

    /**
        @brief	アイコン画像取得
        @param	proc	コールバック
        @param	cate	報酬カテゴリ
        @param	sub1	報酬パラメータ1
        @param	sub2	報酬パラメータ2
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, CSDEF.REWARD.CATE cate, uint sub1 = 0, uint sub2 = 0 )
    {
        switch( cate )
        {
            case CSDEF.REWARD.CATE.CARD:
                CardAgent.ExecSprite(proc, sub1, CSDEF.CARD.SIZE.SMALL );
                break;
            case CSDEF.REWARD.CATE.EMBLEM:
                EmblemAgent.ExecSprite(proc, sub1, true );
                break;
            case CSDEF.REWARD.CATE.STAMP:
                StampAgent.ExecSprite(proc, sub1 );
                break;
            case CSDEF.REWARD.CATE.ITEM:
                ItemIconAgent.ExecSprite(proc, (CSDEF.ITEM.CATE)sub1, sub2 );
                break;
            case CSDEF.REWARD.CATE.STORE_COIN:
                StoreIconAgent.ExecSprite(proc, sub1 );
                break;
            case CSDEF.REWARD.CATE.CARD_LOTTERY:
                CardLotteryIconAgent.ExecSprite(proc, sub1 );
                break;
            case CSDEF.REWARD.CATE.UNIFORM:
                UniformIconAgent.ExecSprite(proc, sub1, UniformIconAgent.CUSTOM.NONE );
                break;
            case CSDEF.REWARD.CATE.SCRATCH_CARD:
                ScratchIconAgent.ExecSprite(proc, sub1 );
                break;
            case CSDEF.REWARD.CATE.REWARD_ID:
                if( MasterData.Reward.Exists( sub1 ) ){
                    MasterReward reward = MasterData.Reward[sub1];
                    ExecSprite(proc, reward.RewardCat1Id, reward.RewardCat2Id, reward.RewardCat3Id);
                }
                break;
            default:
                ExecSprite<IconAgent>(proc, cate, sub1, sub2);
                break;
        }
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        string assetName = string.Format(this.ASSET_NAME_BASE, this._cate.ToString().ToLower(), this._sub1, this._sub2);
        {
            yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName );
            
            // Success is judged by _sprite when a sprite callback is set, and by _texture
            // otherwise. If that object is still null after the bundle load,
            // loadUnspecifiedTexture runs as the fallback.
            UnityEngine.Object loadedObj = this._procSpr != null ? this._sprite : (UnityEngine.Object)this._texture;
            if( loadedObj == null ){//読み込めなかった場合の処理.代替え画像読み込みなど
                yield return this.loadUnspecifiedTexture();
            }
        }
    }
}

}
