/*
 * Describes one entry of the Tm ranking: its position, a separate Tm rank, the total EP high score
 * and the user's profile node. The profile node is built on first access.
 */
namespace Ws.WorkData.Result.Mode.Tm.GetRanking
{
    /// <summary>
    /// <para>ランキングユーザー情報</para>
    /// </summary>
    [System.Serializable]
    public sealed class RankingUserWork : WorkNode
    {
        #region メンバ変数

        private global::Ws.WorkData.Common.OtherUserWork _user;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>順位</para>
        /// </summary>
        public uint Index {
            // Index and TmRank come from different keys, and nothing here ties one to the other.
            get { return GetUint("Index", 0); }
        }
        /// <summary>
        /// <para>チャマ順位</para>
        /// </summary>
        public uint TmRank {
            get { return GetUint("TmRank", 0); }
        }
        /// <summary>
        /// <para>トータルスコア</para>
        /// </summary>
        public uint TotalEpHiScore {
            get { return GetUint("TotalEpHiScore", 0); }
        }
        /// <summary>
        /// <para>ユーザー情報</para>
        /// </summary>
        public global::Ws.WorkData.Common.OtherUserWork User {
            get {
                if (_user != null) {
                    return _user;
                }
                // OtherUserWork is the shared Common type that the suggested users and replay
                // users also use.
                return _user = new global::Ws.WorkData.Common.OtherUserWork(this, "User");
            }
        }

        #endregion


        #region 関数

        public RankingUserWork() : base() { }
        public RankingUserWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public RankingUserWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
