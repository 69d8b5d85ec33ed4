/*
 * Holds the user.useRecoveryItem result: a boolean IsRecovery and a status enum, RecoveryStatus,
 * each read through a WorkNode helper on every access. The static import of CSDEF.ITEM supplies
 * USE_RECOVERY_ITEM_RESULT. UserWork builds this node lazily under UseRecoveryItem.
 */
using static CSDEF.ITEM;

namespace Ws.WorkData.Result.User.UseRecoveryItem
{
        /// <summary>
        /// <para>user.useRecoveryItemアクセスのレスポンスを表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class UseRecoveryItemWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public UseRecoveryItemWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public UseRecoveryItemWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public UseRecoveryItemWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// 回復アイテム使用有無 (4.3対応)
                /// </summary>
                public bool IsRecovery
                {
                        // IsRecovery and RecoveryStatus are read separately, and nothing here
                        // keeps them consistent with each other.
                        get
                        {
                                // GetBool is called without a default argument.
                                return GetBool("IsRecovery");
                        }
                }

                /// <summary>
                /// 回復アイテム使用状態  (4.3対応)
                /// </summary>
                public USE_RECOVERY_ITEM_RESULT RecoveryStatus
                {
                        // The status is read as a typed enum through GetEnum, not as a raw number.
                        get
                        {
                                // SUCCESS is the default handed to GetEnum, so from this property
                                // alone a caller cannot tell a SUCCESS sent by the server from the
                                // default.
                                return GetEnum<USE_RECOVERY_ITEM_RESULT>("RecoveryStatus", USE_RECOVERY_ITEM_RESULT.SUCCESS);
                        }
                }

        }

}
