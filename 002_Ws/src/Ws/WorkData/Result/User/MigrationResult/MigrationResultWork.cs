/*
 * Holds the result of the user.migrateBy calls: a result category plus three strings, namely an
 * auth token, a player ID and a count. UserWork uses this one type for three keys,
 * MigrateByGameCenterId, MigrateByGoogleId and MigrateByGarvetraId, each with its own cached
 * instance. The same property names therefore read different data depending on which UserWork
 * property returned the object. The static import of CSDEF.MIGRATION supplies
 * MIGRATION_RESULT_CAT.
 */
using static CSDEF.MIGRATION;

namespace Ws.WorkData.Result.User.MigrationResult
{
        /// <summary>
        /// <para>「user.migrateXXXX」のレスポンスパラメータを表すWorkData</para>
        /// </summary>
        /// <remarks>
        /// user.migrateByGameCenterIdのレスポンス
        /// user.migrateByGoogleIdのレスポンス
        /// user.migrateByGarvetraIdのレスポンス
        /// も含まれるので注意。
        /// </remarks>
        [System.Serializable]
        public sealed class MigrationResultWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public MigrationResultWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public MigrationResultWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public MigrationResultWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// 引き継ぎ結果(4.3対応)
                /// </summary>
                public MIGRATION_RESULT_CAT MigrationResultCat
                {
                        // The result category is the first thing callers check, and it is read
                        // fresh from GetEnum on each access.
                        get
                        {
                                // SUCCESS is the default handed to GetEnum, so from this property
                                // alone a caller cannot tell a SUCCESS sent by the server from the
                                // default.
                                return GetEnum<MIGRATION_RESULT_CAT>("MigrationResultCat", MIGRATION_RESULT_CAT.SUCCESS);
                        }
                }

                /// <summary>
                /// 認証コード(4.3対応)
                /// </summary>
                public string AuthToken
                {
                        // The token is returned exactly as GetStr yields it, with no trimming,
                        // formatting or validation in this class.
                        get
                        {
                                return GetStr("AuthToken");
                        }
                }

                /// <summary>
                /// プレイヤーID(4.3対応)
                /// </summary>
                /// <remarks>
                /// 引き継げるユーザーが複数あったときに使用する
                /// </remarks>
                public string PlayerId
                {
                        // PlayerId uses the same key name as MigrationSettingResultWork.PlayerId,
                        // but it is read from this node's own data.
                        get
                        {
                                // No default is passed, so how an absent key is handled is left to
                                // GetStr.
                                return GetStr("PlayerId");
                        }
                }

                /// <summary>
                /// 引き継ぎ可能な回数(4.3対応)
                /// </summary>
                /// <remarks>
                /// 引き継がれるプレイヤーの引き継ぎ可能回数が表示されます
                /// </remarks>
                public string CountMonth
                {
                        // The count is typed string here, unlike the uint MigrationCount in
                        // GetMigrationInfoWork.
                        get
                        {
                                // Callers must parse this string before doing any arithmetic or
                                // comparison with it.
                                return GetStr("CountMonth");
                        }
                }

        }

}
