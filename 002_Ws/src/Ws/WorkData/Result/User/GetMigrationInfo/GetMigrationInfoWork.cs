/*
 * Wraps the user.getMigrationInfo result: an authentication flag and state, two external account
 * identifiers and a migration count, each read through a WorkNode helper with its own key. Nothing
 * is cached or combined here, and every property calls the base helper on each access. The static
 * import of CSDEF.MIGRATION lets GARVETRA_ID_STATE be named without a prefix. UserWork builds this
 * node lazily under GetMigrationInfo.
 */
using static CSDEF.MIGRATION;

namespace Ws.WorkData.Result.User.GetMigrationInfo
{
        /// <summary>
        /// <para>user.getMigrationInfoアクセスのレスポンスを表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class GetMigrationInfoWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public GetMigrationInfoWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public GetMigrationInfoWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public GetMigrationInfoWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// kid認証済みの場合(4.3対応)
                /// </summary>
                public bool IsGarvetraIdAuthed
                {
                        // A separate flag from GarvetraIdState below; the two are read
                        // independently and are not checked against each other.
                        get
                        {
                                // GetBool is called without a default argument, unlike the enum
                                // and uint getters in this class, which pass one.
                                return GetBool("IsGarvetraIdAuthed");
                        }
                }

                /// <summary>
                /// kid認証状態（４.３対応）
                /// </summary>
                public GARVETRA_ID_STATE GarvetraIdState
                {
                        // The state is read through GetEnum rather than as a raw number, so
                        // callers get a typed GARVETRA_ID_STATE value.
                        get
                        {
                                // NOT_AUTHED is the default handed to GetEnum, so the value this
                                // property falls back to is the unauthenticated state rather than
                                // any authenticated one.
                                return GetEnum<GARVETRA_ID_STATE>("GarvetraIdState", GARVETRA_ID_STATE.NOT_AUTHED);
                        }
                }

                /// <summary>
                /// game center ID(4.3対応)
                /// </summary>
                public string GameCenterId
                {
                        get
                        {
                                // Both account IDs are read separately with GetStr and no default,
                                // and nothing here checks whether one, both or neither is present.
                                return GetStr("GameCenterId");
                        }
                }

                /// <summary>
                /// google ID(4.3対応)
                /// </summary>
                public string GoogleId
                {
                        get
                        {
                                // This mirrors GameCenterId and only the key string differs, so
                                // swapping the two keys would silently swap the values.
                                return GetStr("GoogleId");
                        }
                }

                /// <summary>
                /// 引き継ぎ可能な回数(4.3対応)
                /// </summary>
                public uint MigrationCount
                {
                        // The count is typed uint here, while MigrationResultWork carries a count
                        // described the same way as the string CountMonth.
                        get
                        {
                                // 0U is the default handed to GetUint, so a result of 0 by itself
                                // does not show that the server sent 0.
                                return GetUint("MigrationCount", 0U);
                        }
                }

        }

}
