//---------------------------------------------------------
/** @file	SenseIconAgent.cs
    @brief	センスIｃｏｎ取得 クラス
    @date	2015/12/03
*/
//---------------------------------------------------------

using System.Collections;

namespace Ws.TextureLoader {

    /** @class SenseIconAgent
	    @brief	センスIｃｏｎ取得 クラス
     */
    public class SenseIconAgent : AgentBase
    {
        private readonly string BUNDLE_PATH         = "packdata/sense_icon/sense_icon_pack";
        /// <summary>
        /// The name is the sense id padded to four digits plus a size mark: id 25 at LARGE gives
        /// "Obj_ico_sense_0025_l".
        /// </summary>
        private readonly string ASSET_NAME_BASE     = "Obj_ico_sense_{0:d4}_{1}";
        /// <summary>
        /// This is the placeholder asset. It is loaded from the "ws/menu/menu_common" bundle, not
        /// from BUNDLE_PATH.
        /// </summary>
        private readonly string ASSET_NAME_EMPTY    = "Obj_ico_presense";

        public SenseIconAgent()
        {
        }

        /// <summary>
        /// Set on the agent returned by Exec or ExecSprite, from their useProxy argument, which
        /// defaults to true. loadTextureProc reads it only after the first load attempt.
        /// </summary>
        private bool UseProxy { get; set; }

        /** @brief	センスアイコン画像取得
		    @param	proc	コールバック
		    @param	senseId	センスID
             @param iconSize アイコンサイズ
             @param useProxy テクスチャが存在しなかった場合に代替え画像を読むかどうか
         */
        public static void Exec( System.Action<UnityEngine.Texture2D> proc, uint senseId, CSDEF.KNACK.SIZE iconSize = CSDEF.KNACK.SIZE.SMALL, bool useProxy = true )
        {
            // Exec returns the agent instance, which is what lets the proxy flag be stored on it.
            // The icon size goes in the second sub slot.
            SenseIconAgent agent = Exec<SenseIconAgent>( proc, 0, senseId, (uint)iconSize  );
            agent.UseProxy = useProxy;
        }

        /**
		    @brief	センスアイコン画像取得
		    @param	proc	コールバック
		    @param	senseId	センスID
             @param iconSize アイコンサイズ
             @param useProxy テクスチャが存在しなかった場合に代替え画像を読むかどうか
         */
        public static void ExecSprite( System.Action<UnityEngine.Sprite> proc, uint senseId, CSDEF.KNACK.SIZE iconSize = CSDEF.KNACK.SIZE.SMALL, bool useProxy = true )
        {
            SenseIconAgent agent = ExecSprite<SenseIconAgent>( proc, 0, senseId, (uint)iconSize );
            agent.UseProxy = useProxy;
        }

        /**
            @brief  オーバーライド用ローダー
         */
        protected override IEnumerator loadTextureProc()
        {
            uint senseId = this._sub1;
            CSDEF.KNACK.SIZE iconSize = (CSDEF.KNACK.SIZE)this._sub2;
            // Only LARGE selects 'l'. SMALL and every other size use 's'.
            char sizeMark = iconSize == CSDEF.KNACK.SIZE.LARGE ? 'l' : 's';
            if ( senseId != 0)
            {
                string assetName = string.Format( this.ASSET_NAME_BASE, senseId, sizeMark );
                yield return this.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName );
            }

            // The placeholder is loaded when neither a sprite nor a texture came out of the first
            // step. This includes sense id 0, where the first load is skipped. With UseProxy
            // false, the result stays empty.
            if( this._sprite == null && this._texture == null && UseProxy )
            {
                yield return this.loadTextureFromAssetBundle("ws/menu/menu_common", this.ASSET_NAME_EMPTY );
            }
        }
    }

}
