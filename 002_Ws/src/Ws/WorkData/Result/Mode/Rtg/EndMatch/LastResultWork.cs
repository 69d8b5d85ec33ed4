/*
 * Read-only view over two unsigned values stored under this node, a stage ID and a rank. Each
 * getter reads from the data on every access and caches nothing.
 */
namespace Ws.WorkData.Result.Mode.Rtg.EndMatch
{
    /// <summary>
    /// <para>クライアント専用の直近情報（APIで実際に保持している最終戦情報とは別）</para>
    /// </summary>
    [System.Serializable]
    public sealed class LastResultWork : WorkNode
    {
        #region プロパティ

        /// <summary>
        /// <para>ステージID。0は対象なし。</para>
        /// </summary>
        public uint StageId {
            // Passes 0 as the default, which matches the doc comment's meaning of 0 as no target
            // stage.
            get { return GetUint("StageId", 0); }
        }
        /// <summary>
        /// <para>順位</para>
        /// </summary>
        public uint Rank {
            // Rank also falls back to 0, so a missing rank reads the same as an explicit 0.
            get { return GetUint("Rank", 0); }
        }

        #endregion


        #region 関数

        public LastResultWork() : base() { }
        public LastResultWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public LastResultWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
