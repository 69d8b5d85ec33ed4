/*
 * Carries the result of running a gacha in the Tm mode. It exposes a single gacha presentation
 * child, built lazily from this node and its key.
 */
namespace Ws.WorkData.Result.Mode.Tm.DoGacha
{
    /// <summary>
    /// <para>チャレンジマッチのガチャ実行結果情報を保持するノードです。</para>
    /// </summary>
    [System.Serializable]
    public sealed class DoGachaWork : WorkNode
    {
        #region メンバ変数

        private global::Ws.WorkData.Result.Common.GachaDispWork _gachadisp;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>ガチャ演出情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Common.GachaDispWork GachaDisp {
            get {
                if (_gachadisp != null) {
                    return _gachadisp;
                }
                // GachaDispWork is the shared Common result type. It is created once per
                // DoGachaWork instance and reused after that.
                return _gachadisp = new global::Ws.WorkData.Result.Common.GachaDispWork(this, "GachaDisp");
            }
        }

        #endregion


        #region 関数

        public DoGachaWork() : base() { }
        public DoGachaWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public DoGachaWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
