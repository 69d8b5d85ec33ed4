/*
 * Holds the result of the calls that register an external account for migration: a result
 * category, a team name and a player ID. UserWork reuses this type for SetGameCenterId,
 * SetGoogleId and AuthGarvetraId, each a separate cached instance under its own key. Its layout
 * mirrors MigrationResultWork, but it uses MIGRATION_SETTING_RESULT_CAT, imported through
 * CSDEF.MIGRATION. Every property calls a WorkNode helper on each read, and nothing is cached in
 * this class.
 */
using static CSDEF.MIGRATION;

namespace Ws.WorkData.Result.User.MigrationSettingResult
{
        /// <summary>
        /// <para>user.setGameCenterIdのレスポンスパラメータを表すWorkData</para>
        /// <para>user.setGoogleIdのレスポンスパラメータを表すWorkData</para>
        /// <para>user.authGarvetraIdのレスポンスパラメータを表すWorkData</para>
        /// </summary>
        /// <remarks>
        /// user.setGoogleIdのレスポンス
        /// user.authGarvetraIdのレスポンス
        /// も含まれるので注意。
        /// </remarks>
        [System.Serializable]
        public sealed class MigrationSettingResultWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public MigrationSettingResultWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public MigrationSettingResultWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public MigrationSettingResultWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// 引き継ぎ設定結果(4.3対応)
                /// </summary>
                public MIGRATION_SETTING_RESULT_CAT MigrationSettingResultCat
                {
                        // The category is a different enum type from MigrationResultWork's, so
                        // values from the two result types cannot be compared directly.
                        get
                        {
                                // SUCCESS is the default handed to GetEnum, so from this property
                                // alone a SUCCESS result cannot be told apart from the default.
                                return GetEnum<MIGRATION_SETTING_RESULT_CAT>("MigrationSettingResultCat", MIGRATION_SETTING_RESULT_CAT.SUCCESS);
                        }
                }

                /// <summary>
                /// チーム名(4.3対応)
                /// </summary>
                public string TeamName
                {
                        // The team name is read with GetStr and no default, and it is returned
                        // unchanged.
                        get
                        {
                                // This class never relates the team name to PlayerId, so callers
                                // showing both must pair them themselves.
                                return GetStr("TeamName");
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
                        // PlayerId is read under the same key name as in MigrationResultWork, but
                        // from this node's own data.
                        get
                        {
                                // No default is passed to GetStr for this key either.
                                return GetStr("PlayerId");
                        }
                }

        }

}
