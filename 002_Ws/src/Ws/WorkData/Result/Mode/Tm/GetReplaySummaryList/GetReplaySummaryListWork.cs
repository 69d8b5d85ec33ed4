/*
 * Holds the result of fetching Tm replay summaries, split into a best-score list, a newest list
 * and one replay of the top-ranked user. All three use ReplaySummaryWork, so code that shows one
 * summary row can show entries from any of them. Each is built on first read with this node as
 * parent and then cached.
 */
namespace Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList
{
    /// <summary>
    /// <para>リプレイ一覧取得結果</para>
    /// </summary>
    [System.Serializable]
    public sealed class GetReplaySummaryListWork : WorkNode
    {
        #region メンバ変数

        /// <summary>
        /// Two separate collections with the same element type, kept apart only by their keys.
        /// </summary>
        private WorkNodeDic<global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork> _bestepreplaysummarylist;
        private WorkNodeDic<global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork> _newreplaysummarylist;
        /// <summary>
        /// A single summary node, not a collection.
        /// </summary>
        private global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork _topuserreplay;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>scoreリプレイの一行情報</para>
        /// </summary>
        public WorkNodeDic<global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork> BestEpReplaySummaryList {
            get {
                if (_bestepreplaysummarylist != null) {
                    return _bestepreplaysummarylist;
                }
                // Wraps the BestEpReplaySummaryList entry; creating it does not create the other
                // list.
                return _bestepreplaysummarylist = new WorkNodeDic<global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork>(this, "BestEpReplaySummaryList");
            }
        }
        /// <summary>
        /// <para>最新リプレイの一行情報</para>
        /// </summary>
        public WorkNodeDic<global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork> NewReplaySummaryList {
            get {
                if (_newreplaysummarylist != null) {
                    return _newreplaysummarylist;
                }
                // Newest replays, keyed separately from the best-score list.
                return _newreplaysummarylist = new WorkNodeDic<global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork>(this, "NewReplaySummaryList");
            }
        }
        /// <summary>
        /// <para>1位リプレイの一行情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork TopUserReplay {
            get {
                if (_topuserreplay != null) {
                    return _topuserreplay;
                }
                // A lone ReplaySummaryWork keyed TopUserReplay, read through the same members as
                // the list entries.
                return _topuserreplay = new global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork(this, "TopUserReplay");
            }
        }

        #endregion


        #region 関数

        public GetReplaySummaryListWork() : base() { }
        public GetReplaySummaryListWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public GetReplaySummaryListWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
