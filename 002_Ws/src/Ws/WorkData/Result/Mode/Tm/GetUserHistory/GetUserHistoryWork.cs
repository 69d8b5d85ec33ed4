/*
 * Holds the user's Tm history: a keyed collection of per-tournament results and the best EP high
 * score across all tournaments. The collection is built once on first access. The best score is
 * read each time with 0 as the default.
 */
namespace Ws.WorkData.Result.Mode.Tm.GetUserHistory
{
    /// <summary>
    /// <para>ユーザ大会成績一覧取得結果</para>
    /// </summary>
    [System.Serializable]
    public sealed class GetUserHistoryWork : WorkNode
    {
        #region メンバ変数

        /// <summary>
        /// The field names UserHistoryWork without the namespace prefix the property uses. Both
        /// resolve to the same type because the class lives in that namespace.
        /// </summary>
        private WorkNodeDic<UserHistoryWork> _userhistories;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>大会IDごとのユーザ大会成績情報一覧</para>
        /// </summary>
        public WorkNodeDic<global::Ws.WorkData.Result.Mode.Tm.GetUserHistory.UserHistoryWork> UserHistories {
            get {
                if (_userhistories != null) {
                    return _userhistories;
                }
                return _userhistories = new WorkNodeDic<global::Ws.WorkData.Result.Mode.Tm.GetUserHistory.UserHistoryWork>(this, "UserHistories");
            }
        }
        /// <summary>
        /// <para>今までのエピレター最高記録</para>
        /// </summary>
        public uint BestEpHiScoreOfAll {
            // Returned as stored; this class does not derive it from UserHistories.
            get { return GetUint("BestEpHiScoreOfAll", 0); }
        }

        #endregion


        #region 関数

        public GetUserHistoryWork() : base() { }
        public GetUserHistoryWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public GetUserHistoryWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
