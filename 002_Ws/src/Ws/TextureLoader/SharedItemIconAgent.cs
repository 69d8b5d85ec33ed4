//---------------------------------------------------------
/** @file	SharedItemIconAgent.cs
    @brief	報酬アイコン取得 (大きさ指定つき) クラス
*/
//---------------------------------------------------------

namespace Ws.TextureLoader {

/** @class SharedItemIconAgent
	@brief	報酬アイコン取得 (大きさ指定つき) クラス
	IconAgent と同じ振り分けで、カードとエンブレムだけ大きさを選べる.
 */
public static class SharedItemIconAgent
{
    /**
        @brief	アイコン画像取得
        @param	proc	コールバック
        @param	cate	報酬カテゴリ
        @param	sub1	報酬パラメータ1
        @param	sub2	報酬パラメータ2
        @param	isLarge	大きい画像
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, CSDEF.REWARD.CATE cate, uint sub1, uint sub2, bool isLarge)
    {
        // Only cards and emblems honour isLarge: a card turns it into MIDDLE or SMALL size, and an
        // emblem passes it through. Every other category goes to IconAgent with sub2 and ignores
        // isLarge, while cards and emblems ignore sub2.
        switch( cate )
        {
            case CSDEF.REWARD.CATE.CARD:
                CardAgent.ExecSprite(proc, sub1, isLarge ? CSDEF.CARD.SIZE.MIDDLE : CSDEF.CARD.SIZE.SMALL );
                break;
            case CSDEF.REWARD.CATE.EMBLEM:
                EmblemAgent.ExecSprite(proc, sub1, isLarge );
                break;
            default:
                IconAgent.ExecSprite(proc, cate, sub1, sub2 );
                break;
        }
    }
}

}
