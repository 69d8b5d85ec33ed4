/*
 * Models the user.getUserStats result. GetUserStatsWork holds a WorkNodeDic of UserStatsWork under
 * UserStats, and each UserStatsWork pairs a category enum with a uint value. RankingWork, declared
 * alongside, carries an Id and a Num that are read the same way. The collection is created lazily
 * and cached on first access, while the leaf properties call WorkNode helpers on every read. The
 * static import of CSDEF makes the nested USER_STATS type nameable without a CSDEF prefix.
 */
using static CSDEF;

namespace Ws.WorkData.Result.User.GetUserStats
{
        /// <summary>
        /// <para>user.getUserStatsアクセスのレスポンスを表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class GetUserStatsWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public GetUserStatsWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public GetUserStatsWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
                                        : base(rootDic, dicKey)
                {
                }

                /// <summary>
                /// サーバー契約親コンストラクタ
                /// サーバーから渡されるパラメータは独立したJson要素に自動的にツリー化されるため
                /// このコンストラクタは機能しません
                /// </summary>
                /// <param name="parent">親ノードの参照.</param>
                /// <param name="dicKey">親ノードの連想配列キー.</param>
                public GetUserStatsWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// プレイヤー統計データ (4.3対応)
                /// </summary>
                public WorkNodeDic<UserStatsWork> UserStats
                {
                        // The collection is built only when UserStats is first touched. Until
                        // then, no WorkNodeDic exists for this node.
                        get
                        {
                                // The node is created with this as parent and the key UserStats,
                                // cached through the assignment, and returned unchanged on later
                                // reads.
                                return _userstats ?? (_userstats = new WorkNodeDic<UserStatsWork>(this, "UserStats"));
                        }
                }
                /// <summary>
                /// This field is written only by the UserStats getter.
                /// </summary>
                private WorkNodeDic<UserStatsWork> _userstats;

        }

        /// <summary>
        /// <para>プレイヤー統計データランキング情報  を表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class RankingWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public RankingWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public RankingWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
                                        : base(rootDic, dicKey)
                {
                }

                /// <summary>
                /// サーバー契約親コンストラクタ
                /// サーバーから渡されるパラメータは独立したJson要素に自動的にツリー化されるため
                /// このコンストラクタは機能しません
                /// </summary>
                /// <param name="parent">親ノードの参照.</param>
                /// <param name="dicKey">親ノードの連想配列キー.</param>
                public RankingWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// 称号ID(4.3対応)
                /// </summary>
                public uint Id
                {
                        // Id is read with GetUint under the key Id and 0U as the default. The key
                        // string is the same one EmblemIdWork uses, but the two are separate
                        // types.
                        get
                        {
                                // Because 0U is the default, an Id of 0 does not by itself show
                                // that the server sent 0.
                                return GetUint("Id", 0U);
                        }
                }

                /// <summary>
                /// プレイヤー数（４.３対応）
                /// </summary>
                public uint Num
                {
                        // Num is read independently of Id, and nothing here links the two or
                        // checks their range.
                        get
                        {
                                // 0U is the default passed to GetUint, the same as for Id.
                                return GetUint("Num", 0U);
                        }
                }

        }

        /// <summary>
        /// <para>プレイヤー統計データ を表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class UserStatsWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public UserStatsWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public UserStatsWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
                                        : base(rootDic, dicKey)
                {
                }

                /// <summary>
                /// サーバー契約親コンストラクタ
                /// サーバーから渡されるパラメータは独立したJson要素に自動的にツリー化されるため
                /// このコンストラクタは機能しません
                /// </summary>
                /// <param name="parent">親ノードの参照.</param>
                /// <param name="dicKey">親ノードの連想配列キー.</param>
                public UserStatsWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// プレイヤー統計データ識別子 (4.3対応)
                /// </summary>
                public USER_STATS.CAT UserStatsCat
                {
                        // The category is read as the USER_STATS.CAT enum, made reachable by the
                        // static import of CSDEF.
                        get
                        {
                                // NONE is the default handed to GetEnum, so callers that iterate
                                // UserStats and switch on the category need a NONE branch.
                                return GetEnum<USER_STATS.CAT>("UserStatsCat", USER_STATS.CAT.NONE);
                        }
                }

                /// <summary>
                /// 値(4.3対応)
                /// </summary>
                public uint Value
                {
                        // Value is a bare uint whose meaning comes from UserStatsCat, which is
                        // read separately, so the two should be read together.
                        get
                        {
                                // The value is not scaled or converted, and 0U is the default
                                // passed to GetUint.
                                return GetUint("Value", 0U);
                        }
                }

        }

}
