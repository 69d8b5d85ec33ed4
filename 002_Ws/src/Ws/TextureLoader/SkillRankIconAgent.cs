//---------------------------------------------------------
/** @file	SkillRankIconAgent.cs
    @brief	スキルランクアイコン取得 クラス
    @date	2016/05/10
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class SkillRankIconAgent
	@brief	スキルランクアイコン取得 クラス
 */
public class SkillRankIconAgent : AgentBase
{
    private readonly string BUNDLE_PATH     = "ws/menu/menu_common";
    private readonly string ASSET_NAME_BASE = "Obj_ico_skillrank_{0}";
    /**
        @brief	コンストラクタ
     */
    public SkillRankIconAgent()
    {
    }

    /**
        @brief	スキルランク画像アイコン画像取得
        @param	proc	コールバック
        @param	rank	ランク
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, CSDEF.SPSKILL.RANK rank)
    {
        Exec<SkillRankIconAgent>(proc, 0, (uint)rank);
    }

    /**
        @brief	スキルランク画像アイコン画像取得
        @param	proc	コールバック
        @param	rank	ランク
     */
    public static void Exec(System.Action<UnityEngine.Texture2D> proc, CSDEF.TEAMSKILL.RANK rank)
    {
        // The team-skill rank is stored as a uint, but loadTextureProc reads it back as a
        // special-skill rank.
        Exec<SkillRankIconAgent>(proc, 0, (uint)rank);
    }

    /**
        @brief	スキルランク画像アイコン画像画像取得
        @param	proc	コールバック
        @param	rank	ランク
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, CSDEF.SPSKILL.RANK rank)
    {
        ExecSprite<SkillRankIconAgent>(proc, 0, (uint)rank);
    }
    
    /**
        @brief	スキルランク画像アイコン画像画像取得
        @param	proc	コールバック
        @param	rank	ランク
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, CSDEF.TEAMSKILL.RANK rank)
    {
        ExecSprite<SkillRankIconAgent>(proc, 0, (uint)rank);
    }
    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        // Both overloads are decoded through the special-skill enum, so team-skill values must
        // match its members for the names to line up.
        CSDEF.SPSKILL.RANK rank = (CSDEF.SPSKILL.RANK)this._sub1;
        // Rank 0 loads nothing.
        if (rank != 0)
        {
            // The name uses the lower-cased enum member name. A value with no member turns into
            // its number as text.
            string assetName = string.Format( this.ASSET_NAME_BASE, rank.ToString().ToLower() );
            yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName );
        }
    }
}

}
