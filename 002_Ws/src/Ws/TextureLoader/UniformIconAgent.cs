//---------------------------------------------------------
/** @file	UniformIconAgent.cs
    @brief	ユニフォームアイコン取得 クラス
*/
//---------------------------------------------------------

using System.Collections;
using System.Linq;

namespace Ws.TextureLoader {

/** @class UniformIconAgent
	@brief	ユニフォームアイコン取得 クラス
	カスタムユニフォームは 土台(BASE)・メイン色(MAIN)・サブ色(SUB) の3枚を重ね、MAIN と SUB を色で染める.
 */
public class UniformIconAgent : AgentBase
{
    /// カスタムユニフォームの重ねる画像 (NONE はカスタムでないユニフォームの1枚絵)
    public enum CUSTOM
    {
        /// <summary>
        /// The numeric value travels as the second sub value and is cast back in loadTextureProc.
        /// </summary>
        NONE = 0,
        BASE,
        MAIN,
        SUB,
    }

    /// ユニフォームの種類
    public enum TYPE
    {
        NONE = 0,   // マスターにない
        DEFAULT,    // 通常
        SPECIAL,    // 大会用
        CUSTOM,     // カスタム
    }

    /// <summary>
    /// Every uniform icon, plain or layered, comes from this single bundle.
    /// </summary>
    private static readonly string BUNDLE_PATH     = "ws/menu/uniform_icon/ws_menu_uniform_icon";
    private static readonly string ASSET_NAME_BASE = "uniform_icon_{0:d5}";

    /// 最初に選べるカスタムユニフォーム(マスターの並びで最初のもの)
    public static uint CUSTOM_STRAT_ID
    {
        // Takes the first matching Id in MasterData.Uniform's enumeration order and yields 0 when
        // no entry is a custom uniform.
        get { return (uint)MasterData.Uniform.Where(m => m.IsCustomUniform).Select(m => m.Id).FirstOrDefault(); }
    }

    /// 最初に選べるカスタムソックス
    public static uint CUSTOM_SOX_STRAT_ID
    {
        // Entries flagged as both custom uniform and custom socks are skipped; the result is 0
        // when none match.
        get { return (uint)MasterData.Uniform.Where(m => !m.IsCustomUniform && m.IsCustomSocks).Select(m => m.Id).FirstOrDefault(); }
    }

    /**
        @brief	コンストラクタ
     */
    public UniformIconAgent()
    {
    }

    /**
        @brief	ユニフォームアイコン画像取得
        @param	proc	コールバック
        @param	uniformId	ユニフォームID
        @param	custom	カスタムユニフォームの重ねる画像
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, uint uniformId, CUSTOM custom = CUSTOM.NONE)
    {
        // Passes the category UNIFORM, with uniformId as the first sub value and the layer as the
        // second.
        ExecSprite<UniformIconAgent>(proc, CSDEF.REWARD.CATE.UNIFORM, uniformId, (uint)custom);
    }

    /// アセット名. 1枚絵とカスタムの土台は同じ名前 (例: 12 → uniform_icon_00012, そのメイン色 → uniform_icon_00012_main)
    public static string getAssetName(uint uniformId, CUSTOM custom = CUSTOM.NONE)
    {
        string assetName = string.Format(ASSET_NAME_BASE, uniformId);
        // Only MAIN and SUB add a suffix, taken from the lowercased member name, so renaming them
        // changes the asset name.
        if (custom == CUSTOM.MAIN || custom == CUSTOM.SUB)
        {
            assetName += "_" + custom.ToString().ToLower();
        }
        return assetName;
    }

    /// ユニフォームの種類
    public static TYPE GetType(uint uniformId)
    {
        // Checked before the indexer, so an unknown id returns NONE instead of reaching the master
        // lookup.
        if (!MasterData.Uniform.Exists(uniformId))
        {
            return TYPE.NONE;
        }
        MasterUniform uniform = MasterData.Uniform[uniformId];
        if (uniform.IsCustomUniform)
        {
            return TYPE.CUSTOM;
        }
        // A non-custom uniform counts as DEFAULT only when its TournamentName equals
        // UniXmlBase.DefaultTournamentName; any other name is SPECIAL.
        return (uniform.TournamentName == model3d.UniXmlBase.DefaultTournamentName) ? TYPE.DEFAULT : TYPE.SPECIAL;
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        uint uniformId = this._sub1;
        // ID 0 は読まない(コールバックには null)
        if (uniformId != 0)
        {
            yield return this.loadTextureFromAssetBundle(BUNDLE_PATH, getAssetName(uniformId, (CUSTOM)this._sub2));
        }
    }
}

}
