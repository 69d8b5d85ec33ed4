/*
 * Groups store results and exposes one child, the BP recovery node, which is created on first
 * access and cached in a private field.
 */
namespace Ws.WorkData.Result.Mode.Store
{
    [System.Serializable]
    public sealed class StoreWork : WorkNode
    {
        #region メンバ変数

        private global::Ws.WorkData.Result.Mode.Store.RecoverBpWork _recoverbp;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>BP回復情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.Store.RecoverBpWork RecoverBp {
            get {
                if (_recoverbp != null) {
                    return _recoverbp;
                }
                // Keyed RecoverBp under this node; later reads return the same RecoverBpWork.
                return _recoverbp = new global::Ws.WorkData.Result.Mode.Store.RecoverBpWork(this, "RecoverBp");
            }
        }

        #endregion


        #region 関数

        public StoreWork() : base() { }
        public StoreWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public StoreWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
