/*
 * Entry point of the special match result branch. It exposes only its end-of-match node, which is
 * built on first read and reused after that.
 */
namespace Ws.WorkData.Result.Mode.SpMatch
{
    [System.Serializable]
    public sealed class SpMatchWork : WorkNode
    {
        #region メンバ変数

        private global::Ws.WorkData.Result.Mode.SpMatch.EndMatch.EndMatchWork _endmatch;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>対戦リザルト情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.SpMatch.EndMatch.EndMatchWork EndMatch {
            get {
                if (_endmatch != null) {
                    return _endmatch;
                }
                // Uses the SpMatch EndMatchWork, not the RTG or Tm class of the same name; the
                // namespace written in the type picks it.
                return _endmatch = new global::Ws.WorkData.Result.Mode.SpMatch.EndMatch.EndMatchWork(this, "EndMatch");
            }
        }

        #endregion


        #region 関数

        public SpMatchWork() : base() { }
        public SpMatchWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public SpMatchWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
