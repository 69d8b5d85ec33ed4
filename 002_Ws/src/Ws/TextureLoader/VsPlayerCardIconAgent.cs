//---------------------------------------------------------
/** @file	VsPlayerCardIconAgent.cs
    @brief	VSモードのプレイヤーカード画像取得 クラス
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

/** @class VsPlayerCardIconAgent
	@brief	VSモードのプレイヤーカード画像取得 クラス
	画像名はマスター(スタジアムランク)から、種類は画面が決める.
 */
public class VsPlayerCardIconAgent : AgentBase
{
    /// <summary>
    /// The bundle path is the same one VsModeDataManager uses for its sub bundle.
    /// </summary>
    private readonly string BUNDLE_PATH     = VsModeDataManager.VS_MODE_MAIN_BUNDLE_SUB;
    private readonly string ASSET_NAME_BASE = "{0}_{1}";

    /// <summary>
    /// These names are stored on the instance after it is created, not passed as sub values.
    /// </summary>
    private string _imageName;
    private string _kind;

    /**
        @brief	コンストラクタ
     */
    public VsPlayerCardIconAgent()
    {
    }

    /**
        @brief	プレイヤーカード画像取得
        @param	proc	コールバック
        @param	imageName	画像名
        @param	kind	画像の種類
     */
    public static void ExecSprite(System.Action<UnityEngine.Sprite> proc, string imageName, string kind)
    {
        // 読み込みは次のフレームの Start から始まるので、ここで設定した名前が使われる
        VsPlayerCardIconAgent self = ExecSprite<VsPlayerCardIconAgent>(proc, CSDEF.REWARD.CATE.NONE);
        // CATE.NONE is passed with no sub values, so only the two names decide which asset is
        // loaded.
        self._imageName = imageName;
        self._kind = kind;
    }

    /**
        @brief  オーバーライド用ローダー
     */
    protected override IEnumerator loadTextureProc()
    {
        // 画像名が空なら読まない(コールバックには null)
        if (!string.IsNullOrEmpty(this._imageName))
        {
            // 例: "VSmode_card_001" と "60_assist" → VSmode_card_001_60_assist
            string assetName = string.Format(this.ASSET_NAME_BASE, this._imageName, this._kind);
            // A null kind formats as empty text, which gives a name ending in an underscore.
            yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName);
        }
    }
}

}
