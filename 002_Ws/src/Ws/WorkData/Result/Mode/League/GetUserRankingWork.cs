using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.League
{
    /// <summary>
    /// ランキング取得結果
    /// </summary>
    [Serializable]
    public sealed class GetUserRankingWork : WorkNode
    {
        /// <summary>
        /// ユーザーランキング
        /// </summary>
        private UserRankingWork _userranking;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetUserRankingWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetUserRankingWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public GetUserRankingWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// ユーザーランキング
        /// </summary>
        public UserRankingWork UserRanking { get { return _userranking ?? (_userranking = new UserRankingWork(this, "UserRanking")); } }
    }
}
