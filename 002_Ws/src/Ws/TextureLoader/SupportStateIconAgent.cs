//---------------------------------------------------------
/** @file	SupportStateIconAgent.cs
    @brief	サポート状態アイコン取得 クラス
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class SupportStateIconAgent
	@brief	サポート状態アイコン取得 クラス
 */
public class SupportStateIconAgent : AgentBase
{
    private readonly string BUNDLE_PATH     = "ws/menu/supporter/supporter_main";
    /// <summary>
    /// The state's enum name is lowercased into this slot, so renaming a SUPPORTER_STATE member
    /// changes the asset that is looked up.
    /// </summary>
    private readonly string ASSET_NAME_BASE = "Supporter_ico_state_{0}";
    private readonly string ASSET_NAME_TOURNAMENT = "_tm";
    /**
        @brief	コンストラクタ
     */
    public SupportStateIconAgent()
    {
    }

    /**
        @brief	サポート状態アイコン取得
        @param	proc	コールバック
        @param	state	サポート状態
        @param	isTournament	強豪大会の画面用
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, CSDEF.USER.SUPPORTER_STATE state, bool isTournament = false)
    {
        // The state rides in the first sub value and isTournament as 1 or 0 in the second; they
        // are read back as _sub1 and _sub2.
        ExecSprite<SupportStateIconAgent>(proc, 0, (uint)state, isTournament ? 1u : 0u);
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        CSDEF.USER.SUPPORTER_STATE state = (CSDEF.USER.SUPPORTER_STATE)this._sub1;
        // サポート関係なしはアイコンなし(コールバックには null)
        if (state != CSDEF.USER.SUPPORTER_STATE.NONE)
        {
            // 例: 相互サポート → Supporter_ico_state_both, 大会用 → Supporter_ico_state_both_tm
            string assetName = string.Format(this.ASSET_NAME_BASE, state.ToString().ToLower());
            // Any non-zero _sub2 selects the tournament variant.
            if (this._sub2 != 0)
            {
                assetName += this.ASSET_NAME_TOURNAMENT;
            }
            // Reached only for states other than NONE.
            yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName);
        }
    }
}

}
